// Stand-in for the Unity engine: Debug (log lines to standard output; warnings and errors prefixed)
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Engine.Write(Format(message), false); }
        /// <summary>
        /// The context is ignored here, while Unity uses it to link the Console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Engine.Write("Warning: " + Format(message), false); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Engine.Write("Error: " + Format(message), true, Format(message)); }
        public static void LogError(object message, Object context) { LogError(message); }

        /// <summary>"Error: Type: message" and the stack, as the engine logs an uncaught exception.</summary>
        public static void LogException(Exception exception)
        {
            string head = exception.GetType().Name + ": " + exception.Message;
            Engine.Write("Error: " + head + Environment.NewLine + Stack(exception.StackTrace), true, head);
        }

        /// <summary>The stack without the stand-in's own reflection frames.</summary>
        static string Stack(string trace)
        {
            if (trace == null) return "";
            List<string> lines = new List<string>();
            foreach (string line in trace.Split('\n'))
            {
                if (line.Contains(" System.Reflection.") || line.Contains("InvokeStub_") || line.Contains(" StandIn.")) continue;
                lines.Add(line.TrimEnd('\r'));
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// These bodies are empty and draw nothing, whereas Unity draws the lines in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static string Format(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
