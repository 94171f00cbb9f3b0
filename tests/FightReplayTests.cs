/*
 * Checks body checks, fights and the goal replay by loading a match through the base class and
 * driving it to PLAY with typed host commands. Play must run first, because it fills the c1 and c2
 * fields that CheckC2 and most tests use. The tests then either place players and the puck
 * directly and press keys, or call GameManager's fight methods straight. Results are read from
 * game state, shown UI texts, the log the base class collects, gamepad vibration and the per-team
 * stats lists.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;
using Xunit;

/// <summary>
/// Body checks, fights and the instant replay in a match: P1 on the keyboard (team 1, attacking +z), P2 on
/// gamepad 1 (team 2), loaded as team select leaves it and driven with the host's commands.
/// </summary>
public class FightReplayTests : GameTest
{
    /// <summary>
    /// A getter rather than a stored field, so each read returns the manager of the scene loaded at
    /// that moment.
    /// </summary>
    static GameManager Game { get { return GameManager.instance; } }
    /// <summary>
    /// Null until Play runs; the two-computer test declares locals of the same names because it
    /// loads the demo scene, not a match.
    /// </summary>
    Player c1, c2;

    /// <summary>A match past its intro and faceoff, in PLAY; c1 and c2 are the two centers.</summary>
    void Play(MainManager.eGameMode p_mode = MainManager.eGameMode.DOUBLE, int p_periodTime = 0)
    {
        Match(p_mode, p_periodTime);
        // Z readies P1 on the keyboard and A on gamepad 1 readies P2; MatchTests shows SETUP still
        // running at 2.9 s and PLAY by 3.2 s, so 3.1 s lands in PLAY.
        Run("tap Z", "pad 1 A", "pad 1 release A", "wait 3.1");
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        // Read once PLAY starts, when the current players are the centers; a later pass or switch
        // does not change these fields.
        c1 = Game.controller1.currentPlayer;
        c2 = Game.controller2.currentPlayer;
    }

    /// <summary>P1 checks c2, who carries the puck at rest 2 units in front of c1.</summary>
    void CheckC2()
    {
        // Two units along +z puts c2 straight ahead of c1, in the direction P1 attacks, and zeroed
        // velocity keeps him there until the check lands.
        c2.body.position = c1.body.position + new Vector3(0, 0, 2);
        c2.body.velocity = Vector3.zero;
        // Giving c2 the puck makes him the carrier, so each test can see the check knock it loose.
        PuckAI.instance.Hold(c2);
        // C is the keyboard check key, as MainMenuTests shows when CHECK gives C up to SHOOT.
        Run("tap C");
    }

    Player Team(Player p_player, PlayerStats.eType p_type)
    {
        // List.Find returns the first teammate of that type, or null when the team has none.
        return p_player.playerTeam.teamList.Find(p => p.playerStats.type == p_type);
    }

    bool Logged(string p_text) { return log.Any(l => l.Contains(p_text)); }

    [Fact]
    public void ACheckKnocksTheCarrierDownForThreeSecondsAndLoosensThePuck()
    {
        Play();
        CheckC2();
        Assert.Null(PuckAI.instance.owner);
        // Heat counts the checks taken; the first one brings it to 1.
        Assert.Equal(1, c2.playerStats.currentHeat);
        Assert.False(c2.canInteract);
        Assert.False(c2.grabber.gameObject.activeSelf);
        Assert.Equal("P2 KNOCKED DOWN", Text("TxtSystemFailP2"));
        Assert.NotNull(GameObject.Find("KnockdownEffect(Clone)"));
        Assert.True(Logged("Audio: PUNCH") && Logged("Audio: KNOCK_DOWN"));
        // Gamepad 1 in host commands is PlayerIndex.Two, so P2's pad is the one rumbling at half
        // strength on both motors.
        Assert.Equal((0.5f, 0.5f), GamePad.GetVibration(PlayerIndex.Two));

        // The knockdown lasts 3 s: afterwards c2 interacts again, the fail text is gone and the
        // rumble stops.
        Run("wait 3");
        Assert.True(c2.canInteract);
        Assert.True(c2.grabber.gameObject.activeSelf);
        Assert.Null(Text("TxtSystemFailP2"));
        Assert.Equal((0f, 0f), GamePad.GetVibration(PlayerIndex.Two));

        // With vibration turned off, the second check still raises heat to 2 but leaves both
        // motors at zero.
        InputMap.instance.isGamepadVibrate = false;
        CheckC2();
        Assert.Equal(2, c2.playerStats.currentHeat);
        Assert.Equal((0f, 0f), GamePad.GetVibration(PlayerIndex.Two));

        // Checked again while still down, he gets up once both falls are over.
        Run("wait 4");
        // Under one degree between the body's up axis and world up means c2 stands upright again;
        // the euler angles are the failure message.
        Assert.True(Vector3.Angle(c2.rotateForwardBody.target.up, Vector3.up) < 1, c2.rotateForwardBody.target.eulerAngles.ToString());
    }

    [Fact]
    public void ComputerPlayersDoNotCheckOnEasy()
    {
        Play(MainManager.eGameMode.SINGLE);
        c2.body.position = c1.body.position + new Vector3(0, 0, 2);
        PuckAI.instance.Hold(c1);
        // c2 is computer controlled in SINGLE; on EASY, calling its BodyCheck directly leaves c1
        // holding the puck and free to act.
        AIDifficulty.difficulty = AIDifficulty.eDifficulty.EASY;
        c2.playerActions.BodyCheck();
        Assert.Same(c1, PuckAI.instance.owner);
        Assert.True(c1.canInteract);

        AIDifficulty.difficulty = AIDifficulty.eDifficulty.NORMAL;
        // The same call on NORMAL knocks c1 down and frees the puck.
        c2.playerActions.BodyCheck();
        Assert.Null(PuckAI.instance.owner);
        Assert.Equal("P1 KNOCKED DOWN", Text("TxtSystemFailP1"));
    }

    [Fact]
    public void TheCheckAfterTheHeatLimitStartsAFightThatEndsInAKnockoutAndCounts()
    {
        // A 2 s period ends soon after the fight, so the intermission table with the fight counts
        // shows up.
        Play(p_periodTime: 2);
        // HEAT_TO_START_FIGHT checks raise heat up to the limit without leaving PLAY; only the
        // next check starts the fight.
        for (int i = 0; i < PlayerStats.HEAT_TO_START_FIGHT; i++) CheckC2();
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Assert.Equal(PlayerStats.HEAT_TO_START_FIGHT, c2.playerStats.currentHeat);

        CheckC2();
        Assert.Equal(GameManager.eState.FIGHT, Game.state);
        Assert.Equal(0, c2.playerStats.currentHeat);
        Assert.Null(PuckAI.instance.owner);
        // Both fighters' sticks end up with no parent and a Rigidbody of their own, so they lie
        // loose on the ice during the fight.
        Assert.All(Object.FindObjectsOfType<PlayerStickAI>().Where(s => s.owner == c1 || s.owner == c2),
            s => Assert.True(s.transform.parent == null && s.GetComponent<Rigidbody>() != null));
        Assert.Equal("FighterTarget", Camera.main.GetComponent<FollowPlayer>().target.name);

        // The fighters settle, square up within reach and raise their fists.
        Run("wait 6");
        Assert.InRange(Vector3.Distance(c1.body.position, c2.body.position), 2, 4);
        Assert.True(c1.leftHand.fightHand.transform.GetChild(0).gameObject.activeSelf);
        // Alternating Z and X taps 0.05 s apart, for at most 200 rounds, stop as soon as the state
        // leaves FIGHT.
        for (int i = 0; i < 200 && Game.state == GameManager.eState.FIGHT; i++)
        {
            Run(i % 2 == 0 ? "tap Z" : "tap X", "wait 0.05");
        }
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Assert.Equal(0, Game.fighter2HP);
        // Sixteen is full health, as the sixteenth-hit test shows; P2's human fighter is idle, so
        // fighter1 takes no hit.
        Assert.Equal(16, Game.fighter1HP);
        Assert.True(Logged("FIGHTER2 LOSE"));
        Assert.False(c2.canInteract);
        Assert.Null(PuckAI.instance.owner);
        // After the knockout the winner's normal hand model is shown again and the fist model is
        // hidden.
        Assert.True(c1.leftHand.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(c1.leftHand.fightHand.transform.GetChild(0).gameObject.activeSelf);

        Run("wait 3");
        Assert.Equal(GameManager.eState.END_PERIOD, Game.state);
        // Shown as fights won over fights: the winning team-1 center reads 1/1, the losing team-2
        // center 0/1, and wingers who never fought read 0/0.
        Assert.Equal("1/1", Text("TxtTeam1CenterFights"));
        Assert.Equal("0/1", Text("TxtTeam2CenterFights"));
        Assert.Equal("0/0", Text("TxtTeam1WingerFights"));
    }

    [Fact]
    public void AfterAGoalTheReplayRunsFromTheScorersCamerasUntilBothAreReady()
    {
        // The goal comes about 4 s after recording began, before its ring of 5 s is full.
        Play(p_periodTime: 2);
        // Moving all of team 2 to x 36 leaves their net empty.
        foreach (Player p in c2.playerTeam.teamList) p.body.position = new Vector3(36, 0, p.body.position.z);
        PuckAI.instance.Hold(c1);
        Run("press Q", "press J", "press I", "tap Space", "release Q", "release J", "release I", "wait 0.6");
        Assert.Equal(GameManager.eState.GOAL, Game.state);

        Run("wait 6.5");
        Assert.Equal("PRESS ANY BUTTON WHEN READY", Text("TxtReadyPrompt"));
        // The replay views the goal from the first of team 1's camera positions while the bodies
        // are kinematic, so physics does not move them.
        Assert.Same(Game.irm.cameraPositions1.transform.GetChild(0), Camera.main.transform.parent);
        Assert.True(c1.body.isKinematic);
        Run("wait 4.5");
        // 4.5 s later the camera has moved on to the second camera position.
        Assert.Same(Game.irm.cameraPositions1.transform.GetChild(1), Camera.main.transform.parent);

        Run("tap Z", "wait 0.5");
        Assert.Equal("P1 READY", Text("TxtP1Ready"));
        // P1 alone being ready leaves the replay camera in place.
        Assert.NotNull(Camera.main.transform.parent);
        // Once P2 is ready too the camera is unparented and physics returns, but the state stays
        // GOAL until about 1 s later, when play resumes with the puck at center.
        Run("pad 1 A", "pad 1 release A", "wait 0.1");
        Assert.Null(Camera.main.transform.parent);
        Assert.False(c1.body.isKinematic);
        Assert.Equal(GameManager.eState.GOAL, Game.state);
        Run("wait 1");
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Assert.Null(Text("TxtReadyPrompt"));
        Assert.True(Vector3.Distance(new Vector3(20, 0, 0), PuckAI.instance.transform.position) < 0.01f);

        // The intermission table: the center's shot went in, the goalie saved none.
        Run("wait 3.5");
        // The center's shot counts as 1 of 1, and team 2's goalie shows 0 saves of 1 shot.
        Assert.Equal("1/1", Text("TxtTeam1CenterShots"));
        Assert.Equal("0/1", Text("TxtTeam2GoalieSaves"));
        Assert.Equal("0/0", Text("TxtTeam1CenterPasses"));
    }

    [Fact]
    public void Fighter1IsTeam1sAndAComputerFighterPunchesOnItsOwn()
    {
        Play(MainManager.eGameMode.SINGLE);
        // The arguments come team 2 first, yet c1 is fighter1: the slots follow the teams, not the
        // call order.
        Game.EnterFightMode(c2, c1);
        Assert.Same(c1, Game.fighter1);
        Assert.Same(c2, Game.fighter2);
        Run("wait 10");
        // In 10 s the computer fighter2 lands at least one hit, while the idle human fighter1
        // lands none and keeps all 16.
        Assert.InRange(Game.fighter1HP, 0, 15);
        Assert.Equal(16, Game.fighter2HP);

        Game.EndFightModeAndBackToPlay();
        Game.EnterFightMode(c1, c2);
        Assert.Same(c1, Game.fighter1);
        Assert.Same(c2, Game.fighter2);
    }

    [Fact]
    public void TwoComputerFightersFightToAKnockout()
    {
        // The demo scene has no human controls; Engine.Step runs a first frame so its objects
        // start before the wait.
        SceneManager.LoadScene("demo");
        Engine.Step();
        Run("wait 4");
        // Squared up on a diagonal, where a fist at rest must stay clear of its own body to punch again.
        Player c1 = Game.controller1.currentPlayer, c2 = Game.controller2.currentPlayer;
        // An offset of (3, 0, 3) puts c2 about 4.24 units away.
        c2.body.position = c1.body.position + new Vector3(3, 0, 3);
        Game.EnterFightMode(c2, c1);
        Run("wait 60");
        // The message shows both health values if neither fighter reached zero within 60 s.
        Assert.True(Game.fighter1HP <= 0 || Game.fighter2HP <= 0, Game.fighter1HP + "/" + Game.fighter2HP);
        Assert.NotEqual(GameManager.eState.FIGHT, Game.state);
    }

    [Fact]
    public void TheSixteenthHitOnAFighterKnocksHimOutAndCountsAsHisLoss()
    {
        Play();
        Run("wait 0.1");
        Game.EnterFightMode(c1, c2);
        // FightHit takes the fighter who is hit: 15 hits on c1 leave him at 16 - 15 = 1, and one
        // hit on c2 leaves 15.
        for (int i = 0; i < 15; i++) Game.FightHit(c1);
        Game.FightHit(c2);
        Assert.Equal(GameManager.eState.FIGHT, Game.state);
        Assert.Equal(1, Game.fighter1HP);
        Assert.Equal(15, Game.fighter2HP);

        // The sixteenth hit ends the fight at once: PLAY resumes and fighter1 is cleared.
        Game.FightHit(c1);
        Assert.Equal(GameManager.eState.PLAY, Game.state);
        Assert.Null(Game.fighter1);
        Assert.False(c1.canInteract);
        Assert.True(c2.canInteract);
        GameStats.Stats lost = GameStats.instance.team1Stats.Find(s => s.player == c1);
        GameStats.Stats won = GameStats.instance.team2Stats.Find(s => s.player == c2);
        // The loser's record gains one fight and one bad fight, the winner's one fight with no bad
        // fight.
        Assert.Equal((1, 1), (lost.fightsTotal, lost.fightBad));
        Assert.Equal((1, 0), (won.fightsTotal, won.fightBad));
    }

    [Fact]
    public void AFightKnocksAwaySkatersNearEitherFighterOrTheirMidpointButNoGoalie()
    {
        Play();
        // The fighters stand at z 0 and z 8, so their midpoint is (20, 0, 4); team 1's winger is 4
        // from c1, team 2's winger 4.5 from the midpoint, the defenseman 12 from c2, and the
        // goalie only 1 from c2.
        Vector3[] at = { new Vector3(20, 0, 0), new Vector3(20, 0, 8), new Vector3(24, 0, 0), new Vector3(24.5f, 0, 4),
            new Vector3(20, 0, 20), new Vector3(21, 0, 8) };
        Player[] players = { c1, c2, Team(c1, PlayerStats.eType.WINGER), Team(c2, PlayerStats.eType.WINGER),
            Team(c1, PlayerStats.eType.DEFENSEMAN), Team(c2, PlayerStats.eType.GOALIE) };
        for (int i = 0; i < at.Length; i++) players[i].body.position = at[i];

        Game.EnterFightMode(c1, c2);
        // Both wingers are knocked out of play, so the reach is at least 4.5 units.
        Assert.False(players[2].canInteract);
        Assert.False(players[3].canInteract);
        // The defenseman 12 away keeps playing, and so does the goalie right beside c2, since
        // goalies are left out.
        Assert.True(players[4].canInteract);
        Assert.True(players[5].canInteract);
        // The two fighters themselves stay able to interact.
        Assert.True(c1.canInteract && c2.canInteract);
    }
}
