// Stand-in for XInputDotNetPure (gamepad library): both analog triggers, 0..1.
namespace XInputDotNetPure
{
    public struct GamePadTriggers
    {
        public float Left { get; }
        public float Right { get; }

        public GamePadTriggers(float left, float right)
        {
            Left = left;
            Right = right;
        }
    }
}
