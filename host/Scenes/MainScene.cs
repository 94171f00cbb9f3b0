/*
 * Builds the main menu in code. MainManager, the camera and a canvas come first. The canvas gets
 * five holders, and only MainHolder starts active. Each holder is then filled with buttons whose
 * onClick listeners call into MainManager, the settings managers, the resolution picker or
 * LobbyManager. The built objects are written straight into those components' fields, so they hold
 * their UI from the start. The order of steps matters: the canvas must be stored before
 * BuildSettings, and the practice button must exist before the EventSystem that selects it.
 */
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the main menu ("main"): MainManager and its canvas with the settings, controls, resolution
/// picker, custom player and match-found panels, the EventSystem and the camera.
/// </summary>
public static class MainScene
{
    public static void Create()
    {
        // Runs before any object of the scene is made, as in the other scene builders.
        Persistent.EnsureBuilt();
        // MainManager is made first so that its Start (which initialises the prefs and the button sounds)
        // runs before every other Start of the scene.
        MainManager main = Build.Obj("MainManager").AddComponent<MainManager>();
        // The camera sits one unit up and ten back, with no rotation, so it faces along +z.
        Build.MainCamera(new Vector3(0, 1, -10), Vector3.zero);

        Canvas canvas = Build.Canvas("Canvas");
        // BuildSettings later parents the resolution picker to main.canvas, so this assignment has
        // to come before that call.
        main.canvas = canvas;
        Transform root = canvas.transform;

        // Only MainHolder starts active. The other four holders are made inactive and stay hidden
        // until a button or MainManager switches them on.
        main.mainHolder = Build.Ui("MainHolder", root);
        main.controlsPopupHolder = Build.Ui("ControlsPopup", root, false);
        main.settingsHolder = Build.Ui("SettingsHolder", root, false);
        main.playerCustomHolder = Build.Ui("PlayerCustomHolder", root, false);
        main.matchFoundHolder = Build.Ui("MatchFoundHolder", root, false);

        Transform mainHolder = main.mainHolder.transform;
        // The practice button is kept because the EventSystem built at the end selects it first.
        Button practice = Build.Button("ButtonPractice", mainHolder, "PRACTICE", main.ButtonPractice);
        Build.Button("ButtonVersus", mainHolder, "VERSUS", () => {
            // The popup is activated before the search on the next line. GetComponentInChildren
            // skips inactive objects, so in the other order it would find nothing. Its first
            // Button in hierarchy order is ButtonKeyboard, because the text before it has no
            // Button.
            main.controlsPopupHolder.SetActive(true);
            main.controlsPopupHolder.GetComponentInChildren<Button>().Select();
        });
        Build.Button("ButtonSettings", mainHolder, "SETTINGS", main.ButtonSettings);
        Button online = Build.Button("ButtonOnlineMatch", mainHolder, "ONLINE MATCH", main.ButtonOnlineMatch);
        // This finds the button's TMP label, which is its only TMP child; the deactivated mark
        // added next is an Image.
        main.txtOnlineMatchButton = online.GetComponentInChildren<TextMeshProUGUI>();
        // The deactivated mark is a child of the online button and starts hidden.
        main.btnOnlineDeactivateObj = Build.Image("OnlineMatchDeactivated", online.transform, false).gameObject;
        Build.Button("ButtonTutorial", mainHolder, "TUTORIAL", main.ButtonTutorial);
        // Kept so that the custom panel's BACK button can give the focus back to it.
        Button customPlayer = Build.Button("ButtonCustomPlayer", mainHolder, "CUSTOM PLAYER", main.ShowCustomPlayer);
        Build.Button("ButtonExit", mainHolder, "EXIT", main.ButtonExit);

        Transform popup = main.controlsPopupHolder.transform;
        Build.Tmp("TxtSelectControls", popup, "SELECT CONTROLS");
        // The argument picks the control scheme: 0 for keyboard and gamepad, 1 for two gamepads.
        Build.Button("ButtonKeyboard", popup, "P1 KEYBOARD / P2 GAMEPAD", () => main.ButtonSelectControls(0));
        Build.Button("ButtonGamepad", popup, "GAMEPADS", () => main.ButtonSelectControls(1));
        Build.Button("ButtonCloseControls", popup, "BACK", main.CloseSelectControls);

        BuildSettings(main);

        Transform custom = main.playerCustomHolder.transform;
        Build.Tmp("TxtCustomPlayer", custom, "CUSTOM PLAYER");
        // The name input gets an EventTrigger like the buttons do. No MainManager field points to
        // it.
        GameObject input = Build.Ui("InputPlayerName", custom);
        input.AddComponent<TMP_InputField>();
        input.AddComponent<EventTrigger>();
        // BACK gives the focus back to the button that opened the panel, as the scene's onClick call does.
        Build.Button("ButtonCloseCustomPlayer", custom, "BACK", main.HideCustomPlayer, customPlayer.Select);

        // ShowMatchFound hides children 2 and 3 of child(0).child(1) each time the panel opens.
        GameObject panel = Build.Ui("MatchFoundPanel", main.matchFoundHolder.transform);
        // The creation order fixes the indices ShowMatchFound relies on. The title is child 0 of
        // the panel and the content is child 1. In the content, child 0 is the match text, 1 the
        // buttons, 2 the waiting text and 3 the declined text. Inserting or reordering lines here
        // shifts which objects get hidden.
        Build.Tmp("TxtMatchFoundTitle", panel.transform, "ONLINE MATCH");
        GameObject content = Build.Ui("MatchFoundContent", panel.transform);
        Build.Tmp("TxtMatchFound", content.transform, "MATCH FOUND");
        GameObject buttons = Build.Ui("MatchFoundButtons", content.transform);
        // LobbyManager.instance is read when the button is clicked, not while the scene is built.
        // The instance only has to exist by the time of the click.
        Build.Button("ButtonAcceptMatch", buttons.transform, "ACCEPT", () => LobbyManager.instance.AcceptMatch());
        Build.Button("ButtonDeclineMatch", buttons.transform, "DECLINE", () => LobbyManager.instance.DeclineMatch());
        Build.Tmp("TxtWaitingOpponent", content.transform, "WAITING FOR OPPONENT...");
        Build.Tmp("TxtOpponentDeclined", content.transform, "OPPONENT DECLINED");

        // Both decline objects sit directly under the canvas, outside every holder, and start
        // inactive.
        main.imgDeclineMatchMaking = Build.Image("ImgDeclineMatchMaking", root, false).gameObject;
        main.txtDeclineMatch = Build.Tmp("TxtDeclineMatch", root, "", false);

        BuildDetails();

        // Built after all the buttons, because it needs the practice button's GameObject to select
        // first.
        Build.EventSystem(practice.gameObject);

        // A VideoSettingsSetter is added only when none can be found, so the scene never holds
        // two.
        if (Object.FindObjectOfType<VideoSettingsSetter>() == null)
        {
            Build.Obj("VideoSettingsSetter").AddComponent<VideoSettingsSetter>();
        }
    }

