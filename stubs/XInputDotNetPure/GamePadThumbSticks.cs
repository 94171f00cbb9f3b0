// Stand-in for XInputDotNetPure (gamepad library): both analog sticks, each axis -1..1.
namespace XInputDotNetPure
{
    public struct GamePadThumbSticks
    {
        public struct StickValue
        {
            public float X { get; }
            public float Y { get; }

            public StickValue(float x, float y)
            {
                X = x;
                Y = y;
            }
        }

        public StickValue Left { get; }
        public StickValue Right { get; }

        /// <summary>
        /// Public here, like StickValue's constructor. In XInputDotNetPure both are internal, and
        /// only the library builds them from the pad.
        /// </summary>
        public GamePadThumbSticks(StickValue left, StickValue right)
        {
            Left = left;
            Right = right;
        }
    }
}
