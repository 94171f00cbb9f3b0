// Stand-in for the Unity engine: Screen (a fixed list of display modes; size set by SetResolution)
namespace UnityEngine
{
    public static class Screen
    {
        static readonly int[,] s_Modes =
        {
            { 800, 600, 60 }, { 1024, 768, 60 }, { 1280, 720, 60 }, { 1280, 720, 75 }, { 1366, 768, 60 },
            { 1600, 900, 60 }, { 1920, 1080, 60 }, { 1920, 1080, 144 },
        };

        static int s_Width;
        static int s_Height;
        static bool s_FullScreen;

        static Screen() { Reset(); }

        internal static void Reset()
        {
            s_Width = 1920;
            s_Height = 1080;
            s_FullScreen = true;
        }

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static bool fullScreen { get { return s_FullScreen; } set { s_FullScreen = value; } }

        /// <summary>Ascending, as the engine lists them; some sizes at two refresh rates.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                Resolution[] list = new Resolution[s_Modes.GetLength(0)];
                for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = s_Modes[i, 0], height = s_Modes[i, 1], refreshRate = s_Modes[i, 2] };
                return list;
            }
        }

        /// <summary>
        /// The refresh rate is fixed at 60 here, whatever mode was set.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }

        public static void SetResolution(int p_width, int p_height, bool p_fullscreen)
        {
            // These values take effect at once here, while in Unity the switch happens only when
            // the current frame ends.
            s_Width = p_width;
            s_Height = p_height;
            s_FullScreen = p_fullscreen;
        }
    }
}
