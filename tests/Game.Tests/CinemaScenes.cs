using System.Collections.Generic;
using ENUM_GROUP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What the cinema job looks up: the FIELD scene objects PlayManager and Cinema_Manager
/// find, the npc and choice-bar prefabs, a logged-in Jang player, and the scenario data the game
/// keeps in hidden (encrypted) script bundles, given by the test where load_dataFile puts it.
/// </summary>
public static class CinemaScenes
{
    /// <summary>What the FIELD scene holds: the UI root with the dialog, choice grid, pool and cinema menu.</summary>
    public static void FieldScene(string name)
    {
        if (name != "FIELD") return;
        GameObject root = World.UIRoot();
        World.Add<UIGrid>(root, "If Panel/Grid");
        World.Add<UIButton>(root, "Player Panel/Dialog/Dialog Panel/dialog button").gameObject.AddComponent<BoxCollider>();
        World.Add<UILabel>(root, "Player Panel/Dialog/Dialog Panel/Name frame/Name");
        World.Add<UISprite>(root, "Player Panel/Dialog/Dialog Panel/Label/nextsprite");
        UILabel dialog = World.Add<UILabel>(root, "Player Panel/Dialog/Dialog Panel/Label");
        World.Add<AudioSource>(root, "Room Panel");
        World.Child(root, "objectpool Panel");

        Cinema_Manager cinema = World.Add<Cinema_Manager>(root, "Cinema");
        GameObject c = cinema.gameObject;
        World.Add<UISprite>(c, "Out Button/auto/sprite").gameObject.AddComponent<NguiAnim>();
        World.Add<BoxCollider>(c, "Out Button/auto");
        World.Add<AF_SPRITE_ANI>(c, "Cut Panel/Cut View 1");
        World.Add<AF_SPRITE_ANI>(c, "Cut Panel/Cut View 2");
        World.Add<UIButton>(c, "Candy Panel/Candy Item").gameObject.AddComponent<BoxCollider>();
        World.Add<UILabel>(c, "Candy Panel/Candy Item/Label");
        World.Add<NguiAnim>(c, "Candy Panel/Candy Item/Label/minus");
        World.Add<NguiAnim>(c, "Ticket Root/Ticket");
        World.Add<UILabel>(c, "Ticket Root/Ticket/Label");
        World.Add<NguiAnim>(c, "Ticket Root/Ticket/root/minus Label").gameObject.AddComponent<UILabel>();
        cinema.AllAnims = new[] { World.Add<NguiAnim>(root, "Player Panel/Dialog") };
        cinema.dialogLabel = dialog;
        cinema.btnSpeedBoost = World.Add<BoxCollider>(c, "Speed Boost").gameObject;
        cinema.reVoiceAnim = World.Add<NguiAnim>(c, "ReVoice");
        cinema.MenuBtnAnims = World.Add<NguiAnim>(c, "Menu");
        cinema.TextRevieAnim = World.Add<NguiAnim>(c, "Text Review");
        // The backlog list: a list view with one row template.
        CListViewTextList review = World.Add<CListViewTextList>(c, "Text Review/grid");
        review.m_ListView = World.Add<CUIListView>(c, "Text Review/grid");
        review.item = World.Add<TextViewSlot>(c, "Text Review/grid/row").gameObject;
        review.m_ListView.m_ItemTemplate = review.item;
        review.m_ListView.m_Content = review.transform;
        cinema.TextReviewGrid = review;
        World.Activate(root);
    }

    /// <summary>The npc prefab (pooled by PlayManager) and the choice bar prefab.</summary>
    public static void RegisterPrefabs()
    {
        Resources.Register("Prefabs/npc", () =>
        {
            GameObject npc = EngineLoop.MarkAsPrefab(new GameObject("npc"));
            npc.AddComponent<NPC_Control>();
            npc.AddComponent<AudioSource>();
            World.Child(npc, "Texture1").AddComponent<UITexture>();
            World.Child(npc, "Texture2").AddComponent<UITexture>();
            FillAll(npc);
            return npc;
        });
        Resources.Register("Prefabs/IfBar", () =>
        {
            GameObject bar = EngineLoop.MarkAsPrefab(new GameObject("IfBar"));
            bar.AddComponent<IfBar>();
            bar.AddComponent<UIButton>();
            bar.AddComponent<BoxCollider>();
            bar.AddComponent<UIToggle>();
            bar.AddComponent<NguiAnim>();
            World.Child(bar, "Content").AddComponent<UILabel>();
            World.Child(bar, "Hint");
            FillAll(bar);
            return bar;
        });
    }

