// Stand-in for UnityEngine's Transform and RectTransform (plain, no renderer or layout): local
// position/rotation/scale composed down the hierarchy, parenting and sibling order. Every
// GameObject's transform is a RectTransform, as in a UI-built scene.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        // World position, rotation and scale, composed down from the root.
        void World(out Vector3 p, out Quaternion r, out Vector3 s)
        {
            if (m_Parent == null) { p = m_LocalPosition; r = m_LocalRotation; s = m_LocalScale; return; }
            m_Parent.World(out p, out r, out s);
            p = p + r * Vector3.Scale(s, m_LocalPosition);
            r = r * m_LocalRotation;
            // Scale is multiplied per axis and applied before the combined rotation. So under a
            // parent with unequal axis scales, a rotated child's points land elsewhere than in
            // Unity, where the parent's scale acts on the child's already rotated axes and can
            // skew them.
            s = Vector3.Scale(s, m_LocalScale);
        }

        public Vector3 position
        {
            get { World(out Vector3 p, out _, out _); return p; }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 TransformPoint(Vector3 point)
        {
            World(out Vector3 p, out Quaternion r, out Vector3 s);
            return p + r * Vector3.Scale(s, point);
        }
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            World(out Vector3 wp, out Quaternion r, out Vector3 s);
            Vector3 p = Quaternion.Inverse(r) * (point - wp);
            return new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, while Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            for (Transform t = p; t != null; t = t.m_Parent)
                if (t == this) { Debug.LogError("Can't parent '" + name + "' under its own child."); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }

        // Re-parents without keeping the world position and without lifecycle messages.
        internal void Attach(Transform p)
        {
            Siblings.Remove(this);
            m_Parent = p;
            Siblings.Add(this);
        }

        internal void Detach() { Siblings.Remove(this); }
        List<Transform> Siblings { get { return m_Parent == null ? Engine.roots : m_Parent.children; } }

        public int GetSiblingIndex() { return Siblings.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings;
            s.Remove(this);
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(Siblings.Count); }

        internal virtual void CopyLocal(Transform source)
        {
            m_LocalPosition = source.m_LocalPosition;
            m_LocalRotation = source.m_LocalRotation;
            m_LocalScale = source.m_LocalScale;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// This stub has no anchors, so size is written straight into sizeDelta. In Unity,
        /// sizeDelta equals the size only when both anchors on that axis coincide.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = sizeDelta;
            if (axis == Axis.Horizontal) s.x = size; else s.y = size;
            sizeDelta = s;
        }

        internal override void CopyLocal(Transform source)
        {
            base.CopyLocal(source);
            if (source is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }
}
