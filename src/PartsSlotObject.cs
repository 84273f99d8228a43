/*
 * Drives one slot in the avatar-parts list: writePartsData fills its icon, labels, price and style
 * from a PartsSlotInfo, and Start shows buy controls in SHOP mode or sell controls in INVEN mode.
 * Buying and selling each open a confirmation popup, then ask the server through Net_ST to set a
 * new absolute gold or gem total, with this object registered as listener and the follow-up step
 * stored in CallBack. When the server answers VALUE_SET, Event runs that step, which updates local
 * money and part lists and may queue a further request and step. Item_Manager.activeParts and
 * isSelectIndex are shared state marking the selected slot.
 */
using UnityEngine;
using System;

public class PartsSlotObject : MonoBehaviour_Event
{
    
    /// <summary>
    /// The part this slot shows, set by writePartsData; the buy and sell callbacks read Price and
    /// Sell_Price from it again when the reply arrives.
    /// </summary>
    public PartsSlotInfo infodata;
    public UISprite IconSprite;

    public UIToggle toggle;

    /// <summary>
    /// In SHOP mode only BuyObject is shown; in INVEN mode either SellObject or DisableObject is
    /// shown instead.
    /// </summary>
    public GameObject BuyObject;
    public UISprite PriceSprite;
    public CListViewParts listviewParts;
    public GameObject SellObject;
    public GameObject DisableObject;

    public NguiAnim nguiAnim;

    public UISprite PutonTexture;

    public Infomation_Message descript;

    public NGUILink gui;

    [System.Serializable]
    public class NGUILink{
        public UILabel name;
        public UILabel style;
        public UILabel statName;
        public UILabel statValue;
        public UILabel info;
        public UILabel buttonPrice;

        public UILabel buttonSell;
        public UILabel buttonDisable;
    }

    /// <summary>
    /// The single pending step run on the next VALUE_SET reply; each step clears it first, so a
    /// reply to a later request cannot rerun the same step.
    /// </summary>
    PartsSlotObject.delegateRequestParts CallBack;

    delegate void delegateRequestParts();

    void Awake()
    {
        // These lookups replace any inspector assignment with components on the same GameObject.
        toggle = GetComponent<UIToggle>();
        nguiAnim = GetComponent<NguiAnim>();


        DisableObject.SetActive(false);

    }

    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/PartsSlotObject");

        SetLabel();

