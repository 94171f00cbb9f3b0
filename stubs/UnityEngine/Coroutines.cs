// Stand-in for the Unity engine: Coroutine and the yield instructions
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_Name;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal Scheduler.Wait m_Wait;
        internal int m_Version;
        internal int m_Frame;
        internal int m_FixedStep;
        internal double m_Until;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string name)
        {
            m_Owner = owner;
            m_Root = root;
            m_Name = name;
            m_Stack.Push(root);
        }
    }

    /// <summary>Waits scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Waits unscaled time.</summary>
    public class WaitForSecondsRealtime
    {
        /// <summary>
        /// This class derives from nothing and only stores the seconds, unlike Unity's
        /// WaitForSecondsRealtime, a CustomYieldInstruction with keepWaiting and waitTime.
        /// </summary>
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    /// <summary>Resumes after the physics step of the next fixed step.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
