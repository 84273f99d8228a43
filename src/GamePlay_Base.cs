/*
 * Drives the game-play UI scene: it hides the NGUI root on wake, gathers the camera, top bar and
 * scene label, loads shop and chapter data, and then opens either the story menu or a castle join
 * request, depending on the panel queued on the scene stack. Each opener coroutine builds its
 * panel prefab under the shared root, closes the avatar views, adjusts the Live2D avatar, pops the
 * sub-menu, opens the panel and switches the background music. The cached panel fields, the top
 * menu and the info bar are shared by all openers. CustomRelease tears the shared panels down and
 * removes this component.
 */
using DocsPin.Json;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrato;


public class GamePlay_Base : BaseUI
{

    // Each object share
    MyRoom myRoom;
    /// <summary>
    /// Starts null and is filled the first time ShopOpen builds its prefab; ShopOpen, myroomOpen,
    /// catsleOpen and optionOpen test their field so that they build their panel only once.
    /// </summary>
    Shop shop;
    Option option;
    Catsle_Control catsle;
    public TopMenu top_Menu;
    TopInfo top_Info;
    Transform root;
    SNSManager sns;
    Present_Control presentbox;
    public MyRoom MyRoom { get { return myRoom; } }
    public Shop Shop { get { return shop; } }
    public Option Option { get { return option; } }
    public Catsle_Control Catsle { get { return catsle; } }
    public TopMenu TopMenu { get { return top_Menu; } }
    public TopInfo TopInfo { get { return top_Info; } }
    public SNSManager Sns { get { return sns; } }
    public Present_Control PresentBox { get { return presentbox; } }

    public UICamera thisCamera;
    public UILabel sceneName;

    private void Awake()
    {
        // Setting the root panel's alpha to 0 hides every widget under the UI root, and Start
        // later searches this root for the camera, top bar and label.
        root = GameObject.Find("UI Root").transform;
        root.GetComponent<UIPanel>().alpha = 0;
    }

    IEnumerator Start()
    {
        // FindChild paths are relative to the root found in Awake, so Awake has to run before
        // Start.
        thisCamera = root.FindChild("Camera").GetComponent<UICamera>();
        top_Menu = root.FindChild("Top").GetComponent<TopMenu>();
        top_Info = root.FindChild("Top/root pos/topBar").GetComponent<TopInfo>();
        // Limits the UI camera to objects on the "UI" layer.
        thisCamera.GetComponent<Camera>().cullingMask = LayerMask.GetMask("UI");
        sceneName = root.FindChild("Name root/Name/Label").GetComponent<UILabel>();

        // The ETC entry in the item map serves as the sign that shop data is already loaded.
        // Without it, the shop data is loaded first, and because of the yield the item loads run
        // only after it finishes.
        if (!AManager.mapItemlist.ContainsKey(ENUM_GROUP.ITEMTYPE.ETC))
        {
            yield return StartCoroutine(AManager.instance.LoadShopData());
            AManager.GetManager().Userinfo.Load_NormalItem();
            AManager.GetManager().Userinfo.Load_PartsItem();
        }
        yield return StartCoroutine(AManager.instance.LoadChapterRange());
        // Chapter ranges are loaded before CustomInit, so the story menu it may open already has
        // them.
        yield return StartCoroutine(CustomInit());
        if (Avata_Manager.instance)
        {
        }
    }

    public override IEnumerator CustomInit()
    {
        // Looks only at the top scene entry's panel queue. If that queue is empty, the scene falls
        // back to joining the castle through the server.
        if (AManager.GetManager().SceneStack.Peek().queuePanel.Count > 0)
        {
            if (AManager.GetManager().SceneStack.Peek().queuePanel.Peek() == ENUM_GROUP.SUBMENU.STORYMODE) // ( 이게 ) 스토리 모드 선정. 
            {
                GameObject my = Resources.Load<GameObject>("Prefabs/Panel/StoryMenu Panel") as GameObject;
                GameObject stroy = NGUITools.AddChild(root.gameObject, my);
                var storylayer = stroy.GetComponent<StoryMenu>();

                // The name is fixed through StoryMenu.instance, not through the local component,
                // so this step depends on that static referring to the panel just added. Unity
                // adds "(Clone)" to names, and stripping it turns "StoryMenu Panel(Clone)" into
                // "StoryMenu Panel".
                StoryMenu.instance.transform.name = StoryMenu.instance.transform.name.Replace("(Clone)", string.Empty);
                Resources.UnloadUnusedAssets();
                // Waits one frame so the new panel finishes its setup before Open is called.
                yield return new WaitForEndOfFrame();
                StoryMenu.instance.Open();
            }
            else if(AManager.GetManager().SceneStack.Peek().queuePanel.Peek() == ENUM_GROUP.SUBMENU.COLLECTION)
            {
                Debug.Log("번외 스토리 진행중 진입하였음.");
            }
           
            // Whatever the queued panel is, UI input is blocked for the default one second while
            // the panel appears.
            StartCoroutine(Camera_Collider());
        }
        else
        {
            StartCoroutine(Request_CatsleJoin());
        }
        yield break;
    }

