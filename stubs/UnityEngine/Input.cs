// Stand-in for the Unity engine: Input (keys and mouse buttons the host presses; legacy axes and buttons)
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PressedSince = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_ReleasedSince = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        internal static void Reset()
        {
            s_Held.Clear();
            s_PressedSince.Clear();
            s_ReleasedSince.Clear();
            s_Down.Clear();
            s_Up.Clear();
        }

        internal static void Press(KeyCode key)
        {
            if (s_Held.Add(key)) s_PressedSince.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            if (s_Held.Remove(key)) s_ReleasedSince.Add(key);
        }

        /// <summary>Presses and releases since the last frame become this frame's down and up edges.</summary>
        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_PressedSince);
            s_Up.Clear();
            s_Up.UnionWith(s_ReleasedSince);
            s_PressedSince.Clear();
            s_ReleasedSince.Clear();
        }

        /// <summary>
        /// Always the origin here; Unity gives the pointer's screen position in pixels.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool anyKey { get { return s_Held.Count > 0 || s_Down.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key) || s_Down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        static readonly KeyCode[] s_Right = { KeyCode.RightArrow, KeyCode.D };
        static readonly KeyCode[] s_Left = { KeyCode.LeftArrow, KeyCode.A };
        static readonly KeyCode[] s_UpKeys = { KeyCode.UpArrow, KeyCode.W };
        static readonly KeyCode[] s_DownKeys = { KeyCode.DownArrow, KeyCode.S };
        static readonly KeyCode[] s_Submit = { KeyCode.Return, KeyCode.Space, KeyCode.KeypadEnter };
        static readonly KeyCode[] s_Cancel = { KeyCode.Escape };
        static readonly KeyCode[] s_None = new KeyCode[0];

        static bool Any(KeyCode[] keys, HashSet<KeyCode> set)
        {
            foreach (KeyCode k in keys)
            {
                if (set.Contains(k)) return true;
            }
            return false;
        }

        static bool AnyHeld(KeyCode[] keys) { return Any(keys, s_Held) || Any(keys, s_Down); }

        /// <summary>Horizontal and Vertical from the arrows and WASD: -1, 0 or 1; other axes 0.</summary>
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (AnyHeld(s_Right) ? 1f : 0f) - (AnyHeld(s_Left) ? 1f : 0f);
                case "Vertical": return (AnyHeld(s_UpKeys) ? 1f : 0f) - (AnyHeld(s_DownKeys) ? 1f : 0f);
                // An axis name that is not set up gives 0 here; Unity throws an ArgumentException.
                default: return 0f;
            }
        }

        /// <summary>
        /// No smoothing: this gives the same -1, 0 or 1 as GetAxisRaw, where Unity eases the value
        /// over time.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        static KeyCode[] ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                case "Submit": return s_Submit;
                case "Cancel": return s_Cancel;
                case "Horizontal": return new[] { KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A };
                case "Vertical": return new[] { KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S };
                // An unknown button has no keys, so its queries return false; Unity throws an
                // ArgumentException.
                default: return s_None;
            }
        }

        public static bool GetButton(string buttonName) { return AnyHeld(ButtonKeys(buttonName)); }
        public static bool GetButtonDown(string buttonName) { return Any(ButtonKeys(buttonName), s_Down); }
        public static bool GetButtonUp(string buttonName) { return Any(ButtonKeys(buttonName), s_Up); }
    }
}
