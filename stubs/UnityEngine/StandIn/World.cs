// Stand-in for the Unity engine: the object registry and lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy, Destroy)
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class World
    {
        /// <summary>The GameObject a component constructor is attaching to.</summary>
        internal static GameObject s_Attaching;
        /// <summary>Every GameObject since the last reset, prefabs included.</summary>
        static readonly List<GameObject> s_All = new List<GameObject>();
        /// <summary>Scene objects (not prefabs) in creation order.</summary>
        static readonly List<GameObject> s_Live = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Component> s_PendingAwake = new List<Component>();
        static readonly List<GameObject> s_Dormant = new List<GameObject>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        internal static bool s_Building;

        internal static void Clear()
        {
            foreach (GameObject go in s_All)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_All.Clear();
            s_Live.Clear();
            s_Behaviours.Clear();
            s_PendingAwake.Clear();
            s_Dormant.Clear();
            s_StartQueue.Clear();
            s_DestroyQueue.Clear();
            s_Building = false;
            s_Attaching = null;
        }

        internal static void Register(GameObject go)
        {
            s_All.Add(go);
            s_Live.Add(go);
            if (s_Building)
            {
                go.m_Dormant = true;
                s_Dormant.Add(go);
            }
        }

        /// <summary>Creates and attaches a component; no messages.</summary>
        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject prev = s_Attaching;
            s_Attaching = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { s_Attaching = prev; }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && !go.m_Prefab) s_Behaviours.Add(mb);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ToRectTransform(go);
                return go.m_Transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in req.Types)
                {
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
                }
            }
            Component c = CreateComponent(go, type);
            NewComponent(c);
            return c;
        }

        /// <summary>Messages for a component that was just attached (deferred while its object is dormant).</summary>
        static void NewComponent(Component c)
        {
            GameObject go = c.m_GameObject;
            if (!(c is Behaviour b)) return;
            if (go.m_Prefab) return;
            if (go.m_Dormant) s_PendingAwake.Add(c);
            else Activate(b);
        }

        static void ToRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            GameObject prev = s_Attaching;
            s_Attaching = go;
            RectTransform rt = new RectTransform();
            s_Attaching = prev;
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            go.m_Components[0] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // ---- activation ----

        internal static void Activate(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || go.m_Dormant || !go.activeInHierarchy) return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Messages.Call(b, "Awake");
                if (b.m_Destroyed || !go.activeInHierarchy) return;
            }
            if (b.m_Enabled && !b.m_Live)
            {
                b.m_Live = true;
                Messages.Call(b, "OnEnable");
                if (b is MonoBehaviour mb) QueueStart(mb);
            }
        }

        static void Deactivate(Behaviour b)
        {
            if (b.m_Live)
            {
                b.m_Live = false;
                Messages.Call(b, "OnDisable");
            }
            if (b is MonoBehaviour mb) Scheduler.StopAll(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (go == null || b.m_Destroyed || go.m_Dormant || !go.activeInHierarchy) return;
            if (b.m_Enabled) Activate(b);
            else if (b.m_Live)
            {
                b.m_Live = false;
                Messages.Call(b, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            if (go.m_Dormant) return;
            if (now) ActivateTree(go.m_Transform);
            else DeactivateTree(go.m_Transform, true);
        }

        static void ActivateTree(Transform t)
        {
            GameObject go = t.m_GameObject;
            if (!go.activeInHierarchy || go.m_Dormant) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && c.m_GameObject == go) Activate(b);
            }
            foreach (Transform child in t.m_Children.ToArray()) ActivateTree(child);
        }

        static void DeactivateTree(Transform t, bool root)
        {
            GameObject go = t.m_GameObject;
            if (!root && !go.m_ActiveSelf) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && !b.m_Destroyed) Deactivate(b);
            }
            foreach (Transform child in t.m_Children.ToArray()) DeactivateTree(child, false);
        }

        static void QueueStart(MonoBehaviour mb)
        {
            if (mb.m_Started || mb.m_StartQueued) return;
            mb.m_StartQueued = true;
            s_StartQueue.Add(mb);
        }

        /// <summary>Start of every behaviour enabled since the last call, in the order they were enabled.</summary>
        internal static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                MonoBehaviour[] list = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour mb in list)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_Live) continue;
                    mb.m_Started = true;
                    object r = Messages.Call(mb, "Start");
                    if (r is System.Collections.IEnumerator e && !mb.m_Destroyed) mb.StartCoroutine(e);
                }
            }
        }

        /// <summary>A per-frame message to every started, enabled behaviour on an active object.</summary>
        internal static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && mb.m_Live && !mb.m_Destroyed && Messages.Has(mb.GetType(), message)) Messages.Call(mb, message);
            }
        }

        /// <summary>Awake/OnEnable of what a scene builder made, in creation order.</summary>
        internal static void FinishBuilding()
        {
            s_Building = false;
            foreach (GameObject go in s_Dormant)
            {
                if (!go.m_Prefab) go.m_Dormant = false;
            }
            s_Dormant.Clear();
            Component[] list = s_PendingAwake.ToArray();
            s_PendingAwake.Clear();
            foreach (Component c in list)
            {
                if (c is Behaviour b && !c.m_GameObject.m_Prefab) Activate(b);
            }
        }

        internal static void MakePrefab(GameObject root)
        {
            MarkPrefab(root.m_Transform);
            s_Live.RemoveAll(g => g.m_Prefab);
            s_Behaviours.RemoveAll(b => b.m_GameObject.m_Prefab);
            s_StartQueue.RemoveAll(b => b.m_GameObject.m_Prefab);
            s_PendingAwake.RemoveAll(c => c.m_GameObject.m_Prefab);
        }

        static void MarkPrefab(Transform t)
        {
            GameObject go = t.m_GameObject;
            go.m_Prefab = true;
            go.m_Dormant = true;
            foreach (Component c in go.m_Components)
            {
                if (c is Behaviour b)
                {
                    b.m_Live = false;
                    if (b is MonoBehaviour mb) Scheduler.StopAll(mb);
                }
            }
            foreach (Transform child in t.m_Children) MarkPrefab(child);
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_FrameTime + delay));
        }

        /// <summary>Destroys what is due (delayed destroys wait for scaled time).</summary>
        internal static void ProcessDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0) return;
            List<Object> due = new List<Object>();
            s_DestroyQueue.RemoveAll(p =>
            {
                if (p.Value > Time.s_FrameTime + 1e-6) return false;
                due.Add(p.Key);
                return true;
            });
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                DestroyTree(go.m_Transform);
                Transform p = go.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.m_Transform);
                Compact();
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
                Compact();
            }
            else o.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Behaviour b && !c.m_GameObject.m_Dormant)
            {
                Deactivate(b);
                if (b.m_Awoken && b is MonoBehaviour) Messages.Call(b, "OnDestroy");
            }
            if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
            c.m_Destroyed = true;
        }

        static void DestroyTree(Transform t)
        {
            GameObject go = t.m_GameObject;
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && b.m_Live && !go.m_Dormant)
                {
                    b.m_Live = false;
                    Messages.Call(b, "OnDisable");
                }
            }
            foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
            foreach (Transform child in t.m_Children.ToArray()) DestroyTree(child);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        static void Compact()
        {
            s_All.RemoveAll(g => g.m_Destroyed);
            s_Live.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        /// <summary>Scene change: every root object not kept by DontDestroyOnLoad goes.</summary>
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in s_Live.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyTree(go.m_Transform);
            }
            Compact();
        }

        // ---- queries ----

        /// <summary>Active and not a prefab (objects of a scene being built count).</summary>
        static bool IsActiveSceneObject(GameObject go)
        {
            return !go.m_Destroyed && !go.m_Prefab && go.activeInHierarchy;
        }

        internal static Object[] FindActive(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            bool wantsObject = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in s_Live)
            {
                if (!IsActiveSceneObject(go)) continue;
                if (wantsObject) found.Add(go);
                else
                {
                    foreach (Component c in go.m_Components)
                    {
                        if (type.IsInstanceOfType(c)) found.Add(c);
                    }
                }
                if (firstOnly && found.Count > 0) break;
            }
            return found.ToArray();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in s_Live.ToArray())
            {
                if (IsActiveSceneObject(go)) yield return go;
            }
        }

        internal static Camera MainCamera()
        {
            foreach (GameObject go in s_Live)
            {
                if (go.tag != "MainCamera" || !IsActiveSceneObject(go)) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c is Camera cam && cam.m_Enabled) return cam;
                }
            }
            return null;
        }

        internal static GameObject FindByName(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in s_Live)
            {
                if (!IsActiveSceneObject(go) || go.m_NameField != parts[0]) continue;
                if (name.StartsWith("/") && go.m_Transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.m_Transform.Find(parts[1]);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in s_Live)
            {
                if (go.m_Transform == t) return i;
                if (go.m_Transform.m_Parent == null) i++;
            }
            return 0;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component oc) src = oc.m_GameObject;
            if (src == null) return Cloner.CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> created = new List<Component>();
            GameObject copy = CloneStructure(src.m_Transform, map, created);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c) Cloner.CopyComponent(c, (Component)pair.Value, map);
            }
            copy.m_NameField = src.m_NameField + "(Clone)";
            Transform ct = copy.m_Transform;
            if (parent != null)
            {
                ct.m_Parent = parent;
                parent.m_Children.Add(ct);
                if (worldSpace)
                {
                    ct.position = src.m_Transform.position;
                    ct.rotation = src.m_Transform.rotation;
                }
            }
            if (setPose)
            {
                ct.position = position;
                ct.rotation = rotation;
            }
            foreach (Component c in created) NewComponent(c);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneStructure(Transform t, Dictionary<Object, Object> map, List<Component> created)
        {
            GameObject src = t.m_GameObject;
            GameObject go = new GameObject(src.m_NameField, t is RectTransform ? typeof(RectTransform) : typeof(Transform));
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[t] = go.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                Component nc = CreateComponent(go, c.GetType());
                map[c] = nc;
                created.Add(nc);
            }
            foreach (Transform child in t.m_Children)
            {
                GameObject cg = CloneStructure(child, map, created);
                cg.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return go;
        }
    }
}
