/*
 * Drives one item slot in a shop or inventory list, showing an item's icon, name, price and count
 * and letting the player buy or use it. A purchase is a chain of server round trips: buyItem
 * checks the inventory cap and the balance and asks for confirmation, then request_buy sends the
 * new balance. After that, each VALUE_SET reply to Event runs whatever step is stored in CallBack
 * (BuyDone_Coin or BuyDone_Cash, then SaveDone), and SaveItem in between sends the updated item
 * list. Using an item checks the count and cap, then opens the use dialog; Done_UseNormalItem
 * removes one item and saves the list to a local file.
 */
using UnityEngine;

public class ItemSlotObject : MonoBehaviour_Event
{
    public ItemSlotInfo infodata;
    public UISprite       IconSprite;
    public UILabel        NameLabel;
    public UILabel        CountLabel;
    public UILabel        use;
    public UIToggle       toggle;
    public UISprite       PriceSprite;
    public UILabel        Price;
    public Infomation_Message descript;
    public NguiAnim nguiAnim;

    /// <summary>
    /// These three buttons are looked up by child name in Awake, and OnEnable switches between
    /// them.
    /// </summary>
    UIButton              useBtn;       // 사용
    UIButton              buyBtn;       // 구입
    UIButton              noneBtn;      // 구입불가


    void Awake()
    {
        toggle = GetComponent<UIToggle>();
        nguiAnim = GetComponent<NguiAnim>();
        // Awake needs child objects named exactly "Use Button", "Buy Button" and "None Button",
        // each with a UIButton.
        useBtn = transform.FindChild ("Use Button").GetComponent<UIButton> ();
        buyBtn = transform.FindChild ("Buy Button").GetComponent<UIButton> ();
        noneBtn = transform.FindChild ("None Button").GetComponent<UIButton> ();
        use.text = AManager.instance.get_CommonText (129);
    }