    static void FillAll(GameObject root)
    {
        foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Player.Boot.Fill(mb);
    }

    /// <summary>A command line of the script: the command and its parameters.</summary>
    public static JObject Cmd(string cmd, params string[] param)
    {
        JObject line = new JObject { ["cmd"] = cmd };
        for (int i = 0; i < param.Length; i++) line["param" + (i + 1)] = param[i];
        return line;
    }

    /// <summary>A dialogue line: the speaker and the text.</summary>
    public static JObject Line(string speaker, string content)
    {
        return new JObject { ["name"] = speaker, ["content"] = content };
    }

    /// <summary>
    /// Boot, log in as a Jang player with the chapter level given, and play chapter/scene of the
    /// cinema from line 1 (as a story-menu book would start it): ChangeScene(FIELD) adds Field,
    /// Field adds PlayManager. Its load_dataFile stops at the script bundles (hidden, encrypted,
    /// not here); the test then puts the script where load_dataFile puts the decrypted data
    /// (PlayManager.commandData and scenarioData) and runs the first line as PlayManager.Start does.
    /// </summary>
    public static GameManager Play(UserInfomation_CinemaLevel.Cinmelevel jang, int chapter, int scene,
        JObject commands, JObject dialogue, Dictionary<string, string> values = null)
    {
        GameManager gm = World.Boot(FieldScene);
        World.Settle();
        StoryJobsScenes.Catalogue();
        Dictionary<string, string> v = new Dictionary<string, string>
        {
            ["nick"] = World.NewId("c"), ["hero_name"] = "Mina", ["target"] = "Jang", ["statvalue"] = "100,50,50,50",
            ["totalvalue"] = "0,0,0,0", ["gold"] = "1000", ["gem"] = "10", ["inven_max"] = "30", ["pen"] = "5",
            ["cinema"] = StoryJobsScenes.Cinema(jang),
        };
        if (values != null) foreach (KeyValuePair<string, string> kv in values) v[kv.Key] = kv.Value;
        StoryJobsScenes.Login(gm, v);
        RegisterPrefabs();
        // The pen costs per chapter and scene (the hidden "Chapter Range" table).
        DataManager.Instance.target.infoStoryCosts = new List<InfoTargetStoryCost>();
        for (int chap = 1; chap <= 13; chap++)
            DataManager.Instance.target.infoStoryCosts.Add(new InfoTargetStoryCost { penCosts = new List<int> { 2, 3, 3 } });

        gm.chapterid = chapter;
        gm.sceneid = scene;
        gm.startid = 1;
        gm.scenarioCommand = AManager.instance.get_CommandFile(chapter);
        gm.scenarioDialogue = AManager.instance.get_DialogueFile(chapter);
        gm.ChangeScene(SCENE_NAME.FIELD);
        // Start made the four choice bars, tried the script bundles and moved id past the start line.
        Assert.True(World.Run(() => PlayManager.instance != null && PlayManager.instance.id == 2));
        World.Settle();
        PlayManager pm = PlayManager.instance;
        Assert.Equal(4, pm.ifBarList.Count);
        Assert.Null(pm.commandData);
        EngineLoop.Exceptions.Clear();

        pm.commandData = commands;
        pm.scenarioData = dialogue;
        pm.id = gm.startid;
        pm.StartCoroutine(pm.commandLineCheck(pm.id++));
        return gm;
    }

    /// <summary>The dialog box text once the current line has finished typing and the button is back on.</summary>
    public static string DialogText()
    {
        return GameObject.Find("UI Root").transform.FindChild("Player Panel/Dialog/Dialog Panel/Label").GetComponent<UILabel>().text;
    }

    /// <summary>Whether the dialog button takes touches (its collider is on).</summary>
    public static bool DialogOpen()
    {
        return PlayManager.instance.dialobButton.GetComponent<Collider>().enabled;
    }

    /// <summary>The dialog button (it takes clicks when its collider is on).</summary>
    public static UIButton DialogButton()
    {
        return PlayManager.instance.dialobButton;
    }
}
