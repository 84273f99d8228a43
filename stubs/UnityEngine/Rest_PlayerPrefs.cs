// Stand-in for the Unity engine: PlayerPrefs.
// The values live in Application.persistentDataPath/PlayerPrefs.json, a JSON object
// {"key": {"type": "string"|"int"|"float", "value": ...}, ...}. Every change is written at once
// (Save writes too). When Application.persistentDataPath changes (tests switch folders), the
// store is read again from the new folder; PlayerPrefs.Reload() forces a fresh read.
// As in Unity, a getter of another type than the stored one answers the default value.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";

        /// <summary>
        /// The lock lets any thread call into this stub. Unity's PlayerPrefs must be called from
        /// the main thread.
        /// </summary>
        static readonly object gate = new object();
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_Folder;

        /// <summary>The file the values are kept in.</summary>
        public static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        /// <summary>Forgets what is in memory and reads the file of the current persistentDataPath.</summary>
        public static void Reload()
        {
            lock (gate) Load(Application.persistentDataPath);
        }

        static void Load(string folder)
        {
            s_Values.Clear();
            s_Folder = folder;
            string path = Path.Combine(folder, FileName);
            if (!File.Exists(path)) return;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        string type = p.Value.GetProperty("type").GetString();
                        JsonElement v = p.Value.GetProperty("value");
                        if (type == "int") s_Values[p.Name] = v.GetInt32();
                        else if (type == "float") s_Values[p.Name] = v.GetSingle();
                        else s_Values[p.Name] = v.GetString() ?? "";
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                s_Values.Clear();
            }
        }

        static void Sync()
        {
            string folder = Application.persistentDataPath;
            if (s_Folder != folder) Load(folder);
        }

        static void Write()
        {
            string folder = s_Folder;
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, FileName);
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> kv in s_Values)
                    {
                        w.WriteStartObject(kv.Key);
                        if (kv.Value is int) { w.WriteString("type", "int"); w.WriteNumber("value", (int)kv.Value); }
                        else if (kv.Value is float) { w.WriteString("type", "float"); w.WriteNumber("value", (float)kv.Value); }
                        else { w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                string tmp = path + ".tmp";
                File.WriteAllBytes(tmp, ms.ToArray());
                File.Move(tmp, path, true);
            }
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            // Each change here rewrites the whole file straight away. Unity keeps changes in
            // memory until Save is called or the application quits normally.
            lock (gate) { Sync(); s_Values[key] = value; Write(); }
        }

        static bool TryGet<T>(string key, out T value)
        {
            lock (gate)
            {
                Sync();
                object o;
                if (key != null && s_Values.TryGetValue(key, out o) && o is T) { value = (T)o; return true; }
                value = default(T);
                return false;
            }
        }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }

        public static string GetString(string key, string defaultValue) { string v; return TryGet(key, out v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static int GetInt(string key, int defaultValue) { int v; return TryGet(key, out v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key, float defaultValue) { float v; return TryGet(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static bool HasKey(string key)
        {
            lock (gate) { Sync(); return key != null && s_Values.ContainsKey(key); }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                Sync();
                if (key != null && s_Values.Remove(key)) Write();
            }
        }

        public static void DeleteAll()
        {
            lock (gate) { Sync(); s_Values.Clear(); Write(); }
        }

        public static void Save()
        {
            lock (gate) { Sync(); Write(); }
        }
    }
}
