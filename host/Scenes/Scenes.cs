using StandIn;

/// <summary>
/// Registers a builder for every scene name the game loads.
/// </summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene("main", MainScene.Create);
    }
}
