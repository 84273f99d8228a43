/*
 * Builds the surroundings the social tests run in. It provides a booted game logged in through the
 * server and standing in the CATSLE lobby. It also provides prefab factories for the present box,
 * SNS hub, friend room and ranking panels, whose object paths match what the game's scripts look
 * up. Lobby boots with scene builders chosen by scene name, signs up an account, loads a shop
 * table, fills Userinfo.basic and presses Start. The prefab builders mark their roots as prefabs,
 * attach each script after the children it needs, and end with Fill to wire the remaining
 * inspector fields. Mark and Since frame server traffic around an action.
 */
using System.Collections.Generic;
using System.Linq;
using ENUM_GROUP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What the social jobs need around them: the player logged in through Net_ST, the
/// CATSLE lobby (GamePlay_Base) and the panels GamePlay_Base and the slots load as prefabs.
/// </summary>
public static class SocialScenes
{
    /// <summary>The shop table rows these jobs read: gold, gem, a normal item and two parts.</summary>
    public static JObject Catalogue()
    {
        // Shop rows keyed by item id as strings; the two parts also carry a stat, an amount and a
        // style, while the others have only a name and an icon.
        return JObject.Parse(@"{
            '4':   { 'name': 'Hint', 'icon': 'hint' },
            '13':  { 'name': 'Gold', 'icon': 'gold' },
            '14':  { 'name': 'Gem', 'icon': 'gem' },
            '101': { 'name': 'Ribbon hair', 'icon': 'hair101', 'stat': 'Charm', 'add': '5', 'style': 'casual' },
            '301': { 'name': 'Blouse', 'icon': 'top301', 'stat': 'Stately', 'add': '3', 'style': 'casual' }
        }");
    }

    /// <summary>
    /// Boots to the title, joins and logs in a new account through Net_ST (as the login screens
    /// do), fills Userinfo.basic as the login reply would, presses Start and waits for the
    /// CATSLE lobby's GamePlay_Base to be up. Returns the server's account.
    /// </summary>
    public static GameServer.Account Lobby(string nick, int charm = 60)
    {
        // The scene builder runs per loaded scene: TITLE gets a background texture, and CATSLE
        // gets the objects GamePlay_Base needs.
        GameManager gm = World.Boot(name =>
        {
            if (name == "TITLE") World.Add<UITexture>(World.TitleScene(), "background");
            if (name == "CATSLE") LobbyScene();
        });
        Title title = null;
        // Waits until Title exists and its start button is active; title is captured inside the
        // lambda for use after the wait.
        Assert.True(World.Run(() => (title = gm.GetComponent<Title>()) != null && title.startButton != null && title.startButton.gameObject.activeSelf));

        // nick and target are set on the server account during sign-up, before login.
        string[] record = World.SignUp("soc", a =>
        {
            World.Server.State.SetValue(a, "nick", nick);
            World.Server.State.SetValue(a, "target", "Jang");
        });
        // SignUp's record holds the uid at index 0 and the id at index 1.
        string id = record[1];
        GameServer.Account me = World.Server.State.FindByUid(record[0]);

        // The catalogue is loaded before the lobby opens, so item lookups find these rows.
        AManager.instance.LoadShopData(Catalogue());
        // charm fills the first of the four stat values; the rest start at zero.
        gm.Userinfo.basic = new UserInfomation_BasicInfo(id, me.Uid, nick, "hero", TargetsName.Jang, 0, 0,
            new[] { charm, 0, 0, 0 }, new[] { 0, 0, 0, 0 }, "100:0", 5, 30, 0, false, Login_Type.Guest);

        // Pressing Start moves to CATSLE, whose builder above makes the lobby scene.
        title.startButton.OnClick();
        Assert.True(World.Run(() => gm.baseUI is GamePlay_Base));
        // The lobby panel counts as open (CATSLE on the submenu stack), so GamePlay_Base.CustomInit
        // does not start the lobby join.
        gm.SceneStack.Peek().Push(SUBMENU.CATSLE);
        GamePlay_Base lobby = (GamePlay_Base)gm.baseUI;
        // Run waits until the lobby has its top menu before the avatar is loaded.
        Assert.True(World.Run(() => lobby.top_Menu != null));
        // The lobby shows the player's Live2D avatar.
        Resources.Register("Live2d/body01/body01.physics", new TextAsset("{}"));
        Resources.Register("Prefabs/Model", () => AvatarModel());
        Live2d_Manager.instance.Live2d_LoadAvatar();
        World.Settle();
        return me;
    }

