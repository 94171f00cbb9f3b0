/*
 * Two values, HORIZONTAL then VERTICAL, for choosing a stick axis.
 */
namespace GameInput
{
	public enum eXboxAxis
	{
		HORIZONTAL,
		VERTICAL
	}
}