    private delegate void delegateBuyItemDone();
    /// <summary>
    /// CallBack holds the next step of the purchase chain, and Event runs it when a VALUE_SET reply
    /// arrives. Each step clears it first and may then set the following step.
    /// </summary>
    delegateBuyItemDone CallBack;
    /// <summary>
    /// Every reply, including errors sent on to Server_ErrorMsg, ends with EndLoading, so each
    /// request made while the loading icon shows has to get a reply here.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        Debug.logger.Log (JalratoDebug.SERVER, _msg_type + "/" + _msg);
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_SET:
                if (CallBack != null)
                {
                    // The step may register again and send another request, so the chain moves
                    // forward one reply at a time.
                    CallBack ();
                }
                break;
            case MSG_TYPE.LOG_ADD:
                Debug.logger.Log("로그 기록 완료");
                break;
            default:
                AManager.instance.Server_ErrorMsg (_msg_type, _msg);
                break;
        }

        ScreenManager.Instance.EndLoading ();
    }
    /// <summary>
    /// 아이템 클릭시 사용하거나 구입하거나.
    /// </summary>
    public void clicked()
    {
        Item_Manager.instance.Call_Item(infodata);
    }
    /// <summary>
    /// 아이템 구입
    /// </summary>
    public void buyItem()
    {
        ///////////////////////////////////////
        // 보유한 가루주머니가 7,8,9번이면
        // 구매 확인
        if (infodata.Idx == 7 ||
           infodata.Idx == 8 ||
           infodata.Idx == 9)
        {
            // Items 7, 8 and 9 raise the inventory size. For example, with InvenMax 40, AddValue
            // 10 and invenLimit 45, compare is 50, which is over 45, so a popup shows and the
            // purchase stops.
            int current_limit = AManager.instance.basic.InvenMax;
            int max_limit = AManager.invenLimit;
            int compare = current_limit + infodata.AddValue;
            if (compare > max_limit)
            {
                Debug.logger.Log("compare : " + compare + " / limit : " + max_limit);
                string str = AManager.instance.get_CommonText(249) + AManager.instance.get_CommonText(444) + " " + max_limit.ToString();
                // 보유하고 있는 인벤 최대치와 아이템 증가량 합이 
                // 최대치를 초과합니다.

                PopupManager.instance.AddPopup(
                    AManager.instance.get_CommonText(223),
                    str,
                    ENUM_GROUP.POPUPTYPE.OK,
                    null,
                    null
                    );
                return;
            }
        }

        // Price is a string and is parsed with int.Parse here and in every later step. A price
        // type other than COIN or CASH skips the balance check.
        if (infodata.PriceType == ENUM_GROUP.PRICETYPE.COIN)
        {
            if (AManager.GetManager().Userinfo.basic.Coins < int.Parse(infodata.Price))
            {
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                                                AManager.instance.get_CommonText(442),
                                                ENUM_GROUP.POPUPTYPE.OK, null, null);
                return;
            }
        }
        else if (infodata.PriceType == ENUM_GROUP.PRICETYPE.CASH)
        {
            if (AManager.GetManager().Userinfo.basic.Cash < int.Parse(infodata.Price))
            {
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                                                AManager.instance.get_CommonText(443),
                                                ENUM_GROUP.POPUPTYPE.OK, null, null);
                return;
            }
        }
        // The buy itself happens only if the player confirms the popup, which calls request_buy.
        try
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(209),
                                   AManager.instance.get_CommonText(439),
                                   ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                                   new EventDelegate(request_buy), null);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    void request_buy()
    {
        AManager.GetManager().SubMenuPop (ENUM_GROUP.SUBMENU.UNKNOW);
        ScreenManager.Instance.StartLoading(E_LOADING._ICON,null);
        if (infodata.PriceType == ENUM_GROUP.PRICETYPE.COIN)
        {
            // The server gets the new total balance, not the amount spent. For example, 500 coins
            // and a price of "120" send "380". The local Coins value stays the same until
            // BuyDone_Coin runs on the reply.
            int cash = AManager.GetManager().Userinfo.basic.Coins - int.Parse(infodata.Price);
            CallBack = BuyDone_Coin;
            Net_ST.I.Register(this);
            Net_ST.I.Call_PrivateValSet("gold", cash.ToString());
        }
        else if (infodata.PriceType == ENUM_GROUP.PRICETYPE.CASH)
        {
            int cash = AManager.GetManager().Userinfo.basic.Cash - int.Parse(infodata.Price);
            CallBack = BuyDone_Cash;
            Net_ST.I.Register(this);
            Net_ST.I.Call_PrivateValSet("gem", cash.ToString());
        }
    }

    void BuyDone_Coin()
    {
        CallBack = null;
        // The local balance is lowered only after the server accepts the new value. The top menu
        // gets the negative amount as a change.
        AManager.GetManager().Userinfo.basic.Coins = AManager.GetManager().Userinfo.basic.Coins - int.Parse(infodata.Price);
        ((GamePlay_Base)AManager.GetManager().baseUI).top_Menu.SetCoin(-int.Parse(infodata.Price));
        SaveItem();
    }

    void BuyDone_Cash()
    {
        CallBack = null;
        AManager.GetManager().Userinfo.basic.Cash = AManager.GetManager().Userinfo.basic.Cash - int.Parse(infodata.Price);
        ((GamePlay_Base)AManager.GetManager().baseUI).top_Menu.SetCash(-int.Parse(infodata.Price));
        SaveItem();
    }

    void SaveItem()
    {
        CallBack = null;
        ItemSlotInfo _info = infodata;
        // Count goes up by one. WriteItemData then sets infodata to this value and redraws the
        // count label.
        _info.Count ++;
        WriteItemData(_info, infodata.Arraypos);
        // The user's item collection is indexed by the item's Idx.
        AManager.GetManager().Userinfo.normalitems.GetNormalItems[_info.Idx] = _info;
        Debug.Log(AManager.GetManager().Userinfo.normalitems.GetNormalItems[_info.Idx].ToString());
        // The reply to the item save below runs SaveDone.
        CallBack = SaveDone;
        // The whole item collection is serialized and sent under "normal_items", not only this
        // slot.
        string a = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize ();
        Net_ST.I.Register (this);
        Net_ST.I.Call_PrivateValSet("normal_items", a);
    }

    void SaveDone()
    {
        // The loading icon starts again for the log request. Event ends it when the LOG_ADD reply
        // comes back.
        ScreenManager.Instance.StartLoading(E_LOADING._ICON,null);
        CallBack = null;
        string _str = string.Empty;
        // Any price type other than COIN is logged as "gem".
        if (infodata.PriceType == ENUM_GROUP.PRICETYPE.COIN)
        {
            _str = "gold";
        }
        else
        {
            _str = "gem";
        }

        Net_ST.I.Call_LogAdd("ShopBuy : " + infodata.Idx + "/" + _str + "/" + infodata.Name, 1);
    }

    /// <summary>
    /// 아이템 사용
    /// </summary>
    public void useItem()
    {
        
        // Nothing can be used unless at least one is held.
        if (infodata.Count <= 0)
            return;

        ///////////////////////////////////////
        // 보유한 가루주머니가 7,8,9번이면
        // 구매 확인
        if (infodata.Idx == 7 ||
           infodata.Idx == 8 ||
           infodata.Idx == 9)
        {
            // Same inventory cap check as in buyItem, done before the use dialog opens.
            int current_limit = AManager.instance.basic.InvenMax;
            int max_limit = AManager.invenLimit;
            int compare = current_limit + infodata.AddValue;
            if (compare > max_limit)
            {
                Debug.logger.Log("compare : " + compare + " / limit : " + max_limit);
                string str = AManager.instance.get_CommonText(249) + AManager.instance.get_CommonText(444) + " " + max_limit.ToString();
                // 보유하고 있는 인벤 최대치와 아이템 증가량 합이 
                // 최대치를 초과합니다.

                PopupManager.instance.AddPopup(
                    AManager.instance.get_CommonText(223),
                    str,
                    ENUM_GROUP.POPUPTYPE.OK,
                    null,
                    null
                    );
                return;
            }
        }
        try
        {
            // The slot passes itself to the dialog along with the item index.
            MyRoom_UseNormal.inst.Open(infodata.Idx, this);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    public void Done_UseNormalItem()
    {
        if (infodata.Count > 0)
        {
            // The slot is lowered and saved only if Remove_NormalItem reports success. The save
            // goes to the local JSON file at NORMALITEM_PATH, and no server request is made.
            if (AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref infodata.Idx, 1))
            {
                ItemSlotInfo _info = infodata;
                _info.Count--;
                WriteItemData(_info, _info.Arraypos);
                AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
                AManager.JsonSerialize<UserInfomation_NormalItem>(AManager.GetManager().Userinfo.normalitems, AManager.NORMALITEM_PATH);
            }
        }
    }

    void OnEnable()
    {
        gameObject.SetActive(true);
        // In INVEN mode the buy button is hidden. The use button shows only when the item is held
        // and use_shop is true; in every other case the none button shows. In any other mode only
        // the buy button shows.
        if(Item_Manager.instance.ModeState == ENUM_GROUP.Mode.INVEN)
        {
            buyBtn.gameObject.SetActive(false);
            noneBtn.gameObject.SetActive(!infodata.use_shop);
            if(infodata.Count > 0 && infodata.use_shop)
            {               
                useBtn.gameObject.SetActive(true);
            }
            else
            {                
                useBtn.gameObject.SetActive(false);
                noneBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            buyBtn.gameObject.SetActive(true);
            noneBtn.gameObject.SetActive(false);
            useBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// tile info add
    /// </summary>
    public void WriteItemData(ItemSlotInfo info, int pos, float delay = 0)
    {
        // COIN gets the coin sprite, and every other price type gets the cash sprite.
        if (info.PriceType == ENUM_GROUP.PRICETYPE.COIN)
            PriceSprite.spriteName = "coin_item_button";
        else
            PriceSprite.spriteName = "cash_item_button";

        infodata = info;
        // The slot keeps its list position, so SaveItem and Done_UseNormalItem can redraw it at
        // the same place.
        infodata.Arraypos = pos;        
        IconSprite.spriteName = info.IconName;
        IconSprite.MakePixelPerfect ();
        Price.text = info.Price;
        NameLabel.text = info.Name;
        descript.gameObject.SetActive(true);
        descript.Set_Message(info.Description);
        CountLabel.text = "x " + info.Count;
        // The delay staggers the scale-in animation when several slots are filled in order.
        nguiAnim.nGUIScaleIn.Delay = delay;
        nguiAnim.MoveIn();
    }
    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        IconSprite = null;
        NameLabel = null;
        CountLabel = null;
        toggle = null;
        PriceSprite = null;
        Price = null;
        // The message component is released before its reference is cleared.
        descript.Release();
        descript = null;
        nguiAnim = null;
        noneBtn = buyBtn = useBtn = null;
        CallBack = null;
        Destroy(this);
    }
}
