using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

/// <summary>
/// Base of the tests: each test starts the program as the host does, with its own prefs file, drives it
/// with the host's typed commands and fails if the game logged an exception or error.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    protected readonly List<string> log = new List<string>();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS_FILE", prefsFile);
        Start();
    }

    /// <summary>
    /// Starts the program again, as a restart would, keeping the prefs file.
    /// </summary>
    protected void Start()
    {
        GameHost.Boot();
        Engine.Logged -= log.Add;
        Engine.Logged += log.Add;
    }

    /// <summary>
    /// Loads the match as team select leaves it: the mode, teams 3 and 7, the period length (0: the default).
    /// </summary>
    protected void Match(MainManager.eGameMode p_mode, int p_periodTime = 0)
    {
        MainManager.gameMode = p_mode;
        PreGameManager.player1Selected = 3;
        PreGameManager.player2Selected = 7;
        GameManager.gamePeriodTime = p_periodTime;
        UnityEngine.SceneManagement.SceneManager.LoadScene("game");
        Engine.Step();
    }

    protected string Run(params string[] p_commands)
    {
        string reply = string.Empty;
        foreach (string command in p_commands)
        {
            reply = GameHost.Execute(command);
        }
        return reply;
    }

    /// <summary>
    /// The text shown on the active UI object of that name, or null when it is not shown.
    /// </summary>
    protected string Text(string p_name)
    {
        return GameHost.Texts().Where(t => t.gameObject.name == p_name).Select(GameHost.TextOf).FirstOrDefault();
    }

    protected string Scene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    public virtual void Dispose()
    {
        Engine.Logged -= log.Add;
        List<string> errors = new List<string>(Engine.Errors);
        File.Delete(prefsFile);
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
