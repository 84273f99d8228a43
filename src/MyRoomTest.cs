/*
 * Drives the my-room dressing and shop screen. Awake and Start localize labels, fill the sort
 * popup and load part icon atlases. Open slides the panels in and records MYROOM on the scene
 * stack, and Close slides them out, restores the avatar and hands off to the story or castle
 * screen before Release tears everything down. Clicking shop or dress switches Item_Manager
 * between SHOP and INVEN modes and rebuilds the tab for the current part. Save, purchase and sale
 * handlers change the user's local item and currency data, then send the changed values to the
 * server through Net_ST, with the listener objects made in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DocsPin;

/// <summary>
/// Derives from NguiAnimBase: Open is a plain method, while Close is a coroutine, so none of its
/// steps run unless it is started with StartCoroutine.
/// </summary>
public class MyRoomTest : NguiAnimBase
{
    #region [NGUIComponent]

    /// <summary>
    /// Serializable so Unity keeps the label references set in the inspector; SetLabel writes
    /// localized text into every one of them, so each field and array element has to be assigned.
    /// </summary>
    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel[] buttonCloset;
        public UILabel[] buttonShop;
        public UILabel buttonReset;
        public UILabel buttonSave;
        public UILabel buttonHelp;
    }

    /// <summary>
    /// Signature of SetSlotCount; Open stores that method in CallSlotCount so the purchase and sale
    /// handlers can refresh the counter.
    /// </summary>
    public delegate void delegateSetSlotCount();

    #endregion

    #region [line]
    public NguiAnim Anim;
    #endregion

    /// <summary>
    /// Set in Awake and cleared in Release; the listener classes reach this screen through it.
    /// </summary>
    public static MyRoomTest instance = null;
    private GamePlay_Base parent;
    /// <summary>
    /// Panels queued alongside this screen; Close dequeues them and starts a coroutine named Close
    /// on each, and Release clears and drops the queue.
    /// </summary>
    private Queue<NguiAnimBase> queueMenu;

    private Transform root;

    /// <summary>
    /// Lazily fetches GamePlay_Base from the manager object and caches it in parent. Several
    /// methods read the field parent directly, so they work only after this getter has run once.
    /// </summary>
    public GamePlay_Base Parent
    {
        get
        {
            if(parent == null)
                parent = AManager.GetManager().GetComponent<GamePlay_Base>();
            return parent;
        }
    }


    private DocsData shopData;

    public Parts_List parts_List;
    #region [DataBind]

    public UIPopupList PopupList;
    public UILabel SortLabel;
    public UILabel SlotCountLabel;
    /// <summary>
    /// Assigned in Open; Done_PartsItem and Done_SellPartsItem call it through GamePlay_Base.MyRoom
    /// when that reference is set.
    /// </summary>
    public delegateSetSlotCount CallSlotCount;
    public Camera SnapCamera;
    public NguiAnim shopbgAnim;
    public NguiAnim dressAnim;
    public NguiAnim saveAnim;
    public UIPanel sortPanel;
    /// <summary>
    /// Looked up by name in Open after the avatar info panel is opened; Close animates it before
    /// returning to the castle.
    /// </summary>
    private NguiAnim avataStatAnim;
    private NguiAnim posnameAnim;
    #endregion

    /// <summary>
    /// Icon atlas for each part category, built by load_Atlas and emptied and dropped in Release.
    /// </summary>
    public IDictionary<PartsLink.PARTS, UIAtlas> partsAtlas = null;

    #region [Event handler]

    /// <summary>
    /// Server reply listeners created in Awake; each one is registered with Net_ST right before a
    /// request whose answer it should get.
    /// </summary>
    public Parts_Event Parts_Event;
    public Normal_Event Normal_Event;
    public Save_Puton savePutOn_Event;

    #endregion

    #region [OnClicked Funciton]

    public NguiAnim helpAnim;

    #endregion

    public NGUILink gui;

    #region [Method]
    void Awake()
    {
        instance = this;

        (GameManager.Instance.baseUI as GamePlay_Base).setSceneName(AManager.instance.get_CommonText(438));

        // Init finds posnameAnim, which the last line of Awake writes to, so it has to run before
        // that line.
        Init();

        Parts_Event = new Parts_Event();
        Normal_Event = new Normal_Event();
        savePutOn_Event = new Save_Puton();
        posnameAnim.GetComponent<UILabel>().text = AManager.instance.get_CommonText(249);
    }

    /// <summary>
    /// Runs after Awake: localizes the buttons, prepares 20 item slots and fills the sort popup,
    /// then waits for the end of the frame before loading the icon atlases.
    /// </summary>
    IEnumerator Start()
    {
        SetLabel();
        Item_Manager.instance.CreateItemSlot(20);
        #region [Popup List Init]
  
        PopupList.Clear();

        // The array only sets the loop count of eight; each index adds one localized entry, and
        // Click_Sort turns the chosen entry's position back into a SortType, so this order must
        // match that enum.
        string[] temp = new string[8];
        for(int i = 0;i<temp.Length;i++)
        {
            switch(i)
            {
                case 0:
                    PopupList.AddItem(AManager.instance.get_CommonText(250));
                    break;
                case 1:
                    PopupList.AddItem(AManager.instance.get_CommonText(251));
                    break;
                case 2:
                    PopupList.AddItem(AManager.instance.get_CommonText(418));
                    break;
                case 3:
                    PopupList.AddItem(AManager.instance.get_CommonText(32));
                    break;
                case 4:
                    PopupList.AddItem(AManager.instance.get_CommonText(33));
                    break;
                case 5:
                    PopupList.AddItem(AManager.instance.get_CommonText(34));
                    break;
                case 6:
                    PopupList.AddItem(AManager.instance.get_CommonText(35));
                    break;
                case 7:
                    PopupList.AddItem(AManager.instance.get_CommonText(36));
                    break;
            }
        }

        // Starts on the first entry, which Click_Sort maps to SortType value 0.
        PopupList.value = PopupList.items[0];

        #endregion

        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(load_Atlas());
    }

    void SetLabel()
    {
        for (int i = 0; i < gui.buttonCloset.Length; i++)
            gui.buttonCloset[i].text = AManager.instance.get_CommonText(249);
        for (int i = 0; i < gui.buttonShop.Length; i++)
            gui.buttonShop[i].text = AManager.instance.get_CommonText(6);
        gui.buttonReset.text = AManager.instance.get_CommonText(8);
        gui.buttonSave.text = AManager.instance.get_CommonText(258);
        gui.buttonHelp.text = AManager.instance.get_CommonText(373);
    }

    /// <summary>
    /// Builds a fresh dictionary on each call, so Add never meets a duplicate key. Each atlas is
    /// loaded synchronously from Resources by the shared prefix plus a category file name; a
    /// missing asset gives null, which is stored as is.
    /// </summary>
    IEnumerator load_Atlas()
    {
        partsAtlas = new Dictionary<PartsLink.PARTS, UIAtlas>();

        string path = "Atlas/Parts Icon/Avatar Icon ";

        UIAtlas atlas = Resources.Load<UIAtlas>(path + "Bottoms Atlas");
        partsAtlas.Add(PartsLink.PARTS.BOTTOM, atlas);
        atlas = Resources.Load<UIAtlas>(path + "Hairs Atlas");
        partsAtlas.Add(PartsLink.PARTS.HAIR, atlas);
        atlas = Resources.Load<UIAtlas>(path + "Hair Acc Atlas");
        partsAtlas.Add(PartsLink.PARTS.HAIR_ACCESSARY, atlas);
        atlas = Resources.Load<UIAtlas>(path + "Left Arm Atlas");
        partsAtlas.Add(PartsLink.PARTS.LeftArm, atlas);
        atlas = Resources.Load<UIAtlas>(path + "right Arm Atlas");
        partsAtlas.Add(PartsLink.PARTS.RightArm, atlas);
        atlas = Resources.Load<UIAtlas>(path + "Tops Atlas");
        partsAtlas.Add(PartsLink.PARTS.TOP, atlas);
        atlas = Resources.Load<UIAtlas>(path + "Faces Atlas");
        partsAtlas.Add(PartsLink.PARTS.Face, atlas);

        // Frees assets that are no longer referenced, now that the atlases are held by the
        // dictionary.
        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Called from Awake. FindChild searches below this object's transform by path, so the sign
    /// label must sit at that path.
    /// </summary>
    public void Init()
    {
        root = GameObject.Find("UI Root").transform;

        posnameAnim = transform.FindChild("PosName Panel/sign/Label").GetComponent<NguiAnim>();
        // The 2 is only the starting capacity; the queue grows if more panels are added.
        queueMenu = new Queue<NguiAnimBase>(2);

        // The snapshot camera stays off until something enables it.
        SnapCamera.enabled = false;
    }

    /// <summary>
    /// Shows owned parts against the inventory limit; 12 owned and a limit of 40 give "12 / 40".
    /// </summary>
    public void SetSlotCount()
    {
        int current = AManager.instance.partsitem.MyAllParts.Count;
        int max = AManager.instance.basic.InvenMax;

        SlotCountLabel.text = current.ToString() + " / " + max.ToString();
    }

    /// <summary>
    /// False once owned parts reach or pass the limit: 40 of 40 gives false, 39 of 40 gives true.
    /// </summary>
    public bool get_CandoBuy()
    {
        if(AManager.instance.basic.InvenMax <= AManager.instance.partsitem.MyAllParts.Count)
        {
            return false;
        }
        return true;
    }

    #region [Method]

    /// <summary>
    /// Opens the top info bar through the cached parent field; OpenTopMenu calls this after the
    /// Parent getter has filled that field.
    /// </summary>
    public void set_TopInfo(bool stat)
    {
        Debug.logger.Log("set_TopInfo");
        this.parent.TopInfo.Open();
    }

    

    /// <summary>
    /// Animates the room panels in, moves the avatar left, fills the slot counter and records
    /// MYROOM as the current submenu.
    /// </summary>
    public override void Open()
    {
        if (Anim != null)
            Anim.MoveIn();

        // StartCoroutine runs OpenTopMenu up to its first yield at once, and that part reads
        // Parent, which fills the parent field used by the last line of this method.
        StartCoroutine(OpenTopMenu());

        posnameAnim.MoveIn();

        // The shop background texture is set fully transparent here; Clicked_Shop moves it in and
        // Clicked_Dress moves it out.
        shopbgAnim.transform.GetComponent<UITexture>().alpha = 0f;

        dressAnim.MoveIn();

        saveAnim.MoveIn();

        parts_List.Open();

        helpAnim.MoveIn();

        Avata_Manager.instance.Infomation_Open();
        avataStatAnim = GameObject.Find("Avatar Infomation/Panel").GetComponent<NguiAnim>();

        // Slides the avatar to x -248 over 0.3 seconds; AvatarMoving sends it back to x -10 when
        // the room closes.
        TweenPosition.Begin(Live2d_Manager.instance.Live2dAvatar.gameObject, 0.3f, VVector3.GetVector3(-248, 67, 0));

        // Stores SetSlotCount as the callback and calls it once, so the counter is right on open.
        CallSlotCount = SetSlotCount;
        CallSlotCount();

        Item_Manager.instance.partsGrid.Disable();
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.MYROOM);

        parent.TopInfo.topInfoAnim.MoveIn();
    }

    /// <summary>
    /// Closes the top menu, waits 0.2 seconds for it, then opens the top info bar.
    /// </summary>
    IEnumerator OpenTopMenu()
    {
        Parent.top_Menu.StartCoroutine(Parent.top_Menu.Close());

        yield return new WaitForSeconds(0.2f);

        set_TopInfo(false);

        yield break;
    }



    /// <summary>
    /// Reverses Open: hides the panels, sends the avatar back, drops unsaved outfit changes with
    /// Clicked_Reset and closes queued panels. If the top scene entry has queued panels, the room
    /// is released only when STORYMODE is among them, after the story screen opens; with no queued
    /// panels the castle screen opens first and the room is then released.
    /// </summary>
    public override IEnumerator Close()
    {
        helpAnim.MoveOut();

        if (Anim != null)
            Anim.MoveOut();
        // Slides the top info bar out only if its animation state says it is shown.
        if (Parent.TopInfo.topInfoAnim.isState == true)
            Parent.TopInfo.topInfoAnim.MoveOut();
        StartCoroutine(parts_List.Close());



        StartCoroutine(AvatarMoving());

        StartCoroutine(Parent.Camera_Collider(1.0f));

        // Reloads the saved outfit, so anything that was only previewed is not kept after leaving.
        Clicked_Reset();

        for (int i = 0; i < queueMenu.Count; i++)
        {
            queueMenu.Dequeue().StartCoroutine("Close");
        }

        if (AManager.GetManager().SceneStack.Peek().queuePanel.Count > 0)
        {
            if (AManager.GetManager().SceneStack.Peek().queuePanel.Contains(ENUM_GROUP.SUBMENU.STORYMODE))
            {
                yield return StartCoroutine(Parent.storyOpen());
                Release();
            }
        }
        else
        {
            // Plays the stat panel's out animation and then its in animation before the castle
            // opens.
            avataStatAnim.MoveOut();
            avataStatAnim.MoveIn();

            yield return StartCoroutine(Parent.catsleOpen(string.Empty));
            Release();
        }

        yield break;
    }

    /// <summary>
    /// Starts a 0.3 second tween back to x -10 and ends at once, so the caller does not wait for
    /// the movement.
    /// </summary>
    IEnumerator AvatarMoving()
    {
        TweenPosition.Begin(Live2d_Manager.instance.Live2dAvatar, 0.3f, VVector3.GetVector3(-10, 67, 0));

        yield break;
    }

    /// <summary>
    /// Delays the camera colliders by 0.25 seconds, then pops the submenu.
    /// </summary>
    public void Back_Catsle()
    {
        AManager.instance.cameraColliderDelay(0.25f);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    /// <summary>
    /// Asks Item_Manager to rebuild the list for the given part tab in the current mode; the sort
    /// label is hidden while that happens.
    /// </summary>
    public void Recived_ItemMenuBtn(PartsLink.PARTS links)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "Recived_ItemMenuBtn : " + links.ToString());
        
        #region [SORT Label Reset]
        SortLabel.enabled = false;
        Debug.logger.Log(JalratoDebug.VALUE, Item_Manager.instance.ModeState);
        Item_Manager.instance.Call_TabList(links, Item_Manager.instance.ModeState);
        
        #endregion
        SortLabel.enabled = true;
    }

    /// <summary>
    /// Switches to shop mode. Does nothing when already in SHOP, so repeat clicks neither reset the
    /// outfit nor replay the animations.
    /// </summary>
    public void Clicked_Shop()
    {
        if (Item_Manager.instance.ModeState == ENUM_GROUP.Mode.SHOP)
            return;

        AManager.instance.cameraColliderDelay(0.3f);
        SortLabel.enabled = false;

        // The save button shows only in inventory mode: it moves out here and back in on
        // Clicked_Dress.
        saveAnim.MoveOut();
        Clicked_Reset();

        // The mode must be set before the tab refresh below, so the list is built in shop mode.
        Item_Manager.instance.ModeState = ENUM_GROUP.Mode.SHOP;

        Debug.Log("상점을 클릭했습니다.");

        Recived_ItemMenuBtn(Item_Manager.instance.selectParts);

        SortLabel.enabled = true;

        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_myroom", 0.35f));

        shopbgAnim.MoveIn();
        dressAnim.MoveOut();


        // The sign slides out, gets the same text id as the shop buttons, and slides back in.
        posnameAnim.MoveOut();
        posnameAnim.GetComponent<UILabel>().text = AManager.instance.get_CommonText(6);
        posnameAnim.MoveIn();
    }

    /// <summary>
    /// Mirror of Clicked_Shop for inventory mode; here the mode is set and the list rebuilt before
    /// the outfit is reset.
    /// </summary>
    public void Clicked_Dress()
    {
        if (Item_Manager.instance.ModeState == ENUM_GROUP.Mode.INVEN)
            return;

        AManager.instance.cameraColliderDelay(0.3f);
        SortLabel.enabled = false;
        Item_Manager.instance.ModeState = ENUM_GROUP.Mode.INVEN;
        Debug.Log("드레스를 클릭했습니다.");

       Recived_ItemMenuBtn(Item_Manager.instance.selectParts);

        saveAnim.MoveIn();
        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_myroom", 0.35f));
        Clicked_Reset();

        SortLabel.enabled = true;

        dressAnim.MoveIn();
        shopbgAnim.MoveOut();


        posnameAnim.MoveOut();
        // Puts back the same text id used for the closet buttons and set in Awake.
        posnameAnim.GetComponent<UILabel>().text = AManager.instance.get_CommonText(249);
        posnameAnim.MoveIn();
    }

    /// <summary>
    /// Refreshes the stats panel if present, empties the worn-parts map and reloads the saved
    /// outfit into the Live2D model, between two Clear calls on its view.
    /// </summary>
    public void Clicked_Reset()
    {
        AManager.instance.cameraColliderDelay(0.5f);

        if (Avata_Manager.instance.StatInfomation != null)
        {
            Avata_Manager.instance.StatInfomation.SetStats();
        }

        AManager.GetManager().Userinfo.partsitems.GetPutOnParts.Clear();

        Live2d_Manager.instance.MODEL.VIEW.Clear(false);
        Live2d_Manager.instance.load_SaveData();
        Live2d_Manager.instance.MODEL.VIEW.Clear(true);

    }

    /// <summary>
    /// Same steps as Clicked_Reset plus a log line, as a coroutine that ends after one more frame.
    /// </summary>
    IEnumerator Clicked_Reset_C()
    {
        Debug.logger.Log(JalratoDebug.FUNC, "Clicked_Reset_C");
        AManager.instance.cameraColliderDelay(0.5f);

        if (Avata_Manager.instance.StatInfomation != null)
        {
            Avata_Manager.instance.StatInfomation.SetStats();
        }

        AManager.GetManager().Userinfo.partsitems.GetPutOnParts.Clear();

        Live2d_Manager.instance.MODEL.VIEW.Clear(false);
        Live2d_Manager.instance.load_SaveData();
        Live2d_Manager.instance.MODEL.VIEW.Clear(true);
        yield return null;
    }

    public void onClicked_Help()
    {
        AManager.instance.cameraColliderDelay(0.2f);
        (AManager.GetManager().baseUI as GamePlay_Base).Open_Help(ENUM_GROUP.SUBMENU.MYROOM);
    }

    /// <summary>
    /// Shows an OK/cancel popup and hands it Save as its callback instead of saving here.
    /// </summary>
    public void Clicked_Save()
    {
        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(259), AManager.instance.get_CommonText(260), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Save));
    }

    /// <summary>
    /// Saves the worn parts and clears the worn and preview flags on every listed slot. It then
    /// marks the part now shown as worn, redraws the grid, pops the submenu and sends the worn list
    /// to the server.
    /// </summary>
    void Save()
    {
        AManager.instance.cameraColliderDelay(1.0f);

        AManager.GetManager().Userinfo.Save_PutOnParts();

        Debug.Log("세이브 되었습니다.");

        // Each entry is copied out, changed and stored back by index, so the list itself holds the
        // cleared flags.
        for (int i = 0; i < Item_Manager.instance.sortPartList.Count; i++)
        {
            PartsSlotInfo partsInfo = Item_Manager.instance.sortPartList[i];

            partsInfo.isPutOn = false;
            partsInfo.preView = false;

            Item_Manager.instance.sortPartList[i] = partsInfo;
        }

        // With a selected slot, that slot is marked worn at its own slotindex; an index outside
        // the list throws, which is caught and only logged, and the toggle is still reset.
        if (Item_Manager.instance.activeParts != null)
        {
            PartsSlotInfo partsInfo = Item_Manager.instance.activeParts.infodata;
            partsInfo.isPutOn = true;
            try
            {
                Item_Manager.instance.sortPartList[partsInfo.slotindex] = partsInfo;
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }
            
            Item_Manager.instance.activeParts.toggle.Set(false, true);
            Item_Manager.instance.isSelectIndex = Item_Manager.instance.activeParts.infodata.slotindex;
        }
        else
        {
            // With no selected slot, the category of the first listed entry decides: if a part of
            // that type is worn, the entry with the same Idx gets both flags. With a HAIR first
            // entry and worn hair Idx 105, the entry with Idx 105 is marked.
            if (Item_Manager.instance.sortPartList.Count > 0)
            {
                PartsSlotInfo partsInfo = Item_Manager.instance.sortPartList[0];

                if (AManager.instance.partsitem.GetPutOnParts.ContainsKey(partsInfo.itemtype))
                {
                    PartsSlotInfo strike = AManager.instance.partsitem.GetPutOnParts[partsInfo.itemtype];

                    partsInfo = Item_Manager.instance.sortPartList.Find(p => p.Idx == strike.Idx);
                    partsInfo.isPutOn = true;
                    partsInfo.preView = true;

                    int index = Item_Manager.instance.sortPartList.FindIndex(slotInfo => slotInfo.Idx == partsInfo.Idx);

                    Item_Manager.instance.sortPartList[index] = partsInfo;
                }
            }
        }

        // Redraws the grid from the updated list before the popup is closed and the server request
        // goes out.
        Item_Manager.instance.partsGrid.Reset(ref Item_Manager.instance.sortPartList);

        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

        // Save_Puton runs Save_Done once the server confirms the value with a VALUE_SET reply.
        savePutOn_Event.request_Puton();
    }

    /// <summary>
    /// Maps the chosen popup entry's position to a SortType: the third entry gives 2. If no entry
    /// matches, 0 is used.
    /// </summary>
    public void Click_Sort()
    {
        AManager.instance.cameraColliderDelay(0.1f);
        Debug.Log("정렬 선택:" + SortLabel.text);

        int ret = 0;

        for (int i = 0; i < PopupList.items.Count; i++)
        {
            if (PopupList.value == PopupList.items[i])
            {
                ret = i;
                break;
            }
        }

        ENUM_GROUP.SortType sort = (ENUM_GROUP.SortType)System.Enum.ToObject(typeof(ENUM_GROUP.SortType), ret);

        Item_Manager.instance.SortReset(sort);
    }

    /// <summary>
    /// Releases dependent managers and listeners, drops references, then destroys this component
    /// and its object. Close calls it last, so instance must not be used after it.
    /// </summary>
    public void Release()
    {
        if(MyRoom_UseNormal.inst != null)
            MyRoom_UseNormal.inst.Release();

        Item_Manager.instance.Release();

        queueMenu.Clear();
        queueMenu = null;
        instance = null;
        shopbgAnim = dressAnim = null;
        Normal_Event.Release();
        Normal_Event = null;
        Parts_Event.Release();
        Parts_Event = null;
        savePutOn_Event.Release();
        savePutOn_Event = null;
        parts_List = null;
        parent = null;
        SortLabel = null;
        SlotCountLabel = null;
        SnapCamera = null;
        saveAnim = null;
        sortPanel = null;
        avataStatAnim = null;
        // Cleared before it is dropped; it was created in load_Atlas, which Start runs.
        partsAtlas.Clear();
        partsAtlas = null;
        posnameAnim = null;
        
        Destroy(this);
        Destroy(this.gameObject);

    }

    #region [new Open/Close funcction]

    /// <summary>
    /// Completes a part purchase: works out the new balance, has Parts_Event send it as gold or
    /// gem, adds the part to the owned lists, sends the owned list and refreshes the slot counter.
    /// With 500 coins and a price of "120", "380" is sent. A price that int.Parse cannot read
    /// throws before anything is sent.
    /// </summary>
    public void Done_PartsItem(PartsSlotInfo obj)
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

        if(obj.priceType == ENUM_GROUP.PRICETYPE.GOLD)
        {
            int gold = AManager.GetManager().Userinfo.basic.Coins - int.Parse(obj.Price);

            Parts_Event.set_CoinItem(gold.ToString(), obj);
            Parts_Event.Request_Coin(gold.ToString());
        }
        else if(obj.priceType == ENUM_GROUP.PRICETYPE.CASH)
        {
            int gold = AManager.GetManager().Userinfo.basic.Cash - int.Parse(obj.Price);

            Parts_Event.set_CashItem(gold.ToString(), obj);
            Parts_Event.Request_Cash(gold.ToString());
        }

        AManager.GetManager().Userinfo.partsitems.Add_PartItems(obj.Idx, false);
        AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(obj.Idx);

        Net_ST.I.Call_PrivateValSet("all_parts", AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyAllParts));

        // Goes through GamePlay_Base.MyRoom, so the counter is refreshed only while that reference
        // is set.
        if ((AManager.GetManager().baseUI as GamePlay_Base).MyRoom != null)
            (AManager.GetManager().baseUI as GamePlay_Base).MyRoom.CallSlotCount();

        Live2d_Manager.instance.MODEL.ObjectView(true);
    }

    /// <summary>
    /// Completes a normal item purchase: the price comes off the local balance and the top menu,
    /// and the new balance is sent as gold or gem. The item count then rises by one, say from 2 to
    /// 3. It is written to the slot, the user's item map, the server and the local JSON file.
    /// </summary>
    public void Done_NormalItem(ItemSlotObject obj)
    {
        if (obj.infodata.PriceType == ENUM_GROUP.PRICETYPE.GOLD)
        {
            AManager.GetManager().Userinfo.basic.Coins -= int.Parse(obj.infodata.Price);
            (AManager.GetManager().baseUI as GamePlay_Base).top_Menu.SetCoin(-int.Parse(obj.infodata.Price));

            Net_ST.I.Register(Normal_Event);
            Net_ST.I.Call_PrivateValSet("gold", AManager.GetManager().Userinfo.basic.Coins.ToString());
        }
        else if (obj.infodata.PriceType == ENUM_GROUP.PRICETYPE.CASH)
        {
            AManager.GetManager().Userinfo.basic.Cash -= int.Parse(obj.infodata.Price);

            (AManager.GetManager().baseUI as GamePlay_Base).top_Menu.SetCash(-int.Parse(obj.infodata.Price));

            Net_ST.I.Register(Normal_Event);
            Net_ST.I.Call_PrivateValSet("gem", AManager.GetManager().Userinfo.basic.Cash.ToString());
        }

        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

        ItemSlotInfo datatemp = obj.infodata;
        datatemp.Count = datatemp.Count + 1;
        obj.WriteItemData(datatemp, obj.infodata.Arraypos,0);

        AManager.GetManager().Userinfo.normalitems.GetNormalItems[datatemp.Idx] = datatemp;

        Debug.Log(AManager.GetManager().Userinfo.normalitems.GetNormalItems[datatemp.Idx].ToString());
        string itemstring = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();
        Net_ST.I.Call_PrivateValSet("normal_items", itemstring);

        AManager.JsonSerialize(AManager.GetManager().Userinfo.normalitems, AManager.NORMALITEM_PATH);
    }

    /// <summary>
    /// Completes a part sale: the sell price is added to coins, so 500 plus "60" gives 560, which
    /// is sent as gold, and the part is removed. If the selected slot was worn, PutOnParts runs
    /// with the sold part. If it was only previewed, the backup part of its type is equipped again,
    /// and a missing type is caught and logged. The owned and worn lists go to the server, and the
    /// selection is cleared and the grid redrawn.
    /// </summary>
    public void Done_SellPartsItem(PartsSlotInfo obj)
    {
        AManager.GetManager().Userinfo.basic.Coins += int.Parse(obj.Sell_Price);
        (AManager.GetManager().baseUI as GamePlay_Base).top_Menu.SetCoin(Mathf.Abs(int.Parse(obj.Sell_Price)));

        #region [노멀 아이템]
        Net_ST.I.Register(Normal_Event);
        Net_ST.I.Call_PrivateValSet("gold", AManager.GetManager().Userinfo.basic.Coins.ToString());

        #endregion



        AManager.GetManager().Userinfo.partsitems.Remove_PartsItem(obj);

        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

        if (Item_Manager.instance.activeParts != null)
        {
            if (Item_Manager.instance.activeParts.infodata.isPutOn)
            {              
                Item_Manager.instance.PutOnParts(ref obj);
            }
            else if (Item_Manager.instance.activeParts.toggle.value)
            {
                Debug.Log("토글상태가 켜져 있는 상태.");
                try
                {
                    Avata_Manager.instance.setEquip(AManager.GetManager().Userinfo.partsitems.BackUpParts[Item_Manager.instance.activeParts.infodata.itemtype],
                           ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
                }
                catch (System.Exception)
                {
                    Debug.LogError("아이템스타일이 존재하지 않습니다.");
                }
            }
        }

        #region [Parts Item]

        Net_ST.I.Call_PrivateValSet("all_parts", AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyAllParts));
        Net_ST.I.Call_PrivateValSet("puton_parts", AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyPutOnParts));

        #endregion

        if ((AManager.GetManager().baseUI as GamePlay_Base).MyRoom != null)
            (AManager.GetManager().baseUI as GamePlay_Base).MyRoom.CallSlotCount();

        if (Item_Manager.instance.activeParts != null)
        {
            Item_Manager.instance.activeParts.toggle.Set(false, true);
        }
        Item_Manager.instance.activeParts = null;

        Item_Manager.instance.partsGrid.Reset(ref Item_Manager.instance.sortPartList);


        Live2d_Manager.instance.MODEL.ObjectView(true);
    }


    #endregion
    #endregion
    #endregion
}
