// Stand-in for the Unity engine: UnityEngine.Object — names, Unity's null (destroyed or never
// attached objects compare equal to null), Destroy / DestroyImmediate / DontDestroyOnLoad,
// Instantiate (deep copy of a GameObject subtree) and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId = 1;

        internal bool m_destroyed;
        internal bool m_destroying;
        internal int m_instanceId = s_nextId++;
        string m_name = string.Empty;

        /// <summary>Alive in Unity's sense: not destroyed (Component adds: attached to a GameObject).</summary>
        internal virtual bool IsNativeAlive { get { return !m_destroyed; } }

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int GetInstanceID() { return m_instanceId; }

        public override string ToString()
        {
            if (!IsNativeAlive) return "null";
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return Same(this, o);
        }

        public override int GetHashCode() { return m_instanceId; }

        static bool Same(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || !a.IsNativeAlive;
            bool bNull = ReferenceEquals(b, null) || !b.IsNativeAlive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) { return Same(x, y); }
        public static bool operator !=(Object x, Object y) { return !Same(x, y); }
        public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && exists.IsNativeAlive; }

        // ---- destroy -------------------------------------------------------------------------

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DestroyImmediate(Object obj)
        {
            if (ReferenceEquals(obj, null)) return;
            EngineLoop.DestroyNow(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored, so DestroyNow is reached either way, while Unity
        /// refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).m_gameObject;
            if (ReferenceEquals(go, null)) return;
            // This marks the root of the hierarchy, whereas Unity applies DontDestroyOnLoad only
            // to root objects and warns for a child.
            go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        // ---- find ----------------------------------------------------------------------------

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (!go.IsNativeAlive || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.m_components)
                    if (c.IsNativeAlive && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (!go.IsNativeAlive || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components)
                    if (c.IsNativeAlive && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] r = new T[all.Length];
            for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
            return r;
        }

        // ---- instantiate ---------------------------------------------------------------------

        public static Object Instantiate(Object original) { return CloneObject(original, null, null, null); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)CloneObject(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)CloneObject(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)CloneObject(original, null, null, parent);
        }

        static Object CloneObject(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null) srcGo = srcComp.m_gameObject;
            if (ReferenceEquals(srcGo, null))
            {
                // The shallow copy makes the clone's reference fields share objects with the
                // original, whereas Unity copies such an object through serialization, giving its
                // lists and serializable class fields their own copies.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_instanceId = s_nextId++;
                copy.m_destroyed = false;
                copy.m_destroying = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
                CopyFields(p.Key, p.Value, map);

            if (!ReferenceEquals(parent, null))
            {
                root.transform.SetParentRaw(parent);
            }
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;

            EngineLoop.RefreshTree(root);
            return srcComp != null ? (Object)map[srcComp] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name);
            g.m_activeSelf = src.m_activeSelf;
            g.layer = src.layer;
            g.tag = src.tag;
            map[src] = g;
            Transform st = src.transform, gt = g.transform;
            map[st] = gt;
            gt.m_localPosition = st.m_localPosition;
            gt.m_localRotation = st.m_localRotation;
            gt.m_localScale = st.m_localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || !c.IsNativeAlive) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_gameObject = g;
                if (c is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
                g.m_components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cg = CloneTree(child.gameObject, map, pairs);
                cg.transform.m_parent = gt;
                gt.m_children.Add(cg.transform);
            }
            return g;
        }

        // Engine bookkeeping lives in these types; their fields are not copied field by field.
        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
        }

        static bool IsStubType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !IsCoreType(t) && t != typeof(object); t = t.BaseType)
            {
                bool all = IsStubType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!all)
                    {
                        // Unity's rule for the game's scripts: public or [SerializeField] fields of serializable types.
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        if (!IsSerializable(f.FieldType)) continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            // Any struct counts as serializable here, and nested lists or jagged arrays pass,
            // while Unity needs [Serializable] on a custom struct and does not serialize nested
            // collections.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field of a serializable class stays null in the clone, while Unity's
            // serializer gives it a new instance.
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object)
            {
                object mapped;
                return map.TryGetValue(v, out mapped) ? mapped : v;
            }
            if (t.IsValueType || v is string || v is Type || v is Delegate || depth > 8) return v;
            object done;
            // A plain class reached twice maps to one shared copy, while Unity serializes such
            // classes by value, giving each field its own copy.
            if (map.TryGetValue(v, out done)) return done;
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1) return v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
                return n;
            }
            if (v is IDictionary && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in (IDictionary)v) n[e.Key] = CopyValue(e.Value, map, depth + 1);
                return n;
            }
            if (t.IsClass && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every field is copied here, including private ones without
                        // [SerializeField] and dictionaries, whereas Unity copies only fields its
                        // serializer handles.
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                    }
                return n;
            }
            return v;
        }
    }
}
