using System.Collections.Generic;
using ENUM_GROUP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What the story jobs look up: a logged-in player, the CATSLE scene objects
/// GamePlay_Base finds, and the story-menu, mission, style, route and gacha panel prefabs.
/// </summary>
public static class StoryJobsScenes
{
    /// <summary>
    /// A new account made through Net_ST join and login, seeded on the server with the values
    /// given, and the login record read into Userinfo as the game's login does.
    /// </summary>
    public static string Login(GameManager gm, Dictionary<string, string> values)
    {
        // The record's fields are read by position below. These indexes must follow the login
        // record's layout.
        string[] t = World.SignUp("st", a =>
        {
            // Given values overwrite any same-named value the new account starts with.
            foreach (KeyValuePair<string, string> v in values) a.Values[v.Key] = v.Value;
        });
        // These fields, and t[11] and t[12] below, must be comma lists of ints, because an empty
        // field makes int.Parse throw. Enum.Parse throws on a name TargetsName lacks.
        int[] stat = System.Array.ConvertAll(t[16].Split(','), int.Parse);
        int[] total = System.Array.ConvertAll(t[17].Split(','), int.Parse);
        TargetsName target = (TargetsName)System.Enum.Parse(typeof(TargetsName), t[14]);
        gm.Userinfo.basic = new UserInfomation_BasicInfo(t[1], t[0], t[3], t[18], target, int.Parse(t[5]), int.Parse(t[6]),
            stat, total, t[7], int.Parse(t[20]), int.Parse(t[19]), 0, false, Login_Type.Guest);
        foreach (string n in t[11].Split(',')) gm.Userinfo.normalitems.set_Init(int.Parse(n));
        foreach (string p in t[12].Split(',')) gm.Userinfo.partsitems.MyAllParts.Add(int.Parse(p));
        gm.Userinfo.cinemalevel = Newtonsoft.Json.JsonConvert.DeserializeObject<UserInfomation_CinemaLevel>(t[22]);
        // Runs after every item id has been passed to set_Init.
        gm.Userinfo.Load_NormalItem();
        // The manager's uid is set to the same uid the record and the return value carry.
        AManager.instance.uid = t[0];
        return t[0];
    }

    /// <summary>The shop catalogue (a hidden table): normal items 1-14, two parts.</summary>
    public static void Catalogue()
    {
        JObject table = new JObject();
        // Items 1 to 14 are plain ETC entries at price 1. 301 and 401 are parts with a style and a
        // stat bonus (Charm +10, Stately +5).
        for (int i = 1; i <= 14; i++)
            table[i.ToString()] = new JObject { ["name"] = "item" + i, ["itemtype"] = "ETC", ["price"] = "1" };
        table["301"] = new JObject { ["name"] = "blouse", ["itemtype"] = "TOPS", ["style"] = "sexy", ["stat"] = "Charm", ["add"] = "10" };
        table["401"] = new JObject { ["name"] = "skirt", ["itemtype"] = "BOTTOM", ["style"] = "cute", ["stat"] = "Stately", ["add"] = "5" };
        AManager.instance.LoadShopData(table);
    }

    /// <summary>The JSON the game keeps as "cinema": the Jang chapter level given, the others new.</summary>
    public static string Cinema(UserInfomation_CinemaLevel.Cinmelevel jang)
    {
        UserInfomation_CinemaLevel c = new UserInfomation_CinemaLevel();
        // create_Cinmea fills every target. Only Jang is then replaced.
        c.create_Cinmea();
        c.Level[TargetsName.Jang] = jang;
        return Newtonsoft.Json.JsonConvert.SerializeObject(c);
    }

    /// <summary>What the CATSLE scene holds for GamePlay_Base.Start.</summary>
    public static void CatsleScene(string name)
    {
        // Any other scene gets nothing.
        if (name != "CATSLE") return;
        GameObject root = World.UIRoot();
        // The UICamera's object also gets a Camera.
        World.Add<UICamera>(root, "Camera").gameObject.AddComponent<Camera>();
        TopMenu top = World.Add<TopMenu>(root, "Top");
        top.ScreenNameAnim = World.Add<NguiAnim>(root, "Top/Name Anim");
        // The top menu's animation list holds just the name animation.
        top.topmenuAnim = new NguiAnim[] { top.ScreenNameAnim };
        World.Add<TopInfo>(root, "Top/root pos/topBar").topInfoAnim = World.Add<NguiAnim>(root, "Top/root pos/topBar/anim");
        World.Add<UILabel>(root, "Name root/Name/Label");
        // Activated only after every object is in place.
        World.Activate(root);
    }

