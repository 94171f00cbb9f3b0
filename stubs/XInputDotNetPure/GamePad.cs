// Stand-in for XInputDotNetPure (gamepad library): GetState returns what SetState set (default: connected, nothing pressed); SetVibration is kept for GetVibration.
using System.Collections.Generic;

namespace XInputDotNetPure
{
    public static class GamePad
    {
        private static readonly Dictionary<PlayerIndex, GamePadState> s_States = new Dictionary<PlayerIndex, GamePadState>();
        private static readonly Dictionary<PlayerIndex, (float left, float right)> s_Vibrations = new Dictionary<PlayerIndex, (float left, float right)>();

        static GamePad()
        {
            StandIn.Engine.Resetting += Reset;
        }

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            GamePadState state;
            if (s_States.TryGetValue(playerIndex, out state))
            {
                return state;
            }
            return new GamePadState(true);
        }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            s_Vibrations[playerIndex] = (leftMotor, rightMotor);
        }

        /// <summary>Stand-in only: the state GetState returns for this pad from now on.</summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            s_States[playerIndex] = state;
        }

        /// <summary>Stand-in only: the motor strengths last set, (0, 0) if never set.</summary>
        public static (float left, float right) GetVibration(PlayerIndex playerIndex)
        {
            (float left, float right) vibration;
            s_Vibrations.TryGetValue(playerIndex, out vibration);
            return vibration;
        }

        /// <summary>Stand-in only: forgets all set states and vibrations. Runs on every engine reset.</summary>
        public static void Reset()
        {
            s_States.Clear();
            s_Vibrations.Clear();
        }
    }
}
