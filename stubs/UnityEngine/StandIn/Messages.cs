// Stand-in for the Unity engine: calling script messages (Awake, Update, OnTriggerEnter ...) by reflection
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The script's method of that name (any visibility, base classes too), without parameters or, when withArg, with one.</summary>
        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (s_Cache.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > (withArg ? 1 : 0)) continue;
                    if (found == null || m.GetParameters().Length == 0) found = m;
                }
                if (found != null) break;
            }
            s_Cache[(type, name, withArg)] = found;
            return found;
        }

        internal static bool Has(Type type, string name) { return Find(type, name, false) != null; }

        /// <summary>Calls the message if the script has it; an exception is logged and swallowed.</summary>
        internal static object Call(Component target, string name) { return Call(target, name, null, false); }

        internal static object Call(Component target, string name, object arg, bool withArg)
        {
            MethodInfo m = Find(target.GetType(), name, withArg);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
