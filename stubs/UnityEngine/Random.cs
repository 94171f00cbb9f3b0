// Stand-in for the Unity engine: Random (System.Random underneath, seedable)
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed;
        static System.Random s_Rng = new System.Random(0);

        public static int seed { get { return s_Seed; } set { InitState(value); } }

        public static void InitState(int p_seed)
        {
            s_Seed = p_seed;
            s_Rng = new System.Random(p_seed);
        }

        /// <summary>0..1 inclusive.</summary>
        public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }

        /// <summary>min..max inclusive.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>min..max-1; min when max is not above min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
    }
}