    /// <summary>
    /// Boot, log in as a Jang player at the given chapter level, go to the lobby (CATSLE, its
    /// lobby submenu open) and open the story menu through GamePlay_Base.storyOpen.
    /// </summary>
    public static GameManager OpenStoryMenu(UserInfomation_CinemaLevel.Cinmelevel jang, Dictionary<string, string> values)
    {
        GameManager gm = World.Boot(CatsleScene);
        World.Settle();
        Catalogue();
        // Defaults for a Jang player. Keys in values replace them one by one.
        Dictionary<string, string> v = new Dictionary<string, string>
        {
            ["nick"] = World.NewId("n"), ["target"] = "Jang", ["statvalue"] = "100,50,50,50", ["totalvalue"] = "0,0,0,0",
            ["gold"] = "1000", ["gem"] = "10", ["inven_max"] = "30", ["pen"] = "5", ["cinema"] = Cinema(jang),
        };
        foreach (KeyValuePair<string, string> kv in values) v[kv.Key] = kv.Value;
        Login(gm, v);
        // Registered before anything opens, as the panels are loaded by these paths.
        RegisterPrefabs();
        // The lobby was open before (as after Catsle_Control.Open): its submenu is on the stack.
        SavePoint lobby = new SavePoint(SCENE_NAME.CATSLE);
        lobby.Push(SUBMENU.CATSLE);
        gm.SceneStack.Push(lobby);
        // The scene changes only after the lobby save point is pushed, so it starts with that
        // point on top.
        gm.ChangeScene(SCENE_NAME.CATSLE);
        Assert.True(World.Run(() => gm.GetComponent<GamePlay_Base>() != null));
        World.Settle();
        GamePlay_Base lobbyUI = gm.GetComponent<GamePlay_Base>();
        lobbyUI.StartCoroutine(lobbyUI.storyOpen());
        // Waits until the books exist and STORYMODE is the top submenu.
        Assert.True(World.Run(() => StoryMenu.instance != null && StoryMenu.instance.cinemaslot != null
            && gm.SceneStack.Peek().queuePanel.Count > 0 && gm.SceneStack.Peek().queuePanel.Peek() == SUBMENU.STORYMODE));
        // The mission save's reply re-entered StoryMenu_Model.Open, which laid out the books (chapter 0 cleared).
        Assert.True(World.Run(() => StoryMenu.instance.cinemaslot[0].CloseBook.transform.FindChild("book texture")
            .GetComponent<UISprite>().spriteName == "book_close02"));
        World.Settle();
        // The pen costs per chapter and scene (the hidden "Chapter Range" table DataTarget.SetPenCost reads).
        DataManager.Instance.target.infoStoryCosts = new List<InfoTargetStoryCost>();
        // Chapters 1 to 13 all get costs 2, 3 and 3, one per scene. They are set after the menu
        // opened, so only later steps read them.
        for (int chap = 1; chap <= 13; chap++)
            DataManager.Instance.target.infoStoryCosts.Add(new InfoTargetStoryCost { penCosts = new List<int> { 2, 3, 3 } });
        return gm;
    }

    public static void RegisterPrefabs()
    {
        Resources.Register("Prefabs/Panel/StoryMenu Panel", StoryMenuPanel);
        Resources.Register("Prefabs/Panel/MissionCheck Panel", MissionCheckPanel);
        Resources.Register("Prefabs/Panel/Mission Result Panel", MissionResultPanel);
        Resources.Register("Prefabs/Panel/GachaOpen Panel", GachaPanel);
        Resources.Register("Prefabs/Panel/Gacha Animation Panel", GachaAnimationPanel);
        Resources.Register("Prefabs/Panel/RouteSelect Panel", RoutePanel);
        Resources.Register("Prefabs/Panel/StyleCheck Panel", StyleCheckPanel);
    }

    static Object StyleCheckPanel()
    {
        // Paths in these builders are the names the game's scripts look up, so they must match
        // letter for letter.
        GameObject p = EngineLoop.MarkAsPrefab(new GameObject("StyleCheck Panel"));
        p.AddComponent<StyleCheck_Manager>();
        World.Add<StyleCheck_Model>(p, "Model");
        GameObject ui = World.Add<StyleCheck_UI>(p, "UI").gameObject;
        ui.AddComponent<NguiAnim>();
        // Each of the five icons has a sprite, a type label and a check animation.
        foreach (string icon in new[] { "Hair Acc", "Top", "Bottom", "Left", "Right" })
        {
            World.Add<NguiAnim>(ui, "Icons/" + icon).gameObject.AddComponent<UISprite>();
            World.Add<UILabel>(ui, "Icons/" + icon + "/type");
            World.Add<UISpriteAnimation>(ui, "Icons/" + icon + "/check");
        }
        foreach (string button in new[] { "myroom Button", "check Button", "back Button" }) World.Add<UIButton>(ui, "Buttons/" + button);
        World.Add<AF_SPRITE_ANI>(ui, "Ani Panel/Rating Ani");
        // FillAll runs last, so every component added above is filled.
        FillAll(p);
        return p;
    }

