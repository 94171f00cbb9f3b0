/*
 * Gamepad invert option, saved as its int: NORMAL 0 (default), INVERTED 1.
 */
namespace GameInput
{
	public enum eXboxMovement
	{
		NORMAL,
		INVERTED
	}
}
