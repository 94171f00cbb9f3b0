using UnityEngine;

/// <summary>
/// Builds the match scene.
/// </summary>
public static class MatchScene
{
    public static void Create()
    {
        Persistent.EnsureBuilt();
        Build.MainCamera(Vector3.zero, Vector3.zero);
    }
}
