// Stand-in for XInputDotNetPure (gamepad library): one reading of a pad.
namespace XInputDotNetPure
{
    public struct GamePadState
    {
        public bool IsConnected { get; }
        public GamePadButtons Buttons { get; }
        public GamePadDPad DPad { get; }
        public GamePadThumbSticks ThumbSticks { get; }
        public GamePadTriggers Triggers { get; }

        /// <summary>Parts not given are at rest (default values: released, centred, 0).</summary>
        public GamePadState(bool isConnected, GamePadButtons buttons = default, GamePadDPad dPad = default,
            GamePadThumbSticks thumbSticks = default, GamePadTriggers triggers = default)
        {
            IsConnected = isConnected;
            Buttons = buttons;
            DPad = dPad;
            ThumbSticks = thumbSticks;
            Triggers = triggers;
        }
    }
}
