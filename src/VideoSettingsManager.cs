/*
 * Runs a video settings menu. On start it reads each saved option through the PlayerPrefs
 * accessors and writes it to a TextMeshPro label. Apart from ChangeResolution, which only shows a
 * panel, each public Change method reads one stored option, steps or toggles it, stores it, calls
 * PlayerPrefsBase.Save and refreshes its label. Window mode, frame rate and vertical sync also
 * change the live Unity setting. Stepped options wrap around at both ends. StartBenchmark resets
 * the shared FPS singleton before loading another scene.
 */
using UnityEngine;
using TMPro;

public class VideoSettingsManager : MonoBehaviour {   
    public enum eWindowMode {
        FULL_SCREEN,
        WINDOWED
    };

    /// <summary>
    /// Members carry a leading underscore because C# identifiers cannot start with a digit;
    /// ChangeFPS strips that underscore with Substring(1) to build its label, so new members must
    /// keep the underscore-plus-number form.
    /// </summary>
    public enum eFPS {
        _30,
        _60,
        _80,
        _100,
        _120,
        _200
    };

    public enum eShadows {
        OFF,
        LOW,
        MEDIUM,
        HIGH,
        VERY_HIGH
    };

    public enum eDetails {
        LOW,
        MEDIUM,
        HIGH,
        VERY_HIGH
    };

    public TextMeshProUGUI txtResolution;
    public TextMeshProUGUI txtWindowMode;
    public TextMeshProUGUI txtFPS;
    public TextMeshProUGUI txtVSync;
    public TextMeshProUGUI txtAntiAlias;    
    public TextMeshProUGUI txtShadows;
    public TextMeshProUGUI txtDetails;
    public TextMeshProUGUI txtAmbientOcclusion;    
    public TextMeshProUGUI txtBloom;    
    public TextMeshProUGUI txtMotionBlur;    
    public TextMeshProUGUI txtAverageFPS;
    public GameObject resolutionObj;
    /// <summary>
    /// Holds the resolution read in LoadData.
    /// </summary>
    Resolution prevResolution;

    void LoadData() {     
        string currentres = string.Empty;
        currentres += Screen.currentResolution;        
        Resolution res = PlayerPrefs.GetResolution();
        prevResolution = res;
        // Keeps the text before the space that precedes '@', so a string like "1920 x 1080 @ 60Hz"
        // becomes "1920 x 1080". The string must contain '@' at index 1 or later, because IndexOf
        // returns -1 when it is absent and the length would then be negative.
        txtResolution.text = string.Empty + res.ToString().Substring(0, res.ToString().IndexOf('@') - 1);
        
        eWindowMode windowMode = PlayerPrefs.GetWindowMode();
        txtWindowMode.text = string.Empty + windowMode;

        eFPS fps = PlayerPrefs.GetFPS();
        int targetFPS;
        // Turns the stored enum into its numeric rate. The default branch covers _200 and also any
        // value outside the listed members, which all show as 200.
        switch (fps) {
            case eFPS._30:
                targetFPS = 30;
                break;
            case eFPS._60:
                targetFPS = 60;
                break;
            case eFPS._80:
                targetFPS = 80;
                break;
            case eFPS._100:
                targetFPS = 100;
                break;
            case eFPS._120:
                targetFPS = 120;
                break;
            default:
                targetFPS = 200;
                break;
        }

        txtFPS.text = string.Empty + targetFPS;        
        txtVSync.text = string.Empty + (PlayerPrefs.GetIsVSyncOn() ? "ON" : "OFF");

        eShadows shadows = PlayerPrefs.GetShadows();
        txtShadows.text = string.Empty + shadows;

        eDetails details = PlayerPrefs.GetDetails();
        txtDetails.text = string.Empty + details;
        txtAntiAlias.text = string.Empty + (PlayerPrefs.GetIsAntiAliasOn() ? "ON" : "OFF");
        txtAmbientOcclusion.text = string.Empty + (PlayerPrefs.GetAmbientOcclussion() ? "ON" : "OFF");
        txtBloom.text = string.Empty + (PlayerPrefs.GetBloom() ? "ON" : "OFF");
        txtMotionBlur.text = string.Empty + (PlayerPrefs.GetMotionBlur() ? "ON" : "OFF");
        // The "0." format rounds the running average to a whole number, so 59.6 displays as "60
        // FPS".
        txtAverageFPS.text = string.Format("{0:0.} FPS", FPS.instance.fps);
    }