    /// <summary>
    /// The settings panel: audio, video (with the resolution picker) and controls, each manager on the
    /// panel itself so that its Start runs when the panel first opens.
    /// </summary>
    static void BuildSettings(MainManager p_main)
    {
        Transform settings = p_main.settingsHolder.transform;
        // The three managers share the settings holder object itself rather than sitting on child
        // panels.
        AudioSettingsManager audio = p_main.settingsHolder.AddComponent<AudioSettingsManager>();
        VideoSettingsManager video = p_main.settingsHolder.AddComponent<VideoSettingsManager>();
        ControlsSettingsManager controls = p_main.settingsHolder.AddComponent<ControlsSettingsManager>();

        Transform audioPanel = Build.Ui("AudioPanel", settings).transform;
        // Each volume has a pair of buttons that step the level by -1 or +1.
        Build.Button("ButtonMusicDown", audioPanel, "MUSIC -", () => audio.ChangeMusicVolume(-1));
        Build.Button("ButtonMusicUp", audioPanel, "MUSIC +", () => audio.ChangeMusicVolume(1));
        // The bar is built after its buttons, so it follows them in hierarchy order.
        audio.musicVolume = Bar("MusicBar", audioPanel);
        Build.Button("ButtonSfxDown", audioPanel, "EFFECTS -", () => audio.ChangeSfxVolume(-1));
        Build.Button("ButtonSfxUp", audioPanel, "EFFECTS +", () => audio.ChangeSfxVolume(1));
        audio.sfxVolume = Bar("SfxBar", audioPanel);
        Build.Button("ButtonVoice", audioPanel, "VOICE", audio.ChangeVoice);
        // The voice label is a legacy Text, unlike the TMP labels around it. Show and Texts handle
        // both kinds.
        audio.txtVoice = Build.Text("TxtVoice", audioPanel);

        Transform videoPanel = Build.Ui("VideoPanel", settings).transform;
        // The resolution button is kept and passed to the picker as its oldButton.
        Button resolution = Build.Button("ButtonResolution", videoPanel, "RESOLUTION", video.ChangeResolution);
        video.txtResolution = Build.Tmp("TxtResolution", videoPanel);
        // Window mode, frame cap, shadows and details each get a single button, which always steps
        // the value by +1.
        video.txtWindowMode = Row(videoPanel, "WindowMode", "WINDOW MODE", () => video.ChangeWindowMode(1));
        video.txtFPS = Row(videoPanel, "FPS", "FRAME CAP", () => video.ChangeFPS(1));
        video.txtVSync = Row(videoPanel, "VSync", "VSYNC", video.ChangeVSync);
        video.txtAntiAlias = Row(videoPanel, "AntiAlias", "ANTI-ALIASING", video.ChangeAntiAlias);
        video.txtShadows = Row(videoPanel, "Shadows", "SHADOWS", () => video.ChangeShadows(1));
        video.txtDetails = Row(videoPanel, "Details", "DETAILS", () => video.ChangeDetails(1));
        video.txtAmbientOcclusion = Row(videoPanel, "AmbientOcclusion", "AMBIENT OCCLUSION", video.ChangeAmbientOcclussion);
        video.txtBloom = Row(videoPanel, "Bloom", "BLOOM", video.ChangeBloom);
        video.txtMotionBlur = Row(videoPanel, "MotionBlur", "MOTION BLUR", video.ChangeMotionBlur);
        video.txtAverageFPS = Build.Tmp("TxtAverageFPS", videoPanel);
        Build.Button("ButtonBenchmark", videoPanel, "BENCHMARK", video.StartBenchmark);
        // The picker is parented to the canvas, not the settings holder, so its visibility does
        // not depend on the settings panel. txtResolution is already set when it is passed here.
        video.resolutionObj = BuildResolutionPicker(p_main.canvas.transform, resolution, video.txtResolution);

        BuildControls(p_main, controls, settings);

        // BACK comes after the three panels, so it is the holder's last child.
        Build.Button("ButtonCloseSettings", settings, "BACK", p_main.HideSettings);
    }

