using StandIn;

/// <summary>
/// Registers a builder for every scene name the game loads.
/// </summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene("main", MainScene.Create);
        Engine.RegisterScene("pregame", PregameScene.Create);
        Engine.RegisterScene("pregamemultiplayer", OnlinePregameScene.Create);
        Engine.RegisterScene("gameloading", LoadingScene.Create);
        Engine.RegisterScene("demoloading", LoadingScene.Create);
        Engine.RegisterScene("game", MatchScene.Create);
        Engine.RegisterScene("demo", MatchScene.Create);
        Engine.RegisterScene("tutorial", TutorialScene.Create);
    }
}
