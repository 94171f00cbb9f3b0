/*
 * Applies the saved video preferences when the object wakes: frame rate cap, resolution and window
 * mode, vertical sync, and shadow quality. The object survives scene changes, and after Start it
 * listens for sceneLoaded. On each load it reapplies the post-processing flags (antialiasing,
 * ambient occlusion, bloom, motion blur) to the main camera's profile, because each scene brings
 * its own main camera. Awake applies these flags once for the scene that is already open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;

public class VideoSettingsSetter : MonoBehaviour
{
    private void Awake()
    {
        // Keeps this object across scene loads so the sceneLoaded handler stays subscribed for
        // later scenes.
        DontDestroyOnLoad(gameObject);
        Resolution l_resolution = PlayerPrefs.GetResolution();
        VideoSettingsManager.eWindowMode l_windowMode = PlayerPrefs.GetWindowMode();

        VideoSettingsManager.eFPS l_FPS = PlayerPrefs.GetFPS();
        // A stored value outside these six cases leaves Application.targetFrameRate as it was.
        switch (l_FPS)
        {
            case VideoSettingsManager.eFPS._30:
                Application.targetFrameRate = 30;
                break;
            case VideoSettingsManager.eFPS._60:
                Application.targetFrameRate = 60;
                break;
            case VideoSettingsManager.eFPS._80:
                Application.targetFrameRate = 80;
                break;
            case VideoSettingsManager.eFPS._100:
                Application.targetFrameRate = 100;
                break;
            case VideoSettingsManager.eFPS._120:
                Application.targetFrameRate = 120;
                break;
            case VideoSettingsManager.eFPS._200:
                Application.targetFrameRate = 200;
                break;
        }

        // Only FULL_SCREEN requests full screen; any other window mode runs windowed at the stored
        // size.
        Screen.SetResolution(l_resolution.width, l_resolution.height, l_windowMode == VideoSettingsManager.eWindowMode.FULL_SCREEN);
        if (PlayerPrefs.GetIsVSyncOn())
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }

        VideoSettingsManager.eShadows l_shadows = PlayerPrefs.GetShadows();
        // OFF disables shadows. Every other level enables all shadow types and differs only in
        // shadow resolution. An unmatched value leaves both settings unchanged.
        switch(l_shadows)
        {
            case VideoSettingsManager.eShadows.OFF:
                QualitySettings.shadows = ShadowQuality.Disable;
                break;
            case VideoSettingsManager.eShadows.LOW:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.Low;
                break;
            case VideoSettingsManager.eShadows.MEDIUM:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.Medium;
                break;
            case VideoSettingsManager.eShadows.HIGH:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.High;
                break;
            case VideoSettingsManager.eShadows.VERY_HIGH:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
                break;
        }

        // The sceneLoaded subscription in Start comes after the first scene has loaded, so the
        // current camera is configured here.
        SetCameraPostProcessing();
    }

    private void Start()
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(Scene p_scene, LoadSceneMode p_mode)
    {
        SetCameraPostProcessing();
    }

    /// <summary>
    /// Needs a camera tagged MainCamera that carries a PostProcessingBehaviour with a profile. Each
    /// effect is switched on or off directly from its stored flag.
    /// </summary>
    private void SetCameraPostProcessing()
    {
        PostProcessingBehaviour l_postProcBeh = Camera.main.GetComponent<PostProcessingBehaviour>();
        l_postProcBeh.profile.antialiasing.enabled = PlayerPrefs.GetIsAntiAliasOn();
        l_postProcBeh.profile.ambientOcclusion.enabled = PlayerPrefs.GetAmbientOcclussion();
        l_postProcBeh.profile.bloom.enabled = PlayerPrefs.GetBloom();
        l_postProcBeh.profile.motionBlur.enabled = PlayerPrefs.GetMotionBlur();
    }
}