    /// <summary>
    /// Nine bar segments; a level of N shows the first N.
    /// </summary>
    static Transform Bar(string p_name, Transform p_parent)
    {
        Transform bar = Build.Ui(p_name, p_parent).transform;
        // The loop runs from 1 to 9, so the segments are named MusicBar1 to MusicBar9 and are
        // children 0 to 8. For example, a level of 3 would show MusicBar1 to MusicBar3.
        for (int i = 1; i <= 9; i++)
        {
            Build.Tmp(p_name + i, bar, "|");
        }
        return bar;
    }

    static GameObject BuildResolutionPicker(Transform p_canvas, Button p_oldButton, TextMeshProUGUI p_txtResolution)
    {
        // Starts hidden; VideoSettingsManager holds it as resolutionObj.
        GameObject pickerObj = Build.Ui("ResolutionPicker", p_canvas, false);
        FillUpResolution picker = pickerObj.AddComponent<FillUpResolution>();

        // The button prefab: Button and EventTrigger, the label and a highlight as children 0 and 1.
        GameObject prefab = Build.Button("ButtonResolutionOption", null, "").gameObject;
        // Added after the label, so the highlight is child 1 of every option button.
        Build.Image("Highlight", prefab.transform);
        picker.buttonObj = Engine.MakePrefab(prefab);

        GameObject content = Build.Ui("ResolutionContent", pickerObj.transform);
        // The option buttons placed in contentHolder are stacked vertically, 10 units apart.
        content.AddComponent<VerticalLayoutGroup>().spacing = 10;
        picker.contentHolder = (RectTransform)content.transform;
        picker.btnCancel = Build.Button("ButtonResolutionCancel", pickerObj.transform, "CANCEL", picker.ButtonCancel);
        // The cancel and OK buttons get the same layout as the option template: label at child 0,
        // highlight at child 1.
        Build.Image("Highlight", picker.btnCancel.transform);
        picker.btnOk = Build.Button("ButtonResolutionOk", pickerObj.transform, "OK", picker.ButtonOK);
        Build.Image("Highlight", picker.btnOk.transform);
        // The countdown text starts hidden.
        picker.countdown = Build.Tmp("TxtCountdown", pickerObj.transform, "", false);
        picker.oldButton = p_oldButton;
        picker.txtResolution = p_txtResolution;
        return pickerObj;
    }

