/*
 * Builds the objects that the scene builders expect to exist already: the controller detector with
 * its hidden prompt, the sound, scene-load, frame-rate, lobby and networking managers, and the
 * searching canvas. Each scene's Create calls EnsureBuilt first.
 */
using UnityEngine;

/// <summary>
/// The game's singletons that live across scene loads, each made once, the first time a scene is built.
/// </summary>
public static class Persistent
{
    public static void EnsureBuilt()
    {
        // An existing ControllerDetector means the whole set was built before, so every later call
        // returns here and adds no duplicates.
        if (Object.FindObjectOfType<ControllerDetector>() != null) return;

        GameObject detectorObj = Build.Obj("ControllerDetector");
        ControllerDetector detector = detectorObj.AddComponent<ControllerDetector>();
        Canvas popUpCanvas = Build.Canvas("ControllerPopUp", detectorObj.transform);
        Build.Tmp("TxtControllerPopUp", popUpCanvas.transform, "PRESS ANY BUTTON ON YOUR CONTROLLER");
        // The prompt canvas starts inactive, and the detector holds that canvas object.
        popUpCanvas.gameObject.SetActive(false);
        detector.popUpObj = popUpCanvas.gameObject;

        Build.Obj("SfxManager").AddComponent<SfxManager>();
        Build.Obj("SceneLoadHandler").AddComponent<SceneLoadHandler>();
        Build.Obj("FPS").AddComponent<FPS>();
        Build.Obj("LobbyManager").AddComponent<LobbyManager>();
        Build.Obj("GameNetworkingManager").AddComponent<GameNetworkingManager>();

        Canvas searchCanvas = Build.Canvas("SearchingManager");
        searchCanvas.gameObject.AddComponent<SearchingManager>();
        Build.Tmp("TxtSearching", searchCanvas.transform, "SEARCHING FOR A MATCH...");
    }
}
