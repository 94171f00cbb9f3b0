/*
 * Tests the team-select screen reached from the main menu's practice and versus buttons. It is
 * driven through Run with key, pad-stick and pad-button commands, and results are read from
 * on-screen text, the selection markers' parent cells, PreGameManager's static picks and audio
 * lines in the log. Teams lists the names in cell order, so Teams[i] is shown for cell "Team" + i,
 * and the cells form three rows of seven (0–6, 7–13, 14–20). Where the screen draws random
 * numbers, Seed fixes Unity's random state so the computer's roll or the countdown's pick comes
 * out as the test needs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

public class PregameTests : GameTest
{
    /// <summary>
    /// Twenty-one names, indexed by cell number 0 to 20.
    /// </summary>
    static readonly string[] Teams = { "AFRO POLAR BEARS", "BLUE HERON WARRIORS", "BLUEJAY DREAMERS", "COFFEE SQUIRRELS",
        "CYBORG SNAKES", "GREEN BEARS", "GREY WOLF NINJAS", "HOCKEY TEAM", "HOT COUGARS", "ICE BISONS", "KAMIKAZE SHEEP",
        "LUCKY RACOONS", "MIGHTY GOOSE", "MOOSE BUSTERS", "PINK GRASSHOPPERS", "ROCKY SALMONS", "SKUNK BOMBS",
        "THUNDER SQUIRRELS", "WALRUS KINGS", "WHALE TORNADOES", "WOVERINE MINERS" };

    /// <summary>
    /// Looked up on each use, since each load of the scene has its own manager.
    /// </summary>
    PreGameManager Manager { get { return UnityEngine.Object.FindObjectOfType<PreGameManager>(); } }

    /// <summary>
    /// Practice: the controller pop-up, a key closes it and team select loads (SINGLE).
    /// </summary>
    void Practice() { Run("click ButtonPractice", "tap Z", "wait 0.1"); }

    /// <summary>
    /// Versus with player 1 on the keyboard and player 2 on pad 1.
    /// </summary>
    void Versus() { Run("click ButtonVersus", "click ButtonKeyboard", "wait 0.1"); }

    /// <summary>
    /// A press held for a few frames, as a hand presses: the first frame arms the move, the next moves.
    /// </summary>
    void Key(string p_key) { Run("press " + p_key, "wait 0.05", "release " + p_key); }

    /// <summary>
    /// Player 2's first deflection, one frame long: it shows their cursor. Held longer, the same push also moves it.
    /// </summary>
    void JoinPad1() { Run("stick 1 1 0 0 0", "stick 1 0 0 0 0", "wait 0.1"); }

    /// <summary>
    /// Deflects pad 1's stick for 0.05 s, centres it and lets 0.1 s pass; "0 -1" pushes down.
    /// </summary>
    void Pad1Stick(string p_xy) { Run("stick 1 " + p_xy + " 0 0", "wait 0.05", "stick 1 0 0 0 0", "wait 0.1"); }

    /// <summary>
    /// Seeds the engine's random numbers with the first seed whose draws satisfy p_draws.
    /// </summary>
    static void Seed(Func<bool> p_draws)
    {
        // Tries seeds 0, 1, 2 and so on until p_draws is true, then reseeds, because p_draws used
        // up the draws it checked. For example, Seed(() => Random.Range(1, 20) == 19) leaves the
        // generator so the next such draw gives 19. It never returns if no seed satisfies p_draws.
        int seed = 0;
        for (Random.InitState(seed); !p_draws(); Random.InitState(++seed)) { }
        Random.InitState(seed);
    }

    /// <summary>
    /// The trailing space keeps a sound name from also matching longer names that start with it.
    /// </summary>
    int Count(string p_sound) { return log.Count(l => l.StartsWith("Audio: " + p_sound + " ")); }

    /// <summary>
    /// The cell name, such as "Team6", that an active marker sits in, or null while it is hidden.
    /// </summary>
    string Cell(GameObject p_marker) { return p_marker.activeSelf ? p_marker.transform.parent.name : null; }

    [Fact]
    public void Player1CursorAppearsOnTeam0AndMovesAfterTheIntroLock()
    {
        Practice();
        Assert.Equal("pregame", Scene());
        Assert.Equal(MainManager.eGameMode.SINGLE, MainManager.gameMode);
        // The team name stays empty until the cursor appears, and a confirm before the lock ends
        // selects nothing.
        Assert.Equal("", Text("TxtTeam1"));

        Run("wait 0.5");
        Assert.Equal(Teams[0], Text("TxtTeam1"));
        Assert.Equal(GameObject.Find("Team0").transform.position, Manager.player1HighlightObj.transform.position);
        Key("Z");
        Assert.False(Manager.player1SelectedObj.activeSelf);

        Run("wait 1.5");
        // After 2 s in total the lock is over: right moves from cell 0 to 1, and player 1's chest
        // logo becomes texture "1".
        Key("RightArrow");
        Assert.Equal(Teams[1], Text("TxtTeam1"));
        Assert.Equal(GameObject.Find("Team1").transform.position, Manager.player1HighlightObj.transform.position);
        Material chest = Resources.Load<Material>("materials/jersey/player1chest");
        Assert.Same(chest, Manager.p1jerseys[0].chestMaterial);
        Assert.Equal("1", chest.GetTexture("_LogoTex").name);

        // While the controller detector is open, Z does not confirm.
        ControllerDetector.instance.Open();
        Key("Z");
        Assert.Equal(Teams[1], Text("TxtTeam1"));
        Assert.False(Manager.player1SelectedObj.activeSelf);
    }

    [Fact]
    public void Player2JoinsWithTheFirstMoveOfTheirPadAndMakesTheMatchDouble()
    {
        Practice();
        Run("wait 2");
        // Left from cell 0 wraps to cell 6, the end of the same row.
        Key("LeftArrow");
        Assert.Equal(Teams[6], Text("TxtTeam1"));
        Assert.Equal("CPU", Text("TxtPlayer2"));
        // Samples eight times, 0.1 s apart; the prompt must be seen both shown and hidden, so it
        // blinks.
        bool[] blink = Enumerable.Range(0, 8).Select(i => { Run("wait 0.1"); return Text("TxtPressAnyKey") != null; }).ToArray();
        Assert.Contains(true, blink);
        Assert.Contains(false, blink);

        JoinPad1();

        Assert.Equal("PLAYER 2", Text("TxtPlayer2"));
        // With player 1 on cell 6, player 2's cursor appears on cell 5 and the mode becomes
        // DOUBLE.
        Assert.Equal(Teams[5], Text("TxtTeam2"));
        Assert.Equal(MainManager.eGameMode.DOUBLE, MainManager.gameMode);
        Run("wait 0.8");
        Assert.All(Enumerable.Range(0, 10), i => { Run("wait 0.1"); Assert.Null(Text("TxtPressAnyKey")); });
    }

    [Fact]
    public void PassJoinsAndConfirmsAndPlayer2sMaterialsAreKept()
    {
        Versus();
        // Pad 1's A both joins player 2 and confirms at once, on cell 6, with one confirm sound.
        Run("wait 2", "pad 1 A", "pad 1 release A");

        Assert.Equal("PLAYER 2", Text("TxtPlayer2"));
        Assert.Equal(Teams[6], Text("TxtTeam2"));
        Assert.Equal("Team6", Cell(Manager.player2SelectedObj));
        Assert.Equal(new Vector2(-3, -3), ((RectTransform)Manager.player2SelectedObj.transform).anchoredPosition);
        Assert.Equal(1, Count("BUTTON_POSITIVE"));
        Assert.Same(Resources.Load("materials/jersey/player2chest"), PreGameManager.player2ChestMaterial);
        Assert.Same(Resources.Load("materials/jersey/player2handshead"), PreGameManager.player2HeadMaterial);
        Assert.Equal("6", PreGameManager.player2ChestMaterial.GetTexture("_LogoTex").name);
        Assert.Equal("6", PreGameManager.player2HeadMaterial.GetTexture("_MainTex").name);

        Key("Z");
        Assert.Equal("Team0", Cell(Manager.player1SelectedObj));
        Assert.Equal(2, Count("BUTTON_POSITIVE"));
    }

    [Fact]
    public void Player1AloneStartsTheComputersRollThatAKeyCutsShort()
    {
        Practice();
        Run("wait 2");
        Seed(() => Random.Range(1, 20) == 19);
        Key("Z");
        Run("wait 0.6");

        // Part of the way through the roll, the timer shows 0 and a name is shown for team 2 but
        // no pick is marked yet.
        Assert.Equal("0", Text("TxtTimer"));
        Assert.Equal("CPU", Text("TxtPlayer2"));
        string rolled = Text("TxtTeam2");
        Assert.NotEqual("", rolled);
        Assert.False(Manager.player2SelectedObj.activeSelf);

        // X ends the roll early and marks a pick, and the mode stays SINGLE.
        Run("tap X", "wait 0.5");
        Assert.NotNull(Cell(Manager.player2SelectedObj));
        Assert.Equal(MainManager.eGameMode.SINGLE, MainManager.gameMode);
        Assert.Equal(Array.IndexOf(Teams, rolled) + 1, PreGameManager.player2Selected);
        Run("wait 2");
        Assert.Equal(1, Count("INTRO"));
    }

    [Fact]
    public void TheComputersRollAlwaysConfirmsATeam()
    {
        Practice();
        Run("wait 2");
        // The first seed that draws 0 tests the low end: the pick must still be a real cell, 0 to
        // 20, with its marker there.
        Seed(() => Random.Range(0, 20) == 0);
        Key("Z");
        Run("wait 2");

        Assert.InRange(PreGameManager.player2Selected, 0, 20);
        Assert.Equal("Team" + PreGameManager.player2Selected, Cell(Manager.player2SelectedObj));
    }

    [Fact]
    public void Player2ConfirmingDuringTheRollEndsIt()
    {
        Practice();
        Run("wait 2");
        Seed(() => Random.Range(1, 20) == 19);
        Key("Z");
        // Player 2 confirms 0.3 s into the roll; the roll must not change that pick later, and the
        // intro plays only once.
        Run("wait 0.3", "pad 1 A", "pad 1 release A");
        int picked = PreGameManager.player2Selected;

        Run("wait 2");
        Assert.Equal(picked, PreGameManager.player2Selected);
        Assert.Equal(1, Count("INTRO"));
    }

    [Fact]
    public void TheCountdownPicksForWhoeverHasNotConfirmed()
    {
        Versus();
        Run("wait 1");
        // The countdown starts at 30 and shows 29 after a second; at 29 s it shows 1 with player 1
        // still unpicked.
        Assert.Equal("29", Text("TxtTimer"));
        Run("wait 1", "pad 1 A", "pad 1 release A", "wait 27");
        Assert.Equal("1", Text("TxtTimer"));
        Assert.False(Manager.player1SelectedObj.activeSelf);

        Run("wait 1");
        // At 30 s it picks a cell for player 1 and the intro starts, once.
        Assert.NotNull(Cell(Manager.player1SelectedObj));
        Assert.Equal(1, Count("INTRO"));
    }

    [Fact]
    public void BothPickedPlayTheVersusIntroThenTheMatchLoads()
    {
        Versus();
        Run("wait 2");
        JoinPad1();
        // From cell 6 the stick moves down to cell 13 and then to cell 20, which player 2 confirms
        // while player 1 confirms cell 0.
        Pad1Stick("0 -1");
        Pad1Stick("0 -1");
        Run("pad 1 A", "pad 1 release A");
        Key("Z");
        Assert.False(Manager.canvasObj.activeSelf);
        Assert.True(Manager.particleObj.activeSelf);
        Assert.Equal(1, Count("INTRO"));

        Run("wait 2.5");
        // After 2.5 s the intro camera sits within 0.01 of its target position with a field of
        // view near 13.6.
        Assert.InRange(Vector3.Distance(new Vector3(0, 2.85f, -10), Camera.main.transform.position), 0, 0.01f);
        Assert.InRange(Camera.main.fieldOfView, 13.59f, 13.61f);
        Assert.True(Manager.imgPlayer1Logo.gameObject.activeInHierarchy);
        Assert.True(Manager.imgPlayer2Logo.gameObject.activeInHierarchy);
        Assert.Equal("20", Manager.imgPlayer2Logo.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal(Vector3.one, Manager.imgVs.localScale);
        Assert.Equal(2, Count("KNOCK_DOWN"));

        // The intro runs another 8 s, then the loading scene loads the match within 1.1 s, keeping
        // both picks and DOUBLE.
        Run("wait 8");
        Assert.Equal("gameloading", Scene());
        Assert.Equal("LOADING...", Text("TxtLoading"));
        Run("wait 1.1");
        Assert.Equal("game", Scene());
        Assert.Equal(0, PreGameManager.player1Selected);
        Assert.Equal(20, PreGameManager.player2Selected);
        Assert.Equal(MainManager.eGameMode.DOUBLE, MainManager.gameMode);
    }

    [Fact]
    public void BackReturnsToTheMainMenu()
    {
        Practice();
        Run("click ButtonBack", "wait 0.1");

        Assert.Equal("main", Scene());
        Assert.Equal(1, Count("BUTTON_NEGATIVE"));
    }

    [Theory]
    [InlineData(false, "LeftArrow RightArrow UpArrow LeftArrow RightArrow", "6 0 14 20 14")]
    [InlineData(false, "UpArrow UpArrow DownArrow DownArrow DownArrow", "14 7 14 0 7")]
    [InlineData(true, "UpArrow UpArrow DownArrow DownArrow DownArrow", "14 7 14 0 7")]
    public void TheCursorWrapsInsideItsRowAndBetweenTopAndBottom(bool p_pad, string p_keys, string p_cells)
    {
        // The pad variant moves the stick of pad 0 up or down only, so it is run only with up and
        // down keys.
        Run("click ButtonVersus", p_pad ? "click ButtonGamepad" : "click ButtonKeyboard", "wait 2.1");
        string[] keys = p_keys.Split(' '), cells = p_cells.Split(' ');
        for (int i = 0; i < keys.Length; i++)
        {
            if (p_pad) Run("stick 0 " + (keys[i] == "UpArrow" ? "0 1" : "0 -1") + " 0 0", "wait 0.05", "stick 0 0 0 0 0", "wait 0.1");
            else Key(keys[i]);
            Assert.Equal(Teams[int.Parse(cells[i])], Text("TxtTeam1"));
        }
    }

    [Fact]
    public void TheCursorStepsOverTheOtherPlayersCell()
    {
        Versus();
        Run("wait 2");
        JoinPad1();
        string[] keys = { "LeftArrow", "RightArrow", "UpArrow", "LeftArrow", "UpArrow", "UpArrow" };
        // With player 2 on cell 6: left from 0 skips 6 to 5, right from 5 skips 6 to 0, and up
        // from 13 skips 6 and wraps to 20.
        int[] cells = { 5, 0, 14, 20, 13, 20 };
        for (int i = 0; i < keys.Length; i++)
        {
            Key(keys[i]);
            Assert.Equal(Teams[cells[i]], Text("TxtTeam1"));
        }

        Pad1Stick("0 -1");
        // Player 2 moves down from 6 to 13, then skips player 1's cell 20 and wraps to 6.
        Assert.Equal(Teams[13], Text("TxtTeam2"));
        Pad1Stick("0 -1");
        Assert.Equal(Teams[6], Text("TxtTeam2"));
    }

    [Fact]
    public void TheCountdownsPickForPlayer1IsNeverPlayer2s()
    {
        Versus();
        Run("wait 2", "pad 1 A", "pad 1 release A", "wait 27.5");
        // Seeds so that the second of two draws over 0 to 21 gives 6, player 2's cell; player 1's
        // pick must still differ from it.
        Seed(() => { Random.Range(0, 21); return Random.Range(0, 21) == 6; });
        Run("wait 1");

        Assert.Equal(6, PreGameManager.player2Selected);
        Assert.NotEqual(6, PreGameManager.player1Selected);
        Assert.Equal("Team" + PreGameManager.player1Selected, Cell(Manager.player1SelectedObj));
    }

    [Fact]
    public void TheCountdownsPickForPlayer2IsNeverPlayer1s()
    {
        Versus();
        Run("wait 2");
        JoinPad1();
        Key("Z");
        Run("wait 27.5");
        // Seeds so that the next draw gives 0, player 1's confirmed cell; player 2's pick must
        // still differ from it.
        Seed(() => Random.Range(0, 21) == 0);
        Run("wait 1");

        Assert.Equal(0, PreGameManager.player1Selected);
        Assert.NotEqual(0, PreGameManager.player2Selected);
        Assert.Equal("Team" + PreGameManager.player2Selected, Cell(Manager.player2SelectedObj));
    }
}
