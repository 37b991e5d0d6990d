// Stand-in for UnityEngine.Resources and TextAsset, and the loader of the plain prefab/asset descriptions.
//
// A Resources path P is the file Resources/P.json beside the program (src/Resources is copied there).
// A GameObject (prefab):
//   {"name":"X","tag":"Untagged","layer":0,"active":true,
//    "components":[{"type":"TypeName","fields":{ ...fields... }}],
//    "children":[ ...the same shape... ]}
//   A component "RectTransform" makes the object's Transform a RectTransform; "Transform"/"RectTransform" fields
//   are m_LocalPosition, m_LocalRotation ([x,y,z] Euler or [x,y,z,w]), m_LocalScale, m_SizeDelta.
// A ScriptableObject asset (or another asset type): {"type":"TypeName","fields":{ ...fields... }}.
// Fields (any access level, on the type or its bases), by the field's type:
//   number / bool / string; enum by name ("VALUE") or number; a list or array: [..];
//   a struct (Vector2, Vector3, Color, Rect...): [numbers in field order] or {"field":..};
//   a plain [Serializable] class: {"field":..};
//   a reference inside this prefab: {"path":"Child/Sub","type":"Text"} (the GameObject at that path from the root,
//     "" = the root, or its component of that type; without "type" the field's own type is looked up);
//   another Resources path: {"resource":"Prefab/Other"};  an inline ScriptableObject: {"type":..,"fields":..};
//   in a bundle, an asset of another bundle: {"bundle":"sprite/x.spr","asset":"x"} (see AssetBundle.cs);
//   a UnityEvent (Button onClick, say): [{"target":"Path","method":"PushButtonClose"}] (persistent calls).
// "type" names resolve against all loaded assemblies by full name, then by short name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object
    {
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] art = { "Sprite", "Texture2D", "Texture", "Font", "Material", "AudioClip" };
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            Object o;
            if (!cache.TryGetValue(path, out o))
            {
                string file = Path.Combine(Root, path);
                if (File.Exists(file + ".json")) o = PrefabLoader.FromJson(File.ReadAllText(file + ".json"));
                if (o != null && string.IsNullOrEmpty(o.name)) o.name = Path.GetFileName(path);
                cache[path] = o;
            }
            if (o != null)
            {
                if (type.IsInstanceOfType(o)) return o;
                return o is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)o).GetComponent(type) : null;
            }
            // For the listed art types in UnityEngine, a path with no .json file still gives a
            // blank object named after the path's last part, kept under "path|TypeName". Unity
            // gives null for a missing asset; here only other types get null.
            if (type.Namespace != "UnityEngine" || Array.IndexOf(art, type.Name) < 0) return null;
            string key = path + "|" + type.Name;
            if (!cache.TryGetValue(key, out o))
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = Path.GetFileName(path);
                cache[key] = o;
            }
            return o;
        }

        /// <summary>
        /// Returns at most the one asset at the path itself, unlike Unity, which loads every asset
        /// in the folder that the path names.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T o = Load(path, typeof(T)) as T;
            return o == null ? new T[0] : new T[] { o };
        }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Object o = Load(path, systemTypeInstance);
            return o == null ? new Object[0] : new Object[] { o };
        }
        /// <summary>
        /// Loads at once, inside this call, unlike Unity, which loads in the background and fills
        /// the request later.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            r.m_Asset = Load(path, type);
            return r;
        }
        /// <summary>
        /// Unloads nothing and returns a fresh operation; every loaded asset stays in the cache,
        /// unlike Unity, which frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    internal static class PrefabLoader
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Object FromJson(string json)
        {
            JsonElement e = JsonDocument.Parse(json).RootElement;
            if (e.TryGetProperty("type", out _) && !e.TryGetProperty("components", out _)) return Asset(e, null);
            List<KeyValuePair<object, JsonElement>> pending = new List<KeyValuePair<object, JsonElement>>();
            GameObject root = Build(e, null, pending);
            foreach (KeyValuePair<object, JsonElement> p in pending) SetFields(p.Key, p.Value, root);
            return root;
        }

        static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> pending)
        {
            JsonElement v;
            GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "", false);
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (e.TryGetProperty("active", out v)) go.SetActive(v.GetBoolean());
            if (parent != null) go.transform.SetParent(parent, false);
            List<Component> claimed = new List<Component>();
            if (e.TryGetProperty("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                {
                    Type type = FindType(c.GetProperty("type").GetString());
                    Component comp = go.components.Find(k => k.GetType() == type && !claimed.Contains(k)) ?? go.AddComponent(type);
                    claimed.Add(comp);
                    JsonElement f;
                    if (c.TryGetProperty("fields", out f)) pending.Add(new KeyValuePair<object, JsonElement>(comp, f));
                }
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement c in v.EnumerateArray()) Build(c, go.transform, pending);
            return go;
        }

        static Object Asset(JsonElement e, GameObject root)
        {
            Type t = FindType(e.GetProperty("type").GetString());
            Object o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
            JsonElement f;
            if (e.TryGetProperty("fields", out f)) SetFields(o, f, root);
            return o;
        }

        internal static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in all) if ((t = a.GetType(name)) != null) break;
            if (t == null)
                foreach (Assembly a in all)
                {
                    foreach (Type x in a.GetTypes()) if (x.Name == name && typeof(Object).IsAssignableFrom(x)) { t = x; break; }
                    if (t != null) break;
                }
            if (t == null) throw new TypeLoadException("no type " + name);
            return types[name] = t;
        }

        static void SetFields(object target, JsonElement fields, GameObject root)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                FieldInfo f = null;
                for (Type t = target.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(p.Name, Flags);
                if (f == null) { Debug.LogWarning("no field " + p.Name + " on " + target.GetType().Name); continue; }
                f.SetValue(target, Value(p.Value, f.FieldType, root));
            }
        }

        static object Value(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.GetString();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False
                ? Convert.ChangeType(v.GetBoolean(), t) : Convert.ChangeType(v.GetDouble(), t);
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                UnityEventBase ev = (UnityEventBase)Activator.CreateInstance(t, true);
                foreach (JsonElement c in v.EnumerateArray())
                    ev.AddPersistent(At(root, c.GetProperty("target").GetString()), c.GetProperty("method").GetString());
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                JsonElement x;
                if (v.TryGetProperty("resource", out x)) return Resources.Load(x.GetString(), t);
                if (v.TryGetProperty("bundle", out x)) return AssetBundle.Referenced(x.GetString(), v.GetProperty("asset").GetString());
                if (!v.TryGetProperty("path", out _)) return Asset(v, root);
                GameObject go = At(root, v.GetProperty("path").GetString());
                Type ct = v.TryGetProperty("type", out x) ? FindType(x.GetString()) : t;
                return typeof(Component).IsAssignableFrom(ct) ? go.GetComponent(ct) : (object)go;
            }
            if (t == typeof(Quaternion) && v.GetArrayLength() == 3)
                return Quaternion.Euler(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
            if (t.IsArray)
            {
                Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
                for (int i = 0; i < a.Length; i++) a.SetValue(Value(v[i], t.GetElementType(), root), i);
                return a;
            }
            object o = Activator.CreateInstance(t, true);
            if (o is IList)
            {
                Type et = t.GetGenericArguments()[0];
                foreach (JsonElement c in v.EnumerateArray()) ((IList)o).Add(Value(c, et, root));
            }
            else if (v.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (FieldInfo f in t.GetFields(Flags)) if (i < v.GetArrayLength()) f.SetValue(o, Value(v[i++], f.FieldType, root));
            }
            else SetFields(o, v, root);
            return o;
        }

        static GameObject At(GameObject root, string path)
        {
            if (root == null) throw new InvalidDataException("a path reference outside a prefab: " + path);
            if (path == "") return root;
            Transform t = root.transform.Find(path);
            if (t == null) throw new InvalidDataException("no object " + path + " in " + root.name);
            return t.gameObject;
        }
    }
}
