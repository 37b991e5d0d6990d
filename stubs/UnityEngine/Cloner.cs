// Stand-in for Unity's Object.Instantiate: a deep copy of serialized state, references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null)
            {
                Object o = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, o, map);
                o.name = original.name + "(Clone)";
                return o;
            }
            List<Component> from = new List<Component>();
            GameObject copy = CopyTree(src, map, from);
            copy.name = src.name + "(Clone)";
            foreach (Component c in from) CopyFields(c, (Component)map[c], map);
            Register(copy);
            World.AwakeTree(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> from)
        {
            GameObject go = new GameObject(src.name, false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.SetActive(src.activeSelf);
            if (src.transform is RectTransform) go.AddComponent<RectTransform>().sizeDelta = ((RectTransform)src.transform).sizeDelta;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
                go.components.Add(n);
                map[c] = n;
                from.Add(c);
            }
            foreach (Transform child in src.transform)
            {
                CopyTree(child.gameObject, map, from).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void Register(GameObject go)
        {
            World.Add(go);
            foreach (Transform t in go.transform) Register(t.gameObject);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    // Fields of the engine classes declared here are copied whatever their
                    // visibility, readonly flag or serialization, so private runtime fields travel
                    // to the copy; Unity's Instantiate copies only serialized data.
                    bool all = t.Assembly == engine;
                    if (all || !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        f.SetValue(dst, Copy(f.GetValue(src), map));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !Framework(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface;
        }

        static bool Framework(Type t) { return t.Assembly.GetName().Name.StartsWith("System"); }

        static object Copy(object v, Dictionary<object, object> map)
        {
            object m;
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (map.TryGetValue(v, out m)) return m;
            if (v is Object) return v;
            if (v is UnityEventBase) return ((UnityEventBase)v).CloneWith(o => o != null && map.TryGetValue(o, out m) ? (Object)m : o);
            Type t = v.GetType();
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), map), i);
                return a;
            }
            if (v is IList && t.IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(Copy(e, map));
                return l;
            }
            if (v is IDictionary && t.IsGenericType)
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v) d[e.Key] = Copy(e.Value, map);
                return d;
            }
            if (Framework(t)) return v;
            object n = t.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            // The map makes two fields that share one plain object share one copy as well; Unity's
            // serializer stores such objects inline, so each field gets its own copy.
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
}
