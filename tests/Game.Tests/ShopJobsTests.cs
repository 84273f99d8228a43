/*
 * Tests the lobby's my room, normal-item use, shop, shop draw, charge and offerwall flows against
 * the in-process game server. LoggedInLobby signs up a player with seeded server values, copies
 * the login record into GameManager.Instance.Userinfo and loads a small catalogue. It then
 * registers prefab builders under the Resources paths the game loads and enters CATSLE. Tests open
 * panels through the lobby's own coroutines and drive the row scripts, which are looked up by name
 * and reached through reflection. Each test checks server values, Userinfo, labels and server
 * logs, and any test that swaps a server gacha table restores it in finally under State.Sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ENUM_GROUP;
using Newtonsoft.Json.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>
/// My room, normal-item use, shop, shop draw, charge and offerwall, in the lobby
/// (CATSLE) scene with a player logged in on the server stand-in.
/// </summary>
public class ShopJobsTests : IDisposable
{
    /// <summary>The UI texts the checked popups show (the common text table is a hidden resource).</summary>
    static JObject Texts()
    {
        // Popups built from these entries can carry a prefix: an offerwall reward of 5 shows "5
        // gems received" from entry 490.
        return JObject.Parse(@"{ '440': 'bought', '442': 'too few coins', '443': 'too few gems',
            '445': 'inventory full', '491': 'hearts are full', '490': 'gems received',
            '311': 'gem draw', '312': 'coin draw' }");
    }

    public void Dispose()
    {
        // Both are static state shared across tests: the text table and the GoogleIAB test record
        // are reset after every test.
        AManager.commonText = null;
        Prime31.GoogleIAB.testReset();
    }

    // ---------------------------------------------------------------- the player

    /// <summary>The login record (PROTOCOL.md 3.L) read into Userinfo as GuestJoin_Model reads it.</summary>
    static void ReadLogin(string[] t)
    {
        // Fields are read by position from the login record. Positions 5, 6, 19 and 20 are parsed
        // as ints, and 16 and 17 as comma lists, into the basic info.
        UserInfomation info = GameManager.Instance.Userinfo;
        info.basic = new UserInfomation_BasicInfo("shop", t[0], t[3], t[18], TargetsName.None,
            int.Parse(t[5]), int.Parse(t[6]), Ints(t[16]), Ints(t[17]), t[7], int.Parse(t[20]),
            int.Parse(t[19]), 0, false, Login_Type.Guest);
        info.normalitems = new UserInfomation_NormalItem();
        // Position 11 holds the normal-item counts: each count is passed to set_Init in order.
        foreach (int n in Ints(t[11])) info.normalitems.set_Init(n);
        info.partsitems = new UserInfomation_PartsItem();
        // Positions 12 and 13 are the owned and worn part ids, appended to the new lists.
        info.partsitems.MyAllParts.AddRange(Ints(t[12]));
        info.partsitems.MyPutOnParts.AddRange(Ints(t[13]));
    }

    static int[] Ints(string list)
    {
        // Splits on commas: "120,343" -> [120, 343]. An empty field makes int.Parse throw
        // FormatException, so every list field read here must hold at least one number.
        return list.Split(',').Select(int.Parse).ToArray();
    }

    /// <summary>
    /// Boots, signs up and logs in a new player whose server values are seeded first, loads the
    /// catalogue as GamePlay_Base does, then enters the lobby scene and shows the avatar as the
    /// castle does. Returns the account on the server.
    /// </summary>
    static GameServer.Account LoggedInLobby(Dictionary<string, string> values)
    {
        // LobbyScene is the scene builder, so entering CATSLE later finds the objects
        // GamePlay_Base needs.
        GameManager gm = World.Boot(LobbyScene);
        // The callback runs on the new account before the login record is produced, so the record
        // already holds the seeded values.
        string[] record = World.SignUp("shop", a =>
        {
            GameServer.ServerState seeded = World.Server.State;
            seeded.SetValue(a, "nick", a.Uid);
            seeded.SetValue(a, "hero_name", "Ann");
            seeded.SetValue(a, "all_parts", "120,343,443,901");
            seeded.SetValue(a, "puton_parts", "120,343,443");
            // Caller values are set after the defaults, so a test can override any of them; {
            // "inven_max", "4" } is used that way.
            foreach (KeyValuePair<string, string> v in values) seeded.SetValue(a, v.Key, v.Value);
        });
        // The same uid is given to AManager and AdIntegrated. The offerwall test checks that it
        // reaches each ad plugin.
        AManager.instance.uid = record[0];
        AdIntegrated.instance.UId = record[0];
        ReadLogin(record);
        GameServer.Account account = World.Server.State.FindByUid(record[0]);

        // The shop table is a hidden resource: the test gives the catalogue where the loader
        // puts it, then the owned items are loaded as GamePlay_Base.Start does after loading it.
        AManager.mapInvenPartsSort.Clear();
        AManager.instance.LoadShopData(Catalogue());
        AManager.commonText = Texts();
        // Owned items are loaded only after LoadShopData, because these loads look up the
        // catalogue rows.
        gm.Userinfo.Load_NormalItem();
        gm.Userinfo.Load_PartsItem();

        // These sprite files must exist before the my-room and draw panels load them.
        BlankSprite("myroom.spb", 40001);
        BlankSprite("gacha.spb", 1);
        Resources.Register("Prefabs/Model", () => AvatarPrefab());
        Resources.Register("Live2d/body01/body01.physics", new TextAsset(new byte[0]));
        Resources.Register("Prefabs/Panel/Avatar Infomation", () => AvatarInfoPrefab());
        Resources.Register("Prefabs/Shop/Shop", () => ShopPrefab());
        Resources.Register("Prefabs/MyRoom/MyRoom", () => MyRoomPrefab());
        Resources.Register("Prefabs/itemslot", () => ItemSlotPrefab());
        // Each slot idx names a catalogue row: 50 is the gem pack and 56 the coin pack.
        Resources.Register("Prefabs/Panel/Charge Panel", () => ChargePanel("Charge Panel", 50, "com.glitter.mysassygirl.gem200"));
        Resources.Register("Prefabs/Panel/Charge Coin Panel", () => ChargePanel("Charge Coin Panel", 56, string.Empty));

        gm.ChangeScene(SCENE_NAME.CATSLE);
        // The wait ends only when the lobby UI is a GamePlay_Base with its top menu, which every
        // helper below casts to and uses.
        Assert.True(World.Run(() => gm.baseUI is GamePlay_Base && ((GamePlay_Base)gm.baseUI).top_Menu != null), "no lobby");
        World.Settle();

        // What the castle panel did on entry (Catsle_Model.Open): the avatar wears the saved parts.
        Live2d_Manager.instance.Live2d_LoadAvatar();
        Live2d_Manager.instance.load_SaveData();
        return account;
    }

    /// <summary>A small catalogue in the shop table's row form (AManager.LoadShopData).</summary>
    static JObject Catalogue()
    {
        // Rows are keyed by idx. pricetype money is paid in coins (gold) and cash in gems: buying
        // Tiara at 800 takes gold 1000 to 200, and the inventory row costing 10 takes gems 100 to
        // 90.
        return JObject.Parse(@"{
            '1':   { name: 'pen',      pricetype: 'money', price: '100', add: '1' },
            '2':   { name: 'pens',     pricetype: 'cash',  price: '5',   add: '5' },
            '3':   { name: 'hint',     pricetype: 'money', price: '200', add: '1' },
            '4':   { name: 'heart1',   pricetype: 'money', price: '50',  add: '1' },
            '5':   { name: 'heart5',   pricetype: 'cash',  price: '3',   add: '5' },
            '6':   { name: 'heart10',  pricetype: 'cash',  price: '5',   add: '10' },
            '7':   { name: 'inven',    pricetype: 'cash',  price: '10',  add: '6' },
            '12':  { name: 'bookmark', pricetype: 'cash',  price: '2',   add: '1' },
            '50':  { name: 'gems',     itemtype: 'INAPP',  pricetype: 'cash', price: '1100', add: '200' },
            '56':  { name: 'coins',    itemtype: 'INAPP',  pricetype: 'cash', price: '10', add: '1000' },
            '120': { name: 'Bob',      pricetype: 'money', price: '0',   sell_price: '0',   style: 'normal', stat: 'Charm',   add: '1' },
            '343': { name: 'Shirt',    pricetype: 'money', price: '0',   sell_price: '0',   style: 'normal', stat: 'Charm',   add: '1' },
            '443': { name: 'Skirt',    pricetype: 'money', price: '0',   sell_price: '0',   style: 'normal', stat: 'Charm',   add: '1' },
            '901': { name: 'Ribbon',   pricetype: 'money', price: '300', sell_price: '150', style: 'casual', stat: 'Charm',   add: '5' },
            '902': { name: 'Tiara',    pricetype: 'money', price: '800', sell_price: '400', style: 'classic', stat: 'Stately', add: '8' },
            '903': { name: 'Crown',    pricetype: 'cash',  price: '50',  sell_price: '20',  style: 'sexy',   stat: 'Intelligence', add: '10' }
        }");
    }

    /// <summary>
    /// A sprite file is art that is not here: a blank placeholder in the format AF_SPRITE_DATA
    /// reads (as the boot's logo), with one empty animation under the id the game asks for.
    /// </summary>
    static void BlankSprite(string file, int id)
    {
        // The file goes into the streaming assets folder under the given name, and File.Create
        // overwrites any earlier copy.
        string path = System.IO.Path.Combine(Application.streamingAssetsPath, file);
        using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(System.IO.File.Create(path)))
        {
            // A fixed sequence of values. The id is written twice, and the file name near the end;
            // nothing else varies between calls.
            w.Write(new byte[12]); w.Write(0);
            w.Write(0); w.Write(0);
            w.Write(0); w.Write(0);
            w.Write(0); w.Write(1);
            w.Write(0); w.Write(id); w.Write(20); w.Write(1);
            w.Write(0); w.Write(1);
            w.Write(0); w.Write(10);
            w.Write(0); w.Write(0); w.Write(1024); w.Write(1024); w.Write(0); w.Write(0);
            w.Write(0xFFFFFF00u); w.Write(0); w.Write(1);
            w.Write(0); w.Write(0); w.Write(string.Empty);
            w.Write(0); w.Write(0);
            w.Write(0); w.Write(0); w.Write(0);
            w.Write(1); w.Write(id); w.Write(file);
            w.Write(0); w.Write(1); w.Write(1);
        }
    }

    // ---------------------------------------------------------------- scenes and prefabs

    static readonly Type ShopItemType = typeof(Shop).Assembly.GetType("ShopItem");
    /// <summary>
    /// Looked up by name in the assembly that holds Shop, and used as Type objects wherever a row
    /// component is added or matched.
    /// </summary>
    static readonly Type ShopNormalItemType = typeof(Shop).Assembly.GetType("ShopNormalItem");
    static readonly Type ShopDrawItemType = typeof(Shop).Assembly.GetType("ShopDrawItem");
    static readonly Type MyRoomItemType = typeof(Shop).Assembly.GetType("MyRoomItem");

    /// <summary>What the CATSLE scene holds for GamePlay_Base, plus its ItemManager and LinkManager.</summary>
    static void LobbyScene(string scene)
    {
        // Called for each scene the game loads; only CATSLE gets the UI root, camera, top menu and
        // top info built here.
        if (scene != "CATSLE") return;
        GameObject root = World.UIRoot();
        World.Add<UICamera>(root, "Camera");
        World.Add<Camera>(root, "Camera");
        TopMenu top = World.Add<TopMenu>(root, "Top");
        top.topmenuAnim = new[] { World.Add<NguiAnim>(root, "Top/menu") };
        top.ScreenNameAnim = World.Add<NguiAnim>(root, "Name root");
        TopInfo info = World.Add<TopInfo>(root, "Top/root pos/topBar");
        info.topInfoAnim = World.Add<NguiAnim>(root, "Top/root pos/topBar/anim");
        World.Add<UILabel>(root, "Name root/Name/Label");
        World.Activate(root);
        // The item and link managers are plain root objects, outside the UI root.
        new GameObject("ItemManager").AddComponent<ItemManager>();
        new GameObject("LinkManager").AddComponent<LinkManager>();
    }

    static GameObject Prefab(string name)
    {
        return EngineLoop.MarkAsPrefab(new GameObject(name));
    }

    static void Fill(GameObject prefab)
    {
        // Passing true includes inactive children, so every script in the prefab gets filled.
        foreach (MonoBehaviour mb in prefab.GetComponentsInChildren<MonoBehaviour>(true)) Player.Boot.Fill(mb);
    }

    static UILabel[] Labels(GameObject parent, string name, int count)
    {
        UILabel[] labels = new UILabel[count];
        // Children are named with the index appended: Labels(info, "stat ", 4) gives "stat 0" to
        // "stat 3".
        for (int i = 0; i < count; i++) labels[i] = World.Child(parent, name + i).AddComponent<UILabel>();
        return labels;
    }

    /// <summary>count tab toggles "Tab 0".. under parent, in tab order.</summary>
    static List<GameObject> Tabs(GameObject parent, int count)
    {
        List<GameObject> tabs = new List<GameObject>();
        // List order is tab order: ClickTab indexes this list with an E_MENUSTATE value cast to
        // int.
        for (int i = 0; i < count; i++)
        {
            GameObject tab = World.Child(parent, "Tab " + i);
            tab.AddComponent<UIToggle>();
            tabs.Add(tab);
        }
        return tabs;
    }

    /// <summary>The Live2D avatar: the view with one model per draw layer.</summary>
    static UnityEngine.Object AvatarPrefab()
    {
        GameObject model = Prefab("Model");
        Live2d_Manager_View view = model.AddComponent<Live2d_Manager_View>();
        // One SimpleModel for each LIVE2DINDEX value, so the array length follows that enum.
        view.sortObjects = new SimpleModel[Enum.GetValues(typeof(Live2d_Manager_View.LIVE2DINDEX)).Length];
        for (int i = 0; i < view.sortObjects.Length; i++)
            view.sortObjects[i] = World.Child(model, "layer " + i).AddComponent<SimpleModel>();
        return model;
    }

    static UnityEngine.Object AvatarInfoPrefab()
    {
        GameObject info = Prefab("Avatar Infomation");
        Avatar_StatInfomation stat = info.AddComponent<Avatar_StatInfomation>();
        stat.StatsLabels = Labels(info, "stat ", 4);
        World.Child(info, "Panel").AddComponent<NguiAnim>();
        Fill(info);
        return info;
    }

    /// <summary>A pool row prefab: the row script with its toggle and the objects it switches.</summary>
    static Transform Row(string name, Type script, int buttons)
    {
        GameObject row = Prefab(name);
        row.AddComponent<UIToggle>();
        row.AddComponent<UIToggledObjects>();
        MonoBehaviour mb = (MonoBehaviour)row.AddComponent(script);
        // GetField with no flags finds only a public instance field. Row scripts without
        // buttonObjList get no button children.
        System.Reflection.FieldInfo list = script.GetField("buttonObjList");
        if (list != null)
        {
            List<GameObject> objs = new List<GameObject>();
            for (int i = 0; i < buttons; i++) objs.Add(World.Child(row, "button " + i));
            list.SetValue(mb, objs);
        }
        Fill(row);
        return row.transform;
    }

    static Transform PopupItemPrefab()
    {
        GameObject popup = Prefab("PopupItem");
        popup.AddComponent<PopupItem>();
        Fill(popup);
        return popup.transform;
    }

    /// <summary>The draw popup prefab: panels, prize grid and pool, the draw animation and the result popup.</summary>
    static Transform PopupDrawPrefab()
    {
        GameObject go = Prefab("PopupDraw");
        PopupDraw draw = go.AddComponent<PopupDraw>();
        SpawnPool pool = World.Child(go, "Pool").AddComponent<SpawnPool>();
        GameObject item = Prefab("PopupDrawItem");
        item.AddComponent(typeof(Shop).Assembly.GetType("PopupDrawItem"));
        Fill(item);
        // The pool's only prefab is the draw item, which the popup spawns into its grid for each
        // prize listed.
        pool.prefabs.Add(item.transform);
        draw.poolList = pool;
        draw.grid = World.Child(go, "Grid");
        draw.grid.AddComponent<UIGrid>();
        draw.scrollView = World.Child(go, "Scroll View");
        draw.scrollView.AddComponent<UIScrollView>();
        GameObject ani = World.Child(go, "Gacha");
        ani.AddComponent<TweenRotation>();
        ani.AddComponent<TweenScale>();
        draw.gachaAni = ani.AddComponent<AF_SPRITE_ANI>();
        draw.gachaAni.m_mesh_name = "gacha.spb";
        draw.gachaAni.m_isLoop = false;
        // All three indexes are 1, the animation id that BlankSprite writes into gacha.spb.
        draw.gachaAniIndex = new[] { 1, 1, 1 };
        World.Child(go, "Result").AddComponent<PopupDrawResult>();
        Fill(go);
        return go.transform;
    }

    /// <summary>The shop panel prefab: tabs, grid and the pool with its row and popup prefabs.</summary>
    static UnityEngine.Object ShopPrefab()
    {
        GameObject go = Prefab("Shop");
        Shop shop = go.AddComponent<Shop>();
        SpawnPool pool = World.Child(go, "Pool").AddComponent<SpawnPool>();
        pool.prefabs.Add(Row("ShopItem", ShopItemType, 2));
        pool.prefabs.Add(Row("ShopNormalItem", ShopNormalItemType, 0));
        pool.prefabs.Add(Row("ShopDrawItem", ShopDrawItemType, 0));
        pool.prefabs.Add(PopupItemPrefab());
        // The popups are preloaded by name so that PopupItem.Instance and PopupDraw.Instance exist
        // once the shop is open, before any buy or draw.
        pool.preload.Add("PopupItem");
        pool.prefabs.Add(PopupDrawPrefab());
        pool.preload.Add("PopupDraw");
        shop.poolList = pool;
        shop.grid = World.Child(go, "Grid");
        shop.grid.AddComponent<UIGrid>();
        shop.scrollView = World.Child(go, "Scroll View");
        shop.scrollView.AddComponent<UIScrollView>();
        // Seven tabs cover every Shop.E_MENUSTATE index the tests click; the style labels are
        // sized to PARTS_STYLE.
        shop.tabObjList = Tabs(go, 7);
        shop.gui = new Shop.NGUILink();
        shop.gui.style = Labels(go, "style ", Enum.GetValues(typeof(PARTS_STYLE)).Length);
        Fill(go);
        return go;
    }

    /// <summary>The my-room panel prefab: tabs, grid and the pool with its rows and the buy popup.</summary>
    static UnityEngine.Object MyRoomPrefab()
    {
        GameObject go = Prefab("MyRoom");
        MyRoom room = go.AddComponent<MyRoom>();
        SpawnPool pool = World.Child(go, "Pool").AddComponent<SpawnPool>();
        Transform row = Row("MyRoomItem", MyRoomItemType, 3);
        row.FindChild("info").gameObject.AddComponent<TweenPosition>();
        pool.prefabs.Add(row);
        pool.prefabs.Add(PopupItemPrefab());
        pool.preload.Add("PopupItem");
        room.poolList = pool;
        room.grid = World.Child(go, "Grid");
        room.grid.AddComponent<UIGrid>();
        room.scrollView = World.Child(go, "Scroll View");
        room.scrollView.AddComponent<UIScrollView>();
        // Six tabs for MyRoom.E_MENUSTATE, built the same way as the shop's.
        room.tabObjList = Tabs(go, 6);
        room.gui = new MyRoom.NGUILink();
        room.gui.style = Labels(go, "style ", Enum.GetValues(typeof(PARTS_STYLE)).Length);
        Fill(go);
        return go;
    }

    /// <summary>A charge panel prefab with its back button, one slot (catalogue idx) and its labels.</summary>
    static UnityEngine.Object ChargePanel(string name, int idx, string productId)
    {
        GameObject go = Prefab(name);
        World.Add<UIButton>(go, "UI/Button/Back Button");
        Charge_Manager manager = go.AddComponent<Charge_Manager>();
        manager.Anims = new[] { World.Add<NguiAnim>(go, "UI/Anim") };
        ChargeSlotObject slot = World.Add<ChargeSlotObject>(go, "UI/Grid/Slot");
        // The slot's idx selects the catalogue row priced on the panel. productId is what a gem
        // purchase asks the store for; the coin slot has none.
        slot.idx = idx;
        slot.productId = productId;
        World.Add<UILabel>(slot.gameObject, "Label/add value");
        World.Add<UILabel>(slot.gameObject, "Label/buy value");
        Fill(go);
        return go;
    }

    /// <summary>The castle panel's UI (Catsle_UI) and model, with the objects Catsle_UI.Awake looks up.</summary>
    static GameObject CastlePanel()
    {
        GameObject panel = new GameObject("Catsle Panel");
        // Built inactive and activated at the end, so Catsle_UI.Awake runs only after every path
        // below exists.
        panel.SetActive(false);
        panel.transform.parent = GameObject.Find("UI Root").transform;
        World.Add<Catsle_Model>(panel, "MODEL");
        GameObject ui = World.Child(panel, "UI");
        ui.AddComponent<UIPanel>();
        ui.AddComponent(typeof(Shop).Assembly.GetType("Catsle_UI"));
        foreach (string path in new[] { "button/present/present Button", "button/sns/sns Button", "button/story/story Button",
            "button/myroom/myroom Button", "button/Shop/Button_Shop", "button/cupon/cupon Button", "button/notice/notice Button",
            "button/ranking/rank Button", "button/option/option Button", "button/help", "bg", "AdButton Panel",
            "AdButton Panel/list round root" })
            World.Add<NguiAnim>(ui, path);
        // Some paths get both an NguiAnim above and a UIButton here.
        foreach (string path in new[] { "button/cupon/cupon Button", "button/notice/notice Button", "button/ranking/rank Button",
            "button/option/option Button", "AdButton Panel/Menu Button root/Menu Button", "AdButton Panel/list round root/Button Fold",
            "AdButton Panel/list round root/item_0", "AdButton Panel/list round root/item_1", "AdButton Panel/list round root/item_2" })
            World.Add<UIButton>(ui, path);
        return World.Activate(panel);
    }

    /// <summary>The item-slot prefab Item_Manager.CreateItemSlot instantiates.</summary>
    static UnityEngine.Object ItemSlotPrefab()
    {
        GameObject go = Prefab("itemslot");
        go.AddComponent<UIToggle>();
        go.AddComponent<NguiAnim>();
        foreach (string button in new[] { "Use Button", "Buy Button", "None Button" }) World.Add<UIButton>(go, button);
        ItemSlotObject slot = go.AddComponent<ItemSlotObject>();
        slot.descript = World.Add<Infomation_Message>(go, "Descript");
        Fill(go);
        return go;
    }

    /// <summary>
    /// What the old my-room prefab (MyRoomTest) holds for the normal items: its item panel with the
    /// tabs and slot lists Item_Manager looks up, and its MyRoom_UseNormal child; then Item_Manager
    /// and the slots MyRoomTest.Start has it create.
    /// </summary>
    static GameObject MyRoomTestPanel()
    {
        GameObject panel = new GameObject("MyRoom Panel");
        // Built inactive for the same reason as the castle panel: Item_Manager and
        // MyRoom_UseNormal look up these children.
        panel.SetActive(false);
        panel.transform.parent = GameObject.Find("UI Root").transform;
        GameObject items = World.Child(panel, "Item Panel");
        World.Add<UIGrid>(items, "tab list");
        foreach (string tab in new[] { "tabslot1", "tabslot2" })
        {
            World.Add<UIToggle>(items, "tab list/" + tab);
            World.Add<TabBtnObject>(items, "tab list/" + tab);
            World.Add<UILabel>(items, "tab list/" + tab + "/enable/Label");
            World.Add<UILabel>(items, "tab list/" + tab + "/disable/Label");
        }
        World.Add<UIScrollView>(items, "slot list");
        World.Add<UIGrid>(items, "slot list/Grid");
        World.Add<UIScrollView>(items, "slot partslist");
        World.Add<CListViewParts>(items, "slot partslist/Grid").m_ListView = World.Add<CUIListView>(items, "slot partslist/Grid/List");

        GameObject use = World.Child(panel, "UseNormal");
        use.AddComponent<NguiAnim>();
        use.AddComponent<Animation>();
        World.Add<UISprite>(use, "Data/Icon");
        World.Add<UILabel>(use, "Data/Desc Label");
        World.Add<UILabel>(use, "Data/Count Label");
        World.Add<UILabel>(use, "Data/root/Label");
        World.Add<NguiAnim>(use, "Data/root/Label");
        World.Add<UIButton>(use, "Button/Use");
        World.Add<UIButton>(use, "Button/Cancel");
        use.AddComponent<MyRoom_UseNormal>();
        World.Activate(panel);

        new GameObject("Item_Manager").AddComponent<Item_Manager>();
        // Creates the 20 item slots that MyRoomTest.Start would create; the pen test picks its
        // slot from these.
        Item_Manager.instance.CreateItemSlot(20);
        return panel;
    }

    // ---------------------------------------------------------------- helpers

    static GamePlay_Base Lobby()
    {
        return (GamePlay_Base)GameManager.Instance.baseUI;
    }

    static Shop OpenShop()
    {
        GamePlay_Base lobby = Lobby();
        // ShopOpen runs as a coroutine; the wait ends when Shop.Instance exists and SHOP is queued
        // on the top scene.
        lobby.StartCoroutine(lobby.ShopOpen(false));
        Assert.True(World.Run(() => Shop.Instance != null && GameManager.Instance.SceneStack.Peek().queuePanel.Contains(SUBMENU.SHOP)), "no shop");
        World.Settle();
        return Shop.Instance;
    }

    /// <summary>Clicks a tab as its toggle's notification would call Shop.OnClickTab.</summary>
    static void ClickTab(Shop shop, int tab)
    {
        GameObject obj = shop.tabObjList[tab];
        // The toggle is set first so the clicked tab is the active one when OnClickTab rebuilds
        // the grid; Settle then lets the rows spawn.
        obj.GetComponent<UIToggle>().Set(true);
        shop.OnClickTab(obj);
        World.Settle();
    }

    static MyRoom OpenMyRoom()
    {
        GamePlay_Base lobby = Lobby();
        lobby.StartCoroutine(lobby.myroomOpen(false));
        Assert.True(World.Run(() => MyRoom.Instance != null && GameManager.Instance.SceneStack.Peek().queuePanel.Contains(SUBMENU.MYROOM)), "no my room");
        World.Settle();
        return MyRoom.Instance;
    }

    static void ClickTab(MyRoom room, int tab)
    {
        GameObject obj = room.tabObjList[tab];
        obj.GetComponent<UIToggle>().Set(true);
        room.OnClickTab(obj);
        World.Settle();
    }

    static Component RowOf(GameObject grid, Type script, Func<Component, bool> match)
    {
        // Matches the exact type only, and returns the first active match in hierarchy order, or
        // null.
        foreach (MonoBehaviour c in grid.GetComponentsInChildren<MonoBehaviour>())
            if (c.GetType() == script && match(c)) return c;
        return null;
    }

    static PartsSlotInfo PartsOf(Component row)
    {
        // Reads the row's public infoParts field, which holds the part the row shows.
        return (PartsSlotInfo)row.GetType().GetField("infoParts").GetValue(row);
    }

    static void ClickYes()
    {
        // The yes button of the buy popup (PopupItem), not of the PopupManager popups that
        // PopupYes clicks.
        PopupItem.Instance.gui.yesButton.OnClick();
    }

    static string PopupText()
    {
        GameObject popup = PopupManager.instance.popup;
        return popup == null ? null : popup.transform.FindChild("UI/msg").GetComponent<UILabel>().text;
    }

    static void PopupYes()
    {
        PopupManager.instance.popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>().OnClick();
    }

    static string Value(GameServer.Account a, string name)
    {
        return World.Server.State.GetValue(a, name);
    }

    static bool Logged(GameServer.Account account)
    {
        // Logs are read under State.Sync, the lock the tests also take when swapping gacha tables.
        lock (World.Server.State.Sync) return World.Server.State.Logs.Exists(l => l.Uid == account.Uid);
    }

    static List<string> Requests(string prefix)
    {
        // Raw frames: the prefix is matched against the command and the chunk field that follows
        // it.
        return World.Server.ReceivedRequests().Where(r => r.StartsWith(prefix)).ToList();
    }

    // ---------------------------------------------------------------- my room

    [Fact]
    public void MyRoomAPartPutOnAndSavedIsWhatTheServerHoldsAndClosingSavesTheFiles()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string>());
        MyRoom room = OpenMyRoom();
        ClickTab(room, (int)MyRoom.E_MENUSTATE._HAIR_ACC);

        // Ribbon (901) is owned but not worn, so it appears in the hair accessory tab.
        Component row = RowOf(room.grid, MyRoomItemType, c => PartsOf(c).Idx == 901);
        Assert.NotNull(row);
        row.GetComponent<UIToggle>().Set(true);
        // The toggle is set, then the row's click handler is called through reflection. The part
        // is worn on the client only, and puton_parts on the server stays unchanged until saving.
        row.GetType().GetMethod("OnClickItem").Invoke(row, new object[] { row.gameObject });
        Assert.Equal(901, GameManager.Instance.Userinfo.partsitems.GetPutOnParts[ITEMTYPE.HAIRACCESSORY].Idx);
        Assert.Equal("120,343,443", Value(account, "puton_parts"));

        room.OnClickSave();
        // The save reaches the server asynchronously, so the test waits for the stored list to
        // change before comparing it.
        Assert.True(World.Run(() => Value(account, "puton_parts") != "120,343,443"), "no save");
        Assert.Equal("120,343,443,901", Value(account, "puton_parts"));

        // Closing writes the parts and basic info files that are read back below.
        room.OnClickClose();
        World.Settle();
        string parts = System.IO.File.ReadAllText(AManager.getPathForDocumentsFile_2(AManager.PARTSITEM_PATH));
        Assert.Equal(new[] { 120, 343, 443, 901 }, JObject.Parse(parts)["MyPutOnParts"].ToObject<int[]>());
        string basic = System.IO.File.ReadAllText(AManager.getPathForDocumentsFile_2(AManager.BASIC_PATH));
        Assert.Equal(account.Uid, (string)JObject.Parse(basic)["uId"]);
    }

    [Fact]
    public void MyRoomOpenedAfterAnOpenerReleasedTheAvatarRebuildsIt()
    {
        LoggedInLobby(new Dictionary<string, string>());
        // Release drops the avatar, so opening my room must load it again.
        Live2d_Manager.instance.Release();   // as storyOpen and the other panel openers do
        World.Settle();
        OpenMyRoom();
        Assert.NotNull(Live2d_Manager.instance.Live2dAvatar);
    }

    [Fact]
    public void MyRoomSellingAPartRemovesItAndAddsItsPriceOnTheServer()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gold", "1000" } });
        MyRoom room = OpenMyRoom();
        ClickTab(room, (int)MyRoom.E_MENUSTATE._HAIR_ACC);

        Component row = RowOf(room.grid, MyRoomItemType, c => PartsOf(c).Idx == 901);
        row.SendMessage("OnClickSell");
        // The sell confirmation is a PopupManager popup. Ribbon's sell_price of 150 takes gold
        // 1000 to 1150, and 901 leaves all_parts.
        PopupYes();

        Assert.True(World.Run(() => Value(account, "gold") != "1000"), "no sale");
        World.Settle();
        Assert.Equal("1150", Value(account, "gold"));
        Assert.Equal("120,343,443", Value(account, "all_parts"));
        Assert.Equal(1150, GameManager.Instance.Userinfo.basic.Coins);
        Assert.DoesNotContain(901, GameManager.Instance.Userinfo.partsitems.MyAllParts);
    }

    [Fact]
    public void MyRoomSellingAPartFromItsPartsSlotTakesItOutOfTheOwnedParts()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gold", "1000" } });
        MyRoomTestPanel();
        World.Settle();
        // Choosing the hair accessory type and sorting by idx fills sortPartList, where the slot
        // finds part 901.
        Item_Manager.instance.isSelectitemtype = ITEMTYPE.HAIRACCESSORY;
        Item_Manager.instance.SortReset(SortType.Idx);

        GameObject row = new GameObject("PartsSlot");
        // The row is inactive while its components are added, so the slot script starts only after
        // its toggle exists.
        row.SetActive(false);
        row.AddComponent<UIToggle>();
        PartsSlotObject slot = row.AddComponent<PartsSlotObject>();
        World.Activate(row);
        slot.infodata = Item_Manager.instance.sortPartList.Single(p => p.Idx == 901);
        slot.Clicked_SellParts();
        PopupYes();

        Assert.True(World.Run(() => Value(account, "all_parts") != "120,343,443,901"), "no sale");
        World.Settle();
        Assert.Equal("1150", Value(account, "gold"));
        Assert.DoesNotContain(901, GameManager.Instance.Userinfo.partsitems.MyAllParts);
        Assert.DoesNotContain(GameManager.Instance.Userinfo.partsitems.GetPartItems, p => p.Idx == 901);
    }

    [Fact]
    public void MyRoomExtendingTheInventoryPaysGemsAndRaisesItsSizeOnTheServer()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gem", "100" } });
        MyRoom room = OpenMyRoom();

        room.OnClickExtend();
        // The inventory row costs 10 gems and adds 6: gems go from 100 to 90 and the size becomes
        // 36.
        ClickYes();

        Assert.True(World.Run(() => Logged(account)), "no buy log");
        World.Settle();
        Assert.Equal("90", Value(account, "gem"));
        Assert.Equal("36", Value(account, "inven_max"));
        Assert.Equal(36, GameManager.Instance.Userinfo.basic.InvenMax);
        // Four owned parts (120, 343, 443, 901) out of the new size of 36.
        Assert.Equal("4 / 36", room.gui.count.text);
    }

    // ---------------------------------------------------------------- shop

    [Fact]
    public void ShopBuyingAPartWithCoinsLowersGoldAndAddsThePartOnTheServer()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gold", "1000" } });
        Shop shop = OpenShop();
        ClickTab(shop, (int)Shop.E_MENUSTATE._HAIR_ACC);

        Component row = RowOf(shop.grid, ShopItemType, c => PartsOf(c).Idx == 902);
        Assert.NotNull(row);
        row.SendMessage("OnClickBuy");
        Assert.True(PopupItem.Instance.gameObject.activeSelf);
        // Tiara costs 800 coins: gold 1000 -> 200. The server logs the purchase under the item's
        // name.
        ClickYes();

        Assert.True(World.Run(() => Logged(account)), "no buy log");
        World.Settle();
        Assert.Equal("200", Value(account, "gold"));
        Assert.Equal("120,343,443,901,902", Value(account, "all_parts"));
        Assert.Equal(200, GameManager.Instance.Userinfo.basic.Coins);
        Assert.Contains(902, GameManager.Instance.Userinfo.partsitems.MyAllParts);
        Assert.Contains(World.Server.State.Logs, l => l.Uid == account.Uid && l.Name == "Tiara");
    }

    [Fact]
    public void ShopRefusesAPartWhenCoinsAreTooFew()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gold", "500" } });
        Shop shop = OpenShop();
        ClickTab(shop, (int)Shop.E_MENUSTATE._HAIR_ACC);
        int before = World.Server.ReceivedRequests().Count;

        RowOf(shop.grid, ShopItemType, c => PartsOf(c).Idx == 902).SendMessage("OnClickBuy");
        // 500 is below Tiara's 800, so the client refuses: the buy popup closes and no request is
        // sent.
        ClickYes();
        World.Settle();

        Assert.Equal("too few coins", PopupText());
        Assert.False(PopupItem.Instance.gameObject.activeSelf);
        Assert.Equal(before, World.Server.ReceivedRequests().Count);
        Assert.Equal("500", Value(account, "gold"));
        Assert.DoesNotContain(902, GameManager.Instance.Userinfo.partsitems.MyAllParts);
    }

    [Fact]
    public void ShopRefusesAPartWhenTheInventoryIsFull()
    {
        // inven_max 4 equals the four parts already owned, so the buy is refused before any
        // request.
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gold", "1000" }, { "inven_max", "4" } });
        Shop shop = OpenShop();
        ClickTab(shop, (int)Shop.E_MENUSTATE._HAIR_ACC);
        int before = World.Server.ReceivedRequests().Count;

        RowOf(shop.grid, ShopItemType, c => PartsOf(c).Idx == 902).SendMessage("OnClickBuy");
        ClickYes();
        World.Settle();

        Assert.Equal("inventory full", PopupText());
        Assert.Equal(before, World.Server.ReceivedRequests().Count);
        Assert.Equal("1000", Value(account, "gold"));
    }

    [Fact]
    public void ShopSellsNoHeartsAtAHundred()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gem", "100" } });
        // Hearts are at 100 after sign-up, which is the value at which the heart5 row (idx 5) is
        // refused.
        Assert.Equal(100, GameManager.Instance.Userinfo.basic.Heart);
        Shop shop = OpenShop();
        ClickTab(shop, (int)Shop.E_MENUSTATE._ITEM);
        int before = World.Server.ReceivedRequests().Count;

        Component row = RowOf(shop.grid, ShopNormalItemType, c => ((ItemSlotInfo)c.GetType().GetField("infoItem").GetValue(c)).Idx == 5);
        row.SendMessage("OnClickBuy");
        // The refusal happens straight from the row, without the buy popup and without a request.
        World.Settle();

        Assert.Equal("hearts are full", PopupText());
        Assert.False(PopupItem.Instance.gameObject.activeSelf);
        Assert.Equal(before, World.Server.ReceivedRequests().Count);
        Assert.Equal("100", Value(account, "gem"));
    }

    // ---------------------------------------------------------------- charge

    [Fact]
    public void ChargeAGemPurchaseFailsAtTheStoreAndCreditsNothing()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gem", "100" } });
        // Reset again after login, so the store state this test checks starts clean.
        Prime31.GoogleIAB.testReset();
        string failure = null;
        Action<string, int> onFailed = (error, code) => failure = error;
        // The handler is removed in finally, so it can't fire during later tests.
        Prime31.GoogleIABManager.purchaseFailedEvent += onFailed;
        try
        {
            Lobby().top_Menu.clicked_ChargeCash();
            World.Settle();
            Assert.Contains(SUBMENU.CHARGEMODE, GameManager.Instance.SceneStack.Peek().queuePanel);
            // The public key the charge panel passes to GoogleIAB when it opens.
            Assert.Equal("YOUR_GOOGLE_PLAY_LICENSE_KEY", Prime31.GoogleIAB.lastPublicKey);
            int before = World.Server.ReceivedRequests().Count;

            Charge_Manager.instance.GetComponentInChildren<ChargeSlotObject>().Clicked_Buy();
            PopupYes();
            World.Settle();

            // The failure names the slot's productId, and no gems reach the server or Userinfo.
            Assert.Contains("com.glitter.mysassygirl.gem200", failure);
            Assert.Equal(before, World.Server.ReceivedRequests().Count);
            Assert.Equal("100", Value(account, "gem"));
            Assert.Equal(100, GameManager.Instance.Userinfo.basic.Cash);
        }
        finally
        {
            Prime31.GoogleIABManager.purchaseFailedEvent -= onFailed;
        }
    }

    [Fact]
    public void ChargeTheCoinPanelBuysCoinsWithGemsOnTheServer()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gem", "100" }, { "gold", "50" } });
        Lobby().top_Menu.clicked_ChargeCoin();
        World.Settle();

        // The coin pack costs 10 gems and adds 1000 coins: gems 100 -> 90, gold 50 -> 1050. The
        // top menu label shows the new total too.
        Charge_Manager.instance.GetComponentInChildren<ChargeSlotObject>().Clicked_Coin();
        PopupYes();
        Assert.True(World.Run(() => Logged(account)), "no buy log");
        World.Settle();

        Assert.Equal("90", Value(account, "gem"));
        Assert.Equal("1050", Value(account, "gold"));
        Assert.Equal(1050, GameManager.Instance.Userinfo.basic.Coins);
        Assert.Equal("1050", Lobby().top_Menu.CoinLabel.text);
    }

    // ---------------------------------------------------------------- offerwall

    [Fact]
    public void OfferwallsOpenFromTheCastleWithTheLoginIdAndEarnNothing()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gem", "7" } });
        GameObject castle = CastlePanel();
        World.Settle();

        // Entering the castle initializes every ad plugin with the player's uid.
        Assert.True(AdIntegrated.instance.IsAllInitialized);
        Assert.Equal(account.Uid, Nas.Plugin.Instance.userId);
        Assert.Equal(account.Uid, TnkAd.Plugin.Instance.userName);
        Assert.Equal(account.Uid, IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.userId);
        int before = World.Server.ReceivedRequests().Count;

        // Opening each of the three offerwalls sends nothing and leaves the gems unchanged.
        for (int i = 0; i < 3; i++)
            castle.transform.FindChild("UI/AdButton Panel/list round root/item_" + i).GetComponent<UIButton>().OnClick();
        World.Settle();

        Assert.Equal(before, World.Server.ReceivedRequests().Count);
        Assert.Equal("7", Value(account, "gem"));
        Assert.Equal(7, GameManager.Instance.Userinfo.basic.Cash);
    }

    [Fact]
    public void OfferwallRewardAddsGemsOnTheServerThenLogsItAndShowsThePopup()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gem", "7" } });

        // A NAS reward of 5 gems: 7 + 5 = 12 on the server and in Userinfo.
        AdIntegrated.instance.SendAddGem(AdIntegrated.eAdType.NAS, 5);

        Assert.True(World.Run(() => PopupText() == "5 gems received"), "no reward popup");
        Assert.Equal("12", Value(account, "gem"));
        Assert.Equal(12, GameManager.Instance.Userinfo.basic.Cash);
        List<GameServer.LogEntry> logs = World.Server.State.Logs.Where(l => l.Uid == account.Uid).ToList();
        // The server keeps a cs_msg log carrying the new total, plus two NAS logs holding the
        // amount (5) and the count (1).
        Assert.Contains(logs, l => l.Kind == "cs_msg" && l.Value.Contains("12"));
        Assert.Contains(logs, l => l.Name == "오퍼월_NAS_젬" && l.Value == "5");
        Assert.Contains(logs, l => l.Name == "오퍼월_NAS_횟수" && l.Value == "1");
    }

    // ---------------------------------------------------------------- shop draw

    [Fact]
    public void ShopGemDrawWithoutItsTablesListsNothingYetPaysDrawsAndGrantsThePrize()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gem", "100" } });
        GameServer.GachaTable premium = World.Server.State.Gacha["premium"];
        GameServer.GachaTable one = new GameServer.GachaTable();
        one.Entries.Add(new GameServer.GachaEntry(14, 20, 1));
        one.Info = "one prize";
        // The premium table is swapped for one with a single entry, under the lock the server
        // uses, and is put back in finally.
        lock (World.Server.State.Sync) World.Server.State.Gacha["premium"] = one;
        try
        {
            // Counts are taken before the test acts, because the server's request list keeps every
            // earlier test's traffic.
            int lists = Requests("gacha_msg|").Count(r => r.EndsWith("|premium"));
            int draws = Requests("gacha|").Count(r => r.EndsWith("|premium"));
            int logs = Requests("log_add").Count;
            Shop shop = OpenShop();
            ClickTab(shop, (int)Shop.E_MENUSTATE._ITEM);
            Component gemDraw = RowOf(shop.grid, ShopDrawItemType, c => ((ItemSlotInfo)c.GetType().GetField("infoItem").GetValue(c)).Name == "GachaGem");
            gemDraw.SendMessage("OnClickBuy");
            // The info text comes from the server table's Info, so seeing "one prize" proves the
            // premium list request was answered.
            Assert.True(World.Run(() => PopupDraw.Instance.gui.info.text == "one prize"), "no draw list");
            World.Settle();

            // The draw tables are hidden resources that are not here: the prize list is empty.
            Assert.Equal(lists + 1, Requests("gacha_msg|").Count(r => r.EndsWith("|premium")));
            Assert.Empty(PopupDraw.Instance.infoDrawList);
            Assert.Equal(0, PopupDraw.Instance.grid.transform.childCount);

            PopupDraw.Instance.OnClickDraw();
            // The draw result is complete only once the popup is shown and a new log_add has
            // arrived.
            Assert.True(World.Run(() => PopupDrawResult.Instance != null && PopupDrawResult.Instance.gameObject.activeInHierarchy
                && Requests("log_add").Count > logs), "no draw result");
            World.Settle();

            // One premium draw is sent and charges 10 gems (100 -> 90), and it is logged under
            // "GachaGem".
            Assert.Equal(draws + 1, Requests("gacha|").Count(r => r.EndsWith("|premium")));
            Assert.Equal("90", Value(account, "gem"));
            Assert.Equal(90, GameManager.Instance.Userinfo.basic.Cash);
            Assert.Contains(World.Server.State.Logs, l => l.Uid == account.Uid && l.Name == "GachaGem");
        }
        finally
        {
            lock (World.Server.State.Sync) World.Server.State.Gacha["premium"] = premium;
        }
    }

    [Fact]
    public void ShopCoinDrawUsesTheCoinTableAndDrawsAgainAfterOkThenCloses()
    {
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "gold", "1000" } });
        GameServer.GachaTable normal = World.Server.State.Gacha["normal"];
        GameServer.GachaTable one = new GameServer.GachaTable();
        one.Entries.Add(new GameServer.GachaEntry(13, 100, 1));
        lock (World.Server.State.Sync) World.Server.State.Gacha["normal"] = one;
        try
        {
            int draws = Requests("gacha|").Count(r => r.EndsWith("|normal"));
            Shop shop = OpenShop();
            // The draw tables (coin, then gem) where PopupDraw.LoadTable puts them once decrypted.
            JObject coinTable = JObject.Parse("{ '1': { index: '13', itemtype: 'ETC', name: 'coin pouch', pricetype: 'coin', icon: 'coin_icon' } }");
            // Set as PopupDraw.LoadTable would leave it: coin table first, then gem table. The
            // coin row's index 13 is the same number as the server entry.
            JObject gemTable = JObject.Parse("{ '1': { index: '14', itemtype: 'ETC', name: 'gem pouch', pricetype: 'cash', icon: 'cash_icon' } }");
            typeof(PopupDraw).GetField("jobDrawTable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(PopupDraw.Instance, new[] { coinTable, gemTable });
            ClickTab(shop, (int)Shop.E_MENUSTATE._ITEM);
            Component coinDraw = RowOf(shop.grid, ShopDrawItemType, c => ((ItemSlotInfo)c.GetType().GetField("infoItem").GetValue(c)).Name == "GachaCoin");
            coinDraw.SendMessage("OnClickBuy");
            // The coin draw lists the single row from the coin table, with the title from text
            // 312.
            Assert.True(World.Run(() => PopupDraw.Instance.infoDrawList != null && PopupDraw.Instance.infoDrawList.Count == 1), "no draw list");
            Assert.Equal("coin draw", PopupDraw.Instance.gui.title.text);
            Assert.Equal("coin pouch", PopupDraw.Instance.infoDrawList[0].Name);

            PopupDraw.Instance.OnClickDraw();
            Assert.True(World.Run(() => PopupDrawResult.Instance != null && PopupDrawResult.Instance.gameObject.activeInHierarchy), "no draw result");
            World.Settle();
            Assert.Equal("coin pouch", PopupDrawResult.Instance.gui.itemName.text);
            // The first draw costs 400 coins: 1000 -> 600.
            Assert.Equal("600", Value(account, "gold"));

            // OK on the result, then a second draw (at the redraw price) and Close.
            PopupDrawResult.Instance.gui.okButton.OnClick();
            PopupDraw.Instance.OnClickDraw();
            Assert.True(World.Run(() => Requests("gacha|").Count(r => r.EndsWith("|normal")) == draws + 2), "no second draw");
            Assert.True(World.Run(() => PopupDrawResult.Instance.gameObject.activeInHierarchy), "no second result");
            World.Settle();
            // The second draw costs 350: 600 -> 250.
            Assert.Equal("250", Value(account, "gold"));
            PopupDrawResult.Instance.gui.okButton.OnClick();
            PopupDraw.Instance.OnClickClose();
            // Close hides the popup's panel but keeps PopupDraw.Instance.
            Assert.False(PopupDraw.Instance.panel.activeSelf);
        }
        finally
        {
            lock (World.Server.State.Sync) World.Server.State.Gacha["normal"] = normal;
        }
    }

    // ---------------------------------------------------------------- normal-item use

    [Fact]
    public void UsingAPenItemRaisesPensAndSpendsTheItemOnTheServer()
    {
        // The normal_items list gives its first slot a count of 2, the pen item (idx 1) that the
        // slot below uses.
        GameServer.Account account = LoggedInLobby(new Dictionary<string, string> { { "pen", "5" }, { "normal_items", "2,0,0,0,0,0,0,0" } });
        MyRoomTestPanel();
        World.Settle();

        ItemSlotObject slot = Item_Manager.instance.itemslotList.First(s => s.gameObject.activeSelf && s.infodata.Idx == 1);
        Assert.Equal("x 2", slot.CountLabel.text);
        // Using the item queues NORMAL_ITEMUSE, and the use panel's Use button sends the request.
        slot.useItem();
        Assert.Contains(SUBMENU.NORMAL_ITEMUSE, GameManager.Instance.SceneStack.Peek().queuePanel);
        MyRoom_UseNormal.inst.transform.FindChild("Button/Use").GetComponent<UIButton>().OnClick();

        Assert.True(World.Run(() => Value(account, "normal_items") != "2,0,0,0,0,0,0,0"), "no item spent");
        World.Settle();
        // Pens go from 5 to 6, the first count drops from 2 to 1, the slot label reads "x 1" and
        // the use panel leaves the queue.
        Assert.Equal("6", Value(account, "pen"));
        Assert.Equal("1,0,0,0,0,0,0,0", Value(account, "normal_items"));
        Assert.Equal(6, GameManager.Instance.Userinfo.basic.Pen);
        Assert.Equal("x 1", slot.CountLabel.text);
        Assert.DoesNotContain(SUBMENU.NORMAL_ITEMUSE, GameManager.Instance.SceneStack.Peek().queuePanel);
    }
}
