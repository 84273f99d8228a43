// Stand-in for the Unity engine: Resources.
// Load(path) looks first in a registry that tests and the start program fill
// (Resources.Register: an object, or a builder called on first use and again when what it built
// has been destroyed), then on disk in Path.Combine(Application.dataPath, "Resources"):
// path + .txt/.bytes/.json/.csv/.xml -> TextAsset, .png/.jpg/.jpeg -> Texture2D,
// .ogg/.wav/.mp3 -> AudioClip. Anything else gives null, as Unity does for a missing asset.
// Load<T> with a component type T answers that component of a registered GameObject prefab.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, Func<Object>> s_Builders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> s_Built = new Dictionary<string, Object>();

        static readonly string[] TextExt = { ".txt", ".bytes", ".json", ".csv", ".xml", ".html", ".htm", ".yaml" };
        static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg" };
        static readonly string[] AudioExt = { ".ogg", ".wav", ".mp3" };

        static string Key(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        /// <summary>Makes Load(path) answer this object.</summary>
        public static void Register(string path, Object obj)
        {
            lock (gate) { s_Builders[Key(path)] = () => obj; s_Built.Remove(Key(path)); }
        }

        /// <summary>Makes Load(path) answer what the builder makes (built once, again if destroyed).</summary>
        public static void Register(string path, Func<Object> builder)
        {
            lock (gate) { s_Builders[Key(path)] = builder; s_Built.Remove(Key(path)); }
        }

        public static void Unregister(string path)
        {
            lock (gate) { s_Builders.Remove(Key(path)); s_Built.Remove(Key(path)); }
        }

        /// <summary>Empties the registry.</summary>
        public static void ClearRegistry()
        {
            lock (gate) { s_Builders.Clear(); s_Built.Clear(); }
        }

        /// <summary>The folder assets are read from: Application.dataPath/Resources.</summary>
        public static string Folder { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path)
        {
            string key = Key(path);
            Func<Object> builder;
            lock (gate)
            {
                if (s_Builders.TryGetValue(key, out builder))
                {
                    Object built;
                    if (s_Built.TryGetValue(key, out built) && built != null) return built;
                    built = builder();
                    s_Built[key] = built;
                    return built;
                }
            }
            return LoadFromDisk(key);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Convert(Load(path), systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Convert(Load(path), typeof(T)) as T;
        }

        public static Object[] LoadAll(string path)
        {
            Object o = Load(path);
            return o == null ? new Object[0] : new Object[] { o };
        }

        /// <summary>Nothing is held that could be freed; answers an operation that is already done.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return AsyncOperation.Completed();
        }

        public static void UnloadAsset(Object assetToUnload) { }

        static Object Convert(Object found, Type type)
        {
            if (found == null || type == null) return found;
            if (type.IsInstanceOfType(found)) return found;
            GameObject go = found as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                Component c = go.GetComponent(type);
                return c != null ? c : null;
            }
            return null;
        }

        static Object LoadFromDisk(string key)
        {
            if (key.Length == 0) return null;
            string folder = Application.dataPath;
            if (string.IsNullOrEmpty(folder)) return null;
            string basePath = Path.Combine(folder, "Resources", key);
            string name = Path.GetFileName(key);
            try
            {
                foreach (string ext in TextExt)
                    if (File.Exists(basePath + ext))
                    {
                        TextAsset t = new TextAsset(File.ReadAllBytes(basePath + ext));
                        t.name = name;
                        return t;
                    }
                foreach (string ext in ImageExt)
                    if (File.Exists(basePath + ext))
                    {
                        Texture2D tex = new Texture2D(2, 2);
                        tex.LoadImage(File.ReadAllBytes(basePath + ext));
                        tex.name = name;
                        return tex;
                    }
                foreach (string ext in AudioExt)
                    if (File.Exists(basePath + ext))
                        return new AudioClip(name, File.ReadAllBytes(basePath + ext));
            }
            catch (IOException e)
            {
                Debug.LogError("Resources.Load(" + key + "): " + e.Message);
            }
            return null;
        }
    }
}
