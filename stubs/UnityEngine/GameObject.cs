// Stand-in for the Unity engine: GameObject — components, activation (OnEnable/OnDisable down the
// tree, Awake on first activation), GameObject.Find by name or "a/b" path, SendMessage by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        internal bool m_isPrefab;   // a prefab asset root (EngineLoop.MarkAsPrefab): never active, not part of a scene
        readonly Transform m_transform;

        /// <summary>
        /// Any int is stored as is, while Unity's layer setter reports an error for a value outside
        /// 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string can be assigned here, unlike Unity, which throws when the tag is not defined
        /// in the tag manager.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            EngineLoop.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object gives false here, while Unity throws a
                // MissingReferenceException when a destroyed GameObject is accessed.
                if (m_destroyed) return false;
                for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_isPrefab) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // A call on a destroyed object is silently ignored, while Unity throws a
            // MissingReferenceException for it.
            if (m_activeSelf == value || m_destroyed) return;
            m_activeSelf = value;
            EngineLoop.RefreshTree(this);
        }

        /// <summary>
        /// This is a plain string comparison, so a tag that is not defined just gives false, while
        /// Unity also reports that the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        // ---- components ----------------------------------------------------------------------

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (m_destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed.");
            if (componentType == typeof(Transform)) return m_transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type rt in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            if (componentType.Assembly != typeof(GameObject).Assembly) InitSerializedFields(c, componentType, 0);
            c.m_gameObject = this;
            m_components.Add(c);
            if (activeInHierarchy) EngineLoop.RefreshComponent(c, true);
            return c;
        }

        // As the engine's serializer does for a new script: serialized fields of [Serializable]
        // classes, arrays, lists and strings are never null.
        static void InitSerializedFields(object target, Type type, int depth)
        {
            if (depth > 7) return;
            foreach (System.Reflection.FieldInfo f in type.GetFields(System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (f.IsInitOnly || f.IsNotSerialized) continue;
                if (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField))) continue;
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                    && Attribute.IsDefined(t, typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null
                    && t.Assembly != typeof(string).Assembly)
                {
                    object value = Activator.CreateInstance(t);
                    f.SetValue(target, value);
                    InitSerializedFields(value, t, depth + 1);
                }
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (c.IsNativeAlive && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c.IsNativeAlive && c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (c.IsNativeAlive && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> r = new List<T>();
            foreach (Component c in m_components)
                if (c.IsNativeAlive && c is T) r.Add((T)(object)c);
            return r.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> r = new List<Component>();
            foreach (Component c in m_components)
                if (c.IsNativeAlive && type.IsInstanceOfType(c)) r.Add(c);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in m_transform.m_children)
            {
                T found = child.m_gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component own = GetComponent(type);
            if (own != null) return own;
            foreach (Transform child in m_transform.m_children)
            {
                Component found = child.m_gameObject.GetComponentInChildren(type);
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> r = new List<T>();
            CollectInChildren(r, includeInactive);
            return r.ToArray();
        }

        void CollectInChildren<T>(List<T> r, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components)
                if (c.IsNativeAlive && c is T) r.Add((T)(object)c);
            foreach (Transform child in m_transform.m_children)
                child.m_gameObject.CollectInChildren(r, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy) continue;
                T found = t.m_gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> r = new List<T>();
            for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
                if (includeInactive || t.m_gameObject.activeInHierarchy) r.AddRange(t.m_gameObject.GetComponents<T>());
            return r.ToArray();
        }

        // ---- messages ------------------------------------------------------------------------

        /// <summary>Calls the named method (0 parameters, or 1 taking the argument) on every script of this object.</summary>
        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !mb.IsNativeAlive) continue;
                EngineLoop.CallByName(mb, methodName, value);
            }
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null); }

        public void BroadcastMessage(string methodName, object parameter)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter);
            foreach (Transform child in m_transform.m_children.ToArray())
                child.m_gameObject.BroadcastMessage(methodName, parameter);
        }

        public void SendMessageUpwards(string methodName, object value = null)
        {
            for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
                if (t.m_gameObject.activeInHierarchy) t.m_gameObject.SendMessage(methodName, value);
        }

        // ---- find ----------------------------------------------------------------------------

        /// <summary>Finds an active object by name, or by "a/b/c" path ("/a/b" starts at a root object).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (!go.IsNativeAlive || go.name != parts[0] || !go.activeInHierarchy) continue;
                if (rootOnly && !ReferenceEquals(go.m_transform.m_parent, null)) continue;
                if (parts.Length == 1) return go;
                Transform t = go.m_transform.FindActivePath(parts, 1);
                if (!ReferenceEquals(t, null)) return t.m_gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.AllObjects())
                if (go.IsNativeAlive && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in EngineLoop.AllObjects())
                if (go.IsNativeAlive && go.tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }
    }
}
