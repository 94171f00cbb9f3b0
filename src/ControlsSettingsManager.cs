/*
 * Drives a controls settings screen: it shows each player's device and the current keyboard and
 * gamepad bindings in text labels, toggles device and gamepad options, and rebinds single actions.
 * A rebind starts when a Change… handler blanks that action's label, records which device and
 * action is being edited, disables the EventSystem object and sets listenToInput. Update then
 * skips one frame and, on the next key or button press, calls UpdateKeyBind. That method writes
 * the new code into InputMap's tables, swapping it with any action that already used it, persists
 * it through PlayerPrefs and refreshes labels through the lists built in Start. EnableEventSystem
 * turns UI input back on only after every key and controller button has been released.
 */
using System.Collections;
using System.Collections.Generic;
using GameInput;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start must run before any rebind completes, because the label lists it builds are what the
/// rebind code searches to find the text to refresh.
/// </summary>
public class ControlsSettingsManager : MonoBehaviour
{
    /// <summary>
    /// Starts as DONE; Update switches it to WAIT_INPUT on the first listening frame and returns,
    /// and UpdateKeyBind sets it back to DONE when the press has been handled.
    /// </summary>
    private eState state;

    /// <summary>
    /// Keyboard binding labels, one per rebindable keyboard action; Start pairs each with its
    /// action.
    /// </summary>
    public TextMeshProUGUI txtKeyPass;
    public TextMeshProUGUI txtKeyPass2;
    public TextMeshProUGUI txtKeySprint;
    public TextMeshProUGUI txtKeyCheck;
    public TextMeshProUGUI txtKeyAim;
    public TextMeshProUGUI txtKeyShoot;
    public TextMeshProUGUI txtKeyShoot2;
    public TextMeshProUGUI txtKeyAimUp;
    public TextMeshProUGUI txtKeyAimDown;
    public TextMeshProUGUI txtKeyAimLeft;
    public TextMeshProUGUI txtKeyAimRight;
    public TextMeshProUGUI txtKeyUp;
    public TextMeshProUGUI txtKeyDown;
    public TextMeshProUGUI txtKeyLeft;
    public TextMeshProUGUI txtKeyRight;

    /// <summary>
    /// Gamepad labels: six show button bindings and three (invert, move stick, vibrate) show option
    /// states written by the toggle handlers.
    /// </summary>
    public TextMeshProUGUI txtGamePadPass;
    public TextMeshProUGUI txtGamePadPass2;
    public TextMeshProUGUI txtGamePadSprint;
    public TextMeshProUGUI txtGamePadCheck;
    public TextMeshProUGUI txtGamePadAim;
    public TextMeshProUGUI txtGamePadInvertAim;
    public TextMeshProUGUI txtGamePadShoot;
    public TextMeshProUGUI txtGamePadMove;
    public TextMeshProUGUI txtGamePadVibrate;

    /// <summary>
    /// Device labels show the eDevice enum name, produced by concatenating the value onto an empty
    /// string.
    /// </summary>
    public TextMeshProUGUI txtPlayer1Device;
    public TextMeshProUGUI txtPlayer2Device;

    /// <summary>
    /// True from ReadyForInput until UpdateKeyBind handles the next press; while true, Update polls
    /// keyboard and controller for the new binding.
    /// </summary>
    private bool listenToInput;
    /// <summary>
    /// Chooses which table UpdateKeyBind edits: keyboardAction with KeyCodes when true,
    /// gamepadAction with eXboxControls when false.
    /// </summary>
    private bool isKeyboard;

    /// <summary>
    /// Holds the label text from just before ReadyForInput blanked it.
    /// </summary>
    private string prevInput;

    /// <summary>
    /// The action being rebound; only the one matching isKeyboard is read.
    /// </summary>
    private InputMap.eKeyboardAction keyboardAction;
    private InputMap.eGamepadAction gamepadAction;

    /// <summary>
    /// Looked up by name in Update while null; ReadyForInput deactivates it and EnableEventSystem
    /// reactivates it.
    /// </summary>
    private GameObject eventSystemObj;

    /// <summary>
    /// Built in Start; each entry ties a label to its action so the rebind code can find the right
    /// text with List.Find.
    /// </summary>
    private List<TextKeyboardActionKeyCode> textKeyboardActionKeyCodeList;
    private List<TextGamepadActionKeyCode> textGamepadActionKeyCodeList;



