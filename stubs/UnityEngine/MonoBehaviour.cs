// Stand-in for the Unity engine: MonoBehaviour (script base; coroutines)
using System.Collections;
using StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal bool m_StartQueued;

        /// <summary>Runs now up to the first yield; null (and an error) when the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return Scheduler.StartByName(this, methodName, null, false); }

        public Coroutine StartCoroutine(string methodName, object value) { return Scheduler.StartByName(this, methodName, value, true); }

        public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, routine); }

        public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, routine); }

        public void StopCoroutine(string methodName) { Scheduler.Stop(this, methodName); }

        public void StopAllCoroutines() { Scheduler.StopAll(this); }
    }
}
