// Stand-in for the Unity engine: Component (attached to a GameObject; component lookups)
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public Component() { m_GameObject = World.s_Attaching; }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public bool CompareTag(string p_tag) { return m_GameObject.tag == p_tag; }

        public T GetComponent<T>()
        {
            foreach (Component c in m_GameObject.m_Components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_GameObject.m_Components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_GameObject.m_Components)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        /// <summary>Self first, then children depth first; inactive objects only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(transform, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(transform, includeInactive, list, false);
            return list.ToArray();
        }

        static bool Collect<T>(Transform t, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy) return false;
            foreach (Component c in t.m_GameObject.m_Components)
            {
                if (c is T x)
                {
                    list.Add(x);
                    if (firstOnly) return true;
                }
            }
            foreach (Transform child in t.m_Children)
            {
                if (Collect(child, includeInactive, list, firstOnly) && firstOnly) return true;
            }
            return false;
        }

        /// <summary>Self first, then each parent up to the root.</summary>
        public T GetComponentInParent<T>()
        {
            // This walk also returns components on inactive GameObjects, unlike Unity, whose
            // GetComponentInParent skips inactive objects by default.
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                foreach (Component c in t.m_GameObject.m_Components)
                {
                    if (c is T x) return x;
                }
            }
            return default(T);
        }
    }
}
