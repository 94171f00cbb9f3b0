/*
 * Drives the main menu through clicks, keys, pad buttons and sticks, checking the selection, the
 * shown texts, the sounds in the log and the engine settings applied. Many tests call Start again
 * to restart the program on the same prefs file, proving that a choice was saved rather than only
 * shown. The helpers read the selected object and its label, count audio log lines, and report the
 * camera's post-processing switches.
 */
using System;
using System.Linq;
using System.Threading;
using GameInput;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;

public class MainMenuTests : GameTest
{
    static string Selected()
    {
        // Throws a NullReferenceException when nothing is selected, so callers only use it while
        // the menu holds a selection.
        return EventSystem.current.currentSelectedGameObject.name;
    }

    static string SelectedLabel()
    {
        // Takes the first TextMeshProUGUI under the selected object, which holds a resolution
        // option's label.
        return EventSystem.current.currentSelectedGameObject.GetComponentInChildren<TextMeshProUGUI>().text;
    }

    int Played(string p_clip)
    {
        // The trailing space after the clip name keeps a clip from also matching a longer name
        // that starts the same way.
        return log.Count(l => l.StartsWith("Audio: " + p_clip + " "));
    }

    static bool[] PostEffects()
    {
        PostProcessingProfile profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
        // The order is antialiasing, ambient occlusion, bloom and motion blur, which the expected
        // arrays below follow.
        return new[] { profile.antialiasing.enabled, profile.ambientOcclusion.enabled, profile.bloom.enabled, profile.motionBlur.enabled };
    }

    [Fact]
    public void StartsAtTheMainMenuAndAClickReachesMainManager()
    {
        Assert.Equal("main", Scene());
        Assert.Equal("PRACTICE", Text("ButtonPracticeLabel"));
        // A settings label that is not shown reads as null, so BACK is absent until the panel
        // opens.
        Assert.Null(Text("ButtonCloseSettingsLabel"));

        Run("click ButtonSettings");

        Assert.Equal("BACK", Text("ButtonCloseSettingsLabel"));
    }

    [Fact]
    public void KeysAndPadNavigateWithSoundsAndALostSelectionComesBack()
    {
        // Clearing the log and restarting shows that startup alone plays no menu sound.
        log.Clear();
        Start();
        Assert.Equal("ButtonPractice", Selected());
        Assert.DoesNotContain(log, l => l.StartsWith("Audio:"));

        // One Down arrow moves from Practice to Versus and plays one select sound.
        Run("tap DownArrow");
        Assert.Equal("ButtonVersus", Selected());
        Assert.Equal(1, Played("BUTTON_SELECT"));
        // Stick arguments are pad, left x, left y, right x and right y: pad 0's left stick pushed
        // down, then released so the next push counts anew.
        Run("stick 0 0 -1 0 0", "stick 0 0 0 0 0");
        Assert.Equal("ButtonSettings", Selected());
        // A on pad 0 opens settings, puts the selection on the first audio button and plays the
        // positive sound.
        Run("pad 0 A", "pad 0 release A");
        Assert.Equal("ButtonMusicDown", Selected());
        Assert.Equal(1, Played("BUTTON_POSITIVE"));
        // B on the pad and the X key each play the negative sound, giving two; the panel stays
        // open, as the restored selection below still lies inside it.
        Run("pad 0 B", "pad 0 release B", "tap X");
        Assert.Equal(2, Played("BUTTON_NEGATIVE"));

        // A lost selection is put back on the last selected button within 0.05 s.
        EventSystem.current.SetSelectedGameObject(null);
        Run("wait 0.05");
        Assert.Equal("ButtonMusicDown", Selected());

        // Down walks on from the audio group through the video and controls rows to BACK, and no further.
        Run(Enumerable.Repeat("tap DownArrow", 20).ToArray());
        Assert.Equal("ButtonCloseSettings", Selected());
        // Z on BACK closes settings and returns focus to the Settings button.
        Run("tap Z");
        Assert.Null(Text("ButtonCloseSettingsLabel"));
        Assert.Equal("ButtonSettings", Selected());
    }