    /// <summary>
    /// The three controls panels. Their buttons show one panel, hide the other two and load its labels,
    /// as the scene's onClick calls do.
    /// </summary>
    static void BuildControls(MainManager p_main, ControlsSettingsManager p_controls, Transform p_settings)
    {
        Transform panel = Build.Ui("ControlsPanel", p_settings).transform;
        p_main.keyboardControlsHolder = Build.Ui("KeyboardControlsHolder", panel, false);
        p_main.gamepadControlsHolder = Build.Ui("GamepadControlsHolder", panel, false);
        p_main.deviceControlsHolder = Build.Ui("DeviceControlsHolder", panel, false);
        // The lambda below captures this array, so all three buttons share the same set of
        // holders.
        GameObject[] holders = { p_main.keyboardControlsHolder, p_main.gamepadControlsHolder, p_main.deviceControlsHolder };
        // Deactivates every holder except the one passed in. On a click, listeners run in the
        // order they were added: hideOthers, then the Show call, then the Load call.
        System.Action<GameObject> hideOthers = shown => {
            foreach (GameObject holder in holders) if (holder != shown) holder.SetActive(false);
        };
        Build.Button("ButtonKeyboardControls", panel, "KEYBOARD",
            () => hideOthers(p_main.keyboardControlsHolder), p_main.ShowKeyboardControls, p_controls.LoadKeyboardData);
        // ShowGamepadControls is always called with 0 from this button.
        Build.Button("ButtonGamepadControls", panel, "GAMEPAD",
            () => hideOthers(p_main.gamepadControlsHolder), () => p_main.ShowGamepadControls(0), p_controls.LoadGamepadData);
        Build.Button("ButtonDeviceControls", panel, "DEVICES",
            () => hideOthers(p_main.deviceControlsHolder), p_main.ShowDeviceControls, p_controls.LoadDeviceData);

        Transform keys = p_main.keyboardControlsHolder.transform;
        // Each Row makes the button "Button<name>" and returns the label "Txt<name>", which
        // becomes the manager's field.
        p_controls.txtKeyPass = Row(keys, "KeyPass", "PASS", p_controls.ChangeKeyboardPass);
        p_controls.txtKeyPass2 = Row(keys, "KeyPass2", "PASS 2", p_controls.ChangeKeyboardPass2);
        p_controls.txtKeySprint = Row(keys, "KeySprint", "SPRINT", p_controls.ChangeKeyboardSprint);
        p_controls.txtKeyCheck = Row(keys, "KeyCheck", "CHECK", p_controls.ChangeKeyboardCheck);
        p_controls.txtKeyAim = Row(keys, "KeyAim", "AIM", p_controls.ChangeKeyboardAim);
        p_controls.txtKeyShoot = Row(keys, "KeyShoot", "SHOOT", p_controls.ChangeKeyboardShoot);
        p_controls.txtKeyShoot2 = Row(keys, "KeyShoot2", "SHOOT 2", p_controls.ChangeKeyboardShoot2);
        p_controls.txtKeyAimUp = Row(keys, "KeyAimUp", "AIM UP", p_controls.ChangeAimUp);
        p_controls.txtKeyAimDown = Row(keys, "KeyAimDown", "AIM DOWN", p_controls.ChangeAimDown);
        p_controls.txtKeyAimLeft = Row(keys, "KeyAimLeft", "AIM LEFT", p_controls.ChangeAimLeft);
        p_controls.txtKeyAimRight = Row(keys, "KeyAimRight", "AIM RIGHT", p_controls.ChangeAimRight);
        p_controls.txtKeyUp = Row(keys, "KeyUp", "UP", p_controls.ChangeMoveUp);
        p_controls.txtKeyDown = Row(keys, "KeyDown", "DOWN", p_controls.ChangeMoveDown);
        p_controls.txtKeyLeft = Row(keys, "KeyLeft", "LEFT", p_controls.ChangeMoveLeft);
        p_controls.txtKeyRight = Row(keys, "KeyRight", "RIGHT", p_controls.ChangeMoveRight);

        Transform pad = p_main.gamepadControlsHolder.transform;
        p_controls.txtGamePadPass = Row(pad, "GamePadPass", "PASS", p_controls.ChangeGamepadPass);
        p_controls.txtGamePadPass2 = Row(pad, "GamePadPass2", "PASS 2", p_controls.ChangeGamepadPass2);
        p_controls.txtGamePadSprint = Row(pad, "GamePadSprint", "SPRINT", p_controls.ChangeGamepadSprint);
        p_controls.txtGamePadCheck = Row(pad, "GamePadCheck", "CHECK", p_controls.ChangeGamepadCheck);
        p_controls.txtGamePadAim = Row(pad, "GamePadAim", "AIM", p_controls.ChangeGamepadAim);
        p_controls.txtGamePadShoot = Row(pad, "GamePadShoot", "SHOOT", p_controls.ChangeGamepadShoot);
        p_controls.txtGamePadInvertAim = Row(pad, "GamePadInvertAim", "INVERT AIM", p_controls.ChangeGamepadInvert);
        p_controls.txtGamePadMove = Row(pad, "GamePadMove", "MOVE", p_controls.ChangeGamepadStick);
        p_controls.txtGamePadVibrate = Row(pad, "GamePadVibrate", "VIBRATE", p_controls.ChangeGamepadVibrate);

        Transform devices = p_main.deviceControlsHolder.transform;
        // The two device rows are the only content of the device panel.
        p_controls.txtPlayer1Device = Row(devices, "Player1Device", "PLAYER 1", p_controls.ChangePayer1Device);
        p_controls.txtPlayer2Device = Row(devices, "Player2Device", "PLAYER 2", p_controls.ChangePlayer2Device);
    }

    /// <summary>
    /// A settings row: the button "Button&lt;name&gt;" and its value label "Txt&lt;name&gt;".
    /// </summary>
    static TextMeshProUGUI Row(Transform p_parent, string p_name, string p_label, UnityEngine.Events.UnityAction p_onClick)
    {
        // The button and its value label are siblings under the same parent, with the button
        // first.
        Build.Button("Button" + p_name, p_parent, p_label, p_onClick);
        return Build.Tmp("Txt" + p_name, p_parent);
    }

    /// <summary>
    /// Scene decorations in three detail groups, and the DetailsManager on its own object.
    /// </summary>
    static void BuildDetails()
    {
        // Each detail group is a single empty object at the scene root, wrapped in a one-item
        // list.
        DetailsManager details = Build.Obj("DetailsManager").AddComponent<DetailsManager>();
        details.groupObj1 = new List<GameObject> { Build.Obj("DetailGroup1") };
        details.groupObj2 = new List<GameObject> { Build.Obj("DetailGroup2") };
        details.groupObj3 = new List<GameObject> { Build.Obj("DetailGroup3") };
    }
}