    static Object RoutePanel()
    {
        GameObject p = EngineLoop.MarkAsPrefab(new GameObject("RouteSelect Panel"));
        p.AddComponent<RoutePopup_Manager>();
        World.Child(p, "Model");
        GameObject ui = World.Child(p, "UI");
        ui.AddComponent<RoutePopup_UI>();
        ui.AddComponent<NguiAnim>();
        World.Add<UIButton>(ui, "Button/back");
        World.Add<UIButton>(ui, "Button/select");
        foreach (string route in new[] { "Bad", "Normal", "Happy" }) World.Add<UIToggle>(ui, "Route/Grid/" + route);
        FillAll(p);
        return p;
    }

    static Object GachaPanel()
    {
        GameObject p = EngineLoop.MarkAsPrefab(new GameObject("GachaOpen Panel"));
        Gacha_Manager m = p.AddComponent<Gacha_Manager>();
        m.MODEL = World.Add<Gacha_Model>(p, "Model");
        m.MODEL.VIEW = World.Add<Gacha_View>(p, "View");
        m.MODEL.VIEW.gachaAnim = World.Add<NguiAnim>(p, "View/Gacha");
        m.MODEL.VIEW.iteminfoAnim = World.Add<NguiAnim>(p, "View/Item Info");
        m.iteminfoListView_Normal = World.Add<CListView_GachaInfomation>(p, "Normal List");
        // The game's own field names, spelling included.
        m.iteminfoListView_Normal.m_ListView = GachaList(p, "Normal List/Scroll View");
        m.iteminfoLiveView_Premeium = World.Add<CListView_GachaInfomation_Pre>(p, "Premium List");
        m.iteminfoLiveView_Premeium.m_ListView = GachaList(p, "Premium List/Scroll View");
        FillAll(p);
        return p;
    }

    /// <summary>What PresentAnimation_Manager.Setting looks up to show a drawn part.</summary>
    static Object GachaAnimationPanel()
    {
        GameObject p = EngineLoop.MarkAsPrefab(new GameObject("Gacha Animation Panel"));
        p.AddComponent<PresentAnimation_Manager>();
        GameObject item = World.Add<UIPanel>(p, "ItemGet Panel").gameObject;
        item.AddComponent<NguiAnim>();
        World.Add<UISprite>(item, "Icon Panel/Item Sprite");
        foreach (string label in new[] { "Name Label", "Style Label", "Stat Label" })
            World.Add<UILabel>(item, "Icon Panel/objects/" + label);
        World.Add<AF_SPRITE_ANI>(p, "Spb Panel/spb");
        FillAll(p);
        return p;
    }

    static CUIListView GachaList(GameObject p, string path)
    {
        CUIListView list = World.Add<CUIListView>(p, path);
        // One row template per list, holding the name and percent labels.
        GameObject row = World.Add<GachaInfoObject>(list.gameObject, "Row").gameObject;
        row.AddComponent<NguiAnim>();
        World.Add<UILabel>(row, "Name Label");
        World.Add<UILabel>(row, "Percent Label");
        return list;
    }

    static Object MissionCheckPanel()
    {
        GameObject p = EngineLoop.MarkAsPrefab(new GameObject("MissionCheck Panel"));
        MissionCheck_Manager m = p.AddComponent<MissionCheck_Manager>();
        World.Child(p, "Model");
        GameObject ui = World.Child(p, "UI");
        World.Add<NguiAnim>(ui, "frame root/Frame");
        World.Add<NguiAnim>(ui, "frame root/List");
        World.Add<NguiAnim>(ui, "Man/root/body");
        World.Add<UISprite>(ui, "Man/root/body");
        World.Add<UISprite>(ui, "Man/root/body/shadow");
        // Slot names run 1 to 4, while statName is indexed 0 to 3.
        for (int i = 1; i <= 4; i++)
        {
            string slot = "frame root/List/Grid/Slot" + i;
            World.Add<UILabel>(ui, slot + "/Need Label").gameObject.AddComponent<NguiAnim>();
            World.Add<UILabel>(ui, slot + "/Now Label").gameObject.AddComponent<NguiAnim>();
            World.Add<Transform>(ui, slot + "/Type/checkmark red");
            World.Add<Transform>(ui, slot + "/Type/checkmark yellow");
        }
        World.Add<UIButton>(ui, "Buttons/closed button");
        World.Add<UIButton>(ui, "Buttons/right button");
        // gui is set here, with its four stat labels on the panel root rather than under UI.
        m.gui = new MissionCheck_Manager.NGUILink();
        m.gui.statName = new UILabel[4];
        for (int i = 0; i < 4; i++) m.gui.statName[i] = World.Add<UILabel>(p, "stat name " + i);
        FillAll(p);
        return p;
    }

