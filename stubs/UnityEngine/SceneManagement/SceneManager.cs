// Stand-in for the Unity engine: SceneManager (scenes are builders the host registers by name)
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static Scene s_Active;
        static string s_Pending;
        static bool s_Loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Active = default(Scene);
            s_Pending = null;
            s_Loading = false;
            sceneLoaded = null;
        }

        internal static void Register(string sceneName, Action build)
        {
            int i = s_Scenes.FindIndex(p => p.Key == sceneName);
            if (i >= 0) s_Scenes[i] = new KeyValuePair<string, Action>(sceneName, build);
            else s_Scenes.Add(new KeyValuePair<string, Action>(sceneName, build));
        }

        /// <summary>
        /// Before the first load this gives a default Scene with a null name and isLoaded false,
        /// while in a running Unity player some scene is always active.
        /// </summary>
        public static Scene GetActiveScene() { return s_Active; }

        /// <summary>Loads at the end of the current frame; between frames (host or test) it loads at once
        /// (but a load asked for while another load runs waits for the end of the next frame).</summary>
        public static void LoadScene(string sceneName)
        {
            if (s_Scenes.FindIndex(p => p.Key == sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_Pending = sceneName;
            if (!Engine.s_InFrame && !s_Loading) LoadPending();
        }

        internal static void LoadPending()
        {
            if (s_Pending == null || s_Loading) return;
            s_Loading = true;
            try { Load(); }
            finally { s_Loading = false; }
        }

        static void Load()
        {
            string sceneName = s_Pending;
            s_Pending = null;
            int index = s_Scenes.FindIndex(p => p.Key == sceneName);
            World.DestroySceneObjects();
            s_Active = new Scene { name = sceneName, buildIndex = index, isLoaded = true };
            World.s_Building = true;
            try { s_Scenes[index].Value(); }
            catch (Exception e) { Debug.LogException(e); }
            World.FinishBuilding();
            if (sceneLoaded == null) return;
            foreach (Delegate d in sceneLoaded.GetInvocationList())
            {
                try { ((UnityAction<Scene, LoadSceneMode>)d)(s_Active, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
