using UnityEngine;

/// <summary>
/// Builds the pregame scene.
/// </summary>
public static class PregameScene
{
    public static void Create()
    {
        Persistent.EnsureBuilt();
        Build.MainCamera(Vector3.zero, Vector3.zero);
    }
}
