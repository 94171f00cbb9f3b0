// Stand-in for the Unity engine: QualitySettings (values only)
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static ShadowQuality shadows;
        public static ShadowResolution shadowResolution;
        public static int vSyncCount;
        public static int antiAliasing;

        static QualitySettings() { Reset(); }

        internal static void Reset()
        {
            shadows = ShadowQuality.All;
            shadowResolution = ShadowResolution.Medium;
            vSyncCount = 1;
            antiAliasing = 0;
        }
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2,
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3,
    }
}
