// Stand-in for the Unity engine: Time (a simulated clock: frames of 1/60 s, fixed steps of fixedDeltaTime)
namespace UnityEngine
{
    public static class Time
    {
        internal const double FrameSeconds = 1.0 / 60.0;

        internal static double s_FrameTime;
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static double s_Accumulator;
        internal static float s_DeltaTime = (float)FrameSeconds;
        internal static float s_TimeScale = 1f;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static int s_FrameCount;
        internal static int s_FixedStepCount;
        internal static bool s_InFixed;

        internal static void Reset()
        {
            s_FrameTime = 0.0;
            s_UnscaledTime = 0.0;
            s_FixedTime = 0.0;
            s_Accumulator = 0.0;
            s_DeltaTime = (float)FrameSeconds;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_FixedStepCount = 0;
            s_InFixed = false;
        }

        /// <summary>Scaled frame time; the fixed step inside FixedUpdate and after WaitForFixedUpdate.</summary>
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return (float)FrameSeconds; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value > 0f ? value : 0f; } }
        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_FrameTime); } }
        public static float fixedTime { get { return (float)s_FixedTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        /// <summary>
        /// realtimeSinceStartup gives the simulated unscaled clock here, which moves only as frames
        /// are stepped, whereas Unity reports the real time elapsed since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get { return s_FrameCount; } }
    }
}
