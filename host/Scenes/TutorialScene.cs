using UnityEngine;

/// <summary>
/// Builds the tutorial scene.
/// </summary>
public static class TutorialScene
{
    public static void Create()
    {
        Persistent.EnsureBuilt();
        Build.MainCamera(Vector3.zero, Vector3.zero);
    }
}
