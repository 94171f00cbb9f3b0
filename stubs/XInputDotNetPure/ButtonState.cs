// Stand-in for XInputDotNetPure (gamepad library): state of one button; a default value is Released.
namespace XInputDotNetPure
{
    public enum ButtonState
    {
        Pressed = 1,
        Released = 0
    }
}