    /// <summary>What the CATSLE scene holds for GamePlay_Base.Awake and Start.</summary>
    static void LobbyScene()
    {
        GameObject root = World.UIRoot();
        World.Add<Camera>(root, "Camera");
        World.Add<UICamera>(root, "Camera");
        World.Add<TopMenu>(root, "Top");
        TopInfo info = World.Add<TopInfo>(root, "Top/root pos/topBar");
        // topInfoAnim is set by hand to the anim child under the top bar.
        info.topInfoAnim = World.Add<NguiAnim>(root, "Top/root pos/topBar/anim");
        World.Add<UILabel>(root, "Name root/Name/Label");
        // Activated only after every child exists, so the lobby's Awake and Start find them all.
        World.Activate(root);
    }

    /// <summary>Prefabs/Model: the Live2D avatar, one SimpleModel per draw layer.</summary>
    static Object AvatarModel()
    {
        GameObject model = EngineLoop.MarkAsPrefab(new GameObject("Model"));
        Live2d_Manager_View view = model.AddComponent<Live2d_Manager_View>();
        // One SimpleModel child per LIVE2DINDEX name, in the order GetNames gives (the enum's
        // value order), so each sortObjects slot lines up with its enum value.
        view.sortObjects = System.Enum.GetNames(typeof(Live2d_Manager_View.LIVE2DINDEX))
            .Select(layer => World.Add<SimpleModel>(model, layer)).ToArray();
        return model;
    }

    /// <summary>Fills the blank inspector fields of a prefab's scripts (as the prefab would hold them).</summary>
    public static GameObject Fill(GameObject prefab)
    {
        // The true argument includes inactive children, so scripts under hidden objects such as
        // the reply panel are filled too.
        foreach (MonoBehaviour mb in prefab.GetComponentsInChildren<MonoBehaviour>(true))
            Player.Boot.Fill(mb);
        return prefab;
    }

    /// <summary>A list view on "grid" under the parent: CUIListView with a row template made by row.</summary>
    public static T ListView<T>(GameObject parent, string path, System.Action<GameObject> row) where T : Component
    {
        // path names the grid object, which is made a UIPanel with an NguiAnim and a CUIListView.
        GameObject grid = World.Add<UIPanel>(parent, path).gameObject;
        NguiAnim anim = grid.AddComponent<NguiAnim>();
        CUIListView view = grid.AddComponent<CUIListView>();
        // The row template is a child of the grid, built by the row callback before it is set as
        // the list's template.
        GameObject template = World.Child(grid, "row");
        row(template);
        view.m_ItemTemplate = template;
        T list = grid.AddComponent<T>();
        // The two list types are wired with the same three fields, each through its own cast; any
        // other T gets no wiring.
        if (list is CListViewTest) { ((CListViewTest)(object)list).m_ListView = view; ((CListViewTest)(object)list).anim = anim; ((CListViewTest)(object)list).item = template; }
        if (list is CListViewpresent) { ((CListViewpresent)(object)list).m_ListView = view; ((CListViewpresent)(object)list).anim = anim; ((CListViewpresent)(object)list).item = template; }
        return list;
    }

    // ---- present box ----

    /// <summary>Prefabs/Panel/Present Panel: Present_Control with MODEL and UI, and the BBS panel inside UI.</summary>
    public static Object PresentPanel()
    {
        GameObject panel = EngineLoop.MarkAsPrefab(new GameObject("Present Panel"));
        Present_Model model = World.Add<Present_Model>(panel, "MODEL");
        Present_UI ui = World.Add<Present_UI>(panel, "UI");
        Present_Control control = panel.AddComponent<Present_Control>();
        // MODEL, UI and the control are linked to each other directly rather than by lookup.
        model.CONTROL = control;
        model.UI = ui;
        ui.MODEL = model;
        World.Add<NguiAnim>(panel, "UI/Tutorial");

        // The BBS panel sits inside UI, with its own MODEL panel and three list views.
        GameObject bbs = World.Child(ui.gameObject, "BBS Panel");
        bbs.AddComponent<NguiAnim>();
        World.Add<UIPanel>(bbs, "MODEL");
        // Memo and beauty are both CListViewTest, told apart by slotType; the present list is a
        // CListViewpresent.
        ListView<CListViewTest>(bbs, "UI/Memo Panel/grid", MemoSlot).slotType = CListViewTest.SNSSlotType.BBS__memo;
        ListView<CListViewTest>(bbs, "UI/Beauty Panel/grid", BeautySlot).slotType = CListViewTest.SNSSlotType.BBS_beauty;
        ListView<CListViewpresent>(bbs, "UI/Present Panel/grid", PresentSlot);
        World.Add<UIPanel>(bbs, "UI/Memo Panel");
        World.Add<UIPanel>(bbs, "UI/Beauty Panel");
        World.Add<UIPanel>(bbs, "UI/Present Panel");
        World.Add<UIButton>(bbs, "UI/Tab Buttons/memo button");
        World.Add<UIButton>(bbs, "UI/Tab Buttons/beauty button");
        World.Add<UIButton>(bbs, "UI/Tab Buttons/present button");
        // The present tab carries both a button and a toggle.
        World.Add<UIToggle>(bbs, "UI/Tab Buttons/present button");
        World.Add<NguiAnim>(bbs, "UI/Tab Buttons/beauty button/enable/Beauty Count");
        World.Add<UILabel>(bbs, "UI/Tab Buttons/beauty button/enable/Beauty Count/Label");

        // The reply panel is switched off so MemoReply_Panel stays asleep until the panel is
        // shown.
        GameObject reply = World.Add<NguiAnim>(bbs, "UI/Reply Panel").gameObject;
        reply.SetActive(false);
        World.Add<UIInput>(reply, "memo Input");
        World.Add<UIButton>(reply, "memo Input/Send Button");
        World.Add<UIButton>(reply, "memo Input/Cancel Button");
        reply.AddComponent<MemoReply_Panel>();
        bbs.AddComponent<BBS_Control>();
        return Fill(panel);
    }

