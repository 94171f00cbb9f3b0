/*
 * Answers per-player input queries for two teams, each tied to its own controller slot and to a
 * device type loaded when the lazily built singleton is first accessed. Keyboard players are
 * answered directly from key states. Gamepad axes go through a per-team, per-axis AxisTracker
 * state machine that turns thumbstick readings into down, held and released events. GetAxisDown,
 * GetAxis and GetAxisUp all advance the same tracker, so which of them run each frame, and in what
 * order, decides the events reported. Button queries return false whenever the action type does
 * not match the player's device.
 */
using UnityEngine;
using System.Collections.Generic;

/**
* CustomControlsManager class used to get specific device input even if not the main used.
*/
public class CustomControlsManager
{
	#region INSTANCE
	private static CustomControlsManager _instance;
	
	/// <summary>
	/// Both device fields are read from PlayerPrefs.GetDevice only once, when the instance is
	/// created. After that they change only if deviceP1 or deviceP2 is assigned directly.
	/// </summary>
	public static CustomControlsManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CustomControlsManager ();
				_instance.deviceP1 = PlayerPrefs.GetDevice (PlayerPrefs.ePlayer.PLAYER_ONE);
				_instance.deviceP2 = PlayerPrefs.GetDevice (PlayerPrefs.ePlayer.PLAYER_TWO);
				Debug.Log ("DEVICEp1: " + _instance.deviceP1);
				Debug.Log ("DEVICEP2: " + _instance.deviceP2);
			}
			return _instance;
		}
	}
	#endregion
	
	/// <summary>
	/// Selects the keyboard or gamepad branch in every per-player query below. The GAMEPAD
	/// initializer on deviceP2 is overwritten when the singleton is built.
	/// </summary>
	public CustomControlsManager.eDevice deviceP1;
	public CustomControlsManager.eDevice deviceP2 = CustomControlsManager.eDevice.GAMEPAD;
	
	[System.Serializable]
	public enum eDevice
	{
		KEYBOARD = 0,
		GAMEPAD = 1
	}
	
	#region AXIS
	/// <summary>
	/// Reports a release once. It returns true on the call where the tracker is in PRESS and its
	/// stored val is 0, moving it to UP, and the next call moves UP to NONE and returns false. It
	/// never reads the stick itself, so val must be refreshed by GetAxis for a release to be seen.
	/// </summary>
	public bool GetAxisUp (PlayerTeam.eTeam p_team, GameInput.eXboxAxis p_axis)
	{		
		// The list and the tracker for this team and axis are created on demand, starting in NONE
		// with val 0. GetAxisDown and GetAxis repeat this setup, so any of the three can be called
		// first.
		if (axisTrackerList == null)
		{
			axisTrackerList = new List<AxisTracker> ();
		}
		if (axisTrackerList.Find (x => x.axis == p_axis && x.team == p_team) == null)
		{
			axisTrackerList.Add (new AxisTracker (p_axis, p_team));
		}
		AxisTracker _axisT = axisTrackerList.Find (x => x.axis == p_axis && x.team == p_team);
		// Example: GetAxis stores 0.8 while the stick is held in PRESS, then 0 once it is let go.
		// The next GetAxisUp sees PRESS with val 0 and returns true.
		if (_axisT.state == AxisTracker.eState.PRESS && _axisT.val == 0.0f)
		{
			_axisT.state = AxisTracker.eState.UP;
			return (true);
		}
		else if (_axisT.state == AxisTracker.eState.UP)
		{
			_axisT.state = AxisTracker.eState.NONE;
			return (false); 
		}
		return (false);
	}

	/// <summary>
	/// Returns true only on the call that moves a tracker from NONE with val 0 to DOWN, sampling
	/// the stick into val on that call; the true result does not depend on the sampled value. Later
	/// calls in DOWN or PRESS mark PRESS and return false without re-reading the stick. The tracker
	/// only returns to NONE through GetAxisUp followed by GetAxisUp or GetAxis.
	/// </summary>
	public bool GetAxisDown (PlayerTeam.eTeam p_team, GameInput.eXboxAxis p_axis)
	{
		if (axisTrackerList == null)
		{
			axisTrackerList = new List<AxisTracker> ();
		}
		if (axisTrackerList.Find (x => x.axis == p_axis && x.team == p_team) == null)
		{
			axisTrackerList.Add (new AxisTracker (p_axis, p_team));
		}
		AxisTracker _axisT = axisTrackerList.Find (x => x.axis == p_axis && x.team == p_team);
		if (_axisT.state == AxisTracker.eState.NONE && _axisT.val == 0.0f)
		{
			_axisT.state = AxisTracker.eState.DOWN;
			// The stick comes from isGamepadRStickMove and the controller slot from the team. For
			// a team other than TEAM_1 or TEAM_2, val stays at 0.
			if( (p_axis == GameInput.eXboxAxis.HORIZONTAL) )
			{
				if( InputMap.instance.isGamepadRStickMove )
				{
					if (p_team == PlayerTeam.eTeam.TEAM_1)
					{
						_axisT.val = ControllerDetector.listControllers[0].state.ThumbSticks.Right.X;
					}
					else if (p_team == PlayerTeam.eTeam.TEAM_2)
					{
						_axisT.val = ControllerDetector.listControllers[1].state.ThumbSticks.Right.X;
					}
				}
				else
				{
					if (p_team == PlayerTeam.eTeam.TEAM_1)
					{
						_axisT.val = ControllerDetector.listControllers[0].state.ThumbSticks.Left.X;
					}
					else if (p_team == PlayerTeam.eTeam.TEAM_2)
					{
						_axisT.val = ControllerDetector.listControllers[1].state.ThumbSticks.Left.X;
					}
				}
			}
			else
			{
				if( InputMap.instance.isGamepadRStickMove )
				{
					if (p_team == PlayerTeam.eTeam.TEAM_1)
					{
						_axisT.val = ControllerDetector.listControllers[0].state.ThumbSticks.Right.Y;
					}
					else if (p_team == PlayerTeam.eTeam.TEAM_2)
					{
						_axisT.val = ControllerDetector.listControllers[1].state.ThumbSticks.Right.Y;
					}
				}
				else
				{
					if (p_team == PlayerTeam.eTeam.TEAM_1)
					{
						_axisT.val = ControllerDetector.listControllers[0].state.ThumbSticks.Left.Y;
					}
					else if (p_team == PlayerTeam.eTeam.TEAM_2)
					{
						_axisT.val = ControllerDetector.listControllers[1].state.ThumbSticks.Left.Y;
					}
				}
			}

			// For a keyboard player whose stick reads exactly 0, Unity's Input.GetAxis with the
			// matching "Horizontal" or "Vertical" name fills val instead.
			if ( (p_team == PlayerTeam.eTeam.TEAM_1 && deviceP1 == CustomControlsManager.eDevice.KEYBOARD) ||
			    	(p_team == PlayerTeam.eTeam.TEAM_2 && deviceP2 == CustomControlsManager.eDevice.KEYBOARD) )
			{
				if( _axisT.val == 0.0f )
				{
					if (p_axis == GameInput.eXboxAxis.HORIZONTAL)
					{
						_axisT.val = Input.GetAxis ("Horizontal");
					}
					else if (p_axis == GameInput.eXboxAxis.VERTICAL)
					{
						_axisT.val = Input.GetAxis ("Vertical");
					}				
				}
			}
			return (true);	
		}
		else if (_axisT.state == AxisTracker.eState.DOWN ||
		         _axisT.state == AxisTracker.eState.PRESS)
		{
			// A repeated call without a release upgrades DOWN to PRESS. A tracker in UP falls past
			// both branches and returns false unchanged.
			_axisT.state = AxisTracker.eState.PRESS;
			return (false);
		}
		return (false);
	}

	/// <summary>
	/// Returns the live stick value on every call except the one after a release. DOWN or PRESS
	/// re-read the stick and move to PRESS, NONE reads it and moves to DOWN, and UP resets the
	/// tracker to NONE with val 0 and returns 0. Each read overwrites the stored val, which is the
	/// value GetAxisUp tests.
	/// </summary>
	public float GetAxis (PlayerTeam.eTeam p_team, GameInput.eXboxAxis p_axis, GameInput.eXboxStick p_stick = GameInput.eXboxStick.LEFTSTICK)
	{
		if (axisTrackerList == null)
		{
			axisTrackerList = new List<AxisTracker> ();
		}
		if (axisTrackerList.Find (x => x.axis == p_axis && x.team == p_team) == null)
		{
			axisTrackerList.Add (new AxisTracker (p_axis, p_team));
		}
		// Inversion is decided from the stick the caller asked for, before the swap below. It
		// therefore follows a right-stick vertical request even when the left stick ends up being
		// read.
		bool _invert = false;
		if (p_stick == GameInput.eXboxStick.RIGHTSTICK && p_axis == GameInput.eXboxAxis.VERTICAL && InputMap.instance.isGamepadInverted)
		{
			_invert = true;
		}
		// With isGamepadRStickMove set, the sticks trade roles: a LEFTSTICK request reads the
		// right stick and any other request reads the left one.
		if (InputMap.instance.isGamepadRStickMove)
		{
			if (p_stick == GameInput.eXboxStick.LEFTSTICK)
			{
				p_stick = GameInput.eXboxStick.RIGHTSTICK;
			}
			else
			{
				p_stick = GameInput.eXboxStick.LEFTSTICK;
			}
		}
		AxisTracker _axisT = axisTrackerList.Find (x => x.axis == p_axis && x.team == p_team);
		switch (_axisT.state)
		{
			case AxisTracker.eState.DOWN:
			case AxisTracker.eState.PRESS:
				_axisT.state = AxisTracker.eState.PRESS;
				ReadStick (_axisT, p_team, p_axis, p_stick);
				// The negated value is also stored, so a reading of 0.6 is kept and returned as
				// -0.6. GetAxisUp only tests for 0, so the sign does not change release detection.
				if (_invert)
				{
					_axisT.val = -_axisT.val;
				}
				return (_axisT.val);
			// Consumes the UP event. The break leads to the reset below, so this call returns 0
			// even if the stick is being pushed.
			case AxisTracker.eState.UP:
				_axisT.state = AxisTracker.eState.NONE;
				break;
			case AxisTracker.eState.NONE:
				_axisT.state = AxisTracker.eState.DOWN;
				ReadStick (_axisT, p_team, p_axis, p_stick);
				if (_invert)
				{
					_axisT.val = -_axisT.val;
				}
				return (_axisT.val);
		}
		// Reached from UP and from any state outside the four handled cases.
		_axisT.state = AxisTracker.eState.NONE;
		_axisT.val = 0.0f;
		return (0.0f);
	}

	/// <summary>
	/// Writes the current thumbstick value into the tracker, using slot 0 for TEAM_1 and slot 1 for
	/// TEAM_2. For any other team, stick or axis it returns without touching val, so the previous
	/// reading remains.
	/// </summary>
	private void ReadStick (AxisTracker p_axisT, PlayerTeam.eTeam p_team, GameInput.eXboxAxis p_axis, GameInput.eXboxStick p_stick)
	{
		int _index;
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			_index = 0;
		}
		else if (p_team == PlayerTeam.eTeam.TEAM_2)
		{
			_index = 1;
		}
		else
		{
			return;
		}
		if (p_stick != GameInput.eXboxStick.LEFTSTICK && p_stick != GameInput.eXboxStick.RIGHTSTICK)
		{
			return;
		}
		bool _right = (p_stick == GameInput.eXboxStick.RIGHTSTICK);
		if (p_axis == GameInput.eXboxAxis.HORIZONTAL)
		{
			if (_right)
			{
				p_axisT.val = ControllerDetector.listControllers[_index].state.ThumbSticks.Right.X;
			}
			else
			{
				p_axisT.val = ControllerDetector.listControllers[_index].state.ThumbSticks.Left.X;
			}
		}
		else if (p_axis == GameInput.eXboxAxis.VERTICAL)
		{
			if (_right)
			{
				p_axisT.val = ControllerDetector.listControllers[_index].state.ThumbSticks.Right.Y;
			}
			else
			{
				p_axisT.val = ControllerDetector.listControllers[_index].state.ThumbSticks.Left.Y;
			}
		}
	}
	
	/// <summary>
	/// The ButtonUp, ButtonDown and Button wrappers share one pattern. A keyboard player is
	/// answered from the direction keys on their own slot: slot 0 for TEAM_1, slot 1 with deviceP2
	/// for every other team. A gamepad player is answered from the axis trackers. Here, a release
	/// of either LEFT or RIGHT counts, while the gamepad path reports the tracker's PRESS-to-UP
	/// transition.
	/// </summary>
	public bool GetAxisHorizontalButtonUp(PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[0].GetKeyUp (InputMap.eKeyboardAction.LEFT))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[0].GetKeyUp (InputMap.eKeyboardAction.RIGHT))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxisUp (p_team, GameInput.eXboxAxis.HORIZONTAL));
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKeyUp (InputMap.eKeyboardAction.LEFT))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[1].GetKeyUp (InputMap.eKeyboardAction.RIGHT))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxisUp (p_team, GameInput.eXboxAxis.HORIZONTAL));
			}	
		}
	}
	
	public bool GetAxisVerticalButtonUp(PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[0].GetKeyUp (InputMap.eKeyboardAction.UP))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[0].GetKeyUp (InputMap.eKeyboardAction.DOWN))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxisUp (p_team, GameInput.eXboxAxis.VERTICAL));
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKeyUp (InputMap.eKeyboardAction.UP))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[1].GetKeyUp (InputMap.eKeyboardAction.DOWN))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxisUp (p_team, GameInput.eXboxAxis.VERTICAL));
			}	
		}
	}
	
	/// <summary>
	/// The gamepad path fires only on a NONE-to-DOWN transition. Before it can fire again,
	/// GetAxisUp must see the release and then GetAxisUp or GetAxis must move UP back to NONE.
	/// </summary>
	public bool GetAxisHorizontalButtonDown(PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[0].GetKeyDown (InputMap.eKeyboardAction.LEFT))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[0].GetKeyDown (InputMap.eKeyboardAction.RIGHT))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxisDown (p_team, GameInput.eXboxAxis.HORIZONTAL));
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKeyDown (InputMap.eKeyboardAction.LEFT))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[1].GetKeyDown (InputMap.eKeyboardAction.RIGHT))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxisDown (p_team, GameInput.eXboxAxis.HORIZONTAL));
			}	
		}
	}
	
	/// <summary>
	/// Mirrors the horizontal version, using the UP and DOWN keys and the vertical tracker.
	/// </summary>
	public bool GetAxisVerticalButtonDown(PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[0].GetKeyDown (InputMap.eKeyboardAction.UP))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[0].GetKeyDown (InputMap.eKeyboardAction.DOWN))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxisDown (p_team, GameInput.eXboxAxis.VERTICAL));
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKeyDown (InputMap.eKeyboardAction.UP))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[1].GetKeyDown (InputMap.eKeyboardAction.DOWN))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxisDown (p_team, GameInput.eXboxAxis.VERTICAL));
			}	
		}
	}

	/// <summary>
	/// On a gamepad, any nonzero value from GetAxis counts as held. That call also advances the
	/// shared tracker, and moving it from NONE to DOWN makes a later GetAxisDown for the same team
	/// and axis return false.
	/// </summary>
	public bool GetAxisHorizontalButton(PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.LEFT))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.RIGHT))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxis (p_team, GameInput.eXboxAxis.HORIZONTAL) != 0.0f);
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.LEFT))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.RIGHT))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxis (p_team, GameInput.eXboxAxis.HORIZONTAL) != 0.0f);
			}	
		}
	}
	
	public bool GetAxisVerticalButton(PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.UP))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.DOWN))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxis (p_team, GameInput.eXboxAxis.VERTICAL) != 0.0f);
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.UP))
				{
					return (true);
				}
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.DOWN))
				{
					return (true);
				}
				return (false);
			}
			else
			{
				return (GetAxis (p_team, GameInput.eXboxAxis.VERTICAL) != 0.0f);
			}	
		}

	}

	/// <summary>
	/// The keyboard gives a digital -1, 0 or 1, with LEFT checked first so holding both returns -1.
	/// The gamepad returns the analog left-stick value, or the right stick when isGamepadRStickMove
	/// is set.
	/// </summary>
	public float GetAxisHorizontal(PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.LEFT))
				{
					return (-1.0f);
				}
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.RIGHT))
				{
					return (1.0f);
				}
				return (0.0f);
			}
			else
			{
				return (GetAxis (p_team, GameInput.eXboxAxis.HORIZONTAL));
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.LEFT))
				{
					return (-1.0f);
				}
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.RIGHT))
				{
					return (1.0f);
				}
				return (0.0f);
			}
			else
			{
				return (GetAxis (p_team, GameInput.eXboxAxis.HORIZONTAL));
			}	
		}
	}
	
	/// <summary>
	/// UP is checked first, so holding both vertical keys returns 1. The gamepad path requests the
	/// left stick, so the invert option never applies here.
	/// </summary>
	public float GetAxisVertical(PlayerTeam.eTeam p_team)
	{  
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.UP))
				{
					return (1.0f);
				}
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.DOWN))
				{
					return (-1.0f);
				}
				return (0.0f);
			}
			else
			{
				return (GetAxis(p_team, GameInput.eXboxAxis.VERTICAL));
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.UP))
				{
					return (1.0f);
				}
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.DOWN))
				{
					return (-1.0f);
				}
				return (0.0f);
			}
			else
			{
				return (GetAxis(p_team, GameInput.eXboxAxis.VERTICAL));
			}	
		}
	}

	/// <summary>
	/// A second axis pair, driven by the AIM keys or by the right stick (the left stick when
	/// isGamepadRStickMove is set). Trackers are keyed by team and axis only, not by stick, so it
	/// shares its tracker state and value with GetAxisHorizontal.
	/// </summary>
	public float GetAxisHorizontal2(PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.AIM_LEFT))
				{
					return (-1.0f);
				}
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.AIM_RIGHT))
				{
					return (1.0f);
				}
				return (0.0f);
			}
			else
			{
				return (GetAxis(p_team, GameInput.eXboxAxis.HORIZONTAL, GameInput.eXboxStick.RIGHTSTICK));
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.AIM_LEFT))
				{
					return (-1.0f);
				}
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.AIM_RIGHT))
				{
					return (1.0f);
				}
				return (0.0f);
			}
			else
			{
				return (GetAxis(p_team, GameInput.eXboxAxis.HORIZONTAL, GameInput.eXboxStick.RIGHTSTICK));
			}	
		}
	}
	
	/// <summary>
	/// This right-stick vertical request is the one case GetAxis negates when isGamepadInverted is
	/// set; a 0.5 push reads as -0.5.
	/// </summary>
	public float GetAxisVertical2(PlayerTeam.eTeam p_team)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.AIM_UP))
				{
					return (1.0f);
				}
				if (ControllerDetector.listControllers[0].GetKey (InputMap.eKeyboardAction.AIM_DOWN))
				{
					return (-1.0f);
				}
				return (0.0f);
			}
			else
			{
				return (GetAxis(p_team, GameInput.eXboxAxis.VERTICAL, GameInput.eXboxStick.RIGHTSTICK));
			}				
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.AIM_UP))
				{
					return (1.0f);
				}
				if (ControllerDetector.listControllers[1].GetKey (InputMap.eKeyboardAction.AIM_DOWN))
				{
					return (-1.0f);
				}
				return (0.0f);
			}
			else
			{
				return (GetAxis(p_team, GameInput.eXboxAxis.VERTICAL, GameInput.eXboxStick.RIGHTSTICK));
			}	
		}
	}
	#endregion
		
	#region BUTTON
	/// <summary>
	/// Keyboard-action overloads answer only for a keyboard player, and gamepad-action overloads
	/// only for a gamepad player. A mismatched query returns false, so a caller accepting either
	/// device has to query both overloads.
	/// </summary>
	public bool GetButtonDown (PlayerTeam.eTeam p_team, InputMap.eKeyboardAction p_eKeyboardAction)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				return (ControllerDetector.listControllers[0].GetKeyDown (p_eKeyboardAction));
			}
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				return (ControllerDetector.listControllers[1].GetKeyDown (p_eKeyboardAction));
			}
		}
		return (false);
	}
	
	/// <summary>
	/// Gamepad counterpart; it returns false whenever the player's device is the keyboard.
	/// </summary>
	public bool GetButtonDown (PlayerTeam.eTeam p_team, InputMap.eGamepadAction p_eGamepadAction)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
			{
				return (ControllerDetector.listControllers[0].GetKeyDown (p_eGamepadAction));
			}
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.GAMEPAD)
			{
				return (ControllerDetector.listControllers[1].GetKeyDown (p_eGamepadAction));
			}
		}
		return (false);
	}

	/// <summary>
	/// Release queries apply the same device filter and slot choice as GetButtonDown.
	/// </summary>
	public bool GetButtonUp (PlayerTeam.eTeam p_team, InputMap.eKeyboardAction p_eKeyboardAction)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				return (ControllerDetector.listControllers[0].GetKeyUp (p_eKeyboardAction));
			}
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				return (ControllerDetector.listControllers[1].GetKeyUp (p_eKeyboardAction));
			}
		}
		return (false);
	}

	public bool GetButtonUp (PlayerTeam.eTeam p_team, InputMap.eGamepadAction p_eGamepadAction)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
			{
				return (ControllerDetector.listControllers[0].GetKeyUp (p_eGamepadAction));
			}
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.GAMEPAD)
			{
				return (ControllerDetector.listControllers[1].GetKeyUp (p_eGamepadAction));
			}
		}
		return (false);
	}
	
	/// <summary>
	/// Held-state queries are filtered by device in the same way.
	/// </summary>
	public bool GetButton (PlayerTeam.eTeam p_team, InputMap.eKeyboardAction p_eKeyboardAction)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.KEYBOARD)
			{
				return (ControllerDetector.listControllers[0].GetKey (p_eKeyboardAction));
			}
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.KEYBOARD)
			{
				return (ControllerDetector.listControllers[1].GetKey (p_eKeyboardAction));
			}
		}
		return (false);
	}
	
	public bool GetButton (PlayerTeam.eTeam p_team, InputMap.eGamepadAction p_eGamepadAction)
	{
		if (p_team == PlayerTeam.eTeam.TEAM_1)
		{
			if (deviceP1 == CustomControlsManager.eDevice.GAMEPAD)
			{
				return (ControllerDetector.listControllers[0].GetKey (p_eGamepadAction));
			}
		}
		else
		{
			if (deviceP2 == CustomControlsManager.eDevice.GAMEPAD)
			{
				return (ControllerDetector.listControllers[1].GetKey (p_eGamepadAction));
			}
		}
		return (false);
	}
	#endregion

	/// <summary>
	/// Holds one tracker per team and axis pair; it stays null until the first axis query creates
	/// it.
	/// </summary>
	private List<AxisTracker>	axisTrackerList;

	/// <summary>
	/// Records, per team and axis, the stick's event state and the last value read into it.
	/// GetAxisDown, GetAxis and GetAxisUp move the state through NONE, DOWN, PRESS, UP and back to
	/// NONE.
	/// </summary>
	private class AxisTracker
	{
		public enum eState
		{
			DOWN = 0,
			PRESS,
			UP,
			NONE
		};
		
		public PlayerTeam.eTeam team;
		public GameInput.eXboxAxis axis;
		public AxisTracker.eState state;
		public float val;
		
		/// <summary>
		/// Starts idle in NONE with val 0, the exact condition GetAxisDown needs in order to fire.
		/// </summary>
		public AxisTracker (GameInput.eXboxAxis p_axis, PlayerTeam.eTeam p_team)
		{
			this.axis = p_axis;
			this.state = AxisTracker.eState.NONE;
			this.val = 0.0f;
			this.team = p_team;
		}
	}
}
