/*
 * Drives two copies of the game through online matchmaking and play. One copy is this process's
 * own game, used through the inherited Run, Text and Scene helpers. The other is a second process
 * wrapped by Opponent, which takes commands on standard input and prints replies. The copies find
 * each other through the folder named by STEAM_STANDIN_DIR, so helpers such as Meet, Accept and
 * ToMatch step the two alternately with Both before each assertion. The Opponent starts on first
 * use of Away, and Dispose stops it, removes the folder and fails the test if its output holds an
 * error line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// The game in the test process is one copy ("home"); its opponent ("away") is the host started as a second
/// process on the same shared folder, fed typed commands. Both run on simulated clocks, so the tests step both.
/// </summary>
public class OnlineTests : GameTest
{
    // Set before the base constructor starts the game: field initializers run first.
    readonly string steamDir = Env("STEAM_STANDIN_DIR", Path.Combine(Path.GetTempPath(), "steam-" + Guid.NewGuid().ToString("N")));
    /// <summary>
    /// The initializer sets STEAM_STANDIN_USER to "home" before the game starts, which is why this
    /// copy's player-name label reads "home" and the opponent's reads "away".
    /// </summary>
    readonly string user = Env("STEAM_STANDIN_USER", "home");
    /// <summary>
    /// Null until Away is first read, so tests that never touch the opponent start no second
    /// process; Dispose checks for null before stopping it.
    /// </summary>
    Opponent away;

    /// <summary>
    /// Sets the process environment variable and returns the value so it can serve as a field
    /// initializer; Dispose passes null to remove the variables again.
    /// </summary>
    static string Env(string p_name, string p_value)
    {
        Environment.SetEnvironmentVariable(p_name, p_value);
        return p_value;
    }

    /// <summary>
    /// Starts the second process lazily, on the same folder as this copy.
    /// </summary>
    Opponent Away { get { return away ?? (away = new Opponent(steamDir)); } }

    /// <summary>
    /// Steps both copies in turns of 0.1 s, so each sees the other's files.
    /// </summary>
    void Both(float p_seconds)
    {
        // Runs turns until t reaches p_seconds, for example Both(0.2f) gives two turns (t = 0 and
        // 0.1).
        for (float t = 0; t < p_seconds; t += 0.1f)
        {
            // The opponent steps first in each turn, so whatever it wrote during its 0.1 s is
            // already there when this copy steps.
            Away.Run("wait 0.1");
            Run("wait 0.1");
        }
    }

    /// <summary>
    /// p_first searches, then the other: the first makes the lobby, the other joins it; both see the match.
    /// </summary>
    void Meet(bool p_homeFirst = true)
    {
        // The copy that clicks first makes the lobby and the other joins it, so p_homeFirst
        // decides which one owns it; 0.3 s of alternate stepping is then enough for both to show
        // MATCH FOUND.
        if (p_homeFirst) Run("click ButtonOnlineMatch");
        Away.Run("click ButtonOnlineMatch");
        if (!p_homeFirst) Run("click ButtonOnlineMatch");
        Both(0.3f);
        Assert.Equal("MATCH FOUND", Text("TxtMatchFound"));
        Assert.Equal("MATCH FOUND", Away.Text("TxtMatchFound"));
    }

    /// <summary>
    /// Both accept before either steps; the 0.2 s of alternate stepping lets each copy see the
    /// other's acceptance.
    /// </summary>
    void Accept()
    {
        Run("click ButtonAcceptMatch");
        Away.Run("click ButtonAcceptMatch");
        Both(0.2f);
    }

    /// <summary>
    /// p_copy null means this copy; the key is held 0.05 s so the press spans more than one frame.
    /// </summary>
    void Key(Opponent p_copy, string p_key)
    {
        string[] keys = { "press " + p_key, "wait 0.05", "release " + p_key };
        if (p_copy == null) Run(keys); else p_copy.Run(keys);
    }

    [Fact]
    public void OnlineMatchStartsAndStopsTheSearch()
    {
        Run("click ButtonOnlineMatch", "wait 0.1");
        Assert.Equal("STOP SEARCH", Text("ButtonOnlineMatchLabel"));
        Assert.Equal("SEARCHING FOR A MATCH...", Text("TxtSearching"));

        Run("click ButtonOnlineMatch", "wait 0.1");
        Assert.Equal("ONLINE MATCH", Text("ButtonOnlineMatchLabel"));
        Assert.Null(Text("TxtSearching"));
        // The opponent now searches alone for 1.2 s and must not meet the search this copy
        // cancelled.
        Away.Run("click ButtonOnlineMatch", "wait 1.2");
        Assert.Null(Away.Text("TxtMatchFound"));
    }

    [Fact]
    public void TwoSearchingCopiesMeetAndBothAcceptingLoadsTheOnlineTeamSelect()
    {
        Meet();
        // Only this copy accepts, so it waits with its accept button hidden and stays in the main
        // scene until the opponent accepts too.
        Run("click ButtonAcceptMatch");
        Assert.Equal("WAITING FOR OPPONENT...", Text("TxtWaitingOpponent"));
        Assert.Null(Text("ButtonAcceptMatchLabel"));
        Assert.Equal("main", Scene());

        Away.Run("click ButtonAcceptMatch");
        Both(0.2f);
        Assert.Equal("pregamemultiplayer", Scene());
        Assert.Contains("scene: pregamemultiplayer", Away.Run("show"));
        Assert.Equal(MainManager.eGameMode.MULTIPLAYER, MainManager.gameMode);
        Assert.Null(Text("TxtSearching"));
        // Each copy lists itself as player 1, so the two names appear swapped between the copies.
        Assert.Equal("home", Text("TxtPlayer1Name"));
        Assert.Equal("away", Text("TxtPlayer2Name"));
        Assert.Equal("away", Away.Text("TxtPlayer1Name"));
        Assert.Equal("home", Away.Text("TxtPlayer2Name"));
    }

    [Fact]
    public void TheOpponentsCursorAndPickArriveAndThePicksReachTheMatch()
    {
        Meet();
        Accept();
        // Two seconds or more of stepping lets the team-select intro pass, after which the cursors
        // take input (see the pregame cursor test).
        Both(2.2f);
        Assert.Equal("AFRO POLAR BEARS", Text("TxtTeam1"));
        Assert.Equal("GREY WOLF NINJAS", Text("TxtTeam2"));

        // The opponent's move reaches this copy as its player-2 cursor going from cell 6 to cell
        // 5; only this copy needs to step, since the opponent already stepped inside its own Run.
        Key(Away, "LeftArrow");
        Run("wait 0.1");
        Assert.Equal("GREEN BEARS", Text("TxtTeam2"));
        Away.Run("press Z", "release Z");
        Run("wait 0.1");
        Assert.True(UnityEngine.Object.FindObjectOfType<PreGameManagerMultiplayer>().player2SelectedObj.activeSelf);

        // This copy moves from cell 0 to cell 1 and confirms; the opponent reports it as its
        // player 2's pick while it steps 0.1 s.
        Key(null, "RightArrow");
        Key(null, "Z");
        Assert.Contains("PLAYER2SELECTED: 1", Away.Run("wait 0.1"));
        Assert.Equal(1, PreGameManager.player1Selected);
        Assert.Equal(5, PreGameManager.player2Selected);
        // Twelve seconds covers the versus intro and the loading scene on both copies.
        Both(12);
        Assert.Equal("game", Scene());
        Assert.Contains("scene: game", Away.Run("show"));
    }

    [Fact]
    public void DeclineBansTheDeclinerAndFreesTheOthersSearch()
    {
        Meet();
        // The decliner gets the ban text and its own search is reset at once, without any
        // stepping.
        Away.Run("click ButtonDeclineMatch");
        Assert.StartsWith("YOU CANNOT JOIN MATCH MAKING.", Away.Text("TxtDeclineMatch"));
        Assert.Null(Away.Text("TxtMatchFound"));
        Assert.Equal("ONLINE MATCH", Away.Text("ButtonOnlineMatchLabel"));

        // After the other copy steps it drops the match and can search again, and it gets no ban
        // text itself.
        Both(0.2f);
        Assert.Null(Text("TxtMatchFound"));
        Assert.Equal("ONLINE MATCH", Text("ButtonOnlineMatchLabel"));
        Assert.Null(Text("TxtDeclineMatch"));
        Run("click ButtonOnlineMatch");
        Assert.Equal("STOP SEARCH", Text("ButtonOnlineMatchLabel"));
    }

    [Fact]
    public void ACopyWhoseOpponentDoesNotAnswerGivesUp()
    {
        Meet();
        // The opponent never steps here, so no answer can arrive; after 9 s this copy is still
        // waiting.
        Run("click ButtonAcceptMatch", "wait 9");
        Assert.Equal("WAITING FOR OPPONENT...", Text("TxtWaitingOpponent"));
        Assert.True(GameNetworkingManager.instance.isWaitingForOpponentResponse);

        // By 10.2 s in total this copy has given up; the opponent only drops the match once it
        // steps too.
        Run("wait 1.2");
        Assert.False(GameNetworkingManager.instance.isWaitingForOpponentResponse);
        Assert.Null(Text("TxtMatchFound"));
        Assert.Equal("ONLINE MATCH", Text("ButtonOnlineMatchLabel"));
        Both(0.2f);
        Assert.Null(Away.Text("TxtMatchFound"));
        Assert.Equal("ONLINE MATCH", Away.Text("ButtonOnlineMatchLabel"));
    }

    [Fact]
    public void TheCopyThatMadeTheLobbyOwnsItTheOtherIsTheGuest()
    {
        // The opponent clicks first, so it owns the lobby and this copy is the guest, with both
        // players in the lobby list.
        Meet(false);
        Assert.NotEqual(SteamUser.GetSteamID(), LobbyManager.instance.lobbyOwner);
        Assert.Equal(2, LobbyManager.instance.lobbyPlayerList.Count);
        Accept();
        Both(0.6f);
        // The guest's own cursor starts on GREY WOLF NINJAS and the owner's on AFRO POLAR BEARS,
        // each copy showing its own as team 1.
        Assert.Equal("GREY WOLF NINJAS", Text("TxtTeam1"));
        Assert.Equal("AFRO POLAR BEARS", Text("TxtTeam2"));
        Assert.Equal("AFRO POLAR BEARS", Away.Text("TxtTeam1"));
    }

    /// <summary>
    /// Both copies pick (home the cell right of its start) and load the match; the ready prompts show.
    /// </summary>
    void ToMatch(bool p_homeFirst)
    {
        // Both copies confirm whatever cell their cursor is on after the intro lock, then step 12
        // s so the match scene loads on both.
        Meet(p_homeFirst);
        Accept();
        Both(2.2f);
        Away.Run("press Z", "release Z");
        Run("press Z", "release Z");
        Both(12);
        Assert.Equal("game", Scene());
        Assert.Contains("PRESS ANY BUTTON WHEN READY", Away.Run("show"));
    }

    static GameNetworkObjectStats Synced(int p_id)
    {
        // Single throws unless exactly one synced object has the id.
        return UnityEngine.Object.FindObjectsOfType<GameNetworkObjectStats>().Single(s => s.id == p_id);
    }

    [Fact]
    public void TheMatchIsPlayedOnBothCopiesWithTheOthersSkatersMovedByTheirMessages()
    {
        ToMatch(true);
        Assert.Equal(MainManager.eGameMode.MULTIPLAYER, MainManager.gameMode);
        Assert.False(GameManager.instance.controller1.isAutoControlled);
        // One ready player is not enough: the intro holds until the opponent presses too.
        Run("tap Z");
        Both(0.5f);
        Assert.Equal(GameManager.eState.INTRO, GameManager.instance.state);
        Away.Run("tap Z");
        Both(4);
        Assert.Equal(GameManager.eState.PLAY, GameManager.instance.state);
        Assert.DoesNotContain("PRESS ANY BUTTON WHEN READY", Away.Run("show"));

        // The guest's center (its own id 6) is this copy's TEAM_2 center, in the far half of our rink.
        // The guest sees the rink turned, as we see it, so its right arrow is our +x.
        Transform theirCenter = Synced(6).transform;
        Assert.Equal("PLAYER: TEAM_2_CENTER ", theirCenter.root.name);
        Assert.True(theirCenter.position.z > 0, theirCenter.position.ToString());
        // The opponent holds right for 1 s, and its center must have moved more than 2 units along
        // this copy's +x.
        float x = theirCenter.position.x;
        Away.Run("press RightArrow");
        Both(1);
        Away.Run("release RightArrow");
        Both(0.3f);
        Assert.True(theirCenter.position.x > x + 2, x + " -> " + theirCenter.position.x);

        // START pauses this copy; the pause can be left once its timer has run (in unscaled time).
        Run("tap Escape");
        Assert.Equal(GameManager.eState.PAUSE, GameManager.instance.state);
        // Sixty-one seconds lets the pause timer run before Escape resumes; play must also restore
        // the time scale to 1.
        Run("wait 61", "tap Escape", "wait 5");
        Assert.Equal(GameManager.eState.PLAY, GameManager.instance.state);
        Assert.Equal(1f, Time.timeScale);

        // Back in the main menu the idle demo and the benchmark play offline.
        Run("tap Escape", "click ButtonExitToMainMulti", "wait 0.1");
        Assert.Equal("main", Scene());
        Assert.Equal(MainManager.eGameMode.SINGLE, MainManager.gameMode);
    }

    [Fact]
    public void TheGuestNumbersItsOwnSkatersAsTheOwnersTeam2AndSeesTheRinkTurned()
    {
        ToMatch(false);
        GameNetworkObjectStats[] synced = UnityEngine.Object.FindObjectsOfType<GameNetworkObjectStats>();
        // There are thirteen synced objects with ids 0 to 12: twelve skaters and, at id 12, the
        // puck.
        Assert.Equal(Enumerable.Range(0, 13), synced.Select(s => s.id).OrderBy(i => i));
        // On the guest, ids 6 to 11 are its own TEAM_1 skaters and ids 0 to 5 the owner's TEAM_2;
        // neither copy owns the puck here.
        foreach (GameNetworkObjectStats s in synced.Where(s => s.id < 12))
        {
            PlayerTeam.eTeam team = s.transform.root.GetComponent<Player>().playerTeam.team;
            Assert.Equal(s.id >= 6 ? PlayerTeam.eTeam.TEAM_1 : PlayerTeam.eTeam.TEAM_2, team);
            Assert.Equal(s.id >= 6, s.isOurs);
        }
        Assert.False(Synced(12).isOurs);
        Assert.Same(PuckAI.instance.body.gameObject, Synced(12).gameObject);

        Run("tap Z");
        Away.Run("tap Z");
        // From the frame the intro ends, the guest's camera faces the play.
        for (int i = 0; i < 60 && GameManager.instance.state == GameManager.eState.INTRO; i++) StandIn.Engine.Step();
        Assert.Equal(GameManager.eState.SETUP, GameManager.instance.state);
        // A yaw of 180 degrees, checked to 3 decimal places, is the turned rink; it must still
        // hold half a second later.
        Assert.Equal(180f, Camera.main.transform.eulerAngles.y, 3);
        Both(0.5f);
        Assert.Equal(180f, Camera.main.transform.eulerAngles.y, 3);
    }

    /// <summary>
    /// Counts its calls so the test can tell which listener was invoked.
    /// </summary>
    public class Probe : MonoBehaviour
    {
        public int calls;
        public void Call() { calls++; }
    }

    [Fact]
    public void ListenersOfDestroyedObjectsAreDroppedNotCalled()
    {
        Probe gone = new GameObject("Gone").AddComponent<Probe>();
        Probe kept = new GameObject("Kept").AddComponent<Probe>();
        foreach (Probe probe in new[] { gone, kept })
        {
            LobbyManager.instance.AddListenerCanActivateSearch(probe.Call);
        }
        // Unity destroys the object at the end of the frame; Meet steps frames, so it is gone
        // before the listeners fire.
        UnityEngine.Object.Destroy(gone.gameObject);
        Meet();
        // The decline frees this copy's search, which calls the can-activate-search listeners;
        // only the live probe may count a call.
        Away.Run("click ButtonDeclineMatch");
        Both(0.2f);
        Assert.Equal(1, kept.calls);
        Assert.Equal(0, gone.calls);
    }

    public override void Dispose()
    {
        // Stops the opponent first to collect its output, then clears the variables and the shared
        // folder, ignoring a folder that was never made.
        string awayLog = away == null ? "" : away.Stop();
        Env("STEAM_STANDIN_DIR", null);
        Env("STEAM_STANDIN_USER", null);
        try { Directory.Delete(steamDir, true); } catch (DirectoryNotFoundException) { }
        base.Dispose();
        // The error check comes last so the cleanup above runs even when it fails.
        Assert.DoesNotContain("Error: ", awayLog);
    }

    /// <summary>
    /// The host as a second process, user "away", with its own prefs file, on the same shared folder.
    /// </summary>
    public sealed class Opponent
    {
        readonly Process process;
        readonly List<string> lines = new List<string>();
        readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

        public Opponent(string p_steamDir)
        {
            // Runs Host.dll from the test output folder through dotnet, with redirected standard
            // input and output.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.Environment["STEAM_STANDIN_DIR"] = p_steamDir;
            start.Environment["STEAM_STANDIN_USER"] = "away";
            // Each opponent gets a fresh prefs file, so settings saved by one run don't reach the
            // next.
            start.Environment["GAME_PREFS_FILE"] = prefs;
            process = Process.Start(start);
            // Every output line is collected under the lock, and every event wakes the waiting
            // Run; the null sent at end of stream is not stored.
            process.OutputDataReceived += (s, e) => { lock (lines) { if (e.Data != null) lines.Add(e.Data); Monitor.PulseAll(lines); } };
            process.BeginOutputReadLine();
        }

        /// <summary>
        /// Runs the commands and returns what they printed; the reply to the unknown command "sync" ends it.
        /// </summary>
        public string Run(params string[] p_commands)
        {
            // Monitor.Wait releases the lock while waiting, so the output handler can add lines
            // that Run then reads.
            lock (lines)
            {
                // Only lines printed after this point belong to the reply.
                int from = lines.Count;
                foreach (string command in p_commands.Concat(new[] { "sync" })) process.StandardInput.WriteLine(command);
                process.StandardInput.Flush();
                // The host answers "sync" with an unknown-command line, which marks the end of the
                // reply; each wait lasts up to 30 s, after which the test fails.
                while (!lines.Skip(from).Contains("unknown command: sync"))
                {
                    Assert.True(Monitor.Wait(lines, 30000), "the opponent did not answer");
                }
                List<string> reply = lines.Skip(from).ToList();
                // Drops the sync marker line from the returned text.
                return string.Join("\n", reply.Take(reply.Count - 1));
            }
        }

        /// <summary>
        /// The text shown on the active UI object of that name, or null.
        /// </summary>
        public string Text(string p_name)
        {
            // "show" prints one line per active UI object as "name: text", for example "TxtTimer:
            // 29" gives "29"; the name and ": " are cut off.
            string line = Run("show").Split('\n').FirstOrDefault(l => l.StartsWith(p_name + ": "));
            return line == null ? null : line.Substring(p_name.Length + 2);
        }

        /// <summary>
        /// Ends the process and returns everything it printed.
        /// </summary>
        public string Stop()
        {
            // Closing standard input after "quit" also ends a host that waits for input; after 10
            // s the process is killed.
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            if (!process.WaitForExit(10000)) process.Kill();
            // The wait without a timeout also lets the redirected output finish arriving before
            // the lines are joined.
            process.WaitForExit();
            File.Delete(prefs);
            lock (lines) return string.Join("\n", lines);
        }
    }
}
