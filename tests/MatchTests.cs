/*
 * Checks a match from intro through periods to the end: readying, faceoff, passing, aiming,
 * skating, shooting, the clock, pause and puck resets. Play loads a DOUBLE match through the base
 * class and waits for PLAY; Game and P1 read the current scene's manager and player 1's controls
 * on each use. Tests act with typed keys, pad buttons and stick values, sometimes place players or
 * the puck directly, and read state, shown texts and the log.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The match: P1 on the keyboard (team 1, attacking +z), P2 on gamepad 1 (team 2). Each test loads
/// "game" as team select leaves it (mode and teams set), then drives it with the host's commands.
/// </summary>
public class MatchTests : GameTest
{
    static GameManager Game { get { return GameManager.instance; } }
    /// <summary>
    /// P1.currentPlayer changes when the player switches or passes, so each read gives the skater
    /// now controlled.
    /// </summary>
    static Controls P1 { get { return Game.controller1; } }

    /// <summary>A DOUBLE match past its intro: both players ready, the faceoff, PLAY.</summary>
    void Play(int p_periodTime = 0)
    {
        Match(MainManager.eGameMode.DOUBLE, p_periodTime);
        Run("tap Z", "pad 1 A", "pad 1 release A", "wait 3.1");
        Assert.Equal(GameManager.eState.PLAY, Game.state);
    }

    static Player Team1(PlayerStats.eType p_type)
    {
        // Finds the first player of that type on P1's team, or null when there is none.
        return P1.currentPlayer.playerTeam.teamList.Find(p => p.playerStats.type == p_type);
    }

    bool Logged(string p_text) { return log.Any(l => l.Contains(p_text)); }

    [Fact]
    public void IntroWaitsForBothPlayersThenFaceoffAndPlayAfterThreeSeconds()
    {
        Match(MainManager.eGameMode.DOUBLE);
        Assert.Equal("PRESS ANY BUTTON WHEN READY", Text("TxtReadyPrompt"));
        Assert.Null(Text("TxtP1Ready"));

        // Only P1 is ready after Z; the match stays in INTRO until P2 is ready too.
        Run("tap Z");
        Assert.Equal("P1 READY", Text("TxtP1Ready"));
        Assert.Null(Text("TxtP2Ready"));
        Assert.Equal(GameManager.eState.INTRO, Game.state);

        // Both ready starts SETUP with a whistle and hides the prompt.
        Run("pad 1 A", "wait 0.1");
        Assert.Equal(GameManager.eState.SETUP, Game.state);
        Assert.True(Logged("WHISTLE"));
        Assert.Null(Text("TxtReadyPrompt"));
        // Still SETUP 2.9 s after the second ready, and PLAY by 3.2 s.
        Run("wait 2.8");
        Assert.Equal(GameManager.eState.SETUP, Game.state);
        Run("wait 0.3");
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        // With period time 0 the default clock shows 03:00, and the HUD names P1's center.
        Assert.Equal("03:00", Text("TxtTime"));
        Assert.Equal("CENTER", Text("TxtP1Position"));
        Assert.Equal("BERG", Text("TxtP1Name"));
        Assert.Equal("19", Text("TxtP1Number"));

        Match(MainManager.eGameMode.SINGLE);
        // In SINGLE, P2 is ready from the start, and Return alone readies P1.
        Assert.Equal("P2 READY", Text("TxtP2Ready"));
        Run("tap Return", "wait 0.1");
        Assert.Equal(GameManager.eState.SETUP, Game.state);
    }

    [Fact]
    public void PassSwitchesToTheNearestOrFarthestTeammateAndTheHudFollows()
    {
        Play();
        // The defenseman is moved to (10, 0, -5); X then switches P1 to the winger.
        Team1(PlayerStats.eType.DEFENSEMAN).body.position = new Vector3(10, 0, -5);
        Run("tap X");
        Assert.Equal(PlayerStats.eType.WINGER, P1.currentPlayer.playerStats.type);
        Assert.Equal("WINGER", Text("TxtP1Position"));

        Game.ResetPositions();
        Team1(PlayerStats.eType.DEFENSEMAN).body.position = new Vector3(10, 0, -5);
        // After the reset, Z switches to the moved defenseman instead.
        Run("wait 1.1", "tap Z");
        Assert.Equal(PlayerStats.eType.DEFENSEMAN, P1.currentPlayer.playerStats.type);
        Assert.Equal("DEFENSEMAN", Text("TxtP1Position"));
    }

    [Fact]
    public void AimKeysPickTheNineSpotsOfTheOpponentsGoal()
    {
        Play();
        PuckAI.instance.Hold(P1.currentPlayer);
        // The key sets for spots 0 to 8, in order: J with I, I, L with I, L, L with K, K, J with
        // K, J, and no key for the last spot.
        string[][] keys = { new[] { "J", "I" }, new[] { "I" }, new[] { "L", "I" }, new[] { "L" }, new[] { "L", "K" },
            new[] { "K" }, new[] { "J", "K" }, new[] { "J" }, new string[0] };
        // Q stays held through all nine spots, which keeps the aim marker shown.
        Run("press Q");
        for (int i = 0; i < 9; i++)
        {
            foreach (string key in keys[i]) Run("press " + key);
            Assert.Equal(Game.goalManager1.transList[i].position, Game.goalManager1.aim.position);
            foreach (string key in keys[i]) Run("release " + key);
        }
        Assert.True(Game.goalManager1.aim.gameObject.activeSelf);
        Assert.True(Game.goalManager1.transList[0].position.x < 20 && Game.goalManager1.transList[0].position.y > 1.5f);

        // P2 attacks -z: its upper left (right stick up-left) lies at x > 20.
        PuckAI.instance.Release();
        PuckAI.instance.Hold(Game.controller2.currentPlayer);
        // LT on pad 1 holds aim, and the right stick at x -1, y 1 picks spot 0 of goalManager2.
        Run("pad 1 LT", "stick 1 0 0 -1 1");
        Assert.Equal(Game.goalManager2.transList[0].position, Game.goalManager2.aim.position);
        Assert.True(Game.goalManager2.aim.position.x > 20 && Game.goalManager2.aim.position.z < 0);
    }

    [Fact]
    public void SkateWithKeysOrStickSprintPickUpTheLoosePuckAndPass()
    {
        Play();
        Player center = P1.currentPlayer, center2 = Game.controller2.currentPlayer;
        Vector3 start = center.body.position;
        // The puck is placed 3 units ahead of the center, in the direction UpArrow skates.
        PuckAI.instance.transform.position = start + new Vector3(0, 0, 3);
        // Meanwhile P2 pushes the left stick down and holds RT on pad 1.
        Run("press UpArrow", "stick 1 0 -1 0 0", "pad 1 RT", "wait 1", "release UpArrow", "stick 1 0 0 0 0");
        Assert.True(center.body.position.z > start.z + 2);
        // P2 skates toward -z faster than 1.2 times P1's speed, showing the effect of holding RT.
        Assert.True(center2.body.velocity.z < -1.2f * center.body.velocity.magnitude);
        Assert.Equal(center, PuckAI.instance.owner);
        Assert.True(Logged("GET_PUCK"));

        // Z passes; the receiver becomes P1's current player, and the HUD shows his type and
        // number.
        Run("tap Z", "wait 1");
        Player receiver = PuckAI.instance.owner;
        Assert.Equal(P1.currentPlayer, receiver);
        Assert.NotEqual(center, receiver);
        Assert.Equal(receiver.playerStats.type.ToString(), Text("TxtP1Position"));
        Assert.Equal(receiver.playerStats.number, Text("TxtP1Number"));
    }

    [Fact]
    public void AShotIntoTheEmptyNetScoresAndPlayGoesOnFromAFaceoff()
    {
        Play();
        foreach (Player p in Game.controller2.currentPlayer.playerTeam.teamList)
        {
            // Every team-2 player is moved to x 36, leaving the net empty.
            p.body.position = new Vector3(36, 0, p.body.position.z);
        }
        PuckAI.instance.Hold(P1.currentPlayer);
        Run("press Q", "press J", "press I", "tap Space", "release Q", "release J", "release I", "wait 0.6");
        Assert.Equal(GameManager.eState.GOAL, Game.state);
        // The puck ends in the net between x 17 and 20, on the side of spot 0.
        Assert.InRange(PuckAI.instance.transform.position.x, 17, 20);
        Assert.Equal("1", Text("TxtScorePlayer1"));
        Assert.Equal(1, Game.score1);
        Assert.True(Logged("Audio: GOAL"));
        Assert.True(Game.goalEffectObj1.activeSelf);
        Assert.True(Game.sirenEffect1.transform.GetChild(0).gameObject.activeSelf);

        Run("wait 6.5");
        Assert.Equal("PRESS ANY BUTTON WHEN READY", Text("TxtReadyPrompt"));
        // About 1.2 s after both players are ready, play resumes from the center faceoff with the
        // score kept.
        Run("tap Z", "pad 1 A", "pad 1 release A", "wait 1.2");
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Assert.True(Vector3.Distance(new Vector3(20, 0, 0), PuckAI.instance.transform.position) < 0.01f);
        Assert.Equal("1", Text("TxtScorePlayer1"));
    }

    [Fact]
    public void ClockRunsInPlayOnlyAndPeriodsEndInTheIntermission()
    {
        Play(3);
        // The clock counts down: 1.05 s into a 3 s period it reads 00:02.
        Run("wait 1.05");
        Assert.Equal("00:02", Text("TxtTime"));
        // Paused for 5 s, the clock does not move.
        Run("tap Escape", "wait 5");
        Assert.Equal("00:02", Text("TxtTime"));
        // After Continue, play resumes 4.6 s later.
        Run("click ButtonContinue", "wait 4.6");
        Assert.Equal(GameManager.eState.PLAY, Game.state);

        // The remaining play time runs out, ending the period with the air horn and the
        // intermission table.
        Run("wait 3.1");
        Assert.Equal(GameManager.eState.END_PERIOD, Game.state);
        Assert.True(Logged("AIR_HORN"));
        Assert.Equal("PRESS ANY KEY TO CONTINUE", Text("TxtIntermission"));
        Assert.Equal("BERG", Text("TxtTeam1CenterName"));
        Assert.Equal("0/0", Text("TxtTeam1CenterShots"));

        Run("tap Space");
        Assert.Null(Text("TxtIntermission"));
        Assert.Equal("2", Text("TxtPeriod"));
        // Period 2 starts again from 00:03, once any key is pressed and play has resumed.
        Run("wait 4.6");
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Assert.Equal("00:03", Text("TxtTime"));

        // Giving team 2 a goal makes the third period end in a win instead of a tie.
        Game.score2 = 1;
        Run("wait 4.2", "tap Space", "wait 8.8");
        Assert.Equal("3", Text("TxtPeriod"));
        Assert.Equal(GameManager.eState.END_GAME, Game.state);
        Assert.Equal("WINNER", Text("TxtTeam2Winner"));
        Assert.Null(Text("TxtTeam1Winner"));

        // Any key on the winner screen returns to the main menu.
        Run("tap Space", "wait 0.1");
        Assert.Equal("main", Scene());
    }

    [Fact]
    public void ATieAfterTheThirdPeriodPlaysAnotherPeriod()
    {
        Play(1);
        // Forcing period 3 with the score 0-0 makes the end of this 1 s period a tie.
        Game.period = 3;
        Run("wait 2.2");
        Assert.Equal(GameManager.eState.END_PERIOD, Game.state);
        Run("tap Space");
        // The tie leads to a fourth period in the same scene.
        Assert.Equal("4", Text("TxtPeriod"));
        Assert.Equal("game", Scene());
    }

    [Fact]
    public void PauseWithStartAndContinueExitOrChangeController()
    {
        Play();
        Run("tap Escape");
        Assert.Equal(GameManager.eState.PAUSE, Game.state);
        Assert.Equal("CONTINUE", Text("ButtonContinueLabel"));
        Run("tap Escape", "wait 5");
        Assert.Equal(GameManager.eState.PAUSE, Game.state);
        // P2's START resumes play after the same 4.6 s and restores normal time.
        Run("pad 1 START", "pad 1 release START", "wait 4.6");
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Assert.Null(Text("ButtonContinueLabel"));
        Assert.Equal(1f, Time.timeScale);

        Run("pad 1 START", "pad 1 release START", "click ButtonChangeController");
        Assert.Equal("PRESS ANY BUTTON ON YOUR CONTROLLER", Text("TxtControllerPopUp"));
        // B on pad 1 answers the pop-up without success, so P1 keeps the keyboard and the game
        // stays paused with time stopped.
        Run("pad 1 B", "pad 1 release B", "wait 1");
        Assert.Null(Text("TxtControllerPopUp"));
        Assert.False(ControllerDetector.instance.isSuccess);
        Assert.Equal(CustomControlsManager.eDevice.KEYBOARD, CustomControlsManager.instance.deviceP1);
        Assert.Equal(GameManager.eState.PAUSE, Game.state);
        Assert.Equal(0f, Time.timeScale);
        // Leaving to the main menu restores normal time.
        Run("click ButtonExitToMain", "wait 0.1");
        Assert.Equal("main", Scene());
        Assert.Equal(1f, Time.timeScale);

        Match(MainManager.eGameMode.SINGLE);
        // In SINGLE, Escape both pauses and resumes.
        Run("tap Return", "wait 3.1", "tap Escape");
        Assert.Equal(GameManager.eState.PAUSE, Game.state);
        Run("tap Escape", "wait 4.6");
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Assert.Null(Text("ButtonContinueLabel"));

        // A on pad 0 answers the pop-up, making the gamepad P1's device, and the choice is saved.
        Run("tap Escape", "click ButtonChangeController", "pad 0 A", "pad 0 release A", "click ButtonContinue", "wait 4.6");
        Assert.Equal(CustomControlsManager.eDevice.GAMEPAD, PlayerPrefs.GetDevice(PlayerPrefs.ePlayer.PLAYER_ONE));
        Vector3 start = P1.currentPlayer.body.position;
        // The arrow keys no longer move P1, while pad 0's left stick does.
        Run("press RightArrow", "wait 1", "release RightArrow");
        Assert.True(Vector3.Distance(start, P1.currentPlayer.body.position) < 0.5f);
        Run("stick 0 1 0 0 0", "wait 1", "stick 0 0 0 0 0");
        Assert.True(P1.currentPlayer.body.position.x > start.x + 2);
    }

    [Fact]
    public void AStuckOrEscapedPuckIsPutBack()
    {
        Play();
        // A puck at z 60 is put back to center within 0.05 s.
        PuckAI.instance.transform.position = new Vector3(20, 0, 60);
        Run("wait 0.05");
        Assert.Equal(new Vector3(20, 0, 0), PuckAI.instance.transform.position);
        Assert.True(Logged("OUT OF BOUNDS"));

        // Held flat until the first shot, a puck left on top of something stays up (no computer skater chasing it).
        foreach (AIPlayer ai in Object.FindObjectsOfType<AIPlayer>()) ai.enabled = false;
        PuckAI.instance.transform.position = new Vector3(25, 1, 10);
        // The puck at y 1 stays put for 4.9 s and has been reset by 5.1 s, so a stuck puck is
        // cleared after about 5 s.
        Run("wait 4.9");
        Assert.Equal(new Vector3(25, 1, 10), PuckAI.instance.transform.position);
        Run("wait 0.2");
        Assert.Equal(new Vector3(20, 0, 0), PuckAI.instance.transform.position);
        Assert.True(Logged("PUCK IS STUCK"));
    }

    [Fact]
    public void GoalTicksAddUpWithinASecond()
    {
        Play();
        Vector3 inside = Game.goalManager1.GetComponentInChildren<GoalScore>().transform.position;
        // With time stopped no physics step runs: only the per-frame position route counts, 3 ticks score.
        Time.timeScale = 0;
        // A first visit of 0.03 s inside the goal gives too few ticks to score.
        PuckAI.instance.transform.position = inside;
        Run("wait 0.03");
        PuckAI.instance.transform.position = new Vector3(20, 0, 0);
        Time.timeScale = 1;
        // Waiting 1.2 s lets the first ticks expire, so the second visit starts counting from
        // zero.
        Run("wait 1.2");
        Time.timeScale = 0;
        PuckAI.instance.transform.position = inside;
        Run("wait 0.03");
        // After 0.03 s inside it is still PLAY; by 0.04 s the third tick scores.
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Run("wait 0.01");
        Assert.Equal(GameManager.eState.GOAL, Game.state);
        Assert.Equal(1, Game.score1);
        // Normal time is restored so later steps of the run do not stay frozen.
        Time.timeScale = 1;
    }
}
