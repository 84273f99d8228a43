/*
 * Each test boots the game through World.Boot, with Scenes building the objects for every scene
 * that loads, then runs engine frames until a condition holds and checks PlayerPrefs, popups,
 * files and the server's request log. The game server lives for the whole run, so any public value
 * or notice a test sets on it is put back in a finally block before the next boot.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ENUM_GROUP;
using UnityEngine;
using Xunit;

/// <summary>
/// The version gate and resource patch, the promotion video and prologue hand-off, and the
/// notice banner, each entered where the game enters it.
/// </summary>
public class TitleJobsTests
{
    /// <summary>The TITLE scene with the patcher object (Patch_Manager, Patch_Model, Patch_UI) in it.</summary>
    static void Scenes(string name)
    {
        // World.Boot subscribes this to Application.SceneLoaded, so it runs with each loaded
        // scene's name; TITLE gets what Title.Awake looks up plus the patcher.
        if (name == "TITLE")
        {
            GameObject root = World.UIRoot();
            World.Add<UserNick>(root, "Nickname Panel");
            World.Add<Camera>(root, "Camera");
            World.Add<UIButton>(root, "Start Button");
            World.Add<UIPanel>(root, "JoinSelect Panel");
            World.Add<UIButton>(root, "JoinSelect Panel/Guest Button");
            // The three patcher components share one "Patch" object, because Add reuses a child it
            // finds by name.
            World.Add<Patch_Model>(root, "Patch");
            World.Add<Patch_UI>(root, "Patch");
            World.Add<Patch_Manager>(root, "Patch");
            World.Activate(root);
        }
        else if (name == "PROMOTION")
        {
            GameObject scene = new GameObject("Promotion");
            // Inactive until Activate has filled the manager's inspector fields, so its Awake sees
            // them set.
            scene.SetActive(false);
            scene.AddComponent<Promotion_Manager>();
            World.Activate(scene);
        }
        else
        {
            // Any other scene gets only an empty UI root.
            World.Activate(World.UIRoot());
        }
    }

    static void SetPublic(string name, string value)
    {
        // Written under State.Sync, and it stays set for the rest of the run.
        lock (World.Server.State.Sync) { World.Server.State.PublicValues[name] = value; }
    }

    static void ResetPublic()
    {
        // These are the values each test's finally block restores, so the next boot sees the same
        // version inputs.
        SetPublic("ver_and", "0");
        SetPublic("table_ver", "0");
        SetPublic("table_url", string.Empty);
    }

    static bool StartShown(GameManager gm)
    {
        Title title = gm.GetComponent<Title>();
        // The visible start button is the sign that the title got past its checks and any patch.
        return title != null && title.startButton.gameObject.activeSelf;
    }

    [Fact]
    public void UpToDateClientPassesTheGateAndSavesItsVersion()
    {
        try
        {
            // table_ver stays at its reset value, so no patch runs and resourceVer is expected to
            // stay unset.
            SetPublic("ver_and", "100");
            GameManager gm = World.Boot(Scenes);
            Assert.True(World.Run(() => StartShown(gm)), "the start button never came up");
            Assert.Equal(100, PlayerPrefs.GetInt("clientVer"));
            Assert.Null(PopupManager.instance.popup);
            Assert.False(PlayerPrefs.HasKey("resourceVer"));
        }
        finally { ResetPublic(); }
    }

    [Fact]
    public void OlderClientIsSentToTheStoreAndQuits()
    {
        try
        {
            // One above the value that passes, so the update popup should come up and clientVer
            // should never be saved.
            SetPublic("ver_and", "101");
            GameManager gm = World.Boot(Scenes);
            Assert.True(World.Run(() => PopupManager.instance.popup != null), "no update popup");
            // The path matches the popup prefab that World.PopupWindow registers.
            PopupManager.instance.popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>().OnClick();
            Assert.True(EngineLoop.QuitRequested);
            Assert.False(StartShown(gm));
            Assert.False(PlayerPrefs.HasKey("clientVer"));
        }
        finally { ResetPublic(); }
    }

    [Fact]
    public void NewerTableVersionPatchesTwoFilesAndSavesResourceVer()
    {
        // The patch folder table_url points at: ver.csv (two header rows) and the two files.
        string serve = Path.Combine(Path.GetTempPath(), "game-tests", "patch-" + Guid.NewGuid().ToString("N"));
        // ver.csv holds two header rows (column names, then types), then one row per file: id,
        // folder, file name, version, description.
        Directory.CreateDirectory(Path.Combine(serve, "Sound"));
        Directory.CreateDirectory(Path.Combine(serve, "Story"));
        File.WriteAllText(Path.Combine(serve, "ver.csv"),
            "id,dirpath,filename,ver,desc\r\nint,string,string,int,string\r\n" +
            "1,Sound,bgm_main.unity3d,3,bgm\r\n2,Story,story.zip,3,scripts");
        File.WriteAllText(Path.Combine(serve, "Sound", "bgm_main.unity3d"), "bundle");
        // The client is expected to unpack this archive into Story/prologue.txt and not keep
        // story.zip.
        using (ZipArchive zip = ZipFile.Open(Path.Combine(serve, "Story", "story.zip"), ZipArchiveMode.Create))
        using (StreamWriter w = new StreamWriter(zip.CreateEntry("prologue.txt").Open()))
        {
            w.Write("prologue");
        }
        try
        {
            SetPublic("table_ver", "5");
            // The trailing slash is part of the value, since AManager.url must equal it exactly.
            SetPublic("table_url", serve + "/");
            GameManager gm = World.Boot(Scenes);
            Assert.True(World.Run(() => StartShown(gm)), "the patch never finished");
            // resourceVer can be written after the start button shows, so frames run again until
            // it is set.
            Assert.True(World.Run(() => PlayerPrefs.HasKey("resourceVer")));

            Assert.Equal(5, PlayerPrefs.GetInt("resourceVer"));
            Assert.Equal(serve + "/", AManager.url);
            Assert.Equal("bundle", File.ReadAllText(AManager.getPathForDocumentsFile_2("Sound/bgm_main.unity3d")));
            Assert.Equal("prologue", File.ReadAllText(AManager.getPathForDocumentsFile_2("Story/prologue.txt")));
            Assert.False(File.Exists(AManager.getPathForDocumentsFile_2("Story/story.zip")));
            string table = File.ReadAllText(AManager.getPathForDocumentsFile_2(AManager.PATCH_PATH));
            Assert.Contains("bgm_main.unity3d", table);
            Assert.Contains("story.zip", table);
            // The server log must hold a pv request ending in table_url, showing the client
            // fetched that value.
            Assert.Contains(World.Server.ReceivedRequests(), r => r.StartsWith("pv|") && r.EndsWith("|table_url"));
        }
        finally
        {
            ResetPublic();
            Directory.Delete(serve, true);
        }
    }

    [Fact]
    public void PromotionPlaysTheVideoAndClosingHandsThePrologueToTheField()
    {
        GameManager gm = World.Boot(Scenes);
        Assert.True(World.Run(() => StartShown(gm)));
        // Scenes builds the Promotion_Manager for this scene.
        gm.ChangeScene(SCENE_NAME.PROMOTION);
        Assert.True(World.Run(() => Promotion_Manager.Instance != null
            && Promotion_Manager.Instance.mediaCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING));
        // Thirty frames, so the scene switch is over before the close button is pressed.
        World.Settle();

        Promotion_Manager.Instance.onClicked_Closed();

        Assert.True(World.Run(() => gm.SceneStack.Peek().scenename == SCENE_NAME.FIELD), "no switch to the field");
        Assert.Equal("FIELD", Application.loadedLevelName);
        Assert.Equal("StCmd_prologue", gm.scenarioCommand);
        // The dialogue name ends in the lowercased language, so a selectLang of KOR would give
        // Story_prologue_kor.
        Assert.Equal("Story_prologue_" + gm.selectLang.ToString().ToLower(), gm.scenarioDialogue);
        Assert.NotNull(gm.GetComponent<Field>());
    }

    [Fact]
    public void NoticeAskedOnConnectReachesTheBannerAndIsCached()
    {
        GameServer.ServerState state = World.Server.State;
        lock (state.Sync)
        {
            // The client is expected to cache both fields as Base64 of their UTF-8 bytes, under
            // notice_text2 and notice_ver2.
            state.Notices["notice2"] = new GameServer.Notice { Version = "7", Text = "Maintenance at 4 am" };
        }
        try
        {
            // A fresh launch: the socket outlives the engine reset, so close it and let the boot connect anew.
            Net_ST.I.Exit();
            GameManager gm = World.Boot(Scenes);
            Assert.True(World.Run(() => gm.noticeMessage.gameObject.activeSelf), "the banner never showed");
            Assert.Equal("Maintenance at 4 am", gm.noticeMessage.label.text);
            Assert.Equal("Maintenance at 4 am", Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString("notice_text2"))));
            Assert.Equal("7", Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString("notice_ver2"))));
            // The notice round trip does not disturb the title's version checks that follow.
            Assert.True(World.Run(() => StartShown(gm)));
            Assert.Null(PopupManager.instance.popup);
        }
        finally
        {
            // Removed so that later boots see no notice.
            lock (state.Sync) { state.Notices.Remove("notice2"); }
        }
    }
}