	/// <summary>
	/// Fills every label from stored values once, before any Change method can run.
	/// </summary>
	void Start() {
        LoadData();
    }

    /// <summary>
    /// Only activates the resolution panel; this method neither reads nor writes a stored
    /// resolution.
    /// </summary>
    public void ChangeResolution() {                
        resolutionObj.SetActive(true);
    }

    /// <summary>
    /// Flips between the two modes whatever p_dir holds, and sets Screen.fullScreen so the window
    /// changes at once.
    /// </summary>
    public void ChangeWindowMode(int p_dir) {
        eWindowMode windowMode = PlayerPrefs.GetWindowMode();
        if (windowMode == eWindowMode.FULL_SCREEN) {
            windowMode = eWindowMode.WINDOWED;
            Screen.fullScreen = false;
        }
        else {
            windowMode = eWindowMode.FULL_SCREEN;
            Screen.fullScreen = true;
        }
        txtWindowMode.text = string.Empty + windowMode;
        PlayerPrefs.SetWindowMode(windowMode);
        PlayerPrefsBase.Save();
    }

    public void ChangeFPS(int p_dir) {       
        eFPS fps = PlayerPrefs.GetFPS();
         // A positive p_dir steps up and zero or negative steps down, wrapping at both ends: _200
         // goes up to _30, and _30 goes down to _200.
         if (p_dir > 0) {
            if (fps == eFPS._30)
                fps = eFPS._60;
            else if (fps == eFPS._60)
                fps = eFPS._80;
            else if (fps == eFPS._80)
                fps = eFPS._100;
            else if (fps == eFPS._100)
                fps = eFPS._120;
            else if (fps == eFPS._120)
                fps = eFPS._200;
            else if (fps == eFPS._200)
                fps = eFPS._30;
         }
         else {
            if (fps == eFPS._30)
                fps = eFPS._200;
            else if (fps == eFPS._60)
                fps = eFPS._30;
            else if (fps == eFPS._80)
                fps = eFPS._60;
            else if (fps == eFPS._100)
                fps = eFPS._80;
            else if (fps == eFPS._120)
                fps = eFPS._100;
            else if (fps == eFPS._200)
                fps = eFPS._120;
         }

        // The enum name minus its underscore gives the label, so _120 shows as "120".
        txtFPS.text = string.Empty + fps.ToString().Substring(1);
        PlayerPrefs.SetFPS(fps);
        PlayerPrefsBase.Save();
        
        // Applied after saving. In Unity the target frame rate is ignored while
        // QualitySettings.vSyncCount is nonzero, so the value shown here takes effect only when
        // ChangeVSync has turned sync off.
        switch(fps) {
            case eFPS._30:
                Application.targetFrameRate = 30;                
                break;
            case eFPS._60:
                Application.targetFrameRate = 60;                
                break;
            case eFPS._80:
                Application.targetFrameRate = 80;                
                break;
            case eFPS._100:
                Application.targetFrameRate = 100;                
                break;
            case eFPS._120:
                Application.targetFrameRate = 120;                
                break;
            case eFPS._200:
                Application.targetFrameRate = 200;                
                break;
        }
    }
    /// <summary>
    /// Setting vSyncCount to 1 waits for every vertical blank. Setting it to 0 turns sync off,
    /// which lets Application.targetFrameRate from ChangeFPS govern.
    /// </summary>
    public void ChangeVSync() {
        bool isVSync = PlayerPrefs.GetIsVSyncOn();
        if (!isVSync) {
            PlayerPrefs.SetIsVSyncOn(true);
            txtVSync.text = "ON";
            QualitySettings.vSyncCount = 1;            
        }
        else {
            PlayerPrefs.SetIsVSyncOn(false);
            txtVSync.text = "OFF";
            QualitySettings.vSyncCount = 0;
        }
        PlayerPrefsBase.Save();        
    }

    /// <summary>
    /// Changes only the stored flag and its label; no Unity quality setting is touched in this
    /// method.
    /// </summary>
    public void ChangeAntiAlias() {        
        if (PlayerPrefs.GetIsAntiAliasOn()) {
            PlayerPrefs.SetIsAntiAliasOn(false);
            txtAntiAlias.text = "OFF";
        }
        else {
            PlayerPrefs.SetIsAntiAliasOn(true);
            txtAntiAlias.text = "ON";
        }
        PlayerPrefsBase.Save();        
    }