    static void PresentSlot(GameObject row)
    {
        World.Add<UIButton>(row, "Recived Button");
        World.Add<Infomation_Message>(row, "scroll label");
        PresentSlotObject slot = row.AddComponent<PresentSlotObject>();
        // scrolllabel is wired by hand once the scroll label child exists.
        slot.scrolllabel = row.transform.FindChild("scroll label").GetComponent<Infomation_Message>();
    }

    static void MemoSlot(GameObject row)
    {
        World.Add<UIButton>(row, "UI/Buttons/reply");
        World.Add<UIButton>(row, "UI/Buttons/delete");
        row.AddComponent<SNS_BBS_MemoSlot>();
    }

    static void BeautySlot(GameObject row)
    {
        foreach (string label in new[] { "nick", "date", "msg" }) World.Add<UILabel>(row, "UI/Labels/" + label);
        foreach (string button in new[] { "visit", "get", "delete" }) World.Add<UIButton>(row, "UI/Buttons/" + button);
        World.Add<UISprite>(row, "UI/layer/icon disable");
        row.AddComponent<SNS_BBS_BeautySlot>();
    }


    // ---- SNS hub ----

    /// <summary>Prefabs/Panel/SNS Panel: SNSManager with its friend, wait and search sub-panels and the memo popup.</summary>
    public static Object SnsPanel()
    {
        GameObject panel = EngineLoop.MarkAsPrefab(new GameObject("SNS Panel"));
        SNSManager sns = panel.AddComponent<SNSManager>();

        GameObject friend = World.Add<UIPanel>(panel, "Friend Panel").gameObject;
        friend.AddComponent<NguiAnim>();
        Friend_Control friends = friend.AddComponent<Friend_Control>();
        // Friend_Control gets its list view directly, and that list's slotType is set to the
        // game-friend slot.
        friends.slotlist = ListView<CListViewTest>(friend, "grid", FriendSlot);
        friends.slotlist.slotType = CListViewTest.SNSSlotType.GamFriend_slot;
        sns.FriendPanel = friends;

        GameObject wait = World.Add<UIPanel>(panel, "Wait Panel").gameObject;
        Wait_Control waits = wait.AddComponent<Wait_Control>();
        // Wait_Control is given its panel and anim directly.
        waits.panel = wait.GetComponent<UIPanel>();
        waits.anim = wait.AddComponent<NguiAnim>();
        World.Add<UIPanel>(wait, "WaitFriend Panel").gameObject.AddComponent<NguiAnim>();
        World.Add<UIButton>(wait, "Tab/friend request button");
        waits.RequestView = ListView<CListViewTest>(wait, "WaitFriend Panel/grid", WaitSlot);
        waits.RequestView.slotType = CListViewTest.SNSSlotType.Request_request;
        sns.WaitPanel = waits;

        GameObject search = World.Add<UIPanel>(panel, "Search Panel").gameObject;
        search.AddComponent<NguiAnim>();
        World.Add<UIButton>(search, "Tab/codeTab button");
        World.Add<UIButton>(search, "Tab/searchTab button");
        World.Add<NguiAnim>(search, "Friend Search Panel");
        World.Add<NguiAnim>(search, "Friend Code Panel");
        World.Add<UIButton>(search, "Friend Search Panel/Buttons/Random Button");
        // The Slot object is created under Friend Search Panel, which must already exist for
        // FindChild to return it.
        GameObject slot = World.Child(search.transform.FindChild("Friend Search Panel").gameObject, "Slot");
        slot.AddComponent<Visit_SlotObject>();
        Search_Control searches = search.AddComponent<Search_Control>();
        searches.findInput = World.Add<UIInput>(search, "Friend Search Panel/find Input");
        searches.inviteInput = World.Add<UIInput>(search, "Friend Code Panel/invite Input");
        // The invite input and button each get a collider.
        searches.inviteInput.gameObject.AddComponent<BoxCollider>();
        searches.inviteButton = World.Add<UIButton>(search, "Friend Code Panel/invite Button");
        searches.inviteButton.gameObject.AddComponent<BoxCollider>();
        // randomSearch is a Search_FriendButton on the same Random Button object that already
        // holds a UIButton.
        searches.randomSearch = World.Add<Search_FriendButton>(search, "Friend Search Panel/Buttons/Random Button");
        sns.SearchPanel = searches;

        GameObject memo = World.Add<NguiAnim>(panel, "Memo Panel").gameObject;
        World.Add<UIInput>(memo, "memo Input");
        World.Add<UIButton>(memo, "memo Input/Send Button");
        World.Add<UIButton>(memo, "memo Input/Cancel Button");
        memo.AddComponent<Memo_Control>();
        return Fill(panel);
    }

