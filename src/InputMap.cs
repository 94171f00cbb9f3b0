using System.Collections.Generic;
using GameInput;
using UnityEngine;

/**
* InputMap class holds the key and pad button bound to each action, loaded from PlayerPrefs on
* first access.
*/
public class InputMap
{
	#region INSTANCE
	private static InputMap _instance;

	/// <summary>
	/// Created on first access with the bindings and gamepad flags saved in PlayerPrefs, or the
	/// defaults below for anything never saved.
	/// </summary>
	public static InputMap instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new InputMap ();
			}
			return _instance;
		}
	}
	#endregion

	public enum eKeyboardAction
	{
		NONE,
		PASS,
		PASS2,
		SPRINT,
		CHECK,
		AIM,
		SHOOT,
		SHOOT2,
		AIM_UP,
		AIM_DOWN,
		AIM_LEFT,
		AIM_RIGHT,
		UP,
		DOWN,
		LEFT,
		RIGHT,
		START
	}

	public enum eGamepadAction
	{
		NONE,
		PASS,
		PASS2,
		SPRINT,
		CHECK,
		AIM,
		SHOOT,
		START,
		VIBRATE,
		MOVE,
		INVERT_AIM
	}

	/// <summary>
	/// START's key. It is left out of acceptableKeyCodes, so it can never be rebound or taken by
	/// another action.
	/// </summary>
	private const KeyCode START_KEY = KeyCode.Escape;

	/// <summary>
	/// Every action has a key; NONE has none.
	/// </summary>
	public Dictionary<eKeyboardAction, KeyCode> inputKeyboardList = new Dictionary<eKeyboardAction, KeyCode> ()
	{
		{ eKeyboardAction.PASS,      KeyCode.Z },
		{ eKeyboardAction.PASS2,     KeyCode.X },
		{ eKeyboardAction.SPRINT,    KeyCode.LeftShift },
		{ eKeyboardAction.CHECK,     KeyCode.C },
		{ eKeyboardAction.AIM,       KeyCode.Q },
		{ eKeyboardAction.SHOOT,     KeyCode.Space },
		{ eKeyboardAction.SHOOT2,    KeyCode.V },
		{ eKeyboardAction.AIM_UP,    KeyCode.I },
		{ eKeyboardAction.AIM_DOWN,  KeyCode.K },
		{ eKeyboardAction.AIM_LEFT,  KeyCode.J },
		{ eKeyboardAction.AIM_RIGHT, KeyCode.L },
		{ eKeyboardAction.UP,        KeyCode.UpArrow },
		{ eKeyboardAction.DOWN,      KeyCode.DownArrow },
		{ eKeyboardAction.LEFT,      KeyCode.LeftArrow },
		{ eKeyboardAction.RIGHT,     KeyCode.RightArrow },
		{ eKeyboardAction.START,     START_KEY }
	};

	/// <summary>
	/// Only the actions played with a button; VIBRATE, MOVE and INVERT_AIM are settings. START's
	/// button can never be bound (see eXboxControls).
	/// </summary>
	public Dictionary<eGamepadAction, eXboxControls> inputGamepadList = new Dictionary<eGamepadAction, eXboxControls> ()
	{
		{ eGamepadAction.PASS,   eXboxControls.A },
		{ eGamepadAction.PASS2,  eXboxControls.B },
		{ eGamepadAction.SPRINT, eXboxControls.RIGHTTRIGGER },
		{ eGamepadAction.CHECK,  eXboxControls.X },
		{ eGamepadAction.AIM,    eXboxControls.LEFTTRIGGER },
		{ eGamepadAction.SHOOT,  eXboxControls.RIGHTSHOULDER },
		{ eGamepadAction.START,  eXboxControls.START }
	};

	/// <summary>
	/// Keys a keyboard action may be rebound to: letters, digits, arrows, Space, Return and the
	/// modifiers. START_KEY is not among them.
	/// </summary>
	public List<KeyCode> acceptableKeyCodes = new List<KeyCode> ()
	{
		KeyCode.A, KeyCode.B, KeyCode.C, KeyCode.D, KeyCode.E, KeyCode.F, KeyCode.G, KeyCode.H, KeyCode.I,
		KeyCode.J, KeyCode.K, KeyCode.L, KeyCode.M, KeyCode.N, KeyCode.O, KeyCode.P, KeyCode.Q, KeyCode.R,
		KeyCode.S, KeyCode.T, KeyCode.U, KeyCode.V, KeyCode.W, KeyCode.X, KeyCode.Y, KeyCode.Z,
		KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4,
		KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9,
		KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
		KeyCode.Space, KeyCode.Return,
		KeyCode.LeftShift, KeyCode.RightShift, KeyCode.LeftControl, KeyCode.RightControl,
		KeyCode.LeftAlt, KeyCode.RightAlt
	};

	public bool isGamepadRStickMove;
	public bool isGamepadInverted;
	public bool isGamepadVibrate;

	private InputMap ()
	{
		// Only the bindable actions are saved (ControlsSettingsManager); START keeps its default.
		foreach (eKeyboardAction action in new List<eKeyboardAction> (inputKeyboardList.Keys))
		{
			if (action == eKeyboardAction.START)
			{
				continue;
			}
			string saved = PlayerPrefs.GetKeyboard (action, KeyCodeToString (inputKeyboardList[action]));
			inputKeyboardList[action] = StringToKeyCode (saved, inputKeyboardList[action]);
		}
		foreach (eGamepadAction action in new List<eGamepadAction> (inputGamepadList.Keys))
		{
			if (action == eGamepadAction.START)
			{
				continue;
			}
			inputGamepadList[action] = PlayerPrefs.GetGamepad (action, inputGamepadList[action]);
		}

		// The same readings ControlsSettingsManager writes back after each toggle.
		isGamepadRStickMove = PlayerPrefs.GetGamepadMove () == eXboxStick.LEFTSTICK ? false : true;
		isGamepadInverted = PlayerPrefs.GetGamepadInvert () == eXboxMovement.NORMAL ? false : true;
		isGamepadVibrate = PlayerPrefs.GetGamepadVibrate ();
	}

	/// <summary>
	/// Label text of a key, also the text saved in PlayerPrefs: "A", "7", "UP", "SPACE", "L-SHIFT" ...
	/// </summary>
	public string KeyCodeToString (KeyCode p_key)
	{
		switch (p_key)
		{
			case KeyCode.UpArrow:      return "UP";
			case KeyCode.DownArrow:    return "DOWN";
			case KeyCode.LeftArrow:    return "LEFT";
			case KeyCode.RightArrow:   return "RIGHT";
			case KeyCode.Return:       return "ENTER";
			case KeyCode.Escape:       return "ESC";
			case KeyCode.LeftShift:    return "L-SHIFT";
			case KeyCode.RightShift:   return "R-SHIFT";
			case KeyCode.LeftControl:  return "L-CTRL";
			case KeyCode.RightControl: return "R-CTRL";
			case KeyCode.LeftAlt:      return "L-ALT";
			case KeyCode.RightAlt:     return "R-ALT";
		}
		if (p_key >= KeyCode.Alpha0 && p_key <= KeyCode.Alpha9)
		{
			return string.Empty + (p_key - KeyCode.Alpha0);
		}
		return p_key.ToString ().ToUpper ();
	}

	/// <summary>
	/// Reverse of KeyCodeToString over the bindable keys; unknown text gives p_default.
	/// </summary>
	public KeyCode StringToKeyCode (string p_text, KeyCode p_default)
	{
		foreach (KeyCode code in acceptableKeyCodes)
		{
			if (KeyCodeToString (code) == p_text)
			{
				return code;
			}
		}
		return p_default;
	}

	/// <summary>
	/// Label text of a pad button: "A", "LB", "RT", "LSTICK" ...
	/// </summary>
	public string GamepadCodeToXBString (eXboxControls p_control)
	{
		switch (p_control)
		{
			case eXboxControls.LEFTSHOULDER:  return "LB";
			case eXboxControls.RIGHTSHOULDER: return "RB";
			case eXboxControls.LEFTTRIGGER:   return "LT";
			case eXboxControls.RIGHTTRIGGER:  return "RT";
			case eXboxControls.LEFTSTICK:     return "LSTICK";
			case eXboxControls.RIGHTSTICK:    return "RSTICK";
		}
		return p_control.ToString ();
	}
}
