using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The test world: one game server stand-in for the run (GAME_SERVER points at it), and a fresh
/// engine, data folder and PlayerPrefs for each test.
/// </summary>
public static class World
{
    static GameServer.Server s_server;
    static string s_lastDir;

    public static GameServer.Server Server
    {
        get
        {
            if (s_server == null)
            {
                s_server = new GameServer.Server();
                int port = s_server.Start(0);
                Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + port);
            }
            return s_server;
        }
    }

    /// <summary>Clears the engine and gives the game a new empty data folder.</summary>
    public static void Fresh()
    {
        GameServer.Server server = Server;
        // The last test's connection and session end with it (a destroyed socket object keeps
        // its connection otherwise).
        if (Net_ST.I.Get_State() != SOCKET_STATE.DISCONNECT) Net_ST.I.Exit();
        EngineLoop.Reset();
        // A new run of the game starts with a new Net_ST (it caches replies such as the event list).
        typeof(Net_ST).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, Activator.CreateInstance(typeof(Net_ST), true));
        AManager.isReading = false;
        AManager.isEscButton = false;
        EngineLoop.FrameSleepMs = 1;
        Resources.ClearRegistry();
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        if (s_lastDir != null)
        {
            try { Directory.Delete(s_lastDir, true); } catch (IOException) { }
        }
        s_lastDir = dir;
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        Application.dataPath = dir + "/Data";
        Application.streamingAssetsPath = dir + "/Data/StreamingAssets";
        Application.platform = RuntimePlatform.WindowsPlayer;
        PlayerPrefs.Reload();
        Resources.Register("Prefabs/popup window", () => PopupWindow());
    }

    /// <summary>The prefab PopupManager.AddPopup instantiates: what it looks up, and no more.</summary>
    static UnityEngine.Object PopupWindow()
    {
        GameObject popup = EngineLoop.MarkAsPrefab(new GameObject("popup window"));
        popup.AddComponent<UIPanel>();
        GameObject ui = Child(popup, "UI");
        Child(ui, "Title Label").AddComponent<UILabel>();
        Child(ui, "msg").AddComponent<UILabel>();
        foreach (string name in new[] { "Yes Button", "No Button" })
        {
            GameObject button = Child(ui, name);
            button.AddComponent<UIButton>();
            Child(button, "Label").AddComponent<UILabel>();
        }
        return popup;
    }

    /// <summary>A new child object under a parent.</summary>
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>Runs frames until the current scene switch is over (the loading cover is gone).</summary>
    public static void Settle()
    {
        EngineLoop.RunFrames(30);
    }

    /// <summary>
    /// Fresh world, then the boot scene, run until the game loaded the title scene. A test that
    /// goes on into a scene gives the builder of the objects that scene would hold.
    /// </summary>
    public static GameManager Boot(Action<string> sceneBuilder = null)
    {
        Fresh();
        if (sceneBuilder != null) Application.SceneLoaded += sceneBuilder;
        Player.Boot.Build();
        Assert.True(Run(() => Application.loadedLevelName == "TITLE"), "the boot did not reach the title");
        return GameManager.Instance;
    }

    /// <summary>
    /// The scene's "UI Root" with its panel, made inactive so that the components a test adds
    /// get their inspector fields before Awake; Activate then wakes it.
    /// </summary>
    public static GameObject UIRoot()
    {
        GameObject root = new GameObject("UI Root");
        root.SetActive(false);
        root.AddComponent<UIPanel>();
        return root;
    }

    /// <summary>Fills the blank inspector fields of everything under the object, then activates it.</summary>
    public static GameObject Activate(GameObject root)
    {
        foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            Player.Boot.Fill(mb);
        }
        root.SetActive(true);
        return root;
    }

    /// <summary>A child at the path under the parent with the component on it.</summary>
    public static T Add<T>(GameObject parent, string path) where T : Component
    {
        GameObject go = parent;
        foreach (string name in path.Split('/'))
        {
            Transform found = go.transform.FindChild(name);
            go = found != null ? found.gameObject : Child(go, name);
        }
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>What the TITLE scene holds for Title.Awake, activated.</summary>
    public static GameObject TitleScene()
    {
        GameObject root = UIRoot();
        Add<UserNick>(root, "Nickname Panel");
        Add<Camera>(root, "Camera");
        Add<UIButton>(root, "Start Button");
        Add<UIPanel>(root, "JoinSelect Panel");
        Add<UIButton>(root, "JoinSelect Panel/Guest Button");
        return Activate(root);
    }

    /// <summary>Runs frames until the condition holds (at most about ten seconds).</summary>
    public static bool Run(Func<bool> condition, int maxFrames = 5000)
    {
        return EngineLoop.RunUntil(condition, maxFrames);
    }

    /// <summary>Keeps the join and login replies while SignUp makes an account.</summary>
    class SignUpReplies : MonoBehaviour_Event
    {
        public MSG_paser join, login;

        public override void Event(MSG_TYPE _msg_type, object _msg)
        {
            if (_msg_type == MSG_TYPE.JOIN) join = _msg as MSG_paser;
            if (_msg_type == MSG_TYPE.LOGIN) login = _msg as MSG_paser;
        }
    }

    /// <summary>
    /// A new account, joined and logged in through Net_ST as the sign-up screens do (jo, then
    /// login with the password's hash); seed runs on the server's account between the two.
    /// Returns the 26 tokens of the login record (PROTOCOL.md 3.L): [0] the uid, [1] the login id.
    /// </summary>
    public static string[] SignUp(string prefix, Action<GameServer.Account> seed = null)
    {
        SignUpReplies replies = new GameObject("sign-up").AddComponent<SignUpReplies>();
        Net_ST.I.Register(replies);
        string pass = Net_ST.I.GetHash("pw1234").ToString();
        Net_ST.I.Call_Join(NewId(prefix), pass, string.Empty, "q", "a", "google", string.Empty);
        Assert.True(Run(() => replies.join != null), "no join reply");
        string uid = replies.join.NextTocken();
        if (seed != null)
        {
            lock (Server.State.Sync) seed(Server.State.FindByUid(uid));
        }
        Net_ST.I.Call_Login(uid, pass, "android_free");
        Assert.True(Run(() => replies.login != null), "no login reply");
        string[] record = new string[26];
        for (int i = 0; i < record.Length; i++) record[i] = replies.login.NextTocken();
        UnityEngine.Object.Destroy(replies.gameObject);
        return record;
    }

    /// <summary>A unique name for accounts made by one test.</summary>
    public static string NewId(string prefix)
    {
        return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