    static Object MissionResultPanel()
    {
        GameObject p = EngineLoop.MarkAsPrefab(new GameObject("Mission Result Panel"));
        p.AddComponent<MissionResult_Manager>();
        World.Child(p, "Model");
        GameObject ui = World.Child(p, "UI");
        ui.AddComponent<NguiAnim>();
        World.Add<UITexture>(ui, "Character Panel/Character").gameObject.AddComponent<NguiAnim>();
        World.Add<UILabel>(ui, "Character Panel/Label").gameObject.AddComponent<NguiAnim>();
        World.Add<AF_SPRITE_ANI>(ui, "Animation Panel/AF Animation");
        World.Add<UIButton>(ui, "closed button");
        FillAll(p);
        return p;
    }

    static void FillAll(GameObject root)
    {
        // The true argument takes in inactive objects too, so none is left unfilled.
        foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Player.Boot.Fill(mb);
    }

    static Object StoryMenuPanel()
    {
        GameObject p = EngineLoop.MarkAsPrefab(new GameObject("StoryMenu Panel"));
        StoryMenu menu = p.AddComponent<StoryMenu>();
        menu.thisPanel = p.AddComponent<UIPanel>();
        World.Add<StoryMenu_Model>(p, "Model");
        GameObject ui = World.Add<StoryMenu_UI>(p, "UI").gameObject;
        foreach (string anim in new[] { "Stat window", "Top Panel/Heart Root/Heart", "Top Panel/Ticket Root/Ticket",
            "Buttons/DateMenu Button", "Buttons/Gacha Button", "Buttons/Collection Button", "Buttons/Back Button",
            "Buttons/Help Button", "Top Panel/Ticket Root/Ticket/Minus Label", "Top Panel/Heart Root/Heart/charge Label",
            "Top Panel/Heart Root/Heart/plus Label" })
            World.Add<NguiAnim>(ui, anim);
        foreach (string button in new[] { "Buttons/DateMenu Button", "Buttons/Gacha Button", "Buttons/Collection Button",
            "Buttons/Back Button", "Top Panel/Ticket Root/Ticket/plus btn", "Top Panel/Heart Root/Heart/plus btn" })
            World.Add<UIButton>(ui, button);
        World.Add<UISprite>(ui, "Stat window/lovable Slider/target pic");
        World.Add<UISlider>(ui, "Stat window/lovable Slider");
        foreach (string label in new[] { "Stat window/Grid/Sprite_Line/Label_Value", "Stat window/Grid/Sprite_Line (1)/Label_Value",
            "Stat window/Grid/Sprite_Line (2)/Label_Value", "Stat window/Grid/Sprite_Line (3)/Label_Value",
            "Top Panel/Ticket Root/Ticket/Label", "Top Panel/Ticket Root/Ticket/Minus Label", "Top Panel/Heart Root/Heart/Label",
            "Stat window/Nick Label", "Top Panel/Heart Root/Heart/charge Label" })
            World.Add<UILabel>(ui, label);
        World.Add<UIPanel>(ui, "Book List/Scroll View");
        World.Add<UIScrollView>(ui, "Book List/Scroll View");
        // Fourteen books, named Cinema 0 to Cinema 13, each built by Book.
        for (int i = 0; i < 14; i++) Book(World.Add<UIButton>(ui, "Book List/Scroll View/Grid/Cinema " + i).gameObject);
        GameObject route = World.Add<RouteSelect_Object>(ui, "Book List/Scroll View/Grid/Route Select").gameObject;
        route.AddComponent<UIButton>();
        route.AddComponent<BoxCollider>();
        RouteSelect_Object routeSelect = route.GetComponent<RouteSelect_Object>();
        routeSelect.routeObjList = new List<GameObject>();
        // Three route sprites, one per route.
        for (int i = 0; i < 3; i++) routeSelect.routeObjList.Add(World.Add<UISprite>(route, "route " + i).gameObject);
        FillAll(p);
        return p;
    }

    static void Book(GameObject book)
    {
        book.AddComponent<BoxCollider>();
        foreach (string panel in new[] { "UI/Book Open", "UI/Book Close", "UI/desk", "UI/route Panel", "UI/candlelight" })
            World.Add<UIPanel>(book, panel);
        foreach (string label in new[] { "UI/Book Close/Label", "UI/Book Open/Chapter Label", "UI/Book Open/Scene Label" })
            World.Add<UILabel>(book, label);
        foreach (string sprite in new[] { "UI/route Panel/1", "UI/route Panel/2", "UI/route Panel/3", "UI/Book Close/book texture",
            "UI/Book Open/mission txt" })
            World.Add<UISprite>(book, sprite);
        // The handler is added after the book's children exist.
        book.AddComponent<CinemaStoryHandler>();
    }
}