    /// <summary>
    /// Same wrap-around stepping as ChangeFPS over five levels: VERY_HIGH goes up to OFF, and OFF
    /// goes down to VERY_HIGH.
    /// </summary>
    public void ChangeShadows(int p_dir) {        
        eShadows shadows = PlayerPrefs.GetShadows();
        if (p_dir > 0) {
            if (shadows == eShadows.OFF)
                shadows = eShadows.LOW;
            else if (shadows == eShadows.LOW)
                shadows = eShadows.MEDIUM;
            else if (shadows == eShadows.MEDIUM)
                shadows = eShadows.HIGH;
            else if (shadows == eShadows.HIGH)
                shadows = eShadows.VERY_HIGH;
            else if (shadows == eShadows.VERY_HIGH)
                shadows = eShadows.OFF;
        }
        else {
            if (shadows == eShadows.OFF)
                shadows = eShadows.VERY_HIGH;
            else if (shadows == eShadows.LOW)
                shadows = eShadows.OFF;
            else if (shadows == eShadows.MEDIUM)
                shadows = eShadows.LOW;
            else if (shadows == eShadows.HIGH)
                shadows = eShadows.MEDIUM;
            else if (shadows == eShadows.VERY_HIGH)
                shadows = eShadows.HIGH;
        }
        PlayerPrefs.SetShadows(shadows);
        PlayerPrefsBase.Save();
        // The label reads the value back after saving, so it shows what the accessor returns
        // rather than the local variable.
        txtShadows.text = string.Empty + PlayerPrefs.GetShadows();
    }

    /// <summary>
    /// Four levels wrap the same way: VERY_HIGH goes up to LOW, and LOW goes down to VERY_HIGH.
    /// </summary>
    public void ChangeDetails(int p_dir) {
        eDetails details = PlayerPrefs.GetDetails();
        if (p_dir > 0) {
            if (details == eDetails.LOW)
                details = eDetails.MEDIUM;
            else if (details == eDetails.MEDIUM)
                details = eDetails.HIGH;
            else if (details == eDetails.HIGH)
                details = eDetails.VERY_HIGH;
            else if (details == eDetails.VERY_HIGH)
                details = eDetails.LOW;
        }
        else {
            if (details == eDetails.LOW)
                details = eDetails.VERY_HIGH;
            else if (details == eDetails.MEDIUM)
                details = eDetails.LOW;
            else if (details == eDetails.HIGH)
                details = eDetails.MEDIUM;
            else if (details == eDetails.VERY_HIGH)
                details = eDetails.HIGH;
        }
        PlayerPrefs.SetDetails(details);
        PlayerPrefsBase.Save();        
        txtDetails.text = string.Empty + PlayerPrefs.GetDetails();
    }

    /// <summary>
    /// Like ChangeAntiAlias, it only toggles the stored flag and the label.
    /// </summary>
    public void ChangeAmbientOcclussion() {        
        if (PlayerPrefs.GetAmbientOcclussion()) {
            PlayerPrefs.SetAmbientOcclussion(false);
            txtAmbientOcclusion.text = "OFF";
        }
        else {
            PlayerPrefs.SetAmbientOcclussion(true);
            txtAmbientOcclusion.text = "ON";
        }
        PlayerPrefsBase.Save();        
    }

    public void ChangeBloom() {        
        if (PlayerPrefs.GetBloom()) {
            PlayerPrefs.SetBloom(false);
            txtBloom.text = "OFF";
        }
        else {
            PlayerPrefs.SetBloom(true);
            txtBloom.text = "ON";
        }
        PlayerPrefsBase.Save();        
    }

    public void ChangeMotionBlur() {        
        if (PlayerPrefs.GetMotionBlur()) {
            PlayerPrefs.SetMotionBlur(false);
            txtMotionBlur.text = "OFF";
        }
        else {
            PlayerPrefs.SetMotionBlur(true);
            txtMotionBlur.text = "ON";
        }
        PlayerPrefsBase.Save();        
    }

    /// <summary>
    /// Clears the previous average and sample list and flags benchmark mode before the scene load,
    /// so the next scene's measurements start from zero.
    /// </summary>
    public void StartBenchmark() {
        FPS.instance.isBenchmark = true;
        FPS.instance.fps = 0;
        FPS.instance.listFPS.Clear();
        SceneLoadHandler.instance.LoadScene("demoloading");
    }
}
