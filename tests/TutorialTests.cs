using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial, entered from the main menu's button: skating, the puck, passes, checks, shots, the help
/// texts and the tutorial menu.
/// </summary>
public class TutorialTests : GameTest
{
    public TutorialTests()
    {
        Run("click ButtonTutorial", "wait 1");
    }

    static TutorialPlayer Player(string p_name) { return GameObject.Find(p_name).GetComponent<TutorialPlayer>(); }
    static TutorialPlayer Current { get { return GameObject.Find("Controls1").GetComponent<TutorialControls>().currentPlayer; } }
    static TutorialPuckAI Puck { get { return TutorialPuckAI.instance; } }
    bool Played(string p_sound) { return log.Any(l => l.StartsWith("Audio: " + p_sound + " ")); }

    [Fact]
    public void HelpTextsShowTheBindingsOfTheDeviceUsedLast()
    {
        Assert.Equal("GET CLOSE TO OPPONENT", Text("TxtBodyCheck"));

        Run("tap C");
        Assert.Equal("GET CLOSE TO OPPONENT + C", Text("TxtBodyCheck"));
        Assert.Equal("HOLD L-SHIFT", Text("TxtSprint"));

        Run("pad 0 X", "pad 0 release X");
        Assert.Equal("GET CLOSE TO OPPONENT + X", Text("TxtBodyCheck"));
        Assert.Equal("HOLD RT", Text("TxtSprint"));
    }

    [Fact]
    public void StartOpensTheMenuWithTimeStoppedAndDoneReturnsToTheMainMenu()
    {
        Run("tap Escape");
        Assert.Equal("DONE", Text("ButtonDoneLabel"));
        Assert.Equal(0, Time.timeScale);
        Run("pad 0 START", "pad 0 release START");
        Assert.Null(Text("ButtonDoneLabel"));
        Assert.Equal(1, Time.timeScale);

        Run("tap Escape", "click ButtonCancel");
        Assert.Null(Text("ButtonDoneLabel"));
        Assert.Equal(1, Time.timeScale);

        Run("tap Escape", "click ButtonDone", "wait 1");
        Assert.Equal("main", Scene());
        Assert.Equal(1, Time.timeScale);
    }
}