    [Fact]
    public void PracticeOpensTheControllerPopUpAndAPressLoadsTeamSelectAsSingle()
    {
        // Starting from DOUBLE makes the switch to SINGLE visible.
        MainManager.gameMode = MainManager.eGameMode.DOUBLE;
        Run("click ButtonPractice");
        Assert.Equal("PRESS ANY BUTTON ON YOUR CONTROLLER", Text("TxtControllerPopUp"));

        // Any pad button answers the pop-up, and pregame loads.
        Run("pad 0 Y", "wait 0.1");

        Assert.Null(Text("TxtControllerPopUp"));
        Assert.Equal("pregame", Scene());
        Assert.Equal(MainManager.eGameMode.SINGLE, MainManager.gameMode);
        // Settings shows P1's device as GAMEPAD, since the pop-up was answered from a pad.
        Run("click ButtonBack", "wait 0.1", "click ButtonSettings", "click ButtonDeviceControls");
        Assert.Equal("GAMEPAD", Text("TxtPlayer1Device"));

        // The second time K answers from the keyboard, which is saved as player one's device.
        Run("click ButtonCloseSettings", "click ButtonPractice", "tap K", "wait 0.1");
        Assert.Equal("pregame", Scene());
        Assert.Equal(CustomControlsManager.eDevice.KEYBOARD, PlayerPrefs.GetDevice(PlayerPrefs.ePlayer.PLAYER_ONE));
    }

    [Fact]
    public void SelectControlsSavesTheDevicesAndLoadsTeamSelectAsSingle()
    {
        MainManager.gameMode = MainManager.eGameMode.DOUBLE;
        // Moving with arrows and confirming with Z through Versus and its controls choice also
        // ends in pregame as SINGLE.
        Run("tap DownArrow", "tap Z", "tap DownArrow", "tap Z", "wait 0.1");
        Assert.Equal("pregame", Scene());
        Assert.Equal(MainManager.eGameMode.SINGLE, MainManager.gameMode);
        // The restart reads the prefs file, so player one on gamepad was saved, not only set in
        // memory.
        Start();
        Assert.Equal(CustomControlsManager.eDevice.GAMEPAD, PlayerPrefs.GetDevice(PlayerPrefs.ePlayer.PLAYER_ONE));

        // Versus with the keyboard button gives player one the keyboard and player two the
        // gamepad.
        Run("click ButtonVersus", "click ButtonKeyboard");
        Start();

        Assert.Equal(CustomControlsManager.eDevice.KEYBOARD, PlayerPrefs.GetDevice(PlayerPrefs.ePlayer.PLAYER_ONE));
        Assert.Equal(CustomControlsManager.eDevice.GAMEPAD, PlayerPrefs.GetDevice(PlayerPrefs.ePlayer.PLAYER_TWO));
    }

    [Fact]
    public void TutorialLoadsAsSingle()
    {
        // Even from MULTIPLAYER the tutorial resets the mode to SINGLE.
        MainManager.gameMode = MainManager.eGameMode.MULTIPLAYER;
        Run("click ButtonTutorial", "wait 0.1");
        Assert.Equal("tutorial", Scene());
        Assert.Equal(MainManager.eGameMode.SINGLE, MainManager.gameMode);
    }

    [Fact]
    public void ExitQuitsAfterHalfASecond()
    {
        // Not quit at 0.4 s but quit by 0.6 s, so the delay is about half a second.
        Run("click ButtonExit", "wait 0.4");
        Assert.False(GameHost.HasQuit);
        Run("wait 0.2");
        Assert.True(GameHost.HasQuit);
    }

    [Fact]
    public void SettingsCloseWithFocusReturnedAndTheCustomPlayerPanelShowsAndHides()
    {
        Run("click ButtonSettings", "click ButtonCloseSettings");
        Assert.Null(Text("ButtonCloseSettingsLabel"));
        Assert.Equal("ButtonSettings", Selected());

        Run("click ButtonCustomPlayer");
        Assert.Equal("CUSTOM PLAYER", Text("TxtCustomPlayer"));
        Run("click ButtonCloseCustomPlayer");
        Assert.Null(Text("TxtCustomPlayer"));
    }

    [Fact]
    public void IdleFor30SecondsLoadsTheDemoAndInputOrAnOpenPanelResetsTheTimer()
    {
        // Each 25 s wait is cut short by a key, a pad button or a stick move, each panel stays
        // open for 40 s without the demo loading, and after the last close 29.5 s idle still
        // leaves the main scene.
        Run("wait 25", "press Y", "wait 0.05", "release Y", "wait 25", "pad 0 Y", "pad 0 release Y", "wait 25", "stick 0 0.5 0 0 0", "wait 0.05", "stick 0 0 0 0 0",
            "wait 25", "click ButtonSettings", "wait 40", "click ButtonCloseSettings", "click ButtonVersus", "wait 40",
            "click ButtonCloseControls", "wait 29.5");
        Assert.Equal("main", Scene());

        // One more second passes 30 s idle, so demoloading appears; a second later the demo scene
        // has loaded.
        Run("wait 1");
        Assert.Equal("demoloading", Scene());
        Run("wait 1");
        Assert.Equal("demo", Scene());
    }

