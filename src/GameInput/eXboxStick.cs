/*
 * Which stick moves the player, saved as its int; LEFTSTICK 0 is default.
 */
namespace GameInput
{
	public enum eXboxStick
	{
		LEFTSTICK,
		RIGHTSTICK
	}
}
