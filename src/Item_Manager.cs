/*
 * Drives the item panel of the costume screen: it keeps a pool of item slot objects, a row of tab
 * buttons and a parts list view, and fills them from the user data held by AManager. Opening a
 * part category through Call_TabList clears the slots, opens the matching tabs and switches the
 * first tab on. Picking a tab through Call_Tab either fills pooled slots with normal items or
 * rebuilds sortPartList through SortReset. Each sort collects entries from the shop map or the
 * inventory map depending on ModeState, groups and orders them by Idx, and hands sortPartList to
 * partsGrid.Reset. PutOnParts and setPut keep the worn and preview flags in step between the
 * inventory map and sortPartList, and Release tears everything down before a scene change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class Item_Manager : MonoBehaviour
{
    /// <summary>
    /// 아이템 표시 방식 초기상태 변수
    /// </summary>
    ENUM_GROUP.SortType sorttype;

    /// <summary>
    /// 코스튬 화면의 모드.
    /// 1.아이템 판매용 2.인벤토리 용으로 사용
    /// </summary>
    public ENUM_GROUP.Mode ModeState;

    /// <summary>
    /// Set by Call_TabList_C to the part category whose tabs are currently open.
    /// </summary>
    public PartsLink.PARTS selectParts;

    /// <summary>
    /// Backing field of the instance property; Release clears it through the setter.
    /// </summary>
    static Item_Manager current;
    /// <summary>
    /// Lazy lookup: returns the cached manager if there is one. Otherwise it takes the first
    /// Item_Manager found in the scene, and failing that it creates a GameObject named Item_Manager
    /// carrying a new component.
    /// </summary>
    public static Item_Manager instance
    {
        get
        {
            if (current == null)
                current = FindObjectOfType(typeof(Item_Manager)) as Item_Manager;

            if (current == null)
            {
                GameObject mgr = new GameObject("Item_Manager");
                current = mgr.AddComponent(typeof(Item_Manager)) as Item_Manager;
            }
            return current;
        }

        // Lets Release drop the cached reference, so the next get searches the scene or creates a
        // manager again.
        set
        {
            current = value;
        }
    }

    //아이템 분류 탭
    public List<TabBtnObject> tabBtnList;

    //아이템 표시 슬롯
    public List<ItemSlotObject> itemslotList;

    /// <summary>
    /// Shared output of every sort: each Sort_ method appends to it and passes it by ref to
    /// partsGrid.Reset. PutOnParts and setPut also edit its entries in place.
    /// </summary>
    public List<PartsSlotInfo> sortPartList; // 정렬 작업후 Dictionary에서 가져오는 파츠종류별 정렬 List

    // 슬롯 및 탭 UIGrid
    private UIGrid slotgrid;
    private UIGrid tabgrid;
    /// <summary>
    /// Parts list view: Start creates it, SortReset disables it, and each sort refills it through
    /// Reset with sortPartList.
    /// </summary>
    public CListViewParts partsGrid;

    /// <summary>
    /// 특정 탭 모드에서 선택한 인덱스
    /// -1 = 초기화, 0이상 = 인덱스
    /// </summary>
    public int isSelectIndex = 0;

    /// <summary>
    /// 아이템 카테고리별, 선택한 아이템 타입
    /// </summary>
    public ENUM_GROUP.ITEMTYPE isSelectitemtype;

    public PartsSlotObject activeParts;

    /// <summary>
    /// Server message handler; its Event method logs value tokens and forwards every other message
    /// type to AManager.
    /// </summary>
    ItemEvent itemEvent = new ItemEvent();
    /// <summary>
    /// Looks up the UI under the object named Item Panel, so that object and the named children
    /// have to exist or the Find and FindChild chains throw. The tab list reserves room for four,
    /// but only the first two tab slots are added; Call_TabList_C uses indexes 0 and 1.
    /// </summary>
    void Awake()
    {
        tabBtnList = new List<TabBtnObject>(4);
        Transform obj = GameObject.Find("Item Panel").transform;
        tabBtnList.Add(obj.FindChild("tab list/tabslot1").GetComponent<TabBtnObject>());
        tabBtnList.Add(obj.FindChild("tab list/tabslot2").GetComponent<TabBtnObject>());

        //아이템 슬롯 Grid
        slotgrid = obj.FindChild("slot list/Grid").GetComponent<UIGrid>();
        partsGrid = obj.FindChild("slot partslist/Grid").GetComponent<CListViewParts>();

        //탭 리스트 Grid
        tabgrid = obj.FindChild("tab list").GetComponent<UIGrid>();

        //정렬 리스트.
        sortPartList = new List<PartsSlotInfo>();
    }


    void Start()
    {
        Debug.logger.Log(JalratoDebug.START,name + "/" + typeof(Item_Manager));
        partsGrid.Create();
        // Call_TabList runs only SlotClear before its first yield, so the Disable below takes
        // effect before the tabs are opened on a later frame.
        Call_TabList(PartsLink.PARTS.Other, ModeState);
        partsGrid.Disable();
    }

    /// <summary>
    /// 빈 List 없을때 null 반환
    /// </summary>
    /// <returns></returns>
    public ItemSlotObject getItemSlot()
    {
        // A slot counts as free while its GameObject is inactive, and the first free one in list
        // order is returned. CreateItemSlot has to run first, since itemslotList is null until
        // then.
        for (int i = 0; i < itemslotList.Count; i++)
        {
            if (!itemslotList[i].gameObject.activeInHierarchy)
            {
                return itemslotList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// count : 생성할 카운트
    /// </summary>
    /// <param name="count"></param>
    public void CreateItemSlot(int count)
    {
        // New slots are parented to this grid, which is found by its full path from MyRoom Panel.
        Transform obj = GameObject.Find("MyRoom Panel/Item Panel/slot list/Grid").transform;
        ItemSlotObject _prefab = Resources.Load<ItemSlotObject>("Prefabs/itemslot");

        itemslotList = new List<ItemSlotObject>();
        for (int i = 0; i < count; i++)
        {
            itemslotList.Add(Instantiate(_prefab) as ItemSlotObject);
            // Slots start inactive, so getItemSlot treats every new slot as free.
            itemslotList[i].gameObject.SetActive(false);
            itemslotList[i].transform.parent = obj;
            // Position and scale are reset after reparenting, so each slot sits at the grid origin
            // at unit scale until the grid lays it out.
            itemslotList[i].transform.localPosition = Vector3.zero;
            itemslotList[i].transform.localScale = Vector3.one;
        }
        _prefab = null;
        // The scroll view is reset so the list starts at its first row.
        UIScrollView _scroll = GameObject.Find("MyRoom Panel/Item Panel/slot list").GetComponent<UIScrollView>();
        _scroll.ResetPosition();

        // The prefab reference was dropped just above, so this method no longer holds the loaded
        // asset when unused assets are released.
        Resources.UnloadUnusedAssets();

    }

    /// <summary>
    /// 탭의 파츠 버튼(상체,하체...)을 클릭하면 해당 함수가 호출됨
    /// </summary>
    /// <param name="_info"></param>
    public void Call_Parts(PartsSlotInfo _info)
    {
        // Only logs the name of the clicked part.
        Debug.Log(_info.Name + "파츠템을 클릭하였습니다.");
    }

    /// <summary>
    /// 아이템 버튼을 클릭하면 해당 함수가 호출됨
    /// </summary>
    /// <param name="_info"></param>
    public void Call_Item(ItemSlotInfo _info)
    {
        Debug.Log(_info.Name + "아이템을 클릭하였습니다.");
    }

    public void Call_Tab(TabBtnObject _info)
    {
        // Runs the tab switch as a coroutine so that it can wait a frame between clearing the
        // slots and refilling them.
        StartCoroutine(Call_Tab_C(_info));
    }

    /// <summary>
    /// 해당 함수는 탭 버튼을 클릭시 호출되는 함수
    /// </summary>
    public ENUM_GROUP.ITEMTYPE itemState;
    /// <summary>
    /// Records the tab type and marks nothing as selected (-1). It then switches off and hides
    /// every pooled slot and waits a frame. Finally it fills either the normal-item slots (ETC tab)
    /// or the parts list (every other type).
    /// </summary>
    IEnumerator Call_Tab_C(TabBtnObject _info)
    {
        //탭 타입이 변경되었을경우 1회 호출
        if (itemState != _info.tabInfo.type)
        {
            itemState = _info.tabInfo.type;
        }

        isSelectIndex = -1;

        // 아이템 슬롯 초기화
        if (itemslotList != null)
        {
            for (int i = 0; i < itemslotList.Count; i++)
            {
                // Each slot's toggle is switched off before the slot is hidden, so no slot is
                // still selected when getItemSlot hands it out again.
                itemslotList[i].toggle.Set(false, true);
                itemslotList[i].gameObject.SetActive(false);
            }
        }

        yield return null;

        if (_info.tabInfo.type == ENUM_GROUP.ITEMTYPE.ETC)
        {

            UIScrollView scrollParts = GameObject.Find("MyRoom Panel/Item Panel/slot partslist").GetComponent<UIScrollView>();
            // The parts list is hidden for the ETC tab, which shows normal items in the slot list
            // instead.
            scrollParts.gameObject.SetActive(false);
            yield return null;

            // Each slot gets its position index and a delay 0.02 larger than the one before. The
            // first item is written with index 0 and delay 0.02, the second with 1 and 0.04, and
            // the third with 2 and 0.06.
            float delay = 0.0f;
            int i = 0;
            // dictionary 파싱(my inven)
            foreach (KeyValuePair<int, ItemSlotInfo> itemSlotInfo in AManager.GetManager().Userinfo.normalitems.GetNormalItems)
            {
                // Takes the next free pooled slot, so the pool needs at least as many slots as
                // there are normal items.
                ItemSlotObject temp = getItemSlot();
                temp.WriteItemData(itemSlotInfo.Value, i++, delay += 0.02f);
                temp.gameObject.SetActive(true);
            }

            UIScrollView scrollItem = GameObject.Find("MyRoom Panel/Item Panel/slot list").GetComponent<UIScrollView>();
            // The scroll view and grid are reset after all slots are active, so the layout
            // includes every filled slot.
            scrollItem.enabled = true;
            scrollItem.ResetPosition();
            slotgrid.Reposition();
            yield return null;

        }
        else //its Tops or bottom or etc
        {
            UIScrollView scrollParts = GameObject.Find("MyRoom Panel/Item Panel/slot partslist").GetComponent<UIScrollView>();
            // Every tab type other than ETC shows the parts list view.
            scrollParts.gameObject.SetActive(true);

            // Release sets sortPartList to null; in that case the tab switch stops here after
            // logging an error.
            if (sortPartList == null)
            {
                Debug.LogError("정렬 아이템 리스트가 Null 입니다.");
                yield break;
            }
            sortPartList.Clear();

            //재정렬 실패할 경우, 그리드 비활성화
            try
            {
                // The type is stored before sorting because every Sort_ method reads
                // isSelectitemtype to choose which bucket of the map to read.
                isSelectitemtype = _info.tabInfo.type;
                // Reapplies the last chosen sort order to the new item type; before any SortReset
                // call, sorttype holds the enum's default value.
                SortReset(sorttype);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Error :" + e.ToString());
                // When the sort throws, the parts list is left disabled.
                partsGrid.Disable();
            }

            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// 파츠 슬롯의 종류에 따라 탭 세팅
    /// </summary>
    /// <param name="parts"></param>
    public void Call_TabList(PartsLink.PARTS parts, ENUM_GROUP.Mode mode)
    {
        // Runs as a coroutine: SlotClear happens at once, and the tab setup follows one frame
        // later.
        StartCoroutine(Call_TabList_C(parts, mode));
    }
    /// <summary>
    /// Closes every tab and hides the slots, waits one frame, then opens the tab or tabs for the
    /// category and switches the first tab's toggle on.
    /// </summary>
    IEnumerator Call_TabList_C(PartsLink.PARTS parts, ENUM_GROUP.Mode mode)
    {
        Debug.logger.Log(JalratoDebug.FUNC, parts + "/" + mode);
        SlotClear();
        yield return null;

        isSelectIndex = -1;
        selectParts = parts;

        // Hand is the only category that opens two tabs (left and right hand). Socks opens none,
        // and categories without a case open none either, yet the first tab's toggle is still set
        // on below.
        switch (selectParts)
        {
            case PartsLink.PARTS.Other:
                //아이템 카테고리 탭 X
                tabBtnList[0].Open(ENUM_GROUP.ITEMTYPE.ETC, true);
                break;
            case PartsLink.PARTS.HAIR:
                tabBtnList[0].Open(ENUM_GROUP.ITEMTYPE.HAIR, true);
                break;
            case PartsLink.PARTS.TOP:
                tabBtnList[0].Open(ENUM_GROUP.ITEMTYPE.TOPS, true);
                break;
            case PartsLink.PARTS.BOTTOM:
                tabBtnList[0].Open(ENUM_GROUP.ITEMTYPE.BOTTOM, true);
                break;
            case PartsLink.PARTS.Socks:
                break;
            case PartsLink.PARTS.Hand:
                tabBtnList[0].Open(ENUM_GROUP.ITEMTYPE.LEFT_HAND, true);
                tabBtnList[1].Open(ENUM_GROUP.ITEMTYPE.RIGHT_HAND, false);
                break;
            case PartsLink.PARTS.HAIR_ACCESSARY:
                tabBtnList[0].Open(ENUM_GROUP.ITEMTYPE.HAIRACCESSORY, true);
                break;
        }

        // Done after the switch, so the first tab ends up switched on whichever category was
        // opened.
        tabBtnList[0].toggle.Set(true, true);
        yield return null;
        
        yield break;
    }

    /// <summary>
    /// 열린 슬롯 창을 초기화함
    /// </summary>
    void SlotClear()
    {
        //아이템 슬롯 Clear 
        if (itemslotList != null)
        {
            // Hides every pooled slot; itemslotList is null until CreateItemSlot has run, hence
            // the check above.
            for (int i = 0; i < itemslotList.Count; i++)
            {
                itemslotList[i].gameObject.SetActive(false);
            }
        }

        //아이템 탭 Clear
        for (int i = 0; i < tabBtnList.Count; i++)
        {
            // Every tab is closed here; Call_TabList_C then reopens only the ones its category
            // needs.
            tabBtnList[i].Close();
        }
    }

    // 정렬타입 변경
    public void SortReset(ENUM_GROUP.SortType sort)
    {
        // Stores the sort, empties sortPartList and disables the grid, then runs one Sort_ method
        // that refills the list and calls partsGrid.Reset. A SortType without a case leaves the
        // list empty and the grid disabled.
        Debug.logger.Log(JalratoDebug.FUNC, "SortReset : " + sort);

        // The stored value is the one Call_Tab_C passes back in when the tab changes.
        instance.sorttype = sort;
        sortPartList.Clear();
        partsGrid.Disable();

        switch (sort)
        {
            case ENUM_GROUP.SortType.Idx:
                Sort_Idx();
                break;
            case ENUM_GROUP.SortType.Coin:
                Sort_Coin();
                break;
            case ENUM_GROUP.SortType.Cash:
                Sort_Cash();
                break;
            case ENUM_GROUP.SortType.Normal:
                Sort_Normal();
                break;
            case ENUM_GROUP.SortType.Casual:
                Sort_Casual();
                break;
            case ENUM_GROUP.SortType.Femenin:
                Sort_Femenin();
                break;
            case ENUM_GROUP.SortType.Classic:
                Sort_Classic();
                break;
            case ENUM_GROUP.SortType.Sexy:
                Sort_Sexy();
                break;
        }
    }

    // 번호순
    void Sort_Idx()
    {
        // Collects every entry of the selected item type across all its style buckets. In SHOP
        // mode it reads mapPartsSort and keeps only entries with isShopOpen; otherwise it reads
        // mapInvenPartsSort with no filter. It then orders by Idx ascending, so Idx 30, 12 and 21
        // become 12, 21, 30. Any exception is only logged, and the grid stays as SortReset left
        // it.
        try
        {
            if (instance.ModeState == ENUM_GROUP.Mode.SHOP)
            {
                foreach (var styleDict in AManager.mapPartsSort[isSelectitemtype])
                {
                    foreach (var data in styleDict.Value)
                    {
                        if (!data.isShopOpen)
                        {
                            continue;
                        }
                        sortPartList.Add(data);
                    }
                }
            }
            else
            {
                foreach (var styleDict in AManager.mapInvenPartsSort[isSelectitemtype])
                {
                    foreach (var data in styleDict.Value)
                    {
                        sortPartList.Add(data);
                    }
                }
            }

            sortPartList.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });

            partsGrid.Reset(ref sortPartList);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error :" + e.ToString());
        }
    }

    /// <summary>
    /// Scratch buckets shared by Sort_Coin and Sort_Cash; both clear them before filling, and
    /// Release drops them.
    /// </summary>
    List<PartsSlotInfo> shopcoin = new List<PartsSlotInfo>();
    List<PartsSlotInfo> shopcash = new List<PartsSlotInfo>();
    // 코인순
    void Sort_Coin()
    {
        // Splits the entries by priceType into a coin bucket and a cash bucket, sorts each by Idx,
        // and appends coin first, then cash. For example, Idx 5 (cash), 9 (coin) and 2 (coin) give
        // 2, 9, 5. Entries with any other priceType are left out, and SHOP mode also skips entries
        // whose isShopOpen is false.
        try
        {
            shopcoin.Clear();
            shopcash.Clear();

            if (instance.ModeState == ENUM_GROUP.Mode.SHOP)
            {
                foreach (var styleDict in AManager.mapPartsSort[isSelectitemtype])
                {
                    foreach (var data in styleDict.Value)
                    {
                        if (!data.isShopOpen)
                        {
                            continue;
                        }
                        else if (data.priceType == ENUM_GROUP.PRICETYPE.COIN)
                        {
                            shopcoin.Add(data);
                        }
                        else if (data.priceType == ENUM_GROUP.PRICETYPE.CASH)
                        {
                            shopcash.Add(data);
                        }
                    }
                }
            }
            else
            {
                foreach (var styleDict in AManager.mapInvenPartsSort[isSelectitemtype])
                {
                    foreach (var data in styleDict.Value)
                    {
                        if (data.priceType == ENUM_GROUP.PRICETYPE.COIN)
                        {
                            shopcoin.Add(data);
                        }
                        else if (data.priceType == ENUM_GROUP.PRICETYPE.CASH)
                        {
                            shopcash.Add(data);
                        }
                    }
                }
            }

            if (shopcoin.Count > 0)
            {
                shopcoin.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });
                sortPartList.AddRange(shopcoin);
            }
            if (shopcash.Count > 0)
            {
                shopcash.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });
                sortPartList.AddRange(shopcash);
            }

            partsGrid.Reset(ref sortPartList);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error :" + e.ToString());
        }
    }

    //캐쉬순
    void Sort_Cash()
    {
        // Groups the same way as Sort_Coin but appends the cash bucket first. For example, Idx 5
        // (cash), 9 (coin) and 2 (coin) give 5, 2, 9.
        try
        {
            shopcoin.Clear();
            shopcash.Clear();

            if (instance.ModeState == ENUM_GROUP.Mode.SHOP)
            {
                foreach (var styleDict in AManager.mapPartsSort[isSelectitemtype])
                {
                    foreach (var data in styleDict.Value)
                    {
                        if (!data.isShopOpen)
                        {
                            continue;
                        }
                        else if (data.priceType == ENUM_GROUP.PRICETYPE.COIN)
                        {
                            shopcoin.Add(data);
                        }
                        else if (data.priceType == ENUM_GROUP.PRICETYPE.CASH)
                        {
                            shopcash.Add(data);
                        }
                    }
                }
            }
            else
            {
                foreach (var styleDict in AManager.mapInvenPartsSort[isSelectitemtype])
                {
                    foreach (var data in styleDict.Value)
                    {
                        if (data.priceType == ENUM_GROUP.PRICETYPE.COIN)
                        {
                            shopcoin.Add(data);
                        }
                        else if (data.priceType == ENUM_GROUP.PRICETYPE.CASH)
                        {
                            shopcash.Add(data);
                        }
                    }
                }
            }

            if (shopcash.Count > 0)
            {
                shopcash.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });
                sortPartList.AddRange(shopcash);
            }
            if (shopcoin.Count > 0)
            {
                shopcoin.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });
                sortPartList.AddRange(shopcoin);
            }

            partsGrid.Reset(ref sortPartList);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error :" + e.ToString());
        }
    }

    // 노멀
    void Sort_Normal()
    {
        // Each style sort puts the chosen style's bucket first and then the others in the fixed
        // order normal, casual, feminine, classic, sexy; SortStyle_Default has already ordered
        // each bucket by Idx. Entries whose style is none of these five are left out.
        SortStyle_Default();

        if (shopnormal.Count > 0)
        {
            sortPartList.AddRange(shopnormal);
        }
        if (shopcasual.Count > 0)
        {
            sortPartList.AddRange(shopcasual);
        }
        if (shopfemenin.Count > 0)
        {
            sortPartList.AddRange(shopfemenin);
        }
        if (shopclassic.Count > 0)
        {
            sortPartList.AddRange(shopclassic);
        }
        if (shopsexy.Count > 0)
        {
            sortPartList.AddRange(shopsexy);
        }

        partsGrid.Reset(ref sortPartList);
    }

    // 캐주얼
    void Sort_Casual()
    {
        // Resulting order: casual, normal, feminine, classic, sexy.
        SortStyle_Default();

        if (shopcasual.Count > 0)
        {
            sortPartList.AddRange(shopcasual);
        }
        if (shopnormal.Count > 0)
        {
            sortPartList.AddRange(shopnormal);
        }
        if (shopfemenin.Count > 0)
        {
            sortPartList.AddRange(shopfemenin);
        }
        if (shopclassic.Count > 0)
        {
            sortPartList.AddRange(shopclassic);
        }
        if (shopsexy.Count > 0)
        {
            sortPartList.AddRange(shopsexy);
        }

        partsGrid.Reset(ref sortPartList);
    }

    // 페미닌
    void Sort_Femenin()
    {
        // Resulting order: feminine, normal, casual, classic, sexy.
        SortStyle_Default();

        if (shopfemenin.Count > 0)
        {
            sortPartList.AddRange(shopfemenin);
        }
        if (shopnormal.Count > 0)
        {
            sortPartList.AddRange(shopnormal);
        }
        if (shopcasual.Count > 0)
        {
            sortPartList.AddRange(shopcasual);
        }
        if (shopclassic.Count > 0)
        {
            sortPartList.AddRange(shopclassic);
        }
        if (shopsexy.Count > 0)
        {
            sortPartList.AddRange(shopsexy);
        }

        partsGrid.Reset(ref sortPartList);
    }

    // 클래식
    void Sort_Classic()
    {
        // Resulting order: classic, normal, casual, feminine, sexy, so a classic entry with Idx 40
        // comes before a normal one with Idx 3.
        SortStyle_Default();

        if (shopclassic.Count > 0)
        {
            sortPartList.AddRange(shopclassic);
        }
        if (shopnormal.Count > 0)
        {
            sortPartList.AddRange(shopnormal);
        }
        if (shopcasual.Count > 0)
        {
            sortPartList.AddRange(shopcasual);
        }
        if (shopfemenin.Count > 0)
        {
            sortPartList.AddRange(shopfemenin);
        }
        if (shopsexy.Count > 0)
        {
            sortPartList.AddRange(shopsexy);
        }

        partsGrid.Reset(ref sortPartList);
    }

    // 섹시
    void Sort_Sexy()
    {
        // Resulting order: sexy, normal, casual, feminine, classic.
        SortStyle_Default();

        if (shopsexy.Count > 0)
        {
            sortPartList.AddRange(shopsexy);
        }
        if (shopnormal.Count > 0)
        {
            sortPartList.AddRange(shopnormal);
        }
        if (shopcasual.Count > 0)
        {
            sortPartList.AddRange(shopcasual);
        }
        if (shopfemenin.Count > 0)
        {
            sortPartList.AddRange(shopfemenin);
        }
        if (shopclassic.Count > 0)
        {
            sortPartList.AddRange(shopclassic);
        }

        partsGrid.Reset(ref sortPartList);
    }

    /// <summary>
    /// One bucket per PARTS_STYLE value, filled by SortStyle_Default and read by the five style
    /// sorts.
    /// </summary>
    List<PartsSlotInfo> shopnormal = new List<PartsSlotInfo>();
    List<PartsSlotInfo> shopcasual = new List<PartsSlotInfo>();
    List<PartsSlotInfo> shopfemenin = new List<PartsSlotInfo>();
    List<PartsSlotInfo> shopclassic = new List<PartsSlotInfo>();
    List<PartsSlotInfo> shopsexy = new List<PartsSlotInfo>();
    void SortStyle_Default()
    {
        // Empties all five buckets and puts each entry of the selected item type into the bucket
        // of its Style.itemstyle; SHOP mode skips entries whose isShopOpen is false. It then
        // orders every bucket by Idx. It does not touch sortPartList, because the caller appends
        // the buckets. On an exception the error is logged, and the caller appends whatever the
        // buckets hold.
        try
        {
            shopnormal.Clear();
            shopcasual.Clear();
            shopfemenin.Clear();
            shopclassic.Clear();
            shopsexy.Clear();

            if (instance.ModeState == ENUM_GROUP.Mode.SHOP)
            {
                foreach (var styleDict in AManager.mapPartsSort[isSelectitemtype])
                {
                    foreach (var data in styleDict.Value)
                    {
                        if (!data.isShopOpen)
                        {
                            continue;
                        }
                        else
                        {
                            switch (data.Style.itemstyle)
                            {
                                case ENUM_GROUP.PARTS_STYLE.normal:
                                    shopnormal.Add(data);
                                    break;
                                case ENUM_GROUP.PARTS_STYLE.casual:
                                    shopcasual.Add(data);
                                    break;
                                case ENUM_GROUP.PARTS_STYLE.feminine:
                                    shopfemenin.Add(data);
                                    break;
                                case ENUM_GROUP.PARTS_STYLE.classic:
                                    shopclassic.Add(data);
                                    break;
                                case ENUM_GROUP.PARTS_STYLE.sexy:
                                    shopsexy.Add(data);
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var styleDict in AManager.mapInvenPartsSort[isSelectitemtype])
                {
                    foreach (var data in styleDict.Value)
                    {
                        switch (data.Style.itemstyle)
                        {
                            case ENUM_GROUP.PARTS_STYLE.normal:
                                shopnormal.Add(data);
                                break;
                            case ENUM_GROUP.PARTS_STYLE.casual:
                                shopcasual.Add(data);
                                break;
                            case ENUM_GROUP.PARTS_STYLE.feminine:
                                shopfemenin.Add(data);
                                break;
                            case ENUM_GROUP.PARTS_STYLE.classic:
                                shopclassic.Add(data);
                                break;
                            case ENUM_GROUP.PARTS_STYLE.sexy:
                                shopsexy.Add(data);
                                break;
                        }
                    }
                }
            }

            if (shopnormal.Count > 0)
            {
                shopnormal.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });
            }
            if (shopcasual.Count > 0)
            {
                shopcasual.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });
            }
            if (shopfemenin.Count > 0)
            {
                shopfemenin.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });
            }
            if (shopclassic.Count > 0)
            {
                shopclassic.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });
            }
            if (shopsexy.Count > 0)
            {
                shopsexy.Sort(delegate (PartsSlotInfo a, PartsSlotInfo b) { return a.Idx.CompareTo(b.Idx); });
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error :" + e.ToString());
        }
    }

    /// <summary>
    /// 파츠착용해제/업데이트  
    /// </summary>
    public void PutOnParts(ref PartsSlotInfo obj)
    {
        // 착용중 파츠 수정
        for (int i = 0; i < AManager.mapInvenPartsSort[obj.itemtype][obj.Style.itemstyle].Count; i++)
        {
            // Takes off everything of obj's kind and puts a fallback part on. First it clears the
            // worn and preview flags in obj's inventory bucket (same item type and style) and in
            // the shown sortPartList. Then it removes obj's type from GetPutOnParts and obj's Idx
            // from MyPutOnParts. Finally it applies the type's fixed part or the accessory and
            // hand handler. Each entry here is read, changed and written back at index i.
            PartsSlotInfo _info = AManager.mapInvenPartsSort[obj.itemtype][obj.Style.itemstyle][i];
            _info.isPutOn = false;
            _info.preView = false;
            AManager.mapInvenPartsSort[obj.itemtype][obj.Style.itemstyle][i] = _info;
        }
        for (int i = 0; i < sortPartList.Count; i++)
        {
            // The whole shown list is cleared, so no row of the current view stays marked as worn
            // or previewed.
            PartsSlotInfo _info = sortPartList[i];
            _info.isPutOn = false;
            _info.preView = false;
            sortPartList[i] = _info;
        }

        // 할인템 착용몰록에서 temp값 제거후, 정상적인 착용 진행
        AManager.GetManager().Userinfo.partsitems.GetPutOnParts.Remove(obj.itemtype);
        AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Remove(obj.Idx);

        switch (obj.itemtype)
        {
            case ENUM_GROUP.ITEMTYPE.HAIR:
                // For these five types the replacement is the sortPartList entry with a fixed Idx:
                // 120 for HAIR, 201 for FACE, 343 for TOPS, 443 for BOTTOM and 501 for SHOES.
                // Because it is looked up in the shown list, it has to be among the entries of the
                // current tab. It is equipped through Avata_Manager in INVEN mode and then marked
                // as worn by setPut.
                PartsSlotInfo vo = sortPartList.Find(o => o.Idx == 120);
                Avata_Manager.instance.setEquip(vo, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
                setPut(vo);
                break;
            case ENUM_GROUP.ITEMTYPE.FACE:
                vo = sortPartList.Find(o => o.Idx == 201);
                Avata_Manager.instance.setEquip(vo, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
                setPut(vo);
                break;
            case ENUM_GROUP.ITEMTYPE.TOPS:
                vo = sortPartList.Find(o => o.Idx == 343);
                Avata_Manager.instance.setEquip(vo, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
                setPut(vo);
                break;
            case ENUM_GROUP.ITEMTYPE.BOTTOM:
                vo = sortPartList.Find(o => o.Idx == 443);
                Avata_Manager.instance.setEquip(vo, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
                setPut(vo);
                break;
            case ENUM_GROUP.ITEMTYPE.SHOES:
                vo = sortPartList.Find(o => o.Idx == 501);
                Avata_Manager.instance.setEquip(vo, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
                setPut(vo);
                break;
            case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY:
            case ENUM_GROUP.ITEMTYPE.LEFT_HAND:
            case ENUM_GROUP.ITEMTYPE.RIGHT_HAND:
                // Hair accessory and hand types get no fixed part; Avata_Manager handles them,
                // with obj passed by ref. Any other type only has its flags and worn records
                // cleared.
                Avata_Manager.instance.setNotDefault_SellParts(ref obj);
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Adds obj's Idx to MyPutOnParts and sets isPutOn and preView on obj's entry, both in the
    /// inventory map (bucket of obj's item type and style) and in sortPartList. Each entry is found
    /// by matching Idx, so it has to exist in both lists.
    /// </summary>
    void setPut(PartsSlotInfo obj)
    {
        AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Add(obj.Idx);

        int searchIndex = AManager.mapInvenPartsSort[obj.itemtype][obj.Style.itemstyle].
                                        FindIndex(x => x.Idx == obj.Idx);
        PartsSlotInfo _info = AManager.mapInvenPartsSort[obj.itemtype][obj.Style.itemstyle][searchIndex];
        _info.isPutOn = true;
        _info.preView = true;
        AManager.mapInvenPartsSort[obj.itemtype][obj.Style.itemstyle][searchIndex] = _info;

        // Same read, change and write-back step for the shown list, so that sortPartList agrees
        // with the inventory map.
        searchIndex = sortPartList.FindIndex(x => x.Idx == obj.Idx);
        _info = sortPartList[searchIndex];
        _info.isPutOn = true;
        _info.preView = true;
        sortPartList[searchIndex] = _info;
    }
    /// <summary>
    /// 아이템 획득후 아이템 추가.
    /// </summary>
    /// <param name="idx"></param>
    public void set_AddNormalItem(int idx, int cnt)
    {

    }

    public void set_AddPartsItem(int idx)
    {

    }

    /// <summary>
    /// 보유한 데이터 전부 Release
    /// 씬 이동시 사용
    /// </summary>
    public void Release()
    {
        // Prepares for a scene change: destroys the tab objects, empties and drops the lists and
        // bucket references, clears the static instance, then destroys this component and its
        // GameObject.
        if (tabBtnList != null)
        {
            for (int i = 0; i < tabBtnList.Count; i++)
            {
                Destroy(tabBtnList[i].gameObject);
            }
            tabBtnList.Clear();
        }

        if (sortPartList != null)
        {
            sortPartList.Clear();
        }
        sortPartList = null;

        // 아이템 슬롯 List Release
        if (itemslotList != null)
        {
            itemslotList.Clear();
        }
        itemslotList = null;
        tabBtnList = null;
        // Goes through the setter, so the next read of instance searches the scene or creates a
        // new manager.
        instance = null;
        slotgrid = null;
        tabgrid = null;
        activeParts = null;
        shopcoin.Clear();
        shopcash.Clear();
        shopnormal.Clear();
        shopcasual.Clear();
        shopfemenin.Clear();
        shopclassic.Clear();
        shopsexy.Clear();
        shopcoin = null;
        shopcash = null;
        shopnormal = null;
        shopcasual = null;
        shopfemenin = null;
        shopclassic = null;
        shopsexy = null;
        Destroy(this);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// For ARRAY_VALUE_SET and VALUE_SET, the message is cast to MSG_paser and its next token is
    /// logged. Every other message type goes to AManager.instance.Server_ErrorMsg.
    /// </summary>
    public class ItemEvent : MonoBehaviour_Event
    {
        public override void Event(MSG_TYPE _msg_type, object _msg)
        {
            string strTemp = string.Empty;
            switch (_msg_type)
            {
                case MSG_TYPE.ARRAY_VALUE_SET:
                    {
                        // The cast expects these message types to carry a MSG_paser; any other
                        // object here throws InvalidCastException.
                        strTemp = ((MSG_paser)_msg).NextTocken();
                        Debug.Log(strTemp);
                        break;
                    }
                case MSG_TYPE.VALUE_SET:
                    {
                        strTemp = ((MSG_paser)_msg).NextTocken();
                        Debug.Log(strTemp);
                        break;
                    }
                default:
                    AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                    break;
            }
        }
    }
}