    static void FriendSlot(GameObject row)
    {
        World.Add<UITexture>(row, "User Infomation/Target");
        foreach (string button in new[] { "visit", "memo", "delete" }) World.Add<UIButton>(row, "Buttons/" + button + " Button");
        row.AddComponent<SNS_GameFriend_Slot>();
    }

    static void WaitSlot(GameObject row)
    {
        World.Add<UIButton>(row, "Buttons/cancel Button");
        World.Add<UIButton>(row, "Buttons/right Button");
        row.AddComponent<SNS_Wait_FriendSlot>();
    }


    // ---- a friend's room ----

    /// <summary>Prefabs/Panel/FriendRoom Panel: FriendRoom_Control with "Model" and the "UI" FriendRoom_UI looks up.</summary>
    public static Object FriendRoomPanel()
    {
        GameObject panel = EngineLoop.MarkAsPrefab(new GameObject("FriendRoom Panel"));
        World.Child(panel, "Model");
        GameObject ui = World.Add<NguiAnim>(panel, "UI").gameObject;
        // Two stat blocks with four lines each, giving eight value labels.
        foreach (string stat in new[] { "now Stat", "total Stat" })
            foreach (string line in new[] { "Sprite_Line", "Sprite_Line (1)", "Sprite_Line (2)", "Sprite_Line (3)" })
                World.Add<UILabel>(ui, "Side Left/" + stat + "/Sprite_Frame/Grid/" + line + "/Label_Value");
        World.Add<UILabel>(ui, "Side Left/Name/Label");
        World.Add<UISlider>(ui, "Side Left/lovable Slider");
        // One heart-on sprite per ending: bad, normal and happy.
        foreach (string ending in new[] { "bad", "normal", "happy" })
            World.Add<UISprite>(ui, "Side Right/target window/ending/grid/" + ending + "/heart on");
        World.Add<UISprite>(ui, "Side Right/target window/picture/image");
        World.Add<UILabel>(ui, "Side Right/target window/picture/name/Label");
        World.Add<UILabel>(ui, "Side Right/beauty window/layer/Label");
        World.Add<UISprite>(ui, "Side Right/target window/picture/frame/heart");
        World.Add<UIButton>(ui, "Side Right/target window/picture/name/left Button");
        World.Add<UIButton>(ui, "Side Right/target window/picture/name/right Button");
        World.Add<UIButton>(ui, "Side Right/beauty window/beauty Button");
        World.Add<UIButton>(ui, "Back Button");
        ui.AddComponent<FriendRoom_UI>();
        panel.AddComponent<FriendRoom_Control>();
        return Fill(panel);
    }

    /// <summary>The values a player made by the game holds: the cinema record, worn parts, a target.</summary>
    public static void Dress(GameServer.Account account, string target, string parts, string beauty)
    {
        // The cinema record is made by the game's own create_Cinmea and stored as JSON, as a real
        // player's would be.
        UserInfomation_CinemaLevel cinema = new UserInfomation_CinemaLevel();
        cinema.create_Cinmea();
        World.Server.State.SetValue(account, "cinema", Newtonsoft.Json.JsonConvert.SerializeObject(cinema));
        World.Server.State.SetValue(account, "target", target);
        World.Server.State.SetValue(account, "puton_parts", parts);
        World.Server.State.SetValue(account, "beauty", beauty);
        // Stat and total values are four comma-separated numbers each.
        World.Server.State.SetValue(account, "statvalue", "12,8,6,4");
        World.Server.State.SetValue(account, "totalvalue", "40,30,20,10");
    }

