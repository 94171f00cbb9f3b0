/*
 * Rewrites the tutorial's control hint labels to match the input device used last. Each frame, any
 * of these on the main controller selects gamepad names from InputMap's gamepad bindings: a press
 * edge of any gamepad button, a held D-pad direction, or any non-zero stick axis. Failing that, a
 * press edge of any mapped keyboard action selects key names instead. With no such input the
 * labels keep the text they last had, so the hints stay on the last device used.
 */
using UnityEngine;

using TMPro;

public class TutorialHudManager : MonoBehaviour
{
    public TMP_Text txtPass;
    public TMP_Text txtAim;
    public TMP_Text txtBodyCheck;
    public TMP_Text txtPunch;
    public TMP_Text txtSprint;

    /// <summary>
    /// The gamepad test runs first, so gamepad and keyboard input in the same frame give gamepad
    /// text. The D-pad and stick checks read the current state, not a press edge. So the labels are
    /// rebuilt in every frame a direction is held or a stick reads anything but exactly zero.
    /// </summary>
    private void Update()
    {
        if (ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.A) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.B) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.BACK) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.START) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.X) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.Y) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.LEFTSHOULDER) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.LEFTSTICK) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.LEFTTRIGGER) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.RIGHTSHOULDER) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.RIGHTSTICK) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.RIGHTTRIGGER) ||
            ControllerDetector.mainController.GetKeyDown(GameInput.eXboxControls.GUIDE) ||
            ControllerDetector.mainController.state.DPad.Up == XInputDotNetPure.ButtonState.Pressed ||
            ControllerDetector.mainController.state.DPad.Down == XInputDotNetPure.ButtonState.Pressed ||
            ControllerDetector.mainController.state.DPad.Left == XInputDotNetPure.ButtonState.Pressed ||
            ControllerDetector.mainController.state.DPad.Right == XInputDotNetPure.ButtonState.Pressed ||
            ControllerDetector.mainController.state.ThumbSticks.Left.X != 0.0f ||
            ControllerDetector.mainController.state.ThumbSticks.Left.Y != 0.0f ||
            ControllerDetector.mainController.state.ThumbSticks.Right.X != 0.0f ||
            ControllerDetector.mainController.state.ThumbSticks.Right.Y != 0.0f)
        {
            Debug.Log("XBOX");
            // Short and long pass come from the PASS and PASS2 bindings. The punch label below
            // reuses the same two bindings for left and right.
            txtPass.text = "PASS SHORT\t" + InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.PASS]) + "\nPASS LONG\t" + InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.PASS2]);
            // Aim changes on LSTICK when isGamepadRStickMove is set and on RSTICK otherwise. When
            // SHOOT is bound to LEFTSTICK or RIGHTSTICK, its name gets a PRESS suffix, marking a
            // stick click.
            txtAim.text = "HOLD AIM\t" + InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.AIM]) + "\nCHANGE AIM\t" + (InputMap.instance.isGamepadRStickMove ? "LSTICK" : "RSTICK") + "\nSHOOT\t\t" + InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.SHOOT]) + ((InputMap.instance.inputGamepadList[InputMap.eGamepadAction.SHOOT] == GameInput.eXboxControls.LEFTSTICK || 
                                            InputMap.instance.inputGamepadList[InputMap.eGamepadAction.SHOOT] == GameInput.eXboxControls.RIGHTSTICK) ? " PRESS" : string.Empty)+ "\n\nHOLD AIM + SHOOT";
            // Only the CHECK binding is named here; the closeness condition is given as plain
            // text.
            txtBodyCheck.text = "GET CLOSE TO OPPONENT + " + InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.CHECK]);
            txtPunch.text = "LEFT\t" + InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.PASS]) + "\nRIGHT\t" + InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.PASS2]);
            txtSprint.text = "HOLD " + InputMap.instance.GamepadCodeToXBString(InputMap.instance.inputGamepadList[InputMap.eGamepadAction.SPRINT]);
        }
        else if (ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.AIM) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.AIM_DOWN) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.AIM_LEFT) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.AIM_RIGHT) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.AIM_UP) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.CHECK) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.DOWN) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.LEFT) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.PASS) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.PASS2) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.RIGHT) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.SHOOT) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.SHOOT2) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.SPRINT) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.START) ||
        ControllerDetector.mainController.GetKeyDown(InputMap.eKeyboardAction.UP))
        {
            // Keyboard actions count only on their press edge, so holding a key rewrites the
            // labels in just the first frame.
            Debug.Log("KEYBOARD:");
            txtPass.text = "PASS SHORT\t" + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.PASS]) + "\nPASS LONG\t" + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.PASS2]);
            // Lists the aim keys in the order up, right, down, left, and lists both the SHOOT and
            // SHOOT2 keys.
            txtAim.text = "HOLD AIM\t" + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM]) + 
                        "\nCHANGE AIM\t" + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM_UP]) + " / " + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM_RIGHT]) + " / " + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM_DOWN]) + " / " + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.AIM_LEFT]) +
                        "\nSHOOT\t\t" + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.SHOOT]) + " / " + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.SHOOT2]) + "\n\nHOLD AIM + SHOOT";
            txtBodyCheck.text = "GET CLOSE TO OPPONENT + " + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.CHECK]);
            txtPunch.text = "LEFT\t" + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.PASS]) + "\nRIGHT\t" + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.PASS2]);
            txtSprint.text = "HOLD " + InputMap.instance.KeyCodeToString(InputMap.instance.inputKeyboardList[InputMap.eKeyboardAction.SPRINT]);
        }
    }
}
