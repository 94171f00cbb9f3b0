using UnityEngine;

/// <summary>
/// Builds the loading scenes ("gameloading", "demoloading"): a camera and the loading text. The
/// SceneLoadHandler loads the scene named before "loading" when it is done.
/// </summary>
public static class LoadingScene
{
    public static void Create()
    {
        Persistent.EnsureBuilt();
        Build.MainCamera(Vector3.zero, Vector3.zero);
        Build.Tmp("TxtLoading", Build.Canvas("Canvas").transform, "LOADING...");
    }
}