    [Fact]
    public void AudioLevelsAndVoiceAreShownSavedAndShownAgainAfterARestart()
    {
        Run("click ButtonSettings", "click ButtonMusicUp", "click ButtonSfxDown", "click ButtonSfxDown", "click ButtonVoice");
        // Levels are ninths: one step up gives 8/9, so music started at 7/9, and two steps down
        // from the same start give sfx 5/9.
        Assert.Equal(8 / 9f, SfxManager.instance.musicVolume, 4);
        Assert.Equal(5 / 9f, SfxManager.instance.sfxVolume, 4);

        Start();
        Run("click ButtonSettings");

        // One bar is shown per level: at level 8 bar 8 reads a pipe and bar 9 is hidden.
        Assert.Equal(new[] { "|", null }, new[] { Text("MusicBar8"), Text("MusicBar9") });
        Assert.Equal(new[] { "|", null }, new[] { Text("SfxBar5"), Text("SfxBar6") });
        Assert.Equal("OFF", Text("TxtVoice"));
        Assert.Equal(5 / 9f, SfxManager.instance.sfxVolume, 4);
    }

    [Fact]
    public void VideoSettingsStepAreShownSavedAndAppliedAfterARestart()
    {
        string[] labels = { "TxtWindowMode", "TxtFPS", "TxtVSync", "TxtAntiAlias", "TxtShadows", "TxtDetails", "TxtAmbientOcclusion", "TxtBloom", "TxtMotionBlur" };
        string[] shown = { "WINDOWED", "80", "ON", "OFF", "VERY_HIGH", "LOW", "OFF", "OFF", "ON" };
        Run("click ButtonSettings", "click ButtonWindowMode", "click ButtonFPS", "click ButtonVSync", "click ButtonAntiAlias", "click ButtonShadows",
            "click ButtonDetails", "click ButtonDetails", "click ButtonAmbientOcclusion", "click ButtonBloom", "click ButtonMotionBlur");
        // Each video button is clicked once except Details, clicked twice to reach LOW.
        Assert.Equal(shown, labels.Select(Text));
        Assert.Equal(80, Application.targetFrameRate);
        // The post effects are checked on the camera of a scene loaded after the change.
        Run("click ButtonTutorial", "wait 0.1");
        Assert.Equal(new[] { false, false, false, true }, PostEffects());

        Start();

        // After the restart the saved 80 fps, one vSync count and windowed mode are applied
        // straight away.
        Assert.Equal((80, 1, false), (Application.targetFrameRate, QualitySettings.vSyncCount, Screen.fullScreen));
        // The VERY_HIGH shadow step means all shadows at very high resolution.
        Assert.Equal((ShadowQuality.All, ShadowResolution.VeryHigh), (QualitySettings.shadows, QualitySettings.shadowResolution));
        Assert.Equal(new[] { false, false, false, true }, PostEffects());
        // At LOW details the DetailGroup3 object is absent from the scene.
        Assert.Null(GameObject.Find("DetailGroup3"));
        Run("click ButtonSettings");
        Assert.Equal(shown, labels.Select(Text));
    }

    [Fact]
    public void APickedResolutionCountsDownAndOnlyOkKeepsIt()
    {
        Run("click ButtonSettings", "click ButtonResolution");
        // Six resolutions are listed, with the current 1920 x 1080 selected.
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<Button>().Count(b => b.name == "ButtonResolutionOption(Clone)"));
        Assert.Equal("1920 x 1080", SelectedLabel());
        // Up picks 1600 x 900, which is applied at once and starts a countdown from 5.
        Run("tap UpArrow", "tap Z");
        Assert.Equal((1600, "5"), (Screen.width, Text("TxtCountdown")));
        Run("wait 2");
        Assert.Equal("3", Text("TxtCountdown"));
        // At 5.1 s the countdown has run out: the width is back to 1920, the countdown is hidden
        // and the list still selects 1600 x 900.
        Run("wait 3.1");
        Assert.Equal((1920, null, "1600 x 900"), (Screen.width, Text("TxtCountdown"), SelectedLabel()));
        // OK then keeps the reverted 1920 x 1080, which is shown and saved.
        Run("click ButtonResolutionOk");
        Assert.Equal("1920 x 1080", Text("TxtResolution"));
        Assert.Equal(1920, PlayerPrefs.GetResolution().width);

