// Stand-in for the Unity engine: Component and Behaviour — the parts attached to a GameObject,
// forwarding to their GameObject; Behaviour.enabled sends OnEnable/OnDisable and gates Update.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        // lifecycle state (used for MonoBehaviours)
        internal bool m_awoken;
        internal bool m_enabledState;   // OnEnable sent and not yet followed by OnDisable
        internal bool m_started;
        internal bool m_startQueued;

        /// <summary>A component made with new and never attached is null in Unity's sense.</summary>
        internal override bool IsNativeAlive { get { return !m_destroyed && !ReferenceEquals(m_gameObject, null); } }

        public GameObject gameObject { get { return m_gameObject; } }

        public Transform transform { get { return ReferenceEquals(m_gameObject, null) ? null : m_gameObject.transform; } }

        public override string name
        {
            get { return ReferenceEquals(m_gameObject, null) ? base.name : m_gameObject.name; }
            set { if (ReferenceEquals(m_gameObject, null)) base.name = value; else m_gameObject.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        /// <summary>
        /// This only compares strings, while Unity also reports a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_gameObject.tag == tag; }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
        public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName, null); }
        public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter); }
        public void SendMessageUpwards(string methodName, object value = null) { m_gameObject.SendMessageUpwards(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (IsNativeAlive) EngineLoop.RefreshComponent(this, m_gameObject.activeInHierarchy);
            }
        }

        public bool isActiveAndEnabled { get { return IsNativeAlive && m_enabled && m_gameObject.activeInHierarchy; } }
    }
}
