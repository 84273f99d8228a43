// Stand-in for the Unity engine: Application — folders, platform facts (all settable by the start
// program and tests), scene loading through EngineLoop (the loaded scenes are empty: no scene data
// exists here; Application.SceneLoaded may build objects), Quit (ends the loop, never the process)
// and OpenURL (logged and recorded).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_persistentDataPath, s_dataPath, s_streamingAssetsPath, s_temporaryCachePath;
        internal static string s_loadedLevelName = string.Empty;

        /// <summary>Called after a scene load has cleared the old scene, with the scene's name;
        /// the start program or a test may build that scene's objects here.</summary>
        public static Action<string> SceneLoaded;

        /// <summary>Every URL passed to OpenURL, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        /// <summary>The folder for saved data: setting UNITY_DATA, else ~/.local/share/game-standin; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_DATA");
                    s_persistentDataPath = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-standin");
                }
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }

        /// <summary>The game's data folder (ends in "/Data" as on a device); default persistentDataPath + "/Data".</summary>
        public static string dataPath
        {
            get { return s_dataPath ?? persistentDataPath + "/Data"; }
            set { s_dataPath = value; }
        }

        public static string streamingAssetsPath
        {
            get { return s_streamingAssetsPath ?? dataPath + "/StreamingAssets"; }
            set { s_streamingAssetsPath = value; }
        }

        public static string temporaryCachePath
        {
            get { return s_temporaryCachePath ?? persistentDataPath + "/Cache"; }
            set { s_temporaryCachePath = value; }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Korean;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0.0";
        public static string bundleIdentifier { get; set; } = "com.example.game";
        public static string unityVersion { get { return "5.3.4f1"; } }
        public static bool isPlaying { get; set; } = true;
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        // ---- scenes --------------------------------------------------------------------------

        public static string loadedLevelName { get { return s_loadedLevelName; } }

        /// <summary>Loads the scene at the next frame boundary (see EngineLoop).</summary>
        public static void LoadLevel(string name) { EngineLoop.QueueLoad(name, new AsyncOperation()); }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.QueueLoad(levelName, op);
            return op;
        }

        // ---- quit, urls ----------------------------------------------------------------------

        /// <summary>Ends the frame loop (EngineLoop.QuitRequested); the process keeps running.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.RequestQuit();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            lock (OpenedURLs) OpenedURLs.Add(url);
        }

        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("Application.CaptureScreenshot: " + filename + " (no screen here)");
        }

        internal static void ResetRunState()
        {
            s_loadedLevelName = string.Empty;
            lock (OpenedURLs) OpenedURLs.Clear();
        }
    }
}
