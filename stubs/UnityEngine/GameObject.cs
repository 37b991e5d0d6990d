// Stand-in for UnityEngine.GameObject: name, tag, layer, active state, components, a Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inWorld, keepOnLoad;
        bool m_Active = true;
        Transform m_Transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool world)
        {
            this.name = name;
            SetTransform(new Transform());
            if (world) World.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// Any string is compared as it is here. Unity reports an error when the tag is not defined
        /// in its tag list.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            // Activating only awakes components that were never awoken. This stub sends no
            // OnEnable or OnDisable on activation changes, unlike Unity, which does.
            if (m_Active == value) return;
            m_Active = value;
            if (value && inWorld) World.AwakeTree(this);
        }

        internal void SetTransform(Transform t)
        {
            int i = m_Transform == null ? -1 : components.IndexOf(m_Transform);
            if (m_Transform != null) t.CopyFrom(m_Transform);
            m_Transform = t;
            t.m_GameObject = this;
            if (i < 0) components.Insert(0, t); else components[i] = t;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type != m_Transform.GetType()) SetTransform((Transform)Activator.CreateInstance(type, true));
                return m_Transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            if (inWorld && activeInHierarchy) World.Awake(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            Component c = GetComponent(typeof(T));
            if (c) return (T)(object)c;
            foreach (Transform child in m_Transform)
            {
                T r = child.gameObject.GetComponentInChildren<T>();
                if (r != null) return r;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (!c.destroyed && c is T) list.Add((T)(object)c);
            foreach (Transform child in m_Transform) child.gameObject.Collect(list, includeInactive);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in World.Objects)
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
                if (i < 0 && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in World.Objects) if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in World.Objects) if (go.activeInHierarchy && go.tag == tag) list.Add(go);
            return list.ToArray();
        }
    }
}
