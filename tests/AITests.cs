/*
 * Drives the game with scripted input commands and timed waits, then checks computer-player
 * behaviour through the game's singletons (GameManager.instance, PuckAI.instance,
 * GameStats.instance). Each test starts a match or the menu, advances simulated time with Run,
 * moves skaters or hands them the puck, and then reads positions, moveDirection, statistics and
 * scene names. Get finds a team member by role, and Sum totals one statistic over a team list.
 * PlayUntilBothTeamsShotAndAGoalFell is the loop that the long match tests share.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Computer players: a SINGLE match, the demo from the idle main menu and the benchmark, then who the
/// drivers move and when they stand down. The engine's Random starts from seed 0 at each boot.
/// </summary>
public class AITests : GameTest
{
    /// <summary>
    /// Read anew on every access, so a test that changes scenes sees whichever GameManager.instance
    /// is current at that moment.
    /// </summary>
    static GameManager Game { get { return GameManager.instance; } }

    /// <summary>
    /// Searches the team of the controller's current skater for the first player of the given role.
    /// List.Find gives null when no player matches.
    /// </summary>
    static Player Get(Controls p_controls, PlayerStats.eType p_type)
    {
        return p_controls.currentPlayer.playerTeam.teamList.Find(p => p.playerStats.type == p_type);
    }

    static int Sum(List<GameStats.Stats> p_team, System.Func<GameStats.Stats, int> p_count)
    {
        return p_team.Sum(p_count);
    }

    /// <summary>
    /// Team 1's statistics are null-checked before any sum is taken, so this returns false until
    /// they exist. It is true only when each team has at least one shot and the combined score is
    /// above zero.
    /// </summary>
    static bool BothTeamsShotAndAGoalFell()
    {
        // The statistics are built on the first frame of PLAY.
        return GameStats.instance.team1Stats != null && Sum(GameStats.instance.team1Stats, s => s.shotsTotal) > 0 && Sum(GameStats.instance.team2Stats, s => s.shotsTotal) > 0 && Game.score1 + Game.score2 > 0;
    }

    /// <summary>
    /// Plays on second by second, for at most p_seconds, until both teams have shot and a goal has fallen;
    /// the human, if any, shoots whenever his skater has the puck.
    /// </summary>
    void PlayUntilBothTeamsShotAndAGoalFell(int p_seconds)
    {
        // The condition is checked once per simulated second, so the loop can run up to one second
        // past the moment it first holds. With p_seconds 170 the match is played for at most 170
        // seconds.
        for (int i = 0; i < p_seconds; i++)
        {
            Run("wait 1");
            // This is skipped when controller 1 is auto controlled, as in the demo. Q is released
            // again, so later steps start with no key held.
            if (!Game.controller1.isAutoControlled && Game.controller1.currentPlayer.isHoldingPuck) Run("press Q", "tap Space", "release Q");
            if (BothTeamsShotAndAGoalFell()) break;
        }
        // The break above ends the loop as soon as the condition holds. This assertion fails only
        // if the time ran out first.
        Assert.True(BothTeamsShotAndAGoalFell());
    }

    [Fact]
    public void InASingleMatchTheComputerTeamAndTheHumansTeammatesSkatePassShootAndScore()
    {
        Match(MainManager.eGameMode.SINGLE);
        // A 3.1-second wait after Return is enough for the state to reach PLAY, which the next
        // line asserts. The other match tests use the same wait.
        Run("tap Return", "wait 3.1");
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Player human = Game.controller1.currentPlayer, cpu = Game.controller2.currentPlayer;
        // The start position is recorded so that, two seconds later, the computer's current skater
        // must have moved more than 3 units.
        Vector3 start = cpu.body.position;
        Run("wait 2");
        Assert.True(Vector3.Distance(start, cpu.body.position) > 3);
        // Every skater except the human's current one and the goalies must have a non-zero
        // moveDirection, so the human's teammates are driven as well.
        Assert.All(Object.FindObjectsOfType<Player>().Where(p => p != human && p.playerStats.type != PlayerStats.eType.GOALIE), p => Assert.NotEqual(Vector3.zero, p.moveDirection));

        // Team 2's pass total is checked only after this loop, so it counts passes over the whole
        // stretch played.
        PlayUntilBothTeamsShotAndAGoalFell(170);
        Assert.True(Sum(GameStats.instance.team2Stats, s => s.passTotal) > 0);
    }

    [Fact]
    public void IdleMenuPlaysTheDemoWithShotsAndGoalsAndAKeyLeavesWithThePlayersDifficulty()
    {
        // HARD is stored and saved before Start boots the game. That lets the test see the demo
        // switch to EXTREME and leaving the demo restore HARD.
        UnityEngine.PlayerPrefs.SetInt("AI_DIFFICULTY", (int)AIDifficulty.eDifficulty.HARD);
        PlayerPrefsBase.Save();
        Start();
        Run("wait 31.5");
        Assert.Equal("demo", Scene());
        Assert.True(Game.controller1.isAutoControlled && Game.controller2.isAutoControlled);
        Assert.Equal(AIDifficulty.eDifficulty.EXTREME, AIDifficulty.difficulty);

        PlayUntilBothTeamsShotAndAGoalFell(180);
        Assert.Equal("demo", Scene());

        // Space is the key that leaves the demo here, and 0.1 seconds is enough for the main scene
        // to be current.
        Run("tap Space", "wait 0.1");
        Assert.Equal("main", Scene());
        Assert.Equal(AIDifficulty.eDifficulty.HARD, AIDifficulty.difficulty);
    }

    [Fact]
    public void TheBenchmarkPlaysTheDemoForThirtySecondsThenShowsTheFramesPerSecondUntilDone()
    {
        // 30.5 seconds after the benchmark starts there is still no result text, and one second
        // later it reads 60 FPS. The result therefore appears between 30.5 and 31.5 seconds.
        Run("click ButtonSettings", "click ButtonBenchmark", "wait 30.5");
        Assert.Equal("demo", Scene());
        Assert.Null(Text("TxtBenchmarkResult"));

        Run("wait 1");
        Assert.Equal("60 FPS", Text("TxtBenchmarkResult"));
        Assert.Equal("ButtonDoneBenchmark", EventSystem.current.currentSelectedGameObject.name);
        Run("click ButtonDoneBenchmark", "wait 0.1");
        Assert.Equal("main", Scene());
    }

    [Fact]
    public void NoneMovesOutsidePlayNorTheSkaterAHumanSteersNorAKnockedDownOne()
    {
        Match(MainManager.eGameMode.SINGLE);
        Run("wait 3");
        // No Return has been tapped yet, so the game is still in INTRO, and every player, goalies
        // included, must have a zero moveDirection.
        Assert.Equal(GameManager.eState.INTRO, Game.state);
        Assert.All(Object.FindObjectsOfType<Player>(), p => Assert.Equal(Vector3.zero, p.moveDirection));

        Run("tap Return", "wait 3.1");
        Player human = Game.controller1.currentPlayer, cpu = Game.controller2.currentPlayer;
        Player winger = Get(Game.controller1, PlayerStats.eType.WINGER);
        // The human's skater is placed away from play and given no input. Its speed must stay
        // under 0.1 after half a second, so no AI is steering it.
        human.body.position = new Vector3(4, 0, -30);
        // canInteract false stands for a knocked-down winger. Its moveDirection is zeroed so that
        // a non-zero value later could come only from the AI.
        winger.canInteract = false;
        winger.moveDirection = Vector3.zero;
        Run("wait 0.5");
        Assert.True(human.body.velocity.magnitude < 0.1f);
        Assert.Equal(Vector3.zero, winger.moveDirection);
        // The computer's skater and the human's defenseman must still move, so standing down
        // applies to each skater, not to a whole team.
        Assert.NotEqual(Vector3.zero, cpu.moveDirection);
        Assert.NotEqual(Vector3.zero, Get(Game.controller1, PlayerStats.eType.DEFENSEMAN).moveDirection);
    }

    [Fact]
    public void TheNearestSkaterChasesALoosePuckOrChecksItsCarrierTheOthersRoam()
    {
        Match(MainManager.eGameMode.SINGLE);
        Run("tap Return", "wait 3.1");
        Player winger = Get(Game.controller2, PlayerStats.eType.WINGER);
        // The puck is placed 4 units behind the computer's winger on z, making him the nearest
        // skater. After one 0.05-second step he must be chasing it.
        PuckAI.instance.transform.position = winger.body.position + new Vector3(0, 0, -4);
        Run("wait 0.05");
        Assert.Same(PuckAI.instance.transform, winger.GetComponent<PathFinding>().target);
        Assert.Equal(PathData.eType.ROAM_MID_2, Get(Game.controller2, PlayerStats.eType.CENTER).GetComponent<PathFinding>().target.GetComponent<PathData>().type);

        // The human's carrier beside the computer's center: checked, knocked down, puck loose.
        Player human = Game.controller1.currentPlayer, center = Get(Game.controller2, PlayerStats.eType.CENTER);
        // The carrier is placed 2 units beside the center. One step later it must be knocked down
        // (canInteract false) and the puck must have no owner.
        human.body.position = center.body.position + new Vector3(2, 0, 0);
        PuckAI.instance.Hold(human);
        Run("wait 0.05");
        Assert.False(human.canInteract);
        Assert.Null(PuckAI.instance.owner);
    }

    [Fact]
    public void AComputerCarrierShootsInRangeAndPassesWhenPressed()
    {
        Match(MainManager.eGameMode.SINGLE);
        Run("tap Return", "wait 3.1");
        Player center = Game.controller2.currentPlayer;
        // At (20, 0, -24) the computer's center is in shooting range. One step later the puck must
        // be in a shot and team 2 must have exactly one shot.
        center.body.position = new Vector3(20, 0, -24);
        PuckAI.instance.Hold(center);
        Run("wait 0.05");
        Assert.True(PuckAI.instance.isShooting);
        Assert.Equal(1, Sum(GameStats.instance.team2Stats, s => s.shotsTotal));

        Game.ResetPositions();
        Player winger = Get(Game.controller2, PlayerStats.eType.WINGER);
        // The human's skater is put 3 units in front of the winger on z. The winger must then
        // pass, which makes controller 2's current player the defenseman.
        Game.controller1.currentPlayer.body.position = winger.body.position + new Vector3(0, 0, -3);
        PuckAI.instance.Hold(winger);
        Run("wait 0.05");
        Assert.Equal(1, Sum(GameStats.instance.team2Stats, s => s.passTotal));
        Assert.Equal(PlayerStats.eType.DEFENSEMAN, Game.controller2.currentPlayer.playerStats.type);
    }

    [Fact]
    public void TheGoalieKeepsBetweenPuckAndGoalChecksACloseCarrierAndPassesOut()
    {
        Match(MainManager.eGameMode.DOUBLE);
        Run("tap Z", "pad 1 A", "pad 1 release A", "wait 3.1");
        Player goalie = Get(Game.controller2, PlayerStats.eType.GOALIE);
        Player goalie1 = Get(Game.controller1, PlayerStats.eType.GOALIE);
        // Only the AIGoalie components stay enabled, so no skater moves the puck while the goalies
        // take position.
        foreach (AIPlayer ai in Object.FindObjectsOfType<AIPlayer>()) ai.enabled = ai is AIGoalie;
        // With the puck at (38, 0, 30), each goalie must settle within 0.5 units of x 22.5: team
        // 2's at z 36 and team 1's at z -36.
        PuckAI.instance.transform.position = new Vector3(38, 0, 30);
        Run("wait 1.5");
        Assert.True(Vector3.Distance(new Vector3(22.5f, 0, 36), goalie.body.position) < 0.5f, goalie.body.position.ToString());
        Assert.True(Vector3.Distance(new Vector3(22.5f, 0, -36), goalie1.body.position) < 0.5f, goalie1.body.position.ToString());

        Player carrier = Game.controller1.currentPlayer;
        // The carrier is placed 3 units in front of the goalie on z. One step later the goalie
        // must have checked it down and freed the puck.
        carrier.body.position = goalie.body.position + new Vector3(0, 0, -3);
        PuckAI.instance.Hold(carrier);
        Run("wait 0.05");
        Assert.False(carrier.canInteract);
        Assert.Null(PuckAI.instance.owner);

        // Once the goalie holds the puck, it must pass it out within one step. After that the
        // owner must no longer be the goalie and the puck must move faster than 10 units per
        // second.
        PuckAI.instance.Hold(goalie);
        Run("wait 0.05");
        Assert.NotSame(goalie, PuckAI.instance.owner);
        Assert.True(PuckAI.instance.body.velocity.magnitude > 10);
    }
}