    /// <summary>
    /// Toggles player one between keyboard and gamepad. Moving player one onto KEYBOARD also moves
    /// player two from KEYBOARD to GAMEPAD, so this toggle never leaves both on keyboard:
    /// P1=GAMEPAD, P2=KEYBOARD becomes P1=KEYBOARD, P2=GAMEPAD. Moving player one onto GAMEPAD
    /// leaves player two untouched, so both may end on gamepad.
    /// </summary>
    public void ChangePayer1Device()
    {
        if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
        {
            CustomControlsManager.instance.deviceP1 = CustomControlsManager.eDevice.GAMEPAD;
        }
        else
        {
            CustomControlsManager.instance.deviceP1 = CustomControlsManager.eDevice.KEYBOARD;
            if (CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
            {
                CustomControlsManager.instance.deviceP2 = CustomControlsManager.eDevice.GAMEPAD;
                txtPlayer2Device.text = string.Empty + CustomControlsManager.instance.deviceP2;
            }
        }

        txtPlayer1Device.text = string.Empty + CustomControlsManager.instance.deviceP1;

        // Both players are written and saved, since either may have changed above.
        if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
        {
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_ONE, CustomControlsManager.eDevice.KEYBOARD);
        }
        else
        {
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_ONE, CustomControlsManager.eDevice.GAMEPAD);
        }

