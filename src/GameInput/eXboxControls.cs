namespace GameInput
{
	/// <summary>
	/// Pad buttons and triggers, in the order the callers list them, with the menu buttons BACK and
	/// START moved to 0 and 1. ControlsSettingsManager binds only 2..11 without 6, so BACK, START,
	/// LEFTSHOULDER (6) and GUIDE (12) can never be bound to an action.
	/// </summary>
	public enum eXboxControls
	{
		BACK = 0,
		START = 1,
		A = 2,
		B = 3,
		X = 4,
		Y = 5,
		LEFTSHOULDER = 6,
		LEFTSTICK = 7,
		LEFTTRIGGER = 8,
		RIGHTSHOULDER = 9,
		RIGHTSTICK = 10,
		RIGHTTRIGGER = 11,
		GUIDE = 12
	}
}
