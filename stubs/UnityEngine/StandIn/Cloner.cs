// Stand-in for the Unity engine: Instantiate's field copy (serialized fields; references into the copy point into the copy)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>
    /// Copies what the engine would serialize: for scripts, public and [SerializeField] fields that are not
    /// readonly or [NonSerialized]; for the stand-ins' own components, every such field whatever its access.
    /// Engine objects are remapped into the copy; strings, numbers, enums, structs, arrays and lists of those,
    /// and [Serializable] classes are copied; anything else (dictionaries, delegates, UnityEvents) keeps the
    /// copy's own initial value.
    /// </summary>
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_PlainStruct = new Dictionary<Type, bool>();

        internal static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is Material m) copy = new Material(m);
            else
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Copy(original, copy, new Dictionary<Object, Object>(), 0);
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform st)
            {
                Transform dt = (Transform)dst;
                dt.m_LocalPosition = st.m_LocalPosition;
                dt.m_LocalRotation = st.m_LocalRotation;
                dt.m_LocalScale = st.m_LocalScale;
            }
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            Copy(src, dst, map, 0);
        }

        static void Copy(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = Convert(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (t.Assembly == s_Engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool Copyable(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            return IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEventBase).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static object Convert(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            // Every struct is copied here, while Unity's serializer copies a custom struct only
            // when it is marked [Serializable] and otherwise leaves the clone's default.
            if (t.IsValueType)
            {
                if (PlainStruct(t)) return v;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object fv = Convert(f.GetValue(v), map, depth + 1);
                    if (fv != Skip) f.SetValue(v, fv);
                }
                return v;
            }
            if (depth > 10) return Skip;
            if (v is Array a)
            {
                if (a.Rank != 1 || !Copyable(t.GetElementType())) return Skip;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Convert(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (!Copyable(t.GetGenericArguments()[0])) return Skip;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) copy.Add(Convert(e, map, depth + 1));
                return copy;
            }
            if (IsSerializableClass(t))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                Copy(v, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }

        /// <summary>A struct with no reference fields is copied as it is.</summary>
        static bool PlainStruct(Type t)
        {
            if (s_PlainStruct.TryGetValue(t, out bool plain)) return plain;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string)) continue;
                if (ft.IsValueType && ft != t && PlainStruct(ft)) continue;
                plain = false;
                break;
            }
            s_PlainStruct[t] = plain;
            return plain;
        }
    }
}
