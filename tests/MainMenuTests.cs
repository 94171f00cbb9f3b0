using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void StartsAtTheMainMenuAndAClickReachesMainManager()
    {
        Assert.Equal("main", Scene());
        Assert.Equal("PRACTICE", Text("ButtonPracticeLabel"));
        Assert.Null(Text("ButtonCloseSettingsLabel"));

        Run("click ButtonSettings");

        Assert.Equal("BACK", Text("ButtonCloseSettingsLabel"));
    }
}
