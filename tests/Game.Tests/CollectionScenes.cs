using System.Collections.Generic;
using ENUM_GROUP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What the collection, tutorial and minigame jobs look up: a logged-in player, the lobby's
/// GamePlay_Base as baseUI, the story menu panel and the panel prefabs the jobs load.
/// </summary>
public static class CollectionScenes
{
    /// <summary>
    /// Joins and logs in through Net_ST as GuestCreate does, then fills Userinfo as the login
    /// answer would (target Jang, the server's hearts). Returns the server's account.
    /// </summary>
    public static GameServer.Account Login()
    {
        string[] record = World.SignUp("col");
        string id = record[1], uid = record[0];
        AManager.instance.uid = uid;

        GameServer.Account account;
        lock (World.Server.State.Sync) account = World.Server.State.FindByUid(uid);
        AManager.GetManager().Userinfo.basic = new UserInfomation_BasicInfo(id, uid, "nick" + uid, string.Empty,
            TargetsName.Jang, 100, 0, new[] { 10, 11, 12, 13 }, new[] { 20, 21, 22, 23 },
            account.HeartCount + ":0", 5, 30, 0, false, Login_Type.Guest);
        AManager.GetManager().Userinfo.cinemalevel.Level = new Dictionary<TargetsName, UserInfomation_CinemaLevel.Cinmelevel>();
        foreach (TargetsName t in new[] { TargetsName.Jang, TargetsName.Phil, TargetsName.Im, TargetsName.Ban })
        {
            AManager.GetManager().Userinfo.cinemalevel.Level[t] =
                new UserInfomation_CinemaLevel.Cinmelevel(new List<int> { 0 }, 1, 0, 0, 0, null, 0, new List<int>());
        }
        return account;
    }

    /// <summary>
    /// The lobby as the story menu and its panels see it: the CATSLE scene on the stack and a
    /// GamePlay_Base as baseUI (asleep: only its handlers and its scene name label are used), and
    /// the scene's DocsPin object.
    /// </summary>
    public static GamePlay_Base Lobby(GameManager gm)
    {
        GameObject lobby = new GameObject("Lobby");
        lobby.SetActive(false);
        GamePlay_Base gb = lobby.AddComponent<GamePlay_Base>();
        gb.sceneName = World.Child(lobby, "Name").AddComponent<UILabel>();
        gm.baseUI = gb;
        gm.SceneStack.Push(new SavePoint(SCENE_NAME.CATSLE));
        new GameObject("DocsPin").AddComponent<DocsPin.DocsRoot>();
        return gb;
    }

    /// <summary>The scene's UI Root with its camera and the story menu panel, awake.</summary>
    public static StoryMenu StoryMenu()
    {
        GameObject root = World.UIRoot();
        World.Add<Camera>(root, "Camera");
        GameObject panel = World.Child(root, "StoryMenu Panel");
        StoryMenu menu = panel.AddComponent<StoryMenu>();
        menu.thisPanel = panel.AddComponent<UIPanel>();
        World.Add<StoryMenu_Model>(panel, "Model");
        GameObject ui = World.Add<Transform>(panel, "UI").gameObject;
        World.Add<UIScrollView>(ui, "Book List/Scroll View");
        World.Add<UIPanel>(ui, "Book List/Scroll View");
        for (int i = 0; i < 14; i++) World.Add<Transform>(ui, "Book List/Scroll View/Grid/Cinema " + i);
        foreach (string path in new[] { "Stat window", "Top Panel/Heart Root/Heart", "Top Panel/Ticket Root/Ticket",
            "Buttons/DateMenu Button", "Buttons/Gacha Button", "Buttons/Collection Button", "Buttons/Back Button",
            "Buttons/Help Button", "Top Panel/Ticket Root/Ticket/Minus Label", "Top Panel/Heart Root/Heart/charge Label",
            "Top Panel/Heart Root/Heart/plus Label" })
        {
            World.Add<NguiAnim>(ui, path);
        }
        foreach (string path in new[] { "Buttons/DateMenu Button", "Buttons/Gacha Button", "Buttons/Collection Button",
            "Buttons/Back Button", "Top Panel/Ticket Root/Ticket/plus btn", "Top Panel/Heart Root/Heart/plus btn" })
        {
            World.Add<UIButton>(ui, path);
        }
        foreach (string path in new[] { "Stat window/Grid/Sprite_Line/Label_Value", "Stat window/Grid/Sprite_Line (1)/Label_Value",
            "Stat window/Grid/Sprite_Line (2)/Label_Value", "Stat window/Grid/Sprite_Line (3)/Label_Value",
            "Top Panel/Ticket Root/Ticket/Label", "Top Panel/Ticket Root/Ticket/Minus Label", "Top Panel/Heart Root/Heart/Label",
            "Stat window/Nick Label", "Top Panel/Heart Root/Heart/charge Label" })
        {
            World.Add<UILabel>(ui, path);
        }
        World.Add<UISprite>(ui, "Stat window/lovable Slider/target pic");
        World.Add<UISlider>(ui, "Stat window/lovable Slider");
        World.Add<StoryMenu_UI>(panel, "UI");
        World.Activate(root);
        EngineLoop.RunFrames(3);
        return menu;
    }

