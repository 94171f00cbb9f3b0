// Stand-in for the Unity engine: the driver the host and the tests use (reset, scenes, frames, keys, log)
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    /// <summary>
    /// One frame (Step) runs: input edges; Starts; each due fixed step (FixedUpdate of all, PhysicsStep,
    /// WaitForFixedUpdate coroutines); Update; yield-null and WaitForSeconds coroutines; LateUpdate; WaitForEndOfFrame
    /// coroutines; the Destroy queue; a pending scene load. Frames are 1/60 s of unscaled time.
    /// </summary>
    public static class Engine
    {
        internal static bool s_InFrame;
        static bool s_Quit;
        static readonly List<KeyCode> s_TapRelease = new List<KeyCode>();

        static Engine()
        {
            Resetting += PhysicsWorld.Reset;
            PhysicsStep += PhysicsWorld.Step;
        }

        /// <summary>Raised first in Reset, so other stand-ins can clear their static state.</summary>
        public static event Action Resetting;

        /// <summary>Raised after each FixedUpdate pass, before the WaitForFixedUpdate coroutines: the physics step.</summary>
        public static event Action PhysicsStep;

        /// <summary>Every log line (with its "Warning: " / "Error: " prefix), also printed to standard output.</summary>
        public static event Action<string> Logged;

        /// <summary>Messages of exceptions and Debug.LogError since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static int ErrorCount { get { return Errors.Count; } }
        public static bool QuitRequested { get { return s_Quit; } }
        public static int FrameCount { get { return Time.frameCount; } }
        public static float UnscaledTime { get { return (float)Time.s_UnscaledTime; } }

        /// <summary>True while a scene builder runs: what it creates gets Awake/OnEnable after it returns.</summary>
        public static bool Building { get { return World.s_Building; } }

        public static void Reset()
        {
            Resetting?.Invoke();
            World.Clear();
            Scheduler.Clear();
            SceneManager.Reset();
            Input.Reset();
            Time.Reset();
            Resources.Reset();
            UnityEngine.PlayerPrefs.Reset();
            UnityEngine.Random.InitState(0);
            Screen.Reset();
            QualitySettings.Reset();
            Application.targetFrameRate = -1;
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            s_TapRelease.Clear();
            s_Quit = false;
            s_InFrame = false;
            Errors.Clear();
        }

        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        /// <summary>Takes a built hierarchy out of the scene: it never gets messages, is never found, and survives scene loads.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            World.MakePrefab(root);
            return root;
        }

        public static void Step()
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Step called inside a frame");
            s_InFrame = true;
            try { Frame(); }
            finally { s_InFrame = false; }
            foreach (KeyCode k in s_TapRelease) Input.Release(k);
            s_TapRelease.Clear();
        }

        static void Frame()
        {
            Time.s_FrameCount++;
            Time.s_UnscaledTime += Time.FrameSeconds;
            double scaled = Time.FrameSeconds * Time.s_TimeScale;
            Time.s_FrameTime += scaled;
            Time.s_DeltaTime = (float)scaled;
            Input.BeginFrame();
            World.RunStarts();

            Time.s_Accumulator += scaled;
            double fixedStep = Time.s_FixedDeltaTime;
            while (Time.s_Accumulator >= fixedStep - 1e-9)
            {
                Time.s_Accumulator -= fixedStep;
                Time.s_FixedTime += fixedStep;
                Time.s_FixedStepCount++;
                Time.s_InFixed = true;
                Time.s_DeltaTime = (float)fixedStep;
                World.RunStarts();
                World.CallAll("FixedUpdate");
                if (PhysicsStep != null)
                {
                    try { PhysicsStep(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                Scheduler.ResumeFixed();
                Time.s_InFixed = false;
            }
            Time.s_DeltaTime = (float)scaled;

            World.RunStarts();
            World.CallAll("Update");
            Scheduler.ResumeFrame();
            World.CallAll("LateUpdate");
            Scheduler.ResumeEndOfFrame();
            World.ProcessDestroyQueue();
            SceneManager.LoadPending();
        }

        /// <summary>Steps frames until that much unscaled time has passed; stops early on Application.Quit.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-6);
            for (int i = 0; i < frames && !s_Quit; i++) Step();
        }

        public static void Press(KeyCode key) { Input.Press(key); }
        public static void Release(KeyCode key) { Input.Release(key); }

        /// <summary>Press now and release after the next frame: GetKeyDown is seen in exactly one frame.</summary>
        public static void Tap(KeyCode key)
        {
            Input.Press(key);
            s_TapRelease.Add(key);
        }

        public static void PressMouse(int button) { Input.Press(KeyCode.Mouse0 + button); }
        public static void ReleaseMouse(int button) { Input.Release(KeyCode.Mouse0 + button); }

        /// <summary>
        /// For the physics step: calls a message (OnTriggerEnter, OnCollisionEnter ...) on every script of an
        /// active object, enabled or not, as the engine does; exceptions are logged.
        /// </summary>
        public static void SendMessage(GameObject target, string message, object argument)
        {
            if (target == null || target.m_Dormant || !target.activeInHierarchy) return;
            foreach (Component c in target.m_Components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_Destroyed) Messages.Call(c, message, argument, true);
            }
        }

        /// <summary>Active scene objects in creation order (for the physics step).</summary>
        public static IEnumerable<GameObject> ActiveObjects() { return World.LiveObjects(); }

        internal static void RequestQuit() { s_Quit = true; }

        internal static void Write(string line, bool error, string errorMessage = null)
        {
            if (error) Errors.Add(errorMessage ?? line);
            Console.Out.WriteLine(line);
            Logged?.Invoke(line);
        }
    }
}
