// Stand-in for UnityEngine.Transform, RectTransform and Space: a hierarchy with parent TRS composition.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
        Quaternion m_LocalRotation = Quaternion.identity;

        internal virtual void CopyFrom(Transform t)
        {
            m_LocalPosition = t.m_LocalPosition; m_LocalRotation = t.m_LocalRotation; m_LocalScale = t.m_LocalScale;
            m_Parent = t.m_Parent;
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(t)] = this;
            children.AddRange(t.children);
            foreach (Transform c in children) c.m_Parent = this;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        internal Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 position
        {
            // Scales compose component-wise through lossyScale, with rotation applied after, so
            // this matches Unity's full matrix composition only when scales are uniform or nothing
            // under a non-uniformly scaled transform is rotated.
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : Vector3.Unscale(Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position), m_Parent.lossyScale); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        internal Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        internal void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            if (m_Parent != null) m_Parent.children.Remove(this);
            m_Parent = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = p; rotation = r;
                m_LocalScale = parent == null ? s : Vector3.Unscale(s, parent.lossyScale);
            }
            if (gameObject.inWorld && gameObject.activeInHierarchy) World.AwakeTree(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(Mathf.Min(Mathf.Max(index, 0), m_Parent.children.Count), this);
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        /// <summary>
        /// Walks a copy of the child list, so reparenting during the loop leaves it unchanged;
        /// Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    // Plain state: anchors and pivot are taken at the centre, so anchoredPosition is localPosition's x/y.
    public sealed class RectTransform : Transform
    {
        Vector2 m_SizeDelta;
        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform) m_SizeDelta = ((RectTransform)t).m_SizeDelta;
        }
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Rect rect { get { return new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y); } }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - m_SizeDelta / 2; }
            set { Vector2 max = offsetMax; m_SizeDelta = max - value; anchoredPosition = (max + value) / 2; }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + m_SizeDelta / 2; }
            set { Vector2 min = offsetMin; m_SizeDelta = value - min; anchoredPosition = (min + value) / 2; }
        }
    }
}