    /// <summary>Fills a prefab's blank inspector fields and registers it under the path.</summary>
    static void Register(string path, System.Func<GameObject> build)
    {
        Resources.Register(path, () =>
        {
            GameObject go = build();
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) Player.Boot.Fill(mb);
            return go;
        });
    }

    /// <summary>"Prefabs/Panel/Collection Panel": the four targets' album and other-story tables.</summary>
    public static void CollectionPanel()
    {
        Register("Prefabs/Panel/Collection Panel", () =>
        {
            GameObject panel = EngineLoop.MarkAsPrefab(new GameObject("Collection Panel"));
            panel.AddComponent<Collection_Manager>();
            World.Add<Collection_Model>(panel, "Model");
            GameObject ui = World.Add<NguiAnim>(panel, "UI").gameObject;
            foreach (string path in new[] { "side buttons/album/album button", "side buttons/other story/other story button",
                "target buttons/targets grid/Lance/lance", "target buttons/targets grid/Rey/rey",
                "target buttons/targets grid/Chess/chess", "target buttons/targets grid/Kail/kail",
                "back button/backbutton", "illrust panel" })
            {
                World.Add<UIButton>(ui, path);
                World.Add<NguiAnim>(ui, path);
            }
            World.Add<UITexture>(ui, "illrust panel/Texture");
            World.Add<NguiAnim>(ui, "BG");
            World.Add<NguiAnim>(ui, "scroll table");
            World.Add<UILabel>(ui, "scroll table/UI/name Label");
            foreach (string end in new[] { "bad", "normal", "happy", "true" })
            {
                string path = "scroll table/album table/" + end + "/" + end + " end";
                World.Add<UIButton>(ui, path);
                World.Add<BoxCollider>(ui, path);
                World.Add<NguiAnim>(ui, path);
                World.Add<UISprite>(ui, path + "/hide spr");
                World.Add<UISprite>(ui, path + "/Texture");
                World.Add<AlbumEndingSlot>(ui, path);
            }
            CUIListView list = World.Add<CUIListView>(ui, "scroll table/otherstory table/grid");
            World.Add<Transform>(ui, "scroll table/otherstory table/grid/slot");
            World.Add<CListViewEventStoryList>(ui, "scroll table/otherstory table/grid").m_ListView = list;
            World.Add<Collection_UI>(panel, "UI");
            return panel;
        });
    }

    /// <summary>"Prefabs/Panel/Tutorial Panel": the dialog box, the NPC and the arrow.</summary>
    public static void TutorialPanel()
    {
        Register("Prefabs/Panel/Tutorial Panel", () =>
        {
            GameObject panel = EngineLoop.MarkAsPrefab(new GameObject("Tutorial Panel"));
            World.Add<Transform>(panel, "Model");
            GameObject ui = World.Add<NguiAnim>(panel, "UI").gameObject;
            World.Add<UIButton>(ui, "Dialogbox/Object");
            World.Add<UILabel>(ui, "Dialogbox/Object/label");
            World.Add<Tutorial_Dialogbox>(ui, "Dialogbox");
            World.Add<AF_SPRITE_ANI>(ui, "AF_Scale/AF");
            World.Add<UISprite>(ui, "arrow");
            panel.AddComponent<Tutorial_Manager>();
            return panel;
        });
    }

    /// <summary>"Prefabs/Panel/Date Menu Panel": the date menu with its two game buttons.</summary>
    public static void DateMenuPanel()
    {
        Register("Prefabs/Panel/Date Menu Panel", () =>
        {
            GameObject panel = EngineLoop.MarkAsPrefab(new GameObject("Date Menu Panel"));
            Date_MenuTest menu = panel.AddComponent<Date_MenuTest>();
            menu.dateAnim = World.Add<NguiAnim>(panel, "Date");
            menu.BtnAnims = new[] { World.Add<NguiAnim>(panel, "Date/Guard"), World.Add<NguiAnim>(panel, "Date/Flower") };
            return panel;
        });
    }

    /// <summary>"Prefabs/Panel/MiniGame-1 Panel": the guard game (control, model, UI, heroine, six enemies).</summary>
    public static void GuardGamePanel()
    {
        Register("Prefabs/Panel/MiniGame-1 Panel", () =>
        {
            GameObject panel = EngineLoop.MarkAsPrefab(new GameObject("MiniGame-1 Panel"));
            GuardGame_Control control = panel.AddComponent<GuardGame_Control>();
            GuardGame_Model model = World.Add<GuardGame_Model>(panel, "Model");
            control.MODEL = model;
            GameObject ui = World.Add<Transform>(panel, "UI").gameObject;
            World.Add<UISprite>(ui, "play panel/Character/Girl/Sprite");
            World.Add<BoxCollider>(ui, "play panel/Character/Girl");
            World.Add<PlayerObject>(ui, "play panel/Character/Girl");
            World.Add<BoxCollider>(ui, "play panel/Character/Center Box");
            foreach (string path in new[] { "Result", "ready panel", "play panel", "play panel/ready spr/ready spr", "BackGround",
                "play panel/Top/root", "play panel/Right Button/Right Touch", "play panel/Left Button/Left Touch",
                "pause Panel", "ready panel/UI/nowhealth/minus" })
            {
                World.Add<NguiAnim>(ui, path);
            }
            World.Add<UISprite>(ui, "play panel/ready spr/ready spr");
            World.Add<UISlider>(ui, "play panel/Top/root/Slider").value = 1f;
            foreach (string path in new[] { "ready panel/button/start", "ready panel/button/escape",
                "pause Panel/UI/Yes Button", "pause Panel/UI/No Button" })
            {
                World.Add<UIButton>(ui, path);
            }
            foreach (string path in new[] { "play panel/Top/root/Timer Second Label", "play panel/Top/root/Timer Fraction Label",
                "ready panel/UI/nowhealth", "ready panel/UI/needhealth", "ready panel/UI/nowhealth/minus",
                "Result/UI/data/add coin Label", "Result/UI/data/add bonus1 Label", "Result/UI/data/add bonus2 Label",
                "Result/UI/data/coin Label", "Result/UI/data/bonus1 Label", "Result/UI/data/bonus2 Label" })
            {
                World.Add<UILabel>(ui, path);
            }
            World.Add<UISprite>(ui, "Result/UI/data/class");
            World.Add<UISprite>(ui, "play panel/Man/Texture");
            List<EnemyObject> enemies = new List<EnemyObject>();
            for (int i = 0; i < 6; i++)
            {
                EnemyObject enemy = World.Add<EnemyObject>(panel, "Enemies/enemy " + i);
                enemy.sprite = World.Add<UISprite>(enemy.gameObject, "Sprite");
                enemy.sprite.gameObject.AddComponent<UISpriteAnimation>();
                enemy.anims = enemy.gameObject.AddComponent<NguiAnim>();
                enemies.Add(enemy);
            }
            control.enemy = enemies.ToArray();
            GuardGame_UI gameUi = ui.AddComponent<GuardGame_UI>();
            gameUi.MODEL = model;
            gameUi.manObject = ui.transform.FindChild("play panel/Man").gameObject;
            model.UI = gameUi;
            return panel;
        });
    }

    /// <summary>
    /// "Prefabs/Panel/MiniGame-2 Panel": the flower game (control, MODEL with its five wrap points,
    /// UI and a pool of flowers). Nothing takes a flower back (that is the physics' end line), so
    /// the pool holds one flower for each spawn of a 30 second round.
    /// </summary>
    public static void FlowerGamePanel()
    {
        Register("Prefabs/Panel/MiniGame-2 Panel", () =>
        {
            GameObject panel = EngineLoop.MarkAsPrefab(new GameObject("MiniGame-2 Panel"));
            FlowerCatch_Control control = panel.AddComponent<FlowerCatch_Control>();
            FlowerCatch_Model model = World.Add<FlowerCatch_Model>(panel, "MODEL");
            control.MODEL = model;
            for (int i = 0; i < 5; i++) World.Add<Transform>(model.gameObject, "wrap point/point" + i);
            GameObject ui = World.Add<Transform>(panel, "UI").gameObject;
            foreach (string path in new[] { "play panel/Top/root/select icon", "play panel/ready spr/ready spr", "Result/UI/data/class" })
            {
                World.Add<UISprite>(ui, path);
            }
            foreach (string path in new[] { "play panel/Top/root/Score Label", "play panel/Top/root/Timer Second Label",
                "play panel/Top/root/Timer Fraction Label", "play panel/Top/root/Count Label",
                "ready panel/UI/nowhealth", "ready panel/UI/needhealth", "ready panel/UI/nowhealth/minus",
                "Result/UI/data/add coin Label", "Result/UI/data/add bonus1 Label", "Result/UI/data/add bonus2 Label",
                "Result/UI/data/coin Label", "Result/UI/data/bonus1 Label", "Result/UI/data/bonus2 Label" })
            {
                World.Add<UILabel>(ui, path);
            }
            foreach (string path in new[] { "Background", "Result", "play panel", "play panel/Top/root", "ready panel",
                "pause Panel", "play panel/ready spr/ready spr", "play panel/Top/root/select icon", "ready panel/UI/nowhealth/minus" })
            {
                World.Add<NguiAnim>(ui, path);
            }
            foreach (string path in new[] { "Result/Regame Button", "Result/Quit Button", "ready panel/button/start",
                "ready panel/button/escape", "pause Panel/UI/Yes Button", "pause Panel/UI/No Button" })
            {
                World.Add<UIButton>(ui, path);
            }
            List<FlowerObject> flowers = new List<FlowerObject>();
            for (int i = 0; i < 100; i++)
            {
                FlowerObject flower = World.Add<FlowerObject>(ui, "play panel/flowers/flower " + i);
                flower.gameObject.AddComponent<BoxCollider>();
                flower.sprite = World.Add<UISprite>(flower.gameObject, "Sprite");
                flower.missAnim = World.Add<NguiAnim>(flower.gameObject, "miss");
                flowers.Add(flower);
            }
            FlowerCatch_UI gameUi = ui.AddComponent<FlowerCatch_UI>();
            gameUi.MODEL = model;
            gameUi.flowerObject = flowers.ToArray();
            model.UI = gameUi;
            return panel;
        });
    }

    /// <summary>
    /// The profile screen's SelectTarget with its three panels (select, profile, collection); the
    /// collection panel holds the album sub-panel with its eight thumbnails (AlbumItem) and the
    /// voice sub-panel with its chapter and dialogue pools.
    /// </summary>
    public static SelectTarget SelectTargetScreen()
    {
        GameObject root = World.UIRoot();
        GameObject screen = World.Child(root, "Select Target");
        SelectTarget select = screen.AddComponent<SelectTarget>();
        select.panelObjList = new List<GameObject>
        {
            World.Child(screen, "Select"), World.Child(screen, "Profile"), World.Child(screen, "Collection")
        };
        select.targetObjList = new List<GameObject>();
        for (int i = 0; i < 6; i++) select.targetObjList.Add(World.Add<UIToggle>(screen, "Select/target " + i).gameObject);
        SelectTarget_Album album = World.Add<SelectTarget_Album>(select.panelObjList[2], "Album");
        album.thumbObjList = new List<GameObject>();
        System.Type albumItem = typeof(SelectTarget_Album).Assembly.GetType("AlbumItem");
        for (int i = 0; i < 8; i++)
        {
            GameObject thumb = World.Child(album.gameObject, "thumb " + i);
            thumb.AddComponent<BoxCollider>();
            thumb.AddComponent(albumItem);
            album.thumbObjList.Add(thumb);
        }
        SelectTarget_Voice voice = World.Add<SelectTarget_Voice>(select.panelObjList[2], "Voice");
        voice.grid = new List<GameObject> { World.Add<UIGrid>(voice.gameObject, "Chapters/Grid").gameObject, World.Add<UIGrid>(voice.gameObject, "Dialogues/Grid").gameObject };
        voice.scrollView = new List<GameObject> { World.Add<UIScrollView>(voice.gameObject, "Chapters").gameObject, World.Add<UIScrollView>(voice.gameObject, "Dialogues").gameObject };
        voice.poolList = new PathologicalGames.SpawnPool[2];
        string[] items = { "ChapterItem", "DialogueItem" };
        string[] types = { "Voice_ChapterItem", "Voice_DialogueItem" };
        for (int i = 0; i < 2; i++)
        {
            GameObject item = EngineLoop.MarkAsPrefab(new GameObject(items[i]));
            item.AddComponent<UIToggle>();
            Player.Boot.Fill((MonoBehaviour)item.AddComponent(albumItem.Assembly.GetType(types[i])));
            voice.poolList[i] = World.Add<PathologicalGames.SpawnPool>(voice.gameObject, "Pool " + i);
            voice.poolList[i].prefabs.Add(item.transform);
        }
        World.Activate(root);
        EngineLoop.RunFrames(2);
        return select;
    }
}