    public override void CustomUpdate()
    {

    }

	/// <summary>
	/// Turning off the UICamera component stops NGUI input events for `timer` seconds. The second
	/// null check matters because CustomRelease can clear thisCamera during the wait.
	/// </summary>
	public IEnumerator Camera_Collider(float timer = 1f)
    {
        if(thisCamera != null)
        {
            thisCamera.enabled = false;
        }

        yield return new WaitForSeconds(timer);

        if(thisCamera != null)
        {
            thisCamera.enabled = true;
        }
    }

    /// <summary>
    /// When `check` is true the sub-menu stack is popped; callers that have already handled the
    /// stack pass false.
    /// </summary>
    public IEnumerator myroomOpen(bool check = true)
    {
        // Blocks input for one second while the room builds and the avatar views close.
        AManager.instance.cameraColliderDelay(1f);
        if (myRoom == null)
        {
            GameObject my = Resources.Load<GameObject>("Prefabs/MyRoom/MyRoom") as GameObject;
            GameObject stroy = NGUITools.AddChild(root.gameObject, my);
            myRoom = stroy.GetComponent<MyRoom>();

            myRoom.transform.name = myRoom.transform.name.Replace("(Clone)", string.Empty);
            Resources.UnloadUnusedAssets();
        }
        // Waits a frame after creating the room so its components are initialized before other
        // systems are touched.
        yield return new WaitForEndOfFrame();
        if (Avata_Manager.instance != null)
        {
            if (Avata_Manager.instance.target != null)
            {
                // Target_Close runs on this object, while TargetList_Close runs on the avatar
                // manager, so they stop with different owners.
                StartCoroutine(Avata_Manager.instance.Target_Close());
            }

            Avata_Manager.instance.StartCoroutine(Avata_Manager.instance.TargetList_Close());
            StartCoroutine(Avata_Manager.instance.Totalinfomation_Close());
        }
        else
        {
            Debug.LogError("마이룸이 널입니다.");
        }
        // Gives the closing coroutines 0.15 seconds before the Live2D avatar is rebuilt or shown.
        yield return new WaitForSeconds(.15f);

        // An opener that released the avatar (storyOpen and the like) leaves it to be rebuilt here.
        if (Live2d_Manager.instance.Live2dAvatar == null)
        {
            Live2d_Manager.instance.Live2d_LoadAvatar();
            Live2d_Manager.instance.load_SaveData();
        }
            if (Live2d_Manager.instance.Live2dAvatar != null)
        {
            Live2d_Manager.instance.Live2dAvatar.gameObject.SetActive(true);
        }
        // Scales the avatar to 225 on X and Y for the room view. Z stays 1.
        Live2d_Manager.instance.Live2dAvatar.transform.localScale = VVector3.GetVector3(225f, 225f, 1f);

        if (check)
        {
            AManager.GetManager().SubMenuPop();
        }


        if (myRoom != null)
        {
            myRoom.Open();
        }
        
        // Waits for the BGM coroutine to finish switching to "bgm_myroom" at volume 0.35 before
        // the info bar opens.
        yield return StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_myroom", 0.35f));
        top_Info.Open();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Follows the same steps as myroomOpen, but builds and opens the shop panel. It also plays the
    /// room music and sets the same avatar scale.
    /// </summary>
    public IEnumerator ShopOpen(bool check = true)
    {
        AManager.instance.cameraColliderDelay(1f);
        if (shop == null)
        {
            GameObject obj = Resources.Load<GameObject>("Prefabs/Shop/Shop") as GameObject;
            GameObject overList = NGUITools.AddChild(root.gameObject, obj);
            shop = overList.GetComponent<Shop>();

            shop.transform.name = shop.transform.name.Replace("(Clone)", string.Empty);
            Resources.UnloadUnusedAssets();
        }
        yield return new WaitForEndOfFrame();
        if (Avata_Manager.instance != null)
        {
            if (Avata_Manager.instance.target != null)
            {
                StartCoroutine(Avata_Manager.instance.Target_Close());
            }

            Avata_Manager.instance.StartCoroutine(Avata_Manager.instance.TargetList_Close());
            StartCoroutine(Avata_Manager.instance.Totalinfomation_Close());
        }
        else
        {
            Debug.LogError("마이룸이 널입니다.");
        }
        yield return new WaitForSeconds(.15f);
        if (Live2d_Manager.instance.Live2dAvatar == null)
        {
            Live2d_Manager.instance.Live2d_LoadAvatar();
            Live2d_Manager.instance.load_SaveData();
        }
        if (Live2d_Manager.instance.Live2dAvatar != null)
        {
            Live2d_Manager.instance.Live2dAvatar.gameObject.SetActive(true);
        }
        Live2d_Manager.instance.Live2dAvatar.transform.localScale = VVector3.GetVector3(225f, 225f, 1f);

        if (check)
        {
            AManager.GetManager().SubMenuPop();
        }


        if (shop != null)
        {
            shop.Open();
        }
        
        yield return StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_myroom", 0.35f));
        top_Info.Open();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Starts catsleOpen with the given string.
    /// </summary>
    public void Server_Recived(string data)
    {
        StartCoroutine(catsleOpen(data));
    }

    public IEnumerator catsleOpen(string msg = "")
    {
        // The loading screen covers every step until EndLoading at the end.
        ScreenManager.Instance.StartLoading();

        StartCoroutine(Camera_Collider());

   
        if (catsle == null)
        {
            GameObject my = Resources.Load<GameObject>("Prefabs/Panel/Catsle Panel") as GameObject;
            GameObject catslesNode = NGUITools.AddChild(root.gameObject, my);
            catsle = catslesNode.GetComponent<Catsle_Control>();
            catsle.name = catsle.name.Replace("(Clone)", string.Empty);
            Resources.UnloadUnusedAssets();
        }
        else
        {
            // Switching an existing panel off and on again makes Unity call its OnDisable and
            // OnEnable, which resets the panel without building it again.
            catsle.gameObject.SetActive(false);
            catsle.gameObject.SetActive(true);
        }

        // The sub-menu is popped every time here, with no `check` flag as in the room and shop
        // openers.
        AManager.GetManager().SubMenuPop();


        catsle.Open();
        top_Menu.Open();
        top_Menu.GetHeart();
        yield return new WaitForEndOfFrame();
        // Opens the info bar only when its animation state flag is false, so an info bar that is
        // already showing is not opened twice.
        if (!top_Info.topInfoAnim.isState)
        {
            top_Info.Open();
        }

        yield return StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_lobby", 0.35f));

        // Refreshes the stat display only if the avatar manager has one.
        if(Avata_Manager.instance.StatInfomation != null)
        {
            Avata_Manager.instance.StatInfomation.SetStats();
        }

        ScreenManager.Instance.EndLoading();
    }

    /// <summary>
    /// The option panel goes under AManager's "Root" child instead of this scene's root. Only the
    /// first call builds, activates and opens it; later calls just block input and wait one fixed
    /// update.
    /// </summary>
    public IEnumerator optionOpen()
    {
        StartCoroutine(Camera_Collider());
        if (option == null)
        {
            GameObject obj = Resources.Load("Prefabs/Panel/Option Panel") as GameObject;
            obj = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;

            // Resets scale and position after reparenting, so the panel sits at the parent's
            // origin at unit scale.
            obj.transform.parent = AManager.GetManager().transform.FindChild("Root");
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.name = obj.name.Replace("(Clone)", string.Empty);

            option = obj.GetComponent<Option>();
            Resources.UnloadUnusedAssets();
            Option.gameObject.SetActive(true);
            Option.Open();
        }
        yield return new WaitForFixedUpdate();
    }


    public IEnumerator storyOpen()
    {
        // Does nothing when a story menu already exists. All the steps below run only when it is
        // built for the first time.
        if (StoryMenu.instance == null)
        {
            GameObject my = Resources.Load<GameObject>("Prefabs/Panel/StoryMenu Panel") as GameObject;
            GameObject stroy = NGUITools.AddChild(root.gameObject, my);
            StoryMenu mss = stroy.GetComponent<StoryMenu>();

            StoryMenu.instance.transform.name = StoryMenu.instance.transform.name.Replace("(Clone)", string.Empty);
            Resources.UnloadUnusedAssets();
            yield return new WaitForEndOfFrame();
            // Pops the sub-menu only when story mode is not the queued panel. This keeps the
            // story-mode entry that CustomInit reacts to.
            if (AManager.GetManager().SceneStack.Peek().queuePanel.Peek() != ENUM_GROUP.SUBMENU.STORYMODE)
            {
                AManager.GetManager().SubMenuPop();
            }
            StoryMenu.instance.Open();
            Avata_Manager.instance.StartCoroutine(Avata_Manager.instance.Character_Close());
            Avata_Manager.instance.StartCoroutine(Avata_Manager.instance.Infomation_Close());
            Avata_Manager.instance.StartCoroutine(Avata_Manager.instance.TargetList_Close());
            Avata_Manager.instance.StartCoroutine(Avata_Manager.instance.Target_Close());
            Avata_Manager.instance.StartCoroutine(Avata_Manager.instance.Totalinfomation_Close());
            if (Live2d_Manager.instance.Live2dAvatar != null)
            {
                // Releases the Live2D avatar. The room and shop openers rebuild it later when they
                // find it null.
                Live2d_Manager.instance.Release();
            }
            yield return new WaitForEndOfFrame();

            StartCoroutine(Camera_Collider(1f));
            if (top_Menu != null)
            {
                // Close is started by its string name, so it runs on the top menu's own object.
                top_Menu.StartCoroutine("Close");
            }

            if (top_Info != null)
            {
                top_Info.StartCoroutine("Close");
            }
        }
    }
    /// <summary>
    /// Unlike the room and shop openers, this builds a new SNS panel on every call and replaces
    /// `sns`.
    /// </summary>
    public IEnumerator SNSOpen()
    {
        ScreenManager.Instance.StartLoading();
        StartCoroutine(Avata_Manager.instance.Character_Close());
        StartCoroutine(Avata_Manager.instance.Infomation_Close());
        StartCoroutine(Avata_Manager.instance.TargetList_Close());
        StartCoroutine(Avata_Manager.instance.Target_Close());
        StartCoroutine(Avata_Manager.instance.Totalinfomation_Close());
        // Here the avatar is released without a null check, whereas storyOpen checks first.
        Live2d_Manager.instance.Release();
        yield return new WaitForEndOfFrame();
        GameObject my = Resources.Load<GameObject>("Prefabs/Panel/SNS Panel") as GameObject;
        GameObject stroy = NGUITools.AddChild(root.gameObject, my);
        sns = stroy.GetComponent<SNSManager>();
        sns.name = sns.name.Replace("(Clone)", string.Empty);
        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();

        AManager.GetManager().SubMenuPop();
        sns.Open();
        top_Menu.StartCoroutine("Close");
        top_Info.StartCoroutine("Close");
        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_myroom", 0.35f));
        ScreenManager.Instance.EndLoading();
    }
    public IEnumerator PresentBoxOpen(string data)
    {
        StartCoroutine(Avata_Manager.instance.Character_Close());
        StartCoroutine(Avata_Manager.instance.Infomation_Close());
        StartCoroutine(Avata_Manager.instance.TargetList_Close());
        StartCoroutine(Avata_Manager.instance.Target_Close());
        StartCoroutine(Avata_Manager.instance.Totalinfomation_Close());
        // Releases the avatar and pops the sub-menu before the present panel is built. A frame is
        // then yielded, so the release and pop take effect first.
        Live2d_Manager.instance.Release();

        AManager.GetManager().SubMenuPop();
        yield return new WaitForEndOfFrame();

        GameObject my = Resources.Load<GameObject>("Prefabs/Panel/Present Panel") as GameObject;
        GameObject stroy = NGUITools.AddChild(root.gameObject, my);
        presentbox = stroy.GetComponent<Present_Control>();
        presentbox.name = presentbox.name.Replace("(Clone)", string.Empty);
        Resources.UnloadUnusedAssets();
        // Waits one fixed update before blocking input and closing the top bars.
        yield return new WaitForFixedUpdate();


        StartCoroutine(Camera_Collider());
        top_Menu.StartCoroutine("Close");
        top_Info.StartCoroutine("Close");

        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_lobby", 0.35f));

        // Closes the info bar, then opens it again after 0.2 seconds, so the present box ends with
        // the info bar showing and the top menu closed.
        yield return new WaitForSeconds(.2f);
        top_Info.Open();
    }

    /// <summary>
    /// Stores no field of its own and reaches the ranking panel only through
    /// Ranking_Manager.instance, which has to be set once the prefab is added.
    /// </summary>
    public IEnumerator rankOpen()
    {
        StartCoroutine(Avata_Manager.instance.Infomation_Close());
        StartCoroutine(Avata_Manager.instance.TargetList_Close());
        StartCoroutine(Avata_Manager.instance.Target_Close());
        StartCoroutine(Avata_Manager.instance.Totalinfomation_Close());
        if (Live2d_Manager.instance != null)
        {
            Live2d_Manager.instance.Release();
        }
        GameObject my = Resources.Load<GameObject>("Prefabs/Panel/Ranking Panel") as GameObject;
        GameObject stroy = NGUITools.AddChild(root.gameObject, my);
        Ranking_Manager.instance.transform.name = Ranking_Manager.instance.transform.name.Replace("(Clone)", string.Empty);


        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();

        AManager.GetManager().SubMenuPop();
        // Ranking_Manager.Open is a coroutine, so it is started here and not awaited.
        StartCoroutine(Ranking_Manager.instance.Open());

        StartCoroutine(Camera_Collider());
        top_Menu.StartCoroutine("Close");
        top_Info.StartCoroutine("Close");

        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_myroom", 0.35f));
    }


    /// <summary>
    /// Builds the tutorial panel under AManager's "Root" only when no tutorial instance exists, and
    /// opens it for `sub`. If one already exists, only the 0.5 second input block happens.
    /// </summary>
    public void Open_Help(ENUM_GROUP.SUBMENU sub)
    {
        AManager.instance.cameraColliderDelay(.5f);
        if (Tutorial_Manager.instance == null)
        {
            GameObject obj = Resources.Load<GameObject>("Prefabs/Panel/Tutorial Panel") as GameObject;
            NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, obj);
            Tutorial_Manager.instance.transform.name = Tutorial_Manager.instance.transform.name.Replace("(Clone)", string.Empty);
            Resources.UnloadUnusedAssets();
            Tutorial_Manager.instance.OpenType(sub);
        }
    }

    public void setSceneName(string name)
    {
        sceneName.text = name;
    }


    /// <summary>
    /// Sends the user id as indented JSON, which for a uid of "abc" reads {"uId": "abc"} spread
    /// over three lines, in a CATSLE packet. Recived_Catsle is registered as the handler for the
    /// response.
    /// </summary>
    public IEnumerator Request_CatsleJoin()
    {
        IDictionary<string, string> info = new Dictionary<string, string> {
            { "uId", AManager.instance.uid },
        };
        string json = JsonConvert.SerializeObject(info, Formatting.Indented);

        Server_Manager.instance.packet.Create(PACKET_NAME.CATSLE, json, Server_Manager.instance.Packetmodel.Recived_Catsle);
        // Waits until the send coroutine finishes.
        yield return StartCoroutine(Server_Manager.instance.C2S_SendPacket(Server_Manager.instance.packet));
    }

    /// <summary>
    /// Releases the panels that exist, then clears the references so the openers would build them
    /// again. The camera field is cleared first, which also ends the input re-enable in
    /// Camera_Collider.
    /// </summary>
    public override void CustomRelease()
    {
        AManager.GetManager().noticeMessage.gameObject.SetActive(false);
        thisCamera = null;
        if (myRoom != null)
        {
            myRoom.Release();
        }
        if (catsle != null)
        {
            catsle.Release();
        }
        if (top_Menu != null)
        {
            top_Menu.Release();
        }
        if (StoryMenu.instance != null)
        {
            StoryMenu.instance.Release();
        }
        myRoom = null;
        catsle = null;
        top_Menu = null;
        top_Info = null;

        // Destroy(this) removes only this component; the GameObject and the UI root stay in place.
        Destroy(this);
    }
}
