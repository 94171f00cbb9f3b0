using UnityEngine;
using XInputDotNetPure;

namespace GameInput
{
	/// <summary>
	/// One player slot: its pad (playerIndex) and the shared keyboard. The pad is read at most once
	/// per frame, on the first question asked in that frame (ControllerDetector asks every frame), so
	/// every Update, FixedUpdate or coroutine of one frame gets the same answer, and a press edge
	/// lasts exactly one frame.
	/// </summary>
	public class XboxController
	{
		/// <summary>
		/// A trigger counts as pressed above this value.
		/// </summary>
		private const float TRIGGER_THRESHOLD = 0.5f;

		public PlayerIndex playerIndex;

		private GamePadState currentState;
		private GamePadState prevState;
		private int lastFrame = -1;

		public XboxController (PlayerIndex p_playerIndex)
		{
			playerIndex = p_playerIndex;
		}

		public GamePadState state
		{
			get
			{
				Refresh ();
				return currentState;
			}
		}

		/// <summary>
		/// The device this slot's player uses: slot One is player one, any other slot player two.
		/// </summary>
		public CustomControlsManager.eDevice type
		{
			get
			{
				if (playerIndex == PlayerIndex.One)
				{
					return CustomControlsManager.instance.deviceP1;
				}
				return CustomControlsManager.instance.deviceP2;
			}
		}

		/// <summary>
		/// Reads the pad once per frame and keeps the previous reading for the edges.
		/// </summary>
		public void Refresh ()
		{
			if (lastFrame == Time.frameCount)
			{
				return;
			}
			lastFrame = Time.frameCount;
			prevState = currentState;
			currentState = GamePad.GetState (playerIndex);
		}

		#region PAD BUTTONS
		public bool GetKey (eXboxControls p_control)
		{
			Refresh ();
			return IsPressed (currentState, p_control);
		}

		public bool GetKeyDown (eXboxControls p_control)
		{
			Refresh ();
			return IsPressed (currentState, p_control) && !IsPressed (prevState, p_control);
		}

		public bool GetKeyUp (eXboxControls p_control)
		{
			Refresh ();
			return !IsPressed (currentState, p_control) && IsPressed (prevState, p_control);
		}

		private static bool IsPressed (GamePadState p_state, eXboxControls p_control)
		{
			if (!p_state.IsConnected)
			{
				return false;
			}
			switch (p_control)
			{
				case eXboxControls.A:             return p_state.Buttons.A == ButtonState.Pressed;
				case eXboxControls.B:             return p_state.Buttons.B == ButtonState.Pressed;
				case eXboxControls.X:             return p_state.Buttons.X == ButtonState.Pressed;
				case eXboxControls.Y:             return p_state.Buttons.Y == ButtonState.Pressed;
				case eXboxControls.START:         return p_state.Buttons.Start == ButtonState.Pressed;
				case eXboxControls.BACK:          return p_state.Buttons.Back == ButtonState.Pressed;
				case eXboxControls.GUIDE:         return p_state.Buttons.Guide == ButtonState.Pressed;
				case eXboxControls.LEFTSHOULDER:  return p_state.Buttons.LeftShoulder == ButtonState.Pressed;
				case eXboxControls.RIGHTSHOULDER: return p_state.Buttons.RightShoulder == ButtonState.Pressed;
				case eXboxControls.LEFTSTICK:     return p_state.Buttons.LeftStick == ButtonState.Pressed;
				case eXboxControls.RIGHTSTICK:    return p_state.Buttons.RightStick == ButtonState.Pressed;
				case eXboxControls.LEFTTRIGGER:   return p_state.Triggers.Left > TRIGGER_THRESHOLD;
				case eXboxControls.RIGHTTRIGGER:  return p_state.Triggers.Right > TRIGGER_THRESHOLD;
			}
			return false;
		}
		#endregion

		#region KEYBOARD ACTIONS
		public bool GetKey (InputMap.eKeyboardAction p_action)
		{
			return Input.GetKey (InputMap.instance.inputKeyboardList[p_action]);
		}

		public bool GetKeyDown (InputMap.eKeyboardAction p_action)
		{
			return Input.GetKeyDown (InputMap.instance.inputKeyboardList[p_action]);
		}

		public bool GetKeyUp (InputMap.eKeyboardAction p_action)
		{
			return Input.GetKeyUp (InputMap.instance.inputKeyboardList[p_action]);
		}
		#endregion

		#region GAMEPAD ACTIONS
		/// <summary>
		/// An action without a button (NONE, VIBRATE, MOVE, INVERT_AIM) is never pressed.
		/// </summary>
		public bool GetKey (InputMap.eGamepadAction p_action)
		{
			eXboxControls control;
			return InputMap.instance.inputGamepadList.TryGetValue (p_action, out control) && GetKey (control);
		}

		public bool GetKeyDown (InputMap.eGamepadAction p_action)
		{
			eXboxControls control;
			return InputMap.instance.inputGamepadList.TryGetValue (p_action, out control) && GetKeyDown (control);
		}

		public bool GetKeyUp (InputMap.eGamepadAction p_action)
		{
			eXboxControls control;
			return InputMap.instance.inputGamepadList.TryGetValue (p_action, out control) && GetKeyUp (control);
		}
		#endregion
	}
}