        // The mode is read once here, so a mode change after Start does not switch the buttons;
        // infodata must already be written by writePartsData.
        if (Item_Manager.instance.ModeState == ENUM_GROUP.Mode.INVEN)
        {
            BuyObject.SetActive(false);

            // Slots for these three part indexes show the disabled label instead of a sell button.
            if(infodata.Idx == 120 || infodata.Idx == 343 || infodata.Idx == 443)
            {
                DisableObject.SetActive(true);
                SellObject.SetActive(false);
            }
            else
            {
                DisableObject.SetActive(false);
                SellObject.SetActive(true);
            }

        }
        else if(Item_Manager.instance.ModeState == ENUM_GROUP.Mode.SHOP)
        {
            SellObject.SetActive(false);
            BuyObject.SetActive(true);
        }
        else
        {
            // Any other mode is logged, and both buttons keep their prefab state.
            Debug.logger.LogError(JalratoDebug.VALUE, Item_Manager.instance.ModeState);
        }
    }

    void SetLabel()
    {
        gui.buttonSell.text = AManager.instance.get_CommonText(415);
        gui.buttonDisable.text = AManager.instance.get_CommonText(416);
    }

    /// <summary>
    /// VALUE_SET runs the pending step, LOG_ADD only logs, and every other message type goes to the
    /// shared server-error handler; in all cases the loading indicator is ended afterwards.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string tmpMsg = string.Empty;

        switch( _msg_type )
        {
            case MSG_TYPE.VALUE_SET:
                if( CallBack != null )
                {
                    CallBack();
                }
                break;
            case MSG_TYPE.LOG_ADD:
                Debug.logger.Log("로그 기록 완료");                    
                break;
            default:
                AManager.instance.Server_ErrorMsg( _msg_type, _msg );
                break;

        }
        
        ScreenManager.Instance.EndLoading();
    }

    /// <summary>
    /// Marks this slot as the selected one and flags its part for preview before equipping it on
    /// the avatar.
    /// </summary>
    public void clicked()
    {
        Item_Manager.instance.activeParts = this;
        Item_Manager.instance.isSelectIndex = infodata.Idx;
        infodata.preView = true;     

        // If the part already worn in this item type's slot has the same Idx, setEquip is skipped,
        // although the selection and preview flag above are still set.
        if (AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(infodata.itemtype))
        {
            if (AManager.GetManager().Userinfo.partsitems.GetPutOnParts[infodata.itemtype].Idx == infodata.Idx)
                return;
        }

        Avata_Manager.instance.setEquip(infodata, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts,
                                         ENUM_GROUP.Mode.INVEN);
    }

    void OnEnable()
    {
        // Each time the slot is shown its toggle is reset to off; writePartsData may switch it
        // back on.
        toggle.Set(false,true);
    }








    #region Parts data set
    /// <summary>
    /// Copies the part into this slot, stores _idx as its slotindex, and redraws every label and
    /// sprite from it.
    /// </summary>
    public void writePartsData(ref PartsSlotInfo _infodata, float delay = 0,int _idx = 0)
    {
        Debug.logger.Log(gameObject.name);

        Debug.logger.Log("writePartsData : " + _infodata.Idx + "/" + Item_Manager.instance.ModeState);

        infodata = _infodata;
        infodata.slotindex = _idx;

        PutonTexture.enabled = infodata.isPutOn;

        // Item types not listed here leave the icon on whatever atlas it had before.
        switch (_infodata.itemtype)
        {
            case ENUM_GROUP.ITEMTYPE.BOTTOM:
                IconSprite.atlas = ((GamePlay_Base)AManager.GetManager().baseUI).MyRoom.partsAtlas[PartsLink.PARTS.BOTTOM];
                break;
            case ENUM_GROUP.ITEMTYPE.TOPS:
                IconSprite.atlas = ((GamePlay_Base)AManager.GetManager().baseUI).MyRoom.partsAtlas[PartsLink.PARTS.TOP];
                break;
            case ENUM_GROUP.ITEMTYPE.FACE:
                IconSprite.atlas = ((GamePlay_Base)AManager.GetManager().baseUI).MyRoom.partsAtlas[PartsLink.PARTS.Face];
                break;
            case ENUM_GROUP.ITEMTYPE.HAIR:
                IconSprite.atlas = ((GamePlay_Base)AManager.GetManager().baseUI).MyRoom.partsAtlas[PartsLink.PARTS.HAIR];
                break;
            case ENUM_GROUP.ITEMTYPE.LEFT_HAND:
                IconSprite.atlas = ((GamePlay_Base)AManager.GetManager().baseUI).MyRoom.partsAtlas[PartsLink.PARTS.LeftArm];
                break;
            case ENUM_GROUP.ITEMTYPE.RIGHT_HAND:
                IconSprite.atlas = ((GamePlay_Base)AManager.GetManager().baseUI).MyRoom.partsAtlas[PartsLink.PARTS.RightArm];
                break;
            case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY:
                IconSprite.atlas = ((GamePlay_Base)AManager.GetManager().baseUI).MyRoom.partsAtlas[PartsLink.PARTS.HAIR_ACCESSARY];
                break;
        }

        IconSprite.spriteName = infodata.iconName;

        // Only ArgumentOutOfRangeException is caught; in that case the name label keeps its
        // previous text.
        try
        {
            gui.name.text = infodata.Name;
        }
        catch (ArgumentOutOfRangeException e)
        {
            Debug.LogWarning(e);
        }

        gui.statValue.text = infodata.AddValue.addValue;
        
        string statname = string.Empty;
        // Any other stat type leaves the stat name label empty.
        switch (infodata.AddValue.UserState)
        {
            case ENUM_GROUP.USERSTATE.Charm:
                statname = AManager.instance.get_CommonText(19);
                break;
            case ENUM_GROUP.USERSTATE.Intelligence:
                statname = AManager.instance.get_CommonText(21);
                break;
            case ENUM_GROUP.USERSTATE.Loveliness:
                statname = AManager.instance.get_CommonText(22);
                break;
            case ENUM_GROUP.USERSTATE.Stately:
                statname = AManager.instance.get_CommonText(20);
                break;

        }
        gui.statName.text = statname;

        gui.buttonPrice.text = infodata.Price.ToString();

        // Every price type other than CASH gets the coin button sprite.
        if(infodata.priceType == ENUM_GROUP.PRICETYPE.CASH)
        {
            PriceSprite.spriteName = "cash_item_button";
        }
        else
        {
            PriceSprite.spriteName = "coin_item_button";
        }


        // A style not listed here keeps the label's previous text and colour.
        switch (infodata.Style.itemstyle)
        {
            case ENUM_GROUP.PARTS_STYLE.casual:
                gui.style.text = AManager.instance.get_CommonText(33);
                gui.style.color = new Color32(0, 174, 255, 255);
                break;
            case ENUM_GROUP.PARTS_STYLE.classic:
                gui.style.text = AManager.instance.get_CommonText(35);
                gui.style.color = new Color32(219, 112, 250, 255);
                break;
            case ENUM_GROUP.PARTS_STYLE.feminine:
                gui.style.text = AManager.instance.get_CommonText(34);
                gui.style.color = new Color32(255, 15, 89, 255);
                break;
            case ENUM_GROUP.PARTS_STYLE.normal:
                gui.style.text = AManager.instance.get_CommonText(32);
                gui.style.color = new Color32(255, 206, 89, 255);
                break;
            case ENUM_GROUP.PARTS_STYLE.sexy:
                gui.style.text = AManager.instance.get_CommonText(36);
                gui.style.color = new Color32(255, 0, 114, 255);
                break;
        }

        descript.Set_Message(_infodata.Description);

        nguiAnim.MoveIn();

        // With isSelectIndex at zero or below the toggle is left as OnEnable set it; otherwise,
        // for example with isSelectIndex 57, only the slot whose Idx is 57 is switched on.
        if (Item_Manager.instance.isSelectIndex > 0)
        {
            if (infodata.Idx == Item_Manager.instance.isSelectIndex)
            {
                toggle.Set(true,true);
            }
            else
            {
                toggle.Set(false, true);
            }

        }

    }
    #endregion



    #region 아이템 구매
    /// <summary>
    /// Checks the room's purchase gate, hides the model, checks funds, then asks for confirmation;
    /// OK calls request_Buy.
    /// </summary>
    public void Clicked_BuyParts()
    {
        if(!MyRoomTest.instance.get_CandoBuy())
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(444), AManager.instance.get_CommonText(445), ENUM_GROUP.POPUPTYPE.OK, null, null);
            return;
        }
        Live2d_Manager.instance.MODEL.ObjectView(false);

        Item_Manager.instance.activeParts = this;
        
        Debug.Log("파츠 아이템을 구매합니다.");

        if (infodata.priceType == ENUM_GROUP.PRICETYPE.COIN)
        {
            // Price is parsed as an int here; for example Coins 300 and Price "500" shows the
            // not-enough-coins popup and stops.
            if (AManager.GetManager().Userinfo.basic.Coins < int.Parse(infodata.Price))
            {
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                                  AManager.instance.get_CommonText(442), ENUM_GROUP.POPUPTYPE.OK, null, null);
                return;
            }

        }
        else if (infodata.priceType == ENUM_GROUP.PRICETYPE.CASH)
        {
            if (AManager.GetManager().Userinfo.basic.Cash < int.Parse(infodata.Price))
            {
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                                  AManager.instance.get_CommonText(443), ENUM_GROUP.POPUPTYPE.OK, null, null);
                return;
            }
        }


        // The confirmation text is the part name, a line break, then a common text line.
        string _LIST_WARNING = infodata.Name + "\n" + AManager.instance.get_CommonText(439);

        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(209),
                                          _LIST_WARNING, ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                                          new EventDelegate(request_Buy), null);

    }

    /// <summary>
    /// Asks for confirmation with the part name and Sell_Price; OK calls request_Sell.
    /// </summary>
    public void Clicked_SellParts()
    {

        Live2d_Manager.instance.MODEL.ObjectView(false);

        Item_Manager.instance.activeParts = this;

        string _LIST_WARNING = infodata.Name + "\n" + infodata.Sell_Price + AManager.instance.get_CommonText(264);

        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(263),
                                          _LIST_WARNING, ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                                          new EventDelegate(request_Sell), null);

    }

    /// <summary>
    /// Closes the sub menu, starts the loading icon and sends the new balance rather than a
    /// difference; local money is changed only when the reply reaches BuyDone_Coin or BuyDone_Cash.
    /// </summary>
    public void request_Buy()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);

        AManager.instance.cameraColliderDelay(0.5f);

        if (infodata.priceType == ENUM_GROUP.PRICETYPE.COIN)
        {
            
            Debug.Log("구매 요청.");

            // For example Coins 1000 and Price "300" sends "700" as the new gold value.
            int tmpCoins = AManager.GetManager().Userinfo.basic.Coins - int.Parse(infodata.Price);

            // Registering makes this object's Event receive the reply; the step is stored so Event
            // runs it on VALUE_SET.
            Net_ST.I.Register(this);
            Net_ST.I.Call_PrivateValSet("gold", tmpCoins.ToString());
            CallBack = BuyDone_Coin;
        }
        else if (infodata.priceType == ENUM_GROUP.PRICETYPE.CASH)
        {

            Debug.Log("구매 요청.");

            int tmpCash = AManager.GetManager().Userinfo.basic.Cash - int.Parse(infodata.Price);

            Net_ST.I.Register(this);
            Net_ST.I.Call_PrivateValSet("gem", tmpCash.ToString());
            CallBack = BuyDone_Cash;
        }

    }

    /// <summary>
    /// Applies a confirmed coin purchase locally: subtracts the price, updates the top menu by the
    /// negative amount, adds the part to both owned lists, then saves.
    /// </summary>
    void BuyDone_Coin()
    {
        CallBack = null;

        AManager.GetManager().Userinfo.basic.Coins -= int.Parse(infodata.Price);
        ((GamePlay_Base)AManager.GetManager().baseUI).top_Menu.SetCoin(-int.Parse(infodata.Price));
        AManager.GetManager().Userinfo.partsitems.Add_PartItems(infodata.Idx, false);
        AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(infodata.Idx);

        SaveParts();

    }

    /// <summary>
    /// Final step of a purchase, run on the reply to SaveParts's all_parts request: shows a toast
    /// and popup and sends a shop-buy log line naming the currency.
    /// </summary>
    void MyAllParts()
    {
        AManager.instance.cameraColliderDelay(0.5f);

        KakaoLinkManager.GetInstance().toastMessage(AManager.instance.get_CommonText(440));

        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(441),
                                        AManager.instance.get_CommonText(440), ENUM_GROUP.POPUPTYPE.OK, null, null);

        string _goods = string.Empty;

        if(infodata.priceType == ENUM_GROUP.PRICETYPE.COIN)
        {
            _goods = "gold";
        }
        else
        {
            _goods = "gem";
        }

        Net_ST.I.Call_LogAdd("ShopBuy : " + infodata.Idx + "/" + _goods + "/" + infodata.Name, 1);
    }

    /// <summary>
    /// Same as BuyDone_Coin but for gems, using Cash and SetCash.
    /// </summary>
    void BuyDone_Cash()
    {
        CallBack = null;

        AManager.GetManager().Userinfo.basic.Cash -= int.Parse(infodata.Price);
        ((GamePlay_Base)AManager.GetManager().baseUI).top_Menu.SetCash(-int.Parse(infodata.Price));
        AManager.GetManager().Userinfo.partsitems.Add_PartItems(infodata.Idx, false);
        AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(infodata.Idx);

        SaveParts();
        
    }
    #endregion

    #region 아이템 판매
    /// <summary>
    /// Selling always pays out in gold; for example Coins 700 and Sell_Price "150" sends "850".
    /// </summary>
    void request_Sell()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        AManager.instance.cameraColliderDelay(1.0f);

        int tmpCoins = AManager.GetManager().Userinfo.basic.Coins + int.Parse(infodata.Sell_Price);

        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("gold", tmpCoins.ToString());
        CallBack = SellDone_Coin;
    }

    /// <summary>
    /// Applies a confirmed sale locally: adds Sell_Price to Coins and the top menu, then removes
    /// the part from the user's parts.
    /// </summary>
    void SellDone_Coin()
    {
        CallBack = null;

        AManager.GetManager().Userinfo.basic.Coins += int.Parse(infodata.Sell_Price);
        ((GamePlay_Base)AManager.GetManager().baseUI).top_Menu.SetCoin(int.Parse(infodata.Sell_Price));
        AManager.GetManager().Userinfo.partsitems.Remove_PartsItem(infodata);

        // A worn part that is sold is passed to PutOnParts and the worn list is sent to the
        // server; otherwise the first worn part in sortPartList is equipped again, with any
        // exception from that loop only logged.
        if (infodata.isPutOn) {
            Item_Manager.instance.PutOnParts( ref infodata );
            Net_ST.I.Call_PrivateValSet("puton_parts", AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyPutOnParts));
        }else{
            try{
                for (int i = 0; i < Item_Manager.instance.sortPartList.Count; i++ ) {
                    if (Item_Manager.instance.sortPartList[i].isPutOn) {
                        Avata_Manager.instance.setEquip( Item_Manager.instance.sortPartList[i], ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
                        break;
                    }
                }
            }catch(Exception ex) {
                Debug.LogError( "아이템스타일이 존재하지 않습니다." + ex.Message );
            }
        }

        // CallBack is null by now, so replies to these requests only end the loading indicator.
        Net_ST.I.Call_PrivateValSet("all_parts", AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyAllParts));

        if(((GamePlay_Base)AManager.GetManager().baseUI).MyRoom!=null)
            ((GamePlay_Base)AManager.GetManager().baseUI).MyRoom.CallSlotCount();

 
        // activeParts was set to this slot in Clicked_SellParts, so this normally turns this
        // slot's toggle off before the selection is cleared.
        if (Item_Manager.instance.activeParts != null)
        {
            Item_Manager.instance.activeParts.toggle.Set(false,true);
        }

        Item_Manager.instance.activeParts = null;
        
        // The grid is rebuilt from sortPartList after the sale, followed by the stats panel and
        // the model being shown again.
        Item_Manager.instance.partsGrid.Reset(ref Item_Manager.instance.sortPartList);

        Avata_Manager.instance.StatInfomation.SetStats();

        Live2d_Manager.instance.MODEL.ObjectView(true);
    }

    #endregion //item sell

    /// <summary>
    /// Sends the owned-parts list, refreshes the room's slot count if the room exists, shows the
    /// model again and writes parts and basic info to their local JSON files.
    /// </summary>
    void SaveParts()
    {
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("all_parts", AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyAllParts));

        if(((GamePlay_Base)AManager.GetManager().baseUI).MyRoom!=null)
            ((GamePlay_Base)AManager.GetManager().baseUI).MyRoom.CallSlotCount();

        Live2d_Manager.instance.MODEL.ObjectView(true);


        AManager.JsonSerialize<UserInfomation_PartsItem>(AManager.GetManager().Userinfo.partsitems, AManager.PARTSITEM_PATH);
        AManager.JsonSerialize<UserInfomation_BasicInfo>(AManager.GetManager().Userinfo.basic, AManager.BASIC_PATH);
        // Set after the request so the all_parts reply runs MyAllParts.
        CallBack = MyAllParts;
    }

    /// <summary>
    /// Only hides the slot; the object and its data remain.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Releases the description component and drops references before destroying this component and
    /// its GameObject.
    /// </summary>
    void OnDestroy()
    {
        IconSprite = null;
        toggle = null;
        BuyObject = null;
        SellObject = null;
        PriceSprite = null;
        descript.Release();
        descript = null;
        nguiAnim = null;
        listviewParts = null;
        PutonTexture = null;

        Destroy(this);

        DestroyObject(gameObject);
    }
}