    // ---- ranking ----

    /// <summary>Prefabs/Panel/Ranking Panel: Ranking_Manager with "Model" (Ranking_Model) and "UI" (Ranking_UI).</summary>
    public static Object RankingPanel()
    {
        GameObject panel = EngineLoop.MarkAsPrefab(new GameObject("Ranking Panel"));
        Ranking_Model model = World.Add<Ranking_Model>(panel, "Model");
        GameObject ui = World.Child(panel, "UI");
        World.Add<NguiAnim>(ui, "reward info/root");
        World.Add<NguiAnim>(ui, "rank list/root");
        World.Add<NguiAnim>(ui, "BG");
        World.Add<UIButton>(ui, "rank list/root/beauty Toggle");
        World.Add<UIButton>(ui, "BG/Back Button");
        for (int i = 1; i <= 4; i++)
        {
            // For slot 1 the path ends ".../reward slot 1th/icon/item icon"; two parent steps up
            // from item icon reach "reward slot 1th", which gets the labels and Rnking_RewardUI.
            GameObject slot = World.Add<UISprite>(ui, "reward info/root/Grid/reward slot " + i + "th/icon/item icon").transform.parent.parent.gameObject;
            foreach (string label in new[] { "no Label", "itemname Label", "cnt Label" }) World.Add<UILabel>(slot, label);
            slot.AddComponent<Rnking_RewardUI>();
        }
        World.Add<UILabel>(ui, "reward info/root/txt spr myranking/Label");
        ui.AddComponent<Ranking_UI>();

        // The grid sits under rank list/root, built above.
        GameObject grid = World.Child(ui.transform.FindChild("rank list/root").gameObject, "grid");
        CUIListView view = grid.AddComponent<CUIListView>();
        GameObject row = World.Child(grid, "row");
        World.Add<UILabel>(row, "InputData/nick label");
        World.Add<UILabel>(row, "InputData/Label_Value");
        World.Add<UITexture>(row, "InputData/avatar pic");
        World.Add<UILabel>(row, "InputData/rnk Label");
        World.Add<UISprite>(row, "InputData/rnk Spr");
        World.Add<UISprite>(row, "Frame/my round");
        World.Add<BoxCollider>(row, "Button/visit");
        World.Add<UIButton>(row, "Button/visit");
        // An empty "my" child is added under the row's Button object.
        World.Child(row.transform.FindChild("Button").gameObject, "my");
        row.AddComponent<RankingSlotObject>();
        view.m_ItemTemplate = row;
        // The RankingListView is created on the grid, handed to the model, and wired to the list
        // view and its row template.
        model.listView = grid.AddComponent<RankingListView>();
        model.listView.m_ListView = view;
        model.listView.item = row;
        panel.AddComponent<Ranking_Manager>();
        return Fill(panel);
    }

    /// <summary>The rows a list view made from its template (the template itself excluded).</summary>
    public static List<T> Rows<T>(Component list) where T : Component
    {
        CUIListView view = list.GetComponent<CUIListView>();
        // Each row is read from m_listItem, which holds the rows made from the template.
        return view.m_listItem.Select(i => i.m_GameObject.GetComponent<T>()).ToList();
    }

    /// <summary>Presses the Yes button of the popup shown.</summary>
    public static void Yes()
    {
        // Fails with a clear assert when no popup is shown, rather than a null reference.
        Assert.NotNull(PopupManager.instance.popup);
        PopupManager.instance.popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>().OnClick();
    }

    /// <summary>How many requests the server has received so far (a mark for Since).</summary>
    public static int Mark() { return World.Server.ReceivedRequests().Count; }

    /// <summary>The requests received after the mark, as "command|arguments" (the chunk left out).</summary>
    public static List<string> Since(int mark)
    {
        return World.Server.ReceivedRequests().Skip(mark).Select(q =>
        {
            // The split makes at most three parts, so only the first two bars count; "a|b|c|d"
            // gives a, b and "c|d", returned as "a|c|d", while a frame with fewer than three parts
            // returns just its command.
            string[] p = q.Split(new[] { '|' }, 3);
            return p.Length < 3 ? p[0] : p[0] + "|" + p[2];
        }).ToList();
    }
}
