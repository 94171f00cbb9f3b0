/*
 * Answers the UI event system's axis and button queries from ControllerDetector.mainController
 * instead of the Input Manager. It maps the "Horizontal", "Vertical", "Submit" and "Cancel" names
 * onto the game's input actions and thumbsticks. Every other name, and all mouse queries, fall
 * through to the default BaseInput behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/**
* CustomBaseInput class used by the Event System to read custom inputs
* instead of using Input Manager.
*/
public class CustomBaseInput : BaseInput
{
	public CustomBaseInput()
	{}

	/// <summary>
	/// The LEFT and RIGHT actions win over the stick and give a full -1 or 1. The thumbstick
	/// supplies an analog value only when neither action is held.
	/// InputMap.instance.isGamepadRStickMove decides which stick is read, and the result is 0 when
	/// nothing is active.
	/// </summary>
	public override float GetAxisRaw(string axisName)
	{
		if( axisName == "Horizontal" )
		{
			// LEFT is tested before RIGHT, so holding both returns -1.
			if (ControllerDetector.mainController.GetKey (InputMap.eKeyboardAction.LEFT))
			{
				return -1.0f;
			}
			if (ControllerDetector.mainController.GetKey (InputMap.eKeyboardAction.RIGHT))
			{
				return 1.0f;
			}
			if( !InputMap.instance.isGamepadRStickMove )
			{
				if (ControllerDetector.mainController.state.ThumbSticks.Left.X != 0.0f)
				{
					return ControllerDetector.mainController.state.ThumbSticks.Left.X;
				}
				
			}
			if( InputMap.instance.isGamepadRStickMove )
			{
				if(ControllerDetector.mainController.state.ThumbSticks.Right.X != 0.0f)
				{
					return ControllerDetector.mainController.state.ThumbSticks.Right.X;
				}
			}
			return 0.0f;
		
		}
		else if( axisName == "Vertical" )
		{
			// As on the horizontal axis, DOWN is tested before UP, so holding both returns -1
			// rather than 1.
			if (ControllerDetector.mainController.GetKey (InputMap.eKeyboardAction.DOWN))
			{
				return -1.0f;
			}
			if (ControllerDetector.mainController.GetKey (InputMap.eKeyboardAction.UP))
			{
				return 1.0f;
			}
			if( !InputMap.instance.isGamepadRStickMove )
			{
				if (ControllerDetector.mainController.state.ThumbSticks.Left.Y != 0.0f)
				{
					return ControllerDetector.mainController.state.ThumbSticks.Left.Y;
				}
				
			}
			if( InputMap.instance.isGamepadRStickMove )
			{
				if(ControllerDetector.mainController.state.ThumbSticks.Right.Y != 0.0f)
				{
					return ControllerDetector.mainController.state.ThumbSticks.Right.Y;
				}
			}
			return 0.0f;
		}
		// Any axis name other than these two keeps the stock lookup.
		return base.GetAxisRaw (axisName);
	}

	/// <summary>
	/// Each mapped button accepts either its gamepad or its keyboard binding, and only the frame it
	/// goes down counts.
	/// </summary>
	public override bool GetButtonDown(string buttonName)
	{
		if( buttonName == "Submit" )
		{
			if (ControllerDetector.mainController.GetKeyDown (InputMap.eGamepadAction.PASS))
			{
				return true;
			}
			if (ControllerDetector.mainController.GetKeyDown (InputMap.eKeyboardAction.PASS))
			{
				return true;
			}
			return false;
		}
		else if( buttonName == "Cancel" )
		{
			if (ControllerDetector.mainController.GetKeyDown (InputMap.eKeyboardAction.PASS2))
			{
				return true;
			}
			if (ControllerDetector.mainController.GetKeyDown (InputMap.eGamepadAction.PASS2))
			{
				return true;
			}
			return false;
		}
		return base.GetButtonDown (buttonName);
	}

	/// <summary>
	/// Mouse clicks are left to the base implementation.
	/// </summary>
	public override bool GetMouseButtonDown(int button)
	{
		return base.GetMouseButtonDown (button);
	}
	
}
