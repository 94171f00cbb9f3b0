// Stand-in for XInputDotNetPure (gamepad library): the directional pad.
namespace XInputDotNetPure
{
    public struct GamePadDPad
    {
        public ButtonState Up { get; }
        public ButtonState Down { get; }
        public ButtonState Left { get; }
        public ButtonState Right { get; }

        public GamePadDPad(ButtonState up = ButtonState.Released, ButtonState down = ButtonState.Released,
            ButtonState left = ButtonState.Released, ButtonState right = ButtonState.Released)
        {
            // Public with defaults here; in XInputDotNetPure this constructor is internal.
            Up = up;
            Down = down;
            Left = left;
            Right = right;
        }
    }
}
