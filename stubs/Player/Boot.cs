// The start: stands in for the engine loading the boot scene. It creates what the boot scene holds
// for GameManager and fills the inspector fields these read with blank objects
// (missing art is a blank placeholder). Nothing of the game's own logic is done here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using DocsPin;

namespace Player
{
    public static class Boot
    {
        /// <summary>The blank placeholder for the logo's sprite file, in StreamingAssets.</summary>
        public const string LogoFile = "CI/logo.spb";

        /// <summary>Builds the boot scene and returns the GameManager object; its Awake runs here.</summary>
        public static GameObject Build()
        {
            WriteBlankLogo();

            GameObject docs = new GameObject("DocsPin");
            docs.AddComponent<DocsRoot>();

            GameObject gm = new GameObject("GameManager");
            gm.SetActive(false);
            GameManager manager = gm.AddComponent<GameManager>();
            gm.AddComponent<Console>();
            // The build's language is an inspector value of the boot scene; the text tables the
            // game names exist for Korean and Chinese.
            manager.selectLang = SystemLanguage.Korean;

            GameObject root = Child(gm, "Root");
            Child(root, "Ment Panel").AddComponent<Infomation_Message>();
            GameObject popups = Child(root, "PopupManager");
            popups.AddComponent<PopupManager>();
            Child(popups, "Popup Panel").AddComponent<UIPanel>();
            Child(gm, "SoundManager").AddComponent<SoundManager>();
            Child(gm, "ScreenManager").AddComponent<ScreenManager>();
            Child(gm, "ServerManager").AddComponent<ServerManager>();
            Child(gm, "DataManager").AddComponent<DataManager>();

            manager.ciObj = Child(gm, "ciObj");
            AF_SPRITE_ANI logo = Child(manager.ciObj, "logo").AddComponent<AF_SPRITE_ANI>();
            logo.m_mesh_name = LogoFile;
            logo.m_isLoop = false;

            GameObject cameras = Child(gm, "Cameras");
            manager.systemCamera = Child(cameras, "Main Camera").AddComponent<Camera>();
            manager.systemUICamera = Child(cameras, "UI Camera").AddComponent<UICamera>();
            manager.clickEffect = new ParticleSystem[3];
            for (int i = 0; i < manager.clickEffect.Length; i++)
            {
                manager.clickEffect[i] = Child(gm, "click effect " + i).AddComponent<ParticleSystem>();
                manager.clickEffect[i].gameObject.SetActive(false);
            }

            // The scene wires these components' inspector fields (PopupManager's are set by code).
            Fill(gm.GetComponentInChildren<Infomation_Message>(true));
            Fill(gm.GetComponentInChildren<SoundManager>(true));
            Fill(gm.GetComponentInChildren<ScreenManager>(true));
            Fill(gm.GetComponentInChildren<ServerManager>(true));
            gm.SetActive(true);
            return gm;
        }

        /// <summary>
        /// Gives every empty inspector field of an engine or NGUI type (and the game's [Serializable]
        /// link classes holding them) a blank object, as a scene would have wired one.
        /// </summary>
        public static void Fill(Component c)
        {
            FillObject(c, c.gameObject, c.GetType());
        }

        static void FillObject(object target, GameObject host, Type type)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (f.IsInitOnly || f.IsLiteral) continue;
                object value = f.GetValue(target);
                Type t = f.FieldType;
                if (t.IsArray && IsBlankable(t.GetElementType()))
                {
                    if (value != null && ((Array)value).Length > 0) continue;
                    Array arr = Array.CreateInstance(t.GetElementType(), 3);
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Blank(host, f.Name + " " + i, t.GetElementType()), i);
                    f.SetValue(target, arr);
                }
                else if (IsBlankable(t))
                {
                    if (value is UnityEngine.Object uo && uo != null) continue;
                    f.SetValue(target, Blank(host, f.Name, t));
                }
                else if (t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null
                    && t.Assembly == typeof(GameManager).Assembly && t.GetConstructor(Type.EmptyTypes) != null
                    && !typeof(IEnumerable).IsAssignableFrom(t))
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(t);
                        f.SetValue(target, value);
                    }
                    FillObject(value, host, t);
                }
            }
        }

        static bool IsBlankable(Type t)
        {
            return t == typeof(GameObject) || t == typeof(Transform)
                || (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly && !t.IsAbstract);
        }

        static object Blank(GameObject host, string name, Type t)
        {
            GameObject go = Child(host, name);
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform)) return go.transform;
            return go.AddComponent(t);
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>
        /// The logo's sprite file is art that is not here: a blank placeholder in the sprite format
        /// AF_SPRITE_DATA reads, with one empty animation of ten frames.
        /// </summary>
        static void WriteBlankLogo()
        {
            string path = Path.Combine(Application.streamingAssetsPath, LogoFile);
            if (File.Exists(path)) return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[12]); w.Write(0);          // reserved, modules
                w.Write(0); w.Write(0);                      // reserved, slices
                w.Write(0); w.Write(0);                      // reserved, bones
                w.Write(0); w.Write(1);                      // reserved, animations
                w.Write(0); w.Write(1); w.Write(20); w.Write(1);   // animation 1 at 20 fps, one layer
                w.Write(0); w.Write(1);                      // module 0, one tick
                w.Write(0); w.Write(10);                     // tick type, frame
                w.Write(0); w.Write(0); w.Write(1024); w.Write(1024); w.Write(0); w.Write(0);
                w.Write(0xFFFFFF00u); w.Write(0); w.Write(1);       // blank colour, tag frame, flags
                w.Write(0); w.Write(0); w.Write(string.Empty);      // reserved, image name
                w.Write(0); w.Write(0);                      // reserved, palettes
                w.Write(0); w.Write(0); w.Write(0);          // reserved, sockets, mounts
                w.Write(1); w.Write(1); w.Write("logo");     // descriptions
                w.Write(0); w.Write(1); w.Write(1);          // reserved, image size
            }
        }
    }
}
