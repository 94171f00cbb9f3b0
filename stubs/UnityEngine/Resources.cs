// Stand-in for the Unity engine: Resources.Load from a folder named Resources (blank files; the extension gives the kind)
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The folder is GAME_RESOURCES_DIR, else the first "Resources" folder found walking up from the program's
    /// folder, then from the current directory. .png gives a Texture2D (a Sprite when asked for one), .mat a
    /// Material, .wav an AudioClip; anything else or a missing file gives null. One path and kind always give
    /// the same object.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static string s_Root;

        internal static void Reset()
        {
            s_Cache.Clear();
            s_Root = null;
        }

        static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                string env = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
                s_Root = !string.IsNullOrEmpty(env) ? env : (Search(AppContext.BaseDirectory) ?? Search(Directory.GetCurrentDirectory()) ?? "");
                return s_Root;
            }
        }

        static string Search(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string kind;
            if (ext == ".png") kind = systemTypeInstance == typeof(Sprite) ? "sprite" : "texture";
            else if (ext == ".mat") kind = "material";
            else if (ext == ".wav") kind = "audio";
            else return null;
            string key = path.ToLowerInvariant() + "|" + kind;
            if (!s_Cache.TryGetValue(key, out Object obj))
            {
                string n = Path.GetFileNameWithoutExtension(file);
                switch (kind)
                {
                    case "sprite": obj = new Sprite { name = n, texture = (Texture2D)Load(path, typeof(Texture2D)) }; break;
                    case "texture": obj = new Texture2D { name = n }; break;
                    case "material": obj = new Material { name = n }; break;
                    default: obj = new AudioClip { name = n }; break;
                }
                s_Cache[key] = obj;
            }
            return systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
        }

        /// <summary>The file for a path without extension; names compared ignoring case.</summary>
        static string FindFile(string path)
        {
            if (Root == "" || !Directory.Exists(Root)) return null;
            string dir = Root;
            string[] parts = path.Replace('\\', '/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Match(Directory.GetDirectories(dir), parts[i], false);
                if (dir == null) return null;
            }
            return Match(Directory.GetFiles(dir), parts[parts.Length - 1], true);
        }

        static string Match(string[] entries, string name, bool withoutExtension)
        {
            Array.Sort(entries, StringComparer.Ordinal);
            foreach (string e in entries)
            {
                string n = withoutExtension ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
                if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) return e;
            }
            return null;
        }
    }
}
