// Stand-in for XInputDotNetPure (gamepad library): the digital buttons of a pad.
namespace XInputDotNetPure
{
    public struct GamePadButtons
    {
        public ButtonState A { get; }
        public ButtonState B { get; }
        public ButtonState X { get; }
        public ButtonState Y { get; }
        public ButtonState Start { get; }
        public ButtonState Back { get; }
        public ButtonState Guide { get; }
        public ButtonState LeftShoulder { get; }
        public ButtonState RightShoulder { get; }
        public ButtonState LeftStick { get; }
        public ButtonState RightStick { get; }

        /// <summary>Every button not named is Released, e.g. new GamePadButtons(a: ButtonState.Pressed).</summary>
        public GamePadButtons(ButtonState start = ButtonState.Released, ButtonState back = ButtonState.Released,
            ButtonState leftStick = ButtonState.Released, ButtonState rightStick = ButtonState.Released,
            ButtonState leftShoulder = ButtonState.Released, ButtonState rightShoulder = ButtonState.Released,
            ButtonState guide = ButtonState.Released, ButtonState a = ButtonState.Released,
            ButtonState b = ButtonState.Released, ButtonState x = ButtonState.Released,
            ButtonState y = ButtonState.Released)
        {
            // This constructor is public here with every button defaulting to Released. In
            // XInputDotNetPure it is internal, and the library fills it from the pad.
            A = a;
            B = b;
            X = x;
            Y = y;
            Start = start;
            Back = back;
            Guide = guide;
            LeftShoulder = leftShoulder;
            RightShoulder = rightShoulder;
            LeftStick = leftStick;
            RightStick = rightStick;
        }
    }
}