        if (CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
        {
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_TWO, CustomControlsManager.eDevice.KEYBOARD);
        }
        else
        {
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_TWO, CustomControlsManager.eDevice.GAMEPAD);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same rule as ChangePayer1Device with the players swapped: player two taking the keyboard
    /// pushes player one onto the gamepad.
    /// </summary>
    public void ChangePlayer2Device()
    {
        if (CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
        {
            CustomControlsManager.instance.deviceP2 = CustomControlsManager.eDevice.GAMEPAD;
        }
        else
        {
            CustomControlsManager.instance.deviceP2 = CustomControlsManager.eDevice.KEYBOARD;
            if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
            {
                CustomControlsManager.instance.deviceP1 = CustomControlsManager.eDevice.GAMEPAD;
                txtPlayer1Device.text = string.Empty + CustomControlsManager.instance.deviceP1;
            }
        }
        txtPlayer2Device.text = string.Empty + CustomControlsManager.instance.deviceP2;

        if (CustomControlsManager.instance.deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
        {
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_ONE, CustomControlsManager.eDevice.KEYBOARD);
        }
        else
        {
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_ONE, CustomControlsManager.eDevice.GAMEPAD);
        }

        if (CustomControlsManager.instance.deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
        {
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_TWO, CustomControlsManager.eDevice.KEYBOARD);
        }
        else
        {
            PlayerPrefs.SetDevice(PlayerPrefs.ePlayer.PLAYER_TWO, CustomControlsManager.eDevice.GAMEPAD);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Label text for an invert flag: false gives OFF, true gives ON.
    /// </summary>
    public string InvertAimName(bool p_isInverted)
    {
        if (p_isInverted == false)
            return "OFF";

        return "ON";
    }

    /// <summary>
    /// Label text for the move-stick flag: false gives L-STICK, true gives R-STICK.
    /// </summary>
    public string MoveName(bool p_isRightStick)
    {
        if (p_isRightStick == false)
            return "L-STICK";

        return "R-STICK";
    }

    /// <summary>
    /// Refreshes every keyboard label from InputMap's current bindings, reading an entry for each
    /// of the fifteen actions and formatting it with KeyCodeToString.
    /// </summary>
    public void LoadKeyboardData()
    {
        txtKeyPass.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.PASS]);
        txtKeyPass2.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.PASS2]);
        txtKeySprint.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.SPRINT]);
        txtKeyCheck.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.CHECK]);
        txtKeyAim.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM]);
        txtKeyShoot.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.SHOOT]);
        txtKeyShoot2.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.SHOOT2]);
        txtKeyAimUp.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM_UP]);
        txtKeyAimDown.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM_DOWN]);
        txtKeyAimLeft.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM_LEFT]);
        txtKeyAimRight.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM_RIGHT]);
        txtKeyUp.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.UP]);
        txtKeyDown.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.DOWN]);
        txtKeyLeft.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.LEFT]);
        txtKeyRight.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.RIGHT]);
    }

    /// <summary>
    /// Button actions show the Xbox-style name of their eXboxControls code; the three option labels
    /// show InputMap's flags using the same ON/OFF and RSTICK/LSTICK texts that the toggle handlers
    /// write.
    /// </summary>
    public void LoadGamepadData()
    {
        txtGamePadPass.text = InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.PASS]);
        txtGamePadPass2.text = InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.PASS2]);
        txtGamePadSprint.text = InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.SPRINT]);
        txtGamePadCheck.text = InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.CHECK]);
        txtGamePadAim.text = InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.AIM]);
        txtGamePadShoot.text = InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.SHOOT]);
        txtGamePadInvertAim.text = InputMap.instance.isGamepadInverted == true ? "ON" : "OFF";
        txtGamePadMove.text = InputMap.instance.isGamepadRStickMove == true ? "RSTICK" : "LSTICK";
        txtGamePadVibrate.text = InputMap.instance.isGamepadVibrate == true ? "ON" : "OFF";
    }

    /// <summary>
    /// Reads the stored device for each player from PlayerPrefs rather than CustomControlsManager's
    /// current values.
    /// </summary>
    public void LoadDeviceData()
    {
        txtPlayer1Device.text = string.Empty + PlayerPrefs.GetDevice(PlayerPrefs.ePlayer.PLAYER_ONE);
        txtPlayer2Device.text = string.Empty + PlayerPrefs.GetDevice(PlayerPrefs.ePlayer.PLAYER_TWO);
    }


    /// <summary>
    /// Begins a rebind: keeps the shown text in prevInput, blanks the label as a waiting cue, turns
    /// on polling in Update and deactivates the EventSystem object so the next press sets the
    /// binding instead of navigating the UI. eventSystemObj must already have been found by Update.
    /// </summary>
    private void ReadyForInput(TextMeshProUGUI p_text)
    {
        prevInput = p_text.text;
        p_text.text = string.Empty;

        listenToInput = true;
        eventSystemObj.SetActive(false);
    }

    /// <summary>
    /// Each rebind handler calls ReadyForInput and then sets the device flag and action; Update
    /// polls only on later frames, so both are in place before UpdateKeyBind reads them.
    /// </summary>
    public void ChangeKeyboardPass()
    {
        ReadyForInput(txtKeyPass);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.PASS;
    }

    public void ChangeKeyboardPass2()
    {
        ReadyForInput(txtKeyPass2);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.PASS2;
    }

    public void ChangeKeyboardSprint()
    {
        ReadyForInput(txtKeySprint);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.SPRINT;
    }

    public void ChangeKeyboardCheck()
    {
        ReadyForInput(txtKeyCheck);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.CHECK;
    }

    public void ChangeKeyboardAim()
    {
        ReadyForInput(txtKeyAim);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.AIM;
    }

    public void ChangeKeyboardShoot()
    {
        ReadyForInput(txtKeyShoot);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.SHOOT;
    }

    public void ChangeKeyboardShoot2()
    {
        ReadyForInput(txtKeyShoot2);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.SHOOT2;
    }

    public void ChangeAimUp()
    {
        ReadyForInput(txtKeyAimUp);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.AIM_UP;
    }

    public void ChangeAimDown()
    {
        ReadyForInput(txtKeyAimDown);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.AIM_DOWN;
    }

    public void ChangeAimLeft()
    {
        ReadyForInput(txtKeyAimLeft);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.AIM_LEFT;
    }

    public void ChangeAimRight()
    {
        ReadyForInput(txtKeyAimRight);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.AIM_RIGHT;
    }

    public void ChangeMoveUp()
    {
        ReadyForInput(txtKeyUp);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.UP;
    }

    public void ChangeMoveDown()
    {
        ReadyForInput(txtKeyDown);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.DOWN;
    }

    public void ChangeMoveLeft()
    {
        ReadyForInput(txtKeyLeft);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.LEFT;
    }

    public void ChangeMoveRight()
    {
        ReadyForInput(txtKeyRight);

        isKeyboard = true;
        keyboardAction = InputMap.eKeyboardAction.RIGHT;
    }


    /// <summary>
    /// Gamepad rebind handlers set isKeyboard to false so UpdateKeyBind scans controller buttons
    /// and writes gamepadAction.
    /// </summary>
    public void ChangeGamepadPass()
    {
        ReadyForInput(txtGamePadPass);

        isKeyboard = false;
        gamepadAction = InputMap.eGamepadAction.PASS;
    }

    public void ChangeGamepadPass2()
    {
        ReadyForInput(txtGamePadPass2);

        isKeyboard = false;
        gamepadAction = InputMap.eGamepadAction.PASS2;
    }

    public void ChangeGamepadSprint()
    {
        ReadyForInput(txtGamePadSprint);

        isKeyboard = false;
        gamepadAction = InputMap.eGamepadAction.SPRINT;
    }

    public void ChangeGamepadCheck()
    {
        ReadyForInput(txtGamePadCheck);

        isKeyboard = false;
        gamepadAction = InputMap.eGamepadAction.CHECK;
    }

    public void ChangeGamepadAim()
    {
        ReadyForInput(txtGamePadAim);

        isKeyboard = false;
        gamepadAction = InputMap.eGamepadAction.AIM;
    }

    /// <summary>
    /// Toggled at once, without listening for input: the stored value flips between NORMAL and
    /// INVERTED, the label follows, and InputMap's flag is then re-read from the stored value so it
    /// matches what was saved.
    /// </summary>
    public void ChangeGamepadInvert()
    {
        if (PlayerPrefs.GetGamepadInvert() == eXboxMovement.INVERTED)
        {
            PlayerPrefs.SetGamepadMovementInvert(eXboxMovement.NORMAL);
            txtGamePadInvertAim.text = "OFF";
        }
        else
        {
            PlayerPrefs.SetGamepadMovementInvert(eXboxMovement.INVERTED);
            txtGamePadInvertAim.text = "ON";

        }

        PlayerPrefs.Save();
        isKeyboard = false;
        InputMap.instance.isGamepadInverted = PlayerPrefs.GetGamepadInvert() == eXboxMovement.NORMAL ? false : true;
    }

    public void ChangeGamepadShoot()
    {
        ReadyForInput(txtGamePadShoot);

        isKeyboard = false;
        gamepadAction = InputMap.eGamepadAction.SHOOT;
    }

    /// <summary>
    /// Toggled at once; the stored value, label and InputMap flag change together.
    /// </summary>
    public void ChangeGamepadVibrate()
    {
        if (PlayerPrefs.GetGamepadVibrate() == true)
        {
            PlayerPrefs.SetGamepadVibrate(false);
            txtGamePadVibrate.text = "OFF";
            InputMap.instance.isGamepadVibrate = false;
        }
        else
        {
            PlayerPrefs.SetGamepadVibrate(true);
            txtGamePadVibrate.text = "ON";
            InputMap.instance.isGamepadVibrate = true;

            // Only switching vibration on gives feedback: the main controller vibrates with 0.5
            // for both values.
            ControllerDetector.instance.VibrateController(ControllerDetector.mainController.playerIndex, .5f, .5f);
        }

        PlayerPrefs.Save();
        isKeyboard = false;
    }

    /// <summary>
    /// Toggled at once between left and right stick for movement.
    /// </summary>
    public void ChangeGamepadStick()
    {
        if (PlayerPrefs.GetGamepadMove() == eXboxStick.RIGHTSTICK)
        {
            PlayerPrefs.SetGamepadMoveStick(eXboxStick.LEFTSTICK);
            txtGamePadMove.text = "LSTICK";
            InputMap.instance.isGamepadRStickMove = false;
        }
        else
        {
            PlayerPrefs.SetGamepadMoveStick(eXboxStick.RIGHTSTICK);
            txtGamePadMove.text = "RSTICK";
            InputMap.instance.isGamepadRStickMove = true;
        }

        PlayerPrefs.Save();
        isKeyboard = false;
        // Replaces the flag set in the branch above with one re-read from the stored stick, so
        // InputMap follows whatever PlayerPrefs holds.
        InputMap.instance.isGamepadRStickMove = PlayerPrefs.GetGamepadMove() == eXboxStick.LEFTSTICK ? false : true;
    }

    /// <summary>
    /// Keeps UI input off until the bind press is released. It first waits while Unity reports any
    /// key held, then at each fixed update checks thirteen buttons on the main controller and
    /// leaves the loop only when none is held. Without this wait, the press that set the binding
    /// could submit or navigate the UI as soon as the EventSystem came back.
    /// </summary>
    private IEnumerator EnableEventSystem()
    {
        while (Input.anyKey == true)
        {
            // Polls at the fixed update rate, not every rendered frame.
            yield return new WaitForFixedUpdate();
        }

        while (true)
        {
            yield return new WaitForFixedUpdate();

            if (ControllerDetector.mainController.GetKey(eXboxControls.A) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.B) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.BACK) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.START) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.X) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.Y) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.LEFTSHOULDER) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.LEFTSTICK) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.LEFTTRIGGER) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.RIGHTSHOULDER) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.RIGHTSTICK) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.RIGHTTRIGGER) == false &&
                ControllerDetector.mainController.GetKey(eXboxControls.GUIDE) == false
               )
            {
                break;
            }
        }

        eventSystemObj.SetActive(true);
    }

    /// <summary>
    /// Persists one gamepad binding through the PlayerPrefs setter for its action. Only PASS,
    /// PASS2, SPRINT, CHECK, AIM and SHOOT have a case, so any other action stores nothing, though
    /// Save and the confirm sound still run.
    /// </summary>
    private void SaveNewGamepadToPrefs(InputMap.eGamepadAction p_action, eXboxControls p_keycode)
    {
        switch (p_action)
        {
            case InputMap.eGamepadAction.PASS:
                {
                    PlayerPrefs.SetGamepadPass(p_keycode);
                    break;
                }
            case InputMap.eGamepadAction.PASS2:
                {
                    PlayerPrefs.SetGamepadPass2(p_keycode);
                    break;
                }
            case InputMap.eGamepadAction.SPRINT:
                {
                    PlayerPrefs.SetGamepadSprint(p_keycode);
                    break;
                }
            case InputMap.eGamepadAction.CHECK:
                {
                    PlayerPrefs.SetGamepadCheck(p_keycode);
                    break;
                }
            case InputMap.eGamepadAction.AIM:
                {
                    PlayerPrefs.SetGamepadAim(p_keycode);
                    break;
                }
            case InputMap.eGamepadAction.SHOOT:
                {
                    PlayerPrefs.SetGamepadShoot(p_keycode);
                    break;
                }
        }
        PlayerPrefs.Save();
        SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_POSITIVE);
    }

    /// <summary>
    /// Keyboard counterpart that stores each code as text from KeyCodeToString; each of the fifteen
    /// rebindable keyboard actions has a case.
    /// </summary>
    private void SaveNewKeyboardToPrefs(InputMap.eKeyboardAction p_action, string p_keycode)
    {
        switch (p_action)
        {
            case InputMap.eKeyboardAction.PASS:
                {
                    PlayerPrefs.SetKeyboardPass(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.PASS2:
                {
                    PlayerPrefs.SetKeyboardPass2(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.SPRINT:
                {
                    PlayerPrefs.SetKeyboardSprint(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.CHECK:
                {
                    PlayerPrefs.SetKeyboardCheck(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.AIM:
                {
                    PlayerPrefs.SetKeyboardAim(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.AIM_UP:
                {
                    PlayerPrefs.SetKeyboardAimUp(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.AIM_DOWN:
                {
                    PlayerPrefs.SetKeyboardAimDown(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.AIM_LEFT:
                {
                    PlayerPrefs.SetKeyboardAimLeft(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.AIM_RIGHT:
                {
                    PlayerPrefs.SetKeyboardAimRight(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.SHOOT:
                {
                    PlayerPrefs.SetKeyboardShoot(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.SHOOT2:
                {
                    PlayerPrefs.SetKeyboardShoot2(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.UP:
                {
                    PlayerPrefs.SetKeyboardMoveUp(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.DOWN:
                {
                    PlayerPrefs.SetKeyboardMoveDown(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.LEFT:
                {
                    PlayerPrefs.SetKeyboardMoveLeft(p_keycode);
                    break;
                }
            case InputMap.eKeyboardAction.RIGHT:
                {
                    PlayerPrefs.SetKeyboardMoveRight(p_keycode);
                    break;
                }

        }
        PlayerPrefs.Save();
        SfxManager.instance.PlaySound(SfxManager.eSound.BUTTON_POSITIVE);
    }

    /// <summary>
    /// Assigns p_inputKeyCode to gamepadAction and keeps bindings unique by swapping: any action
    /// already on that code takes gamepadAction's old code. Example: with PASS=A and SHOOT=X,
    /// rebinding PASS to X sets SHOOT=A and then PASS=X, saving and relabelling each and playing
    /// the confirm sound twice. Rebinding to the code the action already has finds the action
    /// itself, writes its old code back and then the same code, so nothing changes.
    /// </summary>
    private void SaveGamepadChangesToPrefs(eXboxControls p_inputKeyCode)
    {
        // Saves player prefs for the selected action.
        eXboxControls prevValue = InputMap.instance.inputGamepadList[gamepadAction];

        // Check if p_inputKeyCode is already assigned to an action.
        InputMap.eGamepadAction otherActionWithSameKeyCode = InputMap.eGamepadAction.NONE;
        // The search ends before any write, so the collection is not modified while it is
        // enumerated; only the first match is taken.
        foreach (KeyValuePair<InputMap.eGamepadAction, eXboxControls> pair in InputMap.instance.inputGamepadList)
        {
            if (pair.Value == p_inputKeyCode)
            {
                otherActionWithSameKeyCode = pair.Key;
                break;
            }
        }

        // Another action is using this keycode.
        // Change the action into selected actions previous keycode.
        if (otherActionWithSameKeyCode != InputMap.eGamepadAction.NONE)
        {
            InputMap.instance.inputGamepadList[otherActionWithSameKeyCode] = prevValue;
            // Relabels the displaced action so the screen shows both sides of the swap.
            textGamepadActionKeyCodeList.Find(x => x.action == otherActionWithSameKeyCode).text.text = InputMap.instance.GamepadCodeToXBString(prevValue);

            SaveNewGamepadToPrefs(otherActionWithSameKeyCode, prevValue);
        }

        // Update inputGamepadList with new keycode.
        InputMap.instance.inputGamepadList[gamepadAction] = p_inputKeyCode;

        // Written last, so if the action matched itself above, the new code is what remains
        // stored.
        SaveNewGamepadToPrefs(gamepadAction, p_inputKeyCode);
        textGamepadActionKeyCodeList.Find(x => x.action == gamepadAction).text.text = InputMap.instance.GamepadCodeToXBString(p_inputKeyCode);
    }

    /// <summary>
    /// Same swap as the gamepad version, keyed by KeyCode. PlayerPrefs receives the text form of
    /// each code, while InputMap keeps the KeyCode itself.
    /// </summary>
    private void SaveKeyboardChangesToPrefs(KeyCode p_inputKeyCode)
    {
        // Saves player prefs for the selected action.
        KeyCode prevValue = InputMap.instance.inputKeyboardList[keyboardAction];

        // Check if p_inputKeyCode is already assigned to an action.
        InputMap.eKeyboardAction otherActionWithSameKeyCode = InputMap.eKeyboardAction.NONE;
        // The lookup finishes before the table is written, and only the first action found on this
        // key is swapped.
        foreach (KeyValuePair<InputMap.eKeyboardAction, KeyCode> pair in InputMap.instance.inputKeyboardList)
        {
            if (pair.Value == p_inputKeyCode)
            {
                otherActionWithSameKeyCode = pair.Key;
                break;
            }
        }

        // Another action is using this keycode.
        // Change the action into selected actions previous keycode.
        if (otherActionWithSameKeyCode != InputMap.eKeyboardAction.NONE)
        {
            InputMap.instance.inputKeyboardList[otherActionWithSameKeyCode] = prevValue;
            textKeyboardActionKeyCodeList.Find(x => x.action == otherActionWithSameKeyCode).text.text = InputMap.instance.KeyCodeToString(prevValue);

            SaveNewKeyboardToPrefs(otherActionWithSameKeyCode, InputMap.instance.KeyCodeToString(prevValue));
        }
        
        // Update inputKeyboardList with new keycode.
        InputMap.instance.inputKeyboardList[keyboardAction] = p_inputKeyCode;

        SaveNewKeyboardToPrefs(keyboardAction, InputMap.instance.KeyCodeToString(p_inputKeyCode));
        textKeyboardActionKeyCodeList.Find(x => x.action == keyboardAction).text.text = InputMap.instance.KeyCodeToString(p_inputKeyCode);
    }
    
    /// <summary>
    /// Handles the press that ended listening. In gamepad mode the first button down among codes 0
    /// to 11 cast to eXboxControls is accepted; in keyboard mode, the first key down among
    /// InputMap.acceptableKeyCodes. Any other press still ends listening, and in that case the
    /// label is restored from the current binding and nothing is saved.
    /// </summary>
    private void UpdateKeyBind()
    {
        bool isKeyCodeChanged = false;

        // Overwritten inside the loop before it is passed on, so this starting value is never
        // saved.
        eXboxControls inputKeyCode = eXboxControls.LEFTSTICK;

        if (isKeyboard == false)
        {
            // Codes 0, 1 and 6 are skipped, so they can never become a gamepad binding; among the
            // rest, the first one pressed this frame wins.
            for (int i = 0; i < 12; ++i)
            {
                if (i == 0 || i == 1 || i == 6)
                    continue;

                inputKeyCode = (eXboxControls)i;
                if (ControllerDetector.mainController.GetKeyDown(inputKeyCode) == true)
                {
                    Debug.Log("INPUT: " + inputKeyCode);
                    SaveGamepadChangesToPrefs(inputKeyCode);
                    isKeyCodeChanged = true;
                    break;
                }
            }
        }
        else
        {
            // Only keys listed in acceptableKeyCodes can be bound; a key outside that list, or a
            // controller button pressed in keyboard mode, leaves isKeyCodeChanged false.
            foreach (KeyCode code in InputMap.instance.acceptableKeyCodes)
            {
                if (Input.GetKeyDown(code) == true)
                {
                    SaveKeyboardChangesToPrefs(code);
                    isKeyCodeChanged = true;
                    break;
                }
            }
        }


        // No changes were made.
        if (isKeyCodeChanged == false)
        {
            // Restores the text that ReadyForInput blanked, using the binding that is still
            // current.
            if (isKeyboard == true)
                textKeyboardActionKeyCodeList.Find(x => x.action == keyboardAction).text.text = InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[keyboardAction]);
            else
                textGamepadActionKeyCodeList.Find(x => x.action == gamepadAction).text.text = InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[gamepadAction]);
        }

        // Listening stops whether or not a binding changed, and UI input returns only once every
        // key and button has been released.
        listenToInput = false;
        StartCoroutine(EnableEventSystem());

        // Back to DONE, so the next rebind again skips its first listening frame.
        this.state = eState.DONE;
    }

    // Use this for initialization
    private void Start()
    {
        // Starting in DONE means the first listening frame of every rebind is skipped.
        this.state = eState.DONE;

        // Built here because SaveKeyboardChangesToPrefs, SaveGamepadChangesToPrefs and
        // UpdateKeyBind search these lists for the label of an action.
        this.textKeyboardActionKeyCodeList = new List<TextKeyboardActionKeyCode>()
        {
            new TextKeyboardActionKeyCode(txtKeyPass,       InputMap.eKeyboardAction.PASS),
            new TextKeyboardActionKeyCode(txtKeyPass2,      InputMap.eKeyboardAction.PASS2),
            new TextKeyboardActionKeyCode(txtKeySprint,     InputMap.eKeyboardAction.SPRINT),
            new TextKeyboardActionKeyCode(txtKeyCheck,      InputMap.eKeyboardAction.CHECK),
            new TextKeyboardActionKeyCode(txtKeyAim,        InputMap.eKeyboardAction.AIM),
            new TextKeyboardActionKeyCode(txtKeyShoot,      InputMap.eKeyboardAction.SHOOT),
            new TextKeyboardActionKeyCode(txtKeyShoot2,     InputMap.eKeyboardAction.SHOOT2),
            new TextKeyboardActionKeyCode(txtKeyAimUp,      InputMap.eKeyboardAction.AIM_UP),
            new TextKeyboardActionKeyCode(txtKeyAimDown,    InputMap.eKeyboardAction.AIM_DOWN),
            new TextKeyboardActionKeyCode(txtKeyAimLeft,    InputMap.eKeyboardAction.AIM_LEFT),
            new TextKeyboardActionKeyCode(txtKeyAimRight,   InputMap.eKeyboardAction.AIM_RIGHT),
            new TextKeyboardActionKeyCode(txtKeyUp,         InputMap.eKeyboardAction.UP),
            new TextKeyboardActionKeyCode(txtKeyDown,       InputMap.eKeyboardAction.DOWN),
            new TextKeyboardActionKeyCode(txtKeyLeft,       InputMap.eKeyboardAction.LEFT),
            new TextKeyboardActionKeyCode(txtKeyRight,      InputMap.eKeyboardAction.RIGHT)
        };

        // Also pairs the three option labels, although the rebind handlers never set gamepadAction
        // to INVERT_AIM, MOVE or VIBRATE.
        this.textGamepadActionKeyCodeList = new List<TextGamepadActionKeyCode>()
        {
            new TextGamepadActionKeyCode(txtGamePadPass, InputMap.eGamepadAction.PASS),
            new TextGamepadActionKeyCode(txtGamePadPass2, InputMap.eGamepadAction.PASS2),
            new TextGamepadActionKeyCode(txtGamePadSprint, InputMap.eGamepadAction.SPRINT),
            new TextGamepadActionKeyCode(txtGamePadCheck, InputMap.eGamepadAction.CHECK),
            new TextGamepadActionKeyCode(txtGamePadAim, InputMap.eGamepadAction.AIM),
            new TextGamepadActionKeyCode(txtGamePadInvertAim, InputMap.eGamepadAction.INVERT_AIM),
            new TextGamepadActionKeyCode(txtGamePadShoot, InputMap.eGamepadAction.SHOOT),
            new TextGamepadActionKeyCode(txtGamePadMove, InputMap.eGamepadAction.MOVE),
            new TextGamepadActionKeyCode(txtGamePadVibrate, InputMap.eGamepadAction.VIBRATE)
        };
    }

    // Update is called once per frame
    private void Update()
    {
        // The EventSystem is found by name the first time and again whenever the reference is
        // null.
        if (eventSystemObj == null)
        {
            eventSystemObj = GameObject.Find("EventSystem");
        }

        if (listenToInput == true)
        {
            // First listening frame: only marks WAIT_INPUT and returns, so the click or press that
            // opened the rebind in this same frame is not taken as the new binding.
            if (this.state == eState.DONE)
            {
                this.state = eState.WAIT_INPUT;
                return;
            }


            // Any press Unity reports here, including a mouse button, calls UpdateKeyBind and so
            // ends listening.
            if (Input.anyKeyDown == true)
            {
                UpdateKeyBind();
            }
            else if (ControllerDetector.mainController.GetKeyDown(eXboxControls.A) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.B) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.BACK) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.START) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.X) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.Y) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.LEFTSHOULDER) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.LEFTSTICK) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.LEFTTRIGGER) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.RIGHTSHOULDER) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.RIGHTSTICK) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.RIGHTTRIGGER) == true ||
                     ControllerDetector.mainController.GetKeyDown(eXboxControls.GUIDE) == true
                )
            {
                // Controller buttons are read through ControllerDetector and checked separately,
                // so a gamepad press also ends listening in keyboard mode, where it leaves the
                // binding unchanged.
                UpdateKeyBind();
            }
        }
    }

    /// <summary>
    /// Rebind polling phase; see state.
    /// </summary>
    private enum eState { WAIT_INPUT, DONE }

    /// <summary>
    /// Pairs a keyboard binding label with its action so List.Find can locate the label for an
    /// action.
    /// </summary>
    public class TextKeyboardActionKeyCode
    {
        public TextMeshProUGUI text;
        public InputMap.eKeyboardAction action;

        public TextKeyboardActionKeyCode(TextMeshProUGUI p_text, InputMap.eKeyboardAction p_action)
        {
            this.text = p_text;
            this.action = p_action;
        }
    }
    /// <summary>
    /// Pairs a gamepad label with its action, for lookups by action in the same way as the keyboard
    /// pairs.
    /// </summary>
    public class TextGamepadActionKeyCode
    {
        public TextMeshProUGUI text;
        public InputMap.eGamepadAction action;

        public TextGamepadActionKeyCode(TextMeshProUGUI p_text, InputMap.eGamepadAction p_action)
        {
            this.text = p_text;
            this.action = p_action;
        }
    }
}
