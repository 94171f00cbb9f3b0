/*
 * Drives the tutorial scene through scripted input with GameTest's Run, then asserts on skater and
 * puck bodies, puck ownership, the "Audio:" entries in the log and UI texts. xUnit builds a new
 * instance for each test, so the constructor reopens the tutorial every time and each scenario
 * starts with the opponent holding the puck. Skaters are found by object name. Several tests share
 * CheckAndTakePuck, whose timing leaves the Center holding the puck.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial, entered from the main menu's button: skating, the puck, passes, checks, shots, the help
/// texts and the tutorial menu. The Center (controlled) starts 8 units below the opponent, who holds the
/// puck on its spot at centre ice.
/// </summary>
public class TutorialTests : GameTest
{
    public TutorialTests()
    {
        Run("click ButtonTutorial", "wait 1");
    }

    static TutorialPlayer Player(string p_name) { return GameObject.Find(p_name).GetComponent<TutorialPlayer>(); }
    /// <summary>
    /// The skater that input currently drives; a pass moves control to the receiver before the puck
    /// arrives.
    /// </summary>
    static TutorialPlayer Current { get { return GameObject.Find("Controls1").GetComponent<TutorialControls>().currentPlayer; } }
    static TutorialPuckAI Puck { get { return TutorialPuckAI.instance; } }
    /// <summary>
    /// The trailing space stops a name from also counting longer sound names that start with it.
    /// </summary>
    int Played(string p_sound) { return log.Count(l => l.StartsWith("Audio: " + p_sound + " ")); }

    /// <summary>
    /// Skates the Center up to the opponent, checks it and picks up the loose puck.
    /// </summary>
    void CheckAndTakePuck()
    {
        // Holding UpArrow for 1.2 s closes the 8-unit gap before the check; the final 0.3 s gives
        // the Center time to pick the loose puck up.
        Run("press UpArrow", "wait 1.2", "tap C", "release UpArrow", "wait 0.3");
    }

    [Fact]
    public void SkatingMovesTheCurrentSkaterAndSprintMakesItFaster()
    {
        Run("press DownArrow", "wait 1");
        // DownArrow skates toward negative z, so the speed is the negated z velocity.
        float walk = -Player("Center").body.velocity.z;
        Run("press LeftShift", "wait 1");
        float sprint = -Player("Center").body.velocity.z;

        Assert.True(walk > 7, "walk " + walk);
        Assert.True(sprint > 12, "sprint " + sprint);
        Assert.True(Player("Center").body.position.z < -20);
    }

    [Fact]
    public void CheckKnocksDownTheOpposingCarrierAndLoosensThePuck()
    {
        Assert.Equal(Player("Opponent"), Puck.owner);

        Run("press UpArrow", "wait 1.2", "tap C");

        Assert.Equal(1, Played("PUNCH"));
        Assert.Equal(1, Played("KNOCK_DOWN"));
        Assert.Null(Puck.owner);
        Assert.False(Player("Opponent").canInteract);
        // One check adds exactly one point of heat.
        Assert.Equal(1, Player("Opponent").playerStats.currentHeat);
        Run("wait 3.1");
        // The knock-down lasts less than 3.1 s.
        Assert.True(Player("Opponent").canInteract);

        // Checked again before it is up, as if it had won the puck back: it still ends upright.
        TutorialPlayer opponent = Player("Opponent");
        // Release then Hold makes the opponent a carrier again, because a check only reaches an
        // opposing carrier.
        Puck.Release();
        Puck.Hold(opponent);
        Run("release UpArrow");
        // Two units behind the opponent, within check reach.
        Player("Center").body.position = opponent.body.position + Vector3.back * 2;
        Run("tap C", "wait 4");
        Assert.Equal(2, Played("KNOCK_DOWN"));
        // Its rotation target is back within 1 degree of upright.
        Assert.True(Vector3.Angle(Vector3.up, opponent.rotateForwardBody.target.up) < 1, opponent.rotateForwardBody.target.eulerAngles.ToString());
    }

    [Fact]
    public void SkaterPicksUpTheLoosePuck()
    {
        CheckAndTakePuck();

        Assert.Equal(2, Played("GET_PUCK"));
        Assert.Equal(Player("Center"), Puck.owner);
        Assert.True(Player("Center").isHoldingPuck);
    }

    [Fact]
    public void PassGivesPuckAndControlToTheNearTeammateAndPass2ToTheFarOne()
    {
        CheckAndTakePuck();

        // Z goes to the Winger, the near teammate; control switches at once, the puck takes up to
        // a second.
        Run("tap Z");
        Assert.Equal(Player("Winger"), Current);
        Run("wait 1");
        Assert.Equal(Player("Winger"), Puck.owner);

        Run("tap X");
        Assert.Equal(Player("Defenseman"), Current);
        // The far teammate needs a longer wait for the puck.
        Run("wait 1.5");
        Assert.Equal(Player("Defenseman"), Puck.owner);
    }

    [Fact]
    public void AimedShotIntoTheGoalPutsThePuckBackOnItsSpot()
    {
        CheckAndTakePuck();
        // Within 15 units of the aim, where shots fly true.
        Run("press UpArrow", "wait 4.5", "release UpArrow");
        Transform aim = Player("Center").goal.aim;

        Run("press Q", "press I");
        Assert.True(aim.gameObject.activeSelf);
        Assert.Equal(Player("Center").goal.transList[(int)TutorialGoalShootAreaManager.ePositions.TOP].position, aim.position);
        Run("release I", "tap Space");
        Assert.Null(Puck.owner);
        Assert.True(Puck.body.velocity.z > 50);

        Run("wait 1", "release Q");
        // A goal returns the puck to its spot at (20, 0, 0) and stops it.
        Assert.True(Vector3.Distance(new Vector3(20, 0, 0), Puck.transform.position) < 0.01f);
        Assert.True(Puck.body.velocity.magnitude < 0.2f);
        // Releasing Q hides the aim again.
        Assert.False(aim.gameObject.activeSelf);
    }

    [Fact]
    public void StuckPuckIsPutBackWithAWhistle()
    {
        Run("press UpArrow", "wait 1.2", "tap C", "release UpArrow");
        // As if a bounce had left the loose puck on the roof of a net.
        Puck.transform.position = new Vector3(20, 2, TutorialScene.GOAL_Z + 1);
        Puck.body.velocity = Vector3.zero;

        // The whistle comes between 4.5 and 5.5 s after the puck stopped.
        Run("wait 4.5");
        Assert.Equal(0, Played("WHISTLE"));
        Run("wait 1");
        Assert.Equal(1, Played("WHISTLE"));
        Assert.Equal(new Vector3(20, 0, 0), Puck.transform.position);
    }

    [Fact]
    public void HelpTextsShowTheBindingsOfTheDeviceUsedLast()
    {
        // With no device used yet, the text has no binding.
        Assert.Equal("GET CLOSE TO OPPONENT", Text("TxtBodyCheck"));

        Run("tap C");
        Assert.Equal("GET CLOSE TO OPPONENT + C", Text("TxtBodyCheck"));
        Assert.Equal("HOLD L-SHIFT", Text("TxtSprint"));

        // Using pad 0 switches every help text to gamepad bindings.
        Run("pad 0 X", "pad 0 release X");
        Assert.Equal("GET CLOSE TO OPPONENT + X", Text("TxtBodyCheck"));
        Assert.Equal("HOLD RT", Text("TxtSprint"));
    }

    [Fact]
    public void StartOpensTheMenuWithTimeStoppedAndDoneReturnsToTheMainMenu()
    {
        Vector3 start = Player("Center").body.position;
        // With time stopped, the held UpArrow must not move the Center.
        Run("tap Escape", "press UpArrow", "wait 1");
        Assert.Equal("DONE", Text("ButtonDoneLabel"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(start, Player("Center").body.position);
        // START on the pad closes the menu just as Escape opens it.
        Run("release UpArrow", "pad 0 START", "pad 0 release START");
        Assert.Null(Text("ButtonDoneLabel"));
        Assert.Equal(1, Time.timeScale);

        Run("tap Escape", "click ButtonCancel");
        Assert.Null(Text("ButtonDoneLabel"));
        Assert.Equal(1, Time.timeScale);

        Run("tap Escape", "click ButtonDone", "wait 1");
        Assert.Equal("main", Scene());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CheckReachesOnlyAnOpposingCarrierWithinReach()
    {
        // From 8 units away this check plays no PUNCH; after the pickup the opponent no longer
        // carries, so the last tap plays none either.
        Run("tap C");
        CheckAndTakePuck();
        Run("wait 1", "tap C");

        Assert.Equal(1, Played("PUNCH"));
        Assert.Equal(Player("Center"), Puck.owner);
    }

    [Fact]
    public void FastShotIntoAnOpponentKnocksItDown()
    {
        CheckAndTakePuck();
        Run("wait 3");
        TutorialPlayer opponent = Player("Opponent");
        // Its stick in the path of the shot at the goal.
        opponent.body.position = new Vector3(20 - TutorialSkater.HOLDER_DISTANCE, 0, 16);
        opponent.body.velocity = Vector3.zero;
        opponent.rotateForwardBody.target.rotation = Quaternion.Euler(0, 90, 0);

        Run("press Q", "tap Space");
        // From about 32 units away the shot flies off the aim spot.
        Assert.True(Vector3.Angle(Puck.body.velocity, Player("Center").goal.aim.position - Puck.body.position) > 2);
        Run("release Q", "wait 0.5");

        // The puck rings on the stick, and the hit counts as the second knock-down.
        Assert.Equal(1, Played("HIT_METAL"));
        Assert.Equal(2, Played("KNOCK_DOWN"));
        Assert.False(opponent.canInteract);
    }

    [Fact]
    public void SkaterThatCannotInteractIsNotDrivenByTheHeldDirection()
    {
        Run("press DownArrow", "wait 0.5");
        TutorialPlayer center = Player("Center");
        float speed = center.body.velocity.magnitude;

        // Taking interaction away must let the skater slow down even with DownArrow still held.
        center.canInteract = false;
        Run("wait 1");

        Assert.True(center.body.velocity.magnitude < speed, center.body.velocity.magnitude + " after " + speed);
    }
}
