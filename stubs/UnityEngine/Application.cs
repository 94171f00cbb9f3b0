// Stand-in for the Unity engine: Application (Quit ends the host loop)
using StandIn;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;

        public static bool isPlaying { get { return true; } }

        /// <summary>Saves PlayerPrefs, as the engine does on quitting, and asks the host loop to stop.</summary>
        public static void Quit()
        {
            PlayerPrefs.SaveIfLoaded();
            Engine.RequestQuit();
        }
    }
}
