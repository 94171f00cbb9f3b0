// Stand-in for the Unity engine: the coroutine scheduler
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    internal static class Scheduler
    {
        internal enum Wait { Running, NextFrame, Seconds, Realtime, Fixed, EndOfFrame, Other, Done }

        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static void Clear() { s_All.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, name);
            s_All.Add(c);
            Advance(c);
            return c;
        }

        internal static Coroutine StartByName(MonoBehaviour owner, string name, object arg, bool hasArg)
        {
            MethodInfo m = null;
            for (Type t = owner.GetType(); t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (mi.Name == name && typeof(IEnumerator).IsAssignableFrom(mi.ReturnType) && mi.GetParameters().Length == (hasArg ? 1 : 0)) { m = mi; break; }
                }
            }
            if (m == null)
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            IEnumerator e = (IEnumerator)m.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, hasArg ? new[] { arg } : null, null);
            return Start(owner, e, name);
        }

        /// <summary>Runs the coroutine until it waits or ends.</summary>
        static void Advance(Coroutine c)
        {
            c.m_Wait = Wait.Running;
            c.m_Version++;
            while (true)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Wait = Wait.Done;
                    return;
                }
                if (c.m_Wait == Wait.Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other)
                {
                    if (other.m_Wait == Wait.Done) continue;
                    c.m_Wait = Wait.Other;
                    other.m_Waiters.Add(c);
                    return;
                }
                c.m_Frame = Time.frameCount;
                if (y is WaitForSeconds ws)
                {
                    c.m_Wait = Wait.Seconds;
                    c.m_Until = Time.s_FrameTime + ws.m_Seconds;
                }
                else if (y is WaitForSecondsRealtime wr)
                {
                    c.m_Wait = Wait.Realtime;
                    c.m_Until = Time.s_UnscaledTime + wr.m_Seconds;
                }
                else if (y is WaitForFixedUpdate)
                {
                    c.m_Wait = Wait.Fixed;
                    c.m_FixedStep = Time.s_FixedStepCount;
                }
                else if (y is WaitForEndOfFrame) c.m_Wait = Wait.EndOfFrame;
                else c.m_Wait = Wait.NextFrame;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Wait = Wait.Done;
            foreach (Coroutine w in c.m_Waiters.ToArray())
            {
                if (w.m_Wait == Wait.Other) Advance(w);
            }
            c.m_Waiters.Clear();
        }

        static void Kill(Coroutine c) { c.m_Wait = Wait.Done; }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_All)
            {
                if (c.m_Owner == owner && c.m_Root == routine) Kill(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner) Kill(routine);
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in s_All)
            {
                if (c.m_Owner == owner && c.m_Name == name) Kill(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All)
            {
                if (c.m_Owner == owner) Kill(c);
            }
        }

        /// <summary>Advances the coroutines that are due now; each at most once per call.</summary>
        static void Resume(Func<Coroutine, bool> due)
        {
            List<KeyValuePair<Coroutine, int>> list = new List<KeyValuePair<Coroutine, int>>();
            foreach (Coroutine c in s_All)
            {
                if (due(c)) list.Add(new KeyValuePair<Coroutine, int>(c, c.m_Version));
            }
            foreach (KeyValuePair<Coroutine, int> p in list)
            {
                if (p.Key.m_Version == p.Value && p.Key.m_Wait != Wait.Done) Advance(p.Key);
            }
            s_All.RemoveAll(c => c.m_Wait == Wait.Done);
        }

        /// <summary>After the physics step: coroutines that waited for a fixed step after the one they yielded in.</summary>
        internal static void ResumeFixed()
        {
            int step = Time.s_FixedStepCount;
            Resume(c => c.m_Wait == Wait.Fixed && c.m_FixedStep < step);
        }

        /// <summary>After Update: yield null and the wait-for-seconds that are due (from the next frame on).</summary>
        internal static void ResumeFrame()
        {
            int frame = Time.frameCount;
            Resume(c => c.m_Frame < frame && (c.m_Wait == Wait.NextFrame
                || (c.m_Wait == Wait.Seconds && Time.s_FrameTime >= c.m_Until - 1e-6)
                || (c.m_Wait == Wait.Realtime && Time.s_UnscaledTime >= c.m_Until - 1e-6)));
        }

        internal static void ResumeEndOfFrame()
        {
            Resume(c => c.m_Wait == Wait.EndOfFrame);
        }
    }
}