        // Cancel returns to 1920 straight away, without waiting for the countdown.
        Run("click ButtonResolution", "tap UpArrow", "tap Z", "click ButtonResolutionCancel");
        Assert.Equal(1920, Screen.width);
        // Two ups reach 1366 x 768; confirmed with OK before the countdown ends, it survives the
        // restart.
        Run("click ButtonResolution", "tap UpArrow", "tap UpArrow", "tap Z", "click ButtonResolutionOk");
        Start();

        Assert.Equal(1366, Screen.width);
        Run("click ButtonSettings");
        Assert.Equal("1366 x 768", Text("TxtResolution"));
    }

    [Fact]
    public void AKeyboardRebindIsShownSavedAndDrivesTheMenuAfterARestart()
    {
        Run("click ButtonSettings", "click ButtonKeyboardControls");
        Assert.Equal("Z", Text("TxtKeyPass"));
        Run("click ButtonKeyPass");
        // The label is empty while the button waits for a key.
        Assert.Equal("", Text("TxtKeyPass"));
        Run("tap B", "wait 0.1");
        Assert.Equal("B", Text("TxtKeyPass"));
        // Binding B plays a single positive sound.
        Assert.Equal(1, Played("BUTTON_POSITIVE"));

        Start();
        // After the restart, B confirms in the menu: on Practice, selected at start, it opens the
        // controller pop-up.
        Run("tap B");

        Assert.Equal("PRESS ANY BUTTON ON YOUR CONTROLLER", Text("TxtControllerPopUp"));
    }

    [Fact]
    public void GamepadRebindAndOptionsAreShownSavedAndLoadedAfterARestart()
    {
        // Shoot is rebound to Y, and invert aim, move and vibrate are each toggled once; turning
        // vibrate off leaves the motors still.
        Run("click ButtonSettings", "click ButtonGamepadControls", "click ButtonGamePadShoot", "pad 0 Y", "pad 0 release Y", "wait 0.1",
            "click ButtonGamePadInvertAim", "click ButtonGamePadMove", "click ButtonGamePadVibrate");
        Assert.Equal((0f, 0f), GamePad.GetVibration(PlayerIndex.One));
        // Turning vibrate back on gives a half-strength test pulse that stops after 0.5 s.
        Run("click ButtonGamePadVibrate");
        Assert.Equal((0.5f, 0.5f), GamePad.GetVibration(PlayerIndex.One));
        Run("wait 0.5");
        Assert.Equal((0f, 0f), GamePad.GetVibration(PlayerIndex.One));

        Start();
        // The restart keeps move on the right stick: pushing it down moves the selection to
        // Versus.
        Run("stick 0 0 0 0 -1", "stick 0 0 0 0 0");
        Assert.Equal("ButtonVersus", Selected());
        Run("click ButtonSettings", "click ButtonGamepadControls");

        string[] labels = { "TxtGamePadShoot", "TxtGamePadInvertAim", "TxtGamePadMove", "TxtGamePadVibrate" };
        Assert.Equal(new[] { "Y", "ON", "RSTICK", "ON" }, labels.Select(Text));
        Assert.True(InputMap.instance.isGamepadInverted);
    }

    [Fact]
    public void DevicesAreSetPerPlayerAndNeverBothKeyboard()
    {
        Run("click ButtonSettings", "click ButtonDeviceControls");
        Assert.Equal(new[] { "KEYBOARD", "GAMEPAD" }, new[] { Text("TxtPlayer1Device"), Text("TxtPlayer2Device") });
        // Setting player two to KEYBOARD moves player one to GAMEPAD, so both never use the
        // keyboard.
        Run("click ButtonPlayer2Device");
        Assert.Equal(new[] { "GAMEPAD", "KEYBOARD" }, new[] { Text("TxtPlayer1Device"), Text("TxtPlayer2Device") });
        Run("click ButtonPlayer1Device");
        Assert.Equal(new[] { "KEYBOARD", "GAMEPAD" }, new[] { Text("TxtPlayer1Device"), Text("TxtPlayer2Device") });
        // Player one then steps from KEYBOARD to GAMEPAD with player two left on GAMEPAD, so two
        // gamepads are allowed and saved.
        Run("click ButtonPlayer1Device");

        Start();
        Run("click ButtonSettings", "click ButtonDeviceControls");

        Assert.Equal(new[] { "GAMEPAD", "GAMEPAD" }, new[] { Text("TxtPlayer1Device"), Text("TxtPlayer2Device") });
    }

    [Fact]
    public void ARebindSwapsWithTheActionThatHadTheKeyOrButtonAndAnUnbindableKeyCancels()
    {
        Run("click ButtonSettings", "click ButtonKeyboardControls", "click ButtonKeyShoot", "tap C", "wait 0.1");
        // SHOOT takes C, and CHECK, which held C, takes SHOOT's old SPACE.
        Assert.Equal(new[] { "C", "SPACE" }, new[] { Text("TxtKeyShoot"), Text("TxtKeyCheck") });
        // Escape while waiting cancels and leaves SHOOT on C.
        Run("click ButtonKeyShoot", "tap Escape", "wait 0.1");
        Assert.Equal("C", Text("TxtKeyShoot"));
        // The same swap works on the pad: PASS takes X and CHECK gets A.
        Run("click ButtonGamepadControls", "click ButtonGamePadPass", "pad 0 X", "pad 0 release X", "wait 0.1");
        Assert.Equal(new[] { "X", "A" }, new[] { Text("TxtGamePadPass"), Text("TxtGamePadCheck") });

        Start();

        // After the restart the key and button maps hold the swapped bindings.
        Assert.Equal((KeyCode.C, KeyCode.Space), (InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.SHOOT], InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.CHECK]));
        Assert.Equal((eXboxControls.X, eXboxControls.A), (InputMap.instance.inputGamepadList[InputMap.eGamepadAction.PASS], InputMap.instance.inputGamepadList[InputMap.eGamepadAction.CHECK]));
    }

    [Fact]
    public void LevelsCyclesAndTheResolutionListWrapAround()
    {
        // From the default 7, three steps up go 8, 9 and then wrap to 0, so no bar is shown.
        Run("click ButtonSettings", "click ButtonMusicUp", "click ButtonMusicUp", "click ButtonMusicUp");
        Assert.Null(Text("MusicBar1"));
        // Down from 0 wraps to 9.
        Run("click ButtonMusicDown");
        Assert.Equal("|", Text("MusicBar9"));
        // Shadows step to VERY_HIGH on the first click and wrap to OFF on the second.
        Run("click ButtonFPS", "click ButtonFPS", "click ButtonFPS", "click ButtonFPS", "click ButtonFPS", "click ButtonShadows", "click ButtonShadows");
        Assert.Equal(new[] { "30", "OFF" }, new[] { Text("TxtFPS"), Text("TxtShadows") });

        // 1920 x 1080 is the last option, since Up from it reached 1600 x 900; Down from it wraps
        // to the first, 800 x 600, and Up wraps back.
        Run("click ButtonResolution", "tap DownArrow");
        Assert.Equal("800 x 600", SelectedLabel());
        Run("tap UpArrow");
        Assert.Equal("1920 x 1080", SelectedLabel());
    }

    [Fact]
    public void BenchmarkStartsTheDemoAsABenchmark()
    {
        // The benchmark sets the flag before loading demoloading, and the demo follows within 1.1
        // s.
        Run("click ButtonSettings", "click ButtonBenchmark");
        Assert.Equal("demoloading", Scene());
        Assert.True(FPS.instance.isBenchmark);
        Run("wait 1.1");
        Assert.Equal("demo", Scene());
    }

    [Fact]
    public void ASavedDeclineBansMatchmakingAtStartUntilItsCountdownEnds()
    {
        // A decline saved right now bans matchmaking from the next start, with the countdown in
        // its 29th minute.
        PlayerPrefs.SetLastDeclineMatchDateTimeNow();
        PlayerPrefsBase.Save();
        Start();
        Assert.StartsWith("YOU CANNOT JOIN MATCH MAKING. 29:", Text("TxtDeclineMatch"));
        // While banned, the button does not start a search, so its label is unchanged.
        Run("click ButtonOnlineMatch");
        Assert.Equal("ONLINE MATCH", Text("ButtonOnlineMatchLabel"));

        // A decline one second short of the ban length ago (the key PlayerPrefs saves it under).
        UnityEngine.PlayerPrefs.SetString("LAST_DECLINE_MATCH", (DateTime.Now - PlayerPrefs.DECLINE_BAN_LENGTH).AddSeconds(1).Ticks.ToString());
        UnityEngine.PlayerPrefs.Save();
        Start();
        Assert.Equal("YOU CANNOT JOIN MATCH MAKING. 00:00", Text("TxtDeclineMatch"));
        // The ban follows the wall clock, so a real 1.1 s sleep makes it run out; the game wait
        // then lets the UI update.
        Thread.Sleep(1100);
        Run("wait 1");

        Assert.Null(Text("TxtDeclineMatch"));
        Run("click ButtonOnlineMatch");
        // With the ban over, the click starts a search and the label switches to STOP SEARCH.
        Assert.Equal("STOP SEARCH", Text("ButtonOnlineMatchLabel"));
    }
}
