// Stand-in for the Unity engine: Transform — the hierarchy (parent keeps the world position,
// children, Find / FindChild by "a/b" path over direct children including inactive ones) and
// local/world position, rotation and scale through the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        // ---- hierarchy -----------------------------------------------------------------------

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            for (Transform t = p; !ReferenceEquals(t, null); t = t.m_parent)
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Transform.SetParent: '" + name + "' cannot become a child of its own descendant");
                    return;
                }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = m_gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = ReferenceEquals(m_parent, null) ? Vector3.one : m_parent.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != m_gameObject.activeInHierarchy) EngineLoop.RefreshTree(m_gameObject);
        }

        internal void SetParentRaw(Transform p)
        {
            if (!ReferenceEquals(m_parent, null)) EngineLoop.RemoveRef(m_parent.m_children, this);
            m_parent = p;
            if (!ReferenceEquals(p, null)) p.m_children.Add(this);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.m_parent, null)) t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list in this stub,
        /// unlike Unity, which throws UnityException.
        /// </summary>
        public Transform GetChild(int index) { return m_children[index]; }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.m_parent)
                if (ReferenceEquals(t, p)) return true;
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform c in m_children.ToArray()) c.SetParent(null, true);
        }

        /// <summary>
        /// A root transform gives 0 in this stub, unlike Unity, which gives its index among the
        /// root objects of its scene.
        /// </summary>
        public int GetSiblingIndex()
        {
            if (ReferenceEquals(m_parent, null)) return 0;
            return EngineLoop.IndexOfRef(m_parent.m_children, this);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left in place in this stub, unlike Unity, which moves it among
            // the root objects of its scene.
            if (ReferenceEquals(m_parent, null)) return;
            List<Transform> list = m_parent.m_children;
            EngineLoop.RemoveRef(list, this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>Finds a child by name or "a/b" path, through direct children, inactive ones included.</summary>
        public Transform Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return this;
            return FindPath(parts, 0, false);
        }

        public Transform FindChild(string name) { return Find(name); }

        internal Transform FindActivePath(string[] parts, int index) { return FindPath(parts, index, true); }

        Transform FindPath(string[] parts, int index, bool activeOnly)
        {
            if (index >= parts.Length) return this;
            foreach (Transform c in m_children)
            {
                if (c.m_gameObject.name != parts[index]) continue;
                if (activeOnly && !c.m_gameObject.m_activeSelf) continue;
                Transform found = c.FindPath(parts, index + 1, activeOnly);
                if (!ReferenceEquals(found, null)) return found;
            }
            return null;
        }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        // ---- local values --------------------------------------------------------------------

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        // ---- world values --------------------------------------------------------------------

        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (ReferenceEquals(m_parent, null)) return m_localScale;
                Vector3 p = m_parent.lossyScale;
                return new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
            }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return ReferenceEquals(m_parent, null) ? local : m_parent.localToWorldMatrix * local;
            }
        }

        /// <summary>Local point of this transform to world space.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
            Vector3 inParent = (m_localRotation * s) + m_localPosition;
            return ReferenceEquals(m_parent, null) ? inParent : m_parent.TransformPoint(inParent);
        }

        /// <summary>World point to the local space of this transform.</summary>
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = ReferenceEquals(m_parent, null) ? p : m_parent.InverseTransformPoint(p);
            Vector3 r = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(Div(r.x, m_localScale.x), Div(r.y, m_localScale.y), Div(r.z, m_localScale.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }
}
