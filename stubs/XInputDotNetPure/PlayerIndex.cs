// Stand-in for XInputDotNetPure (gamepad library): the four gamepad slots.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
