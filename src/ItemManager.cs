/*
 * Runs shop and inventory transactions for buying, selling and gacha draws as a chain of server
 * requests through LinkManager, where each reply callback starts the next step. Sell, Buy and
 * GetDraw set infoSelect and menuState, which the later callbacks read, so one transaction has to
 * finish before another starts. A purchase checks the balance, sends the new currency total,
 * applies the change locally in SetProerty when the reply arrives, then sends the item-specific
 * update and a buy log. A sale removes the part from the local lists, re-equips a default if
 * needed, sends the parts lists and then credits the sell price. A draw pays first, then requests
 * a result and grants it through the same senders.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DocsPin;

public class ItemManager : MonoBehaviour
{
    public static ItemManager Instance;

    public delegate void CallBack();

    [System.Serializable]
    public class InfoItem
    {
        public int index;
        public string name;
        public ENUM_GROUP.PRICETYPE priceType;
        public int price;
        public int sellPrice;
        public int addValue;
        public ENUM_GROUP.ITEMTYPE itemType;
    }
    /// <summary>
    /// Shared by every step of the current transaction; Sell, Buy, GetDraw and SetDraw replace it.
    /// </summary>
    public InfoItem infoSelect;

    /// <summary>
    /// Holds the gacha name from GetDraw until SendBuyLog uses it for the log entry and clears it.
    /// </summary>
    string gachaName;

    /// <summary>
    /// _END marks the steps after a gacha result: SetProerty then skips the top-menu update, and
    /// SetBuyResult shows the drawn item.
    /// </summary>
    public enum E_MENUSTATE
    {
        _SELL,
        _BUY,
        _DRAW,
        _QUICKCOIN,
        _END
    }
    public E_MENUSTATE menuState;

    /// <summary>
    /// Shop row that started a purchase; refreshed and then cleared in SetBuyResult.
    /// </summary>
    GameObject selectObj;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, this.name);
    }

    public void Sell(int index)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "Sell : "+index);
        menuState = E_MENUSTATE._SELL;
        infoSelect = GetItemInfo(index);

        StartCoroutine(SellProcess());
    }

    public void Buy(int index, GameObject obj = null)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "Buy : "+index);
        menuState = E_MENUSTATE._BUY;
        infoSelect = GetItemInfo(index);
        selectObj = obj;

        // Index 7 is the item that PropertyAction routes to SendInventory, so it skips the
        // full-inventory check; any other purchase is refused with a popup when the inventory is
        // full.
        if(index != 7)
        {
            if (!CheckInventory())
            {
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(444), AManager.instance.get_CommonText(445), ENUM_GROUP.POPUPTYPE.OK, null, null);
                return;
            }
        }

        StartCoroutine(BuyProcess());
    }

    InfoItem GetItemInfo(int index)
    {
        // The shop table is keyed by the index as a string; int.Parse below throws if price is not
        // an integer.
        var item = AManager.TotalShopDbJObject[index.ToString()];
        InfoItem info = new InfoItem();
        info.index = index;
        info.name = item["name"].ToString();

        // Any pricetype other than the exact string money counts as CASH.
        if (item["pricetype"].ToString().Equals("money"))
        {
            info.priceType = ENUM_GROUP.PRICETYPE.MONEY;
        }
        else
        {
            info.priceType = ENUM_GROUP.PRICETYPE.CASH;
        }

        info.price = int.Parse(item["price"].ToString());

        // sell_price and add are optional; a missing sell_price leaves sellPrice at 0.
        if (item["sell_price"] != null)
        {
            info.sellPrice = int.Parse(item["sell_price"].ToString());
        }

        int add = 1;
        if (item["add"] != null)
        {
            // addValue is set only when add parses as an integer and otherwise stays 0; the
            // initial 1 in add never reaches it.
            if (int.TryParse(item["add"].ToString(), out add))
            {
                info.addValue = add;
            }
        }

        info.itemType = AManager.instance.GetItemType(index);

        return info;
    }

    IEnumerator SellProcess()
    {
        // The part must be in GetPartItems, because slotInfo is used below without a null check.
        PartsSlotInfo slotInfo = AManager.GetManager().Userinfo.partsitems.GetPartItems.Find(x => x.Idx == infoSelect.index);
        GameManager.Instance.Userinfo.partsitems.MyAllParts.Remove(slotInfo.Idx);
        // The sorted inventory map is keyed by item type and then style; the part is removed from
        // that list as well as from MyAllParts and GetPartItems.
        int index = AManager.mapInvenPartsSort[slotInfo.itemtype][slotInfo.Style.itemstyle].FindIndex(x => x.Idx == slotInfo.Idx);
        AManager.mapInvenPartsSort[slotInfo.itemtype][slotInfo.Style.itemstyle].RemoveAt(index);
        AManager.GetManager().Userinfo.partsitems.GetPartItems.Remove(slotInfo);

        // Only a worn part needs the put-on collections cleared and the puton_parts list sent
        // before the full parts list.
        if (slotInfo.isPutOn)
        {
            Debug.logger.Log(slotInfo.Idx+ " / "+slotInfo.isPutOn);
            AManager.GetManager().Userinfo.partsitems.GetPutOnParts.Remove(slotInfo.itemtype);
            AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Remove(slotInfo.Idx);

            //기본코디로 셋팅
            int defaultIndex = 0;
            // HAIR, TOPS and BOTTOM each have a fixed default part to put on; every other type
            // gets -1 and the part is simply released from the model.
            switch (slotInfo.itemtype)
            {
                case ENUM_GROUP.ITEMTYPE.HAIR:
                    defaultIndex = 120;
                    break;

                case ENUM_GROUP.ITEMTYPE.TOPS:
                    defaultIndex = 343;
                    break;

                case ENUM_GROUP.ITEMTYPE.BOTTOM:
                    defaultIndex = 443;
                    break;

                default:
                    defaultIndex = -1;
                    break;
            }
            Debug.logger.Log("defaultIndex : "+ defaultIndex);

            if (defaultIndex > -1)
            {
                // The default part must be owned, since infoDefault is used without a null check;
                // it is marked worn, added to both put-on collections and written back into
                // GetPartItems and the sorted map.
                PartsSlotInfo infoDefault = AManager.GetManager().Userinfo.partsitems.GetPartItems.Find(x => x.Idx == defaultIndex);
                infoDefault.isPutOn = true;
                AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Add(infoDefault.Idx);
                AManager.GetManager().Userinfo.partsitems.GetPutOnParts.Add(infoDefault.itemtype, infoDefault);

                index = AManager.GetManager().Userinfo.partsitems.GetPartItems.FindIndex(x => x.Idx == defaultIndex);
                AManager.GetManager().Userinfo.partsitems.GetPartItems[index] = infoDefault;
                index = AManager.mapInvenPartsSort[infoDefault.itemtype][infoDefault.Style.itemstyle].FindIndex(x => x.Idx == defaultIndex);
                AManager.mapInvenPartsSort[infoDefault.itemtype][infoDefault.Style.itemstyle][index] = infoDefault;

                Avata_Manager.instance.setEquip(infoDefault, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
            }
            else
            {
                Live2d_Manager.instance.MODEL.VIEW.Release_Parts(ref slotInfo);
            }

            // Chain for a worn part: SendMyParts, then SendMyAllParts, then SetSellPartsResult
            // credits the coins.
            SendMyParts();
        }
        else
        {
            Debug.logger.Log(slotInfo.Idx+ " / "+slotInfo.isPutOn);
            // An unworn part skips the puton_parts update; SendMyAllParts does not read the
            // argument.
            SendMyAllParts(new object());
        }
        // Resets the room view from the local lists before any server reply; PropertyAction resets
        // it again once the coins are credited.
        MyRoom.Instance.Reseting();

        yield break;
    }

    IEnumerator BuyProcess()
    {
        // Example: with Coins 500 and a price of 200 in MONEY, 300 is sent as the new total; the
        // local Coins changes only in the reply handler.
        if (CheckPropertyAmount())
        {
            int value = infoSelect.price;
            int propertyAmount = 0;
            if (infoSelect.priceType == ENUM_GROUP.PRICETYPE.MONEY)
            {
                propertyAmount = AManager.GetManager().Userinfo.basic.Coins - value;
            }
            else
            {
                propertyAmount = AManager.GetManager().Userinfo.basic.Cash - value;
            }

            SendProperty(infoSelect.priceType, propertyAmount);
        }
        else
        {
            if (PopupItem.Instance != null)
            {
                PopupItem.Instance.Close();
            }

            string msg = string.Empty;

            if (infoSelect.priceType == ENUM_GROUP.PRICETYPE.MONEY)
            {
                msg = AManager.instance.get_CommonText(442);
            }
            else
            {
                msg = AManager.instance.get_CommonText(443);
            }

            // Waits frame by frame until no popup is showing, so the shortage message is not added
            // on top of another popup.
            while (PopupManager.instance.popup != null)
            {
                yield return null;
            }

            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), msg, ENUM_GROUP.POPUPTYPE.OK, null, null);
            // In draw mode with the draw popup visible, isOk is set on it after the shortage popup
            // is queued.
            if (menuState == E_MENUSTATE._DRAW && PopupDraw.Instance.gameObject.activeInHierarchy)
            {
                PopupDraw.Instance.isOk = true;
            }
        }

        yield break;
    }

    bool CheckInventory()
    {
        // Full once the owned count reaches InvenMax: with InvenMax 50, owning 50 parts already
        // blocks a purchase.
        if (AManager.instance.basic.InvenMax <= AManager.instance.partsitem.MyAllParts.Count)
        {
            return false;
        }

        return true;
    }

    bool CheckPropertyAmount()
    {
        bool isResult = false;

        int value = infoSelect.price;
        // A balance exactly equal to the price passes.
        if (infoSelect.priceType == ENUM_GROUP.PRICETYPE.MONEY)
        {
            if (AManager.instance.basic.Coins >= value)
            {
                isResult = true;
            }
        }
        else
        {
            if (AManager.instance.basic.Cash >= value)
            {
                isResult = true;
            }
        }

        return isResult;
    }
    #region send message
    /// <summary>
    /// 재화 개수 변경 명령
    /// </summary>
    /// <param name="type">변경할 재화 종류</param>
    /// <param name="amount">변경 후 재화 개수</param>
    void SendProperty(ENUM_GROUP.PRICETYPE type, int amount)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SendProperty");
        // The server receives the absolute new total under gold or gem, not the change.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        if (type == ENUM_GROUP.PRICETYPE.MONEY)
        {
            dic.Add("V_Name", "gold");
            dic.Add("Value", amount.ToString());
        }
        else
        {
            dic.Add("V_Name", "gem");
            dic.Add("Value", amount.ToString());
        }

        LinkManager.Instance.SetRegister();
        LinkManager.Instance.Link(MSG_TYPE.VALUE_SET, dic, PropertyAction);
    }

    void PropertyAction(object msg)
    {
        // The local balance changes only here, after the server has accepted the new total.
        SetProerty();

        // For a sale this is the last step: the coin credit sent from SetSellPartsResult returns
        // here.
        if (menuState == E_MENUSTATE._SELL)
        {
            MyRoom.Instance.Reseting();
        }
        else if (menuState == E_MENUSTATE._BUY)
        {
            // ETC items branch on shop index: 1 and 2 pens, 4 to 6 hearts, 7 inventory size, 3 and
            // 12 normal items; any other ETC index ends the chain here without a buy log.
            if (infoSelect.itemType == ENUM_GROUP.ITEMTYPE.ETC)
            {
                switch (infoSelect.index)
                {
                    case 1:
                    case 2:
                        SendPen();
                        break;

                    case 4:
                    case 5:
                    case 6:
                        SendHeart();
                        break;

                    case 7:
                        SendInventory();
                        break;

                    case 3:
                    case 12:
                        SendNormalItem();
                        break;
                }
            }
            else if (infoSelect.itemType == ENUM_GROUP.ITEMTYPE.INAPP)
            {
                // Switching to _QUICKCOIN sends the next reply through the final else branches
                // here and in SetProerty. Example: cash price 10, addValue 1000, Coins 50: the
                // first reply takes 10 cash, this sends 1050, and the second reply adds 1000 coins
                // and then sends the buy log.
                menuState = E_MENUSTATE._QUICKCOIN;
                infoSelect.priceType = ENUM_GROUP.PRICETYPE.MONEY;
                int add = AManager.instance.basic.Coins + infoSelect.addValue;
                Debug.logger.Log(JalratoDebug.VALUE, "coin : " + AManager.instance.basic.Coins +" / add : "+add);
                SendProperty(ENUM_GROUP.PRICETYPE.MONEY, add);
            }
            else
            {
                // Any other item type is a part, which SendMyAllParts adds and sends.
                SendMyAllParts();
            }
        }
        else if (menuState == E_MENUSTATE._DRAW)
        {
            SendDraw();
        }
        else
        {
            // _QUICKCOIN and _END both finish with the buy log.
            SendBuyLog();
        }
    }

    /// <summary>
    /// Derives the signed change from menuState: plus sellPrice in coins for a sale, minus price
    /// for a purchase or paid draw, plus addValue otherwise. Example: buying at 200 with 500 coins
    /// adds -200, leaving 300, matching the total sent earlier.
    /// </summary>
    void SetProerty()
    {
        ENUM_GROUP.PRICETYPE priceType;
        int amount = 0;

        if (menuState == E_MENUSTATE._SELL)
        {
            priceType = ENUM_GROUP.PRICETYPE.MONEY;
            amount = infoSelect.sellPrice;
        }
        else if (menuState == E_MENUSTATE._BUY || menuState == E_MENUSTATE._DRAW)
        {
            priceType = infoSelect.priceType;
            amount = -infoSelect.price;
        }
        else
        {
            priceType = infoSelect.priceType;
            amount = infoSelect.addValue;
        }

        if (priceType == ENUM_GROUP.PRICETYPE.MONEY)
        {
            AManager.GetManager().Userinfo.basic.Coins += amount;
            // During _END, the gacha reward phase, the top menu is not updated here.
            if (menuState != E_MENUSTATE._END)
            {
                ((GamePlay_Base)AManager.GetManager().baseUI).top_Menu.SetCoin(amount);
            }
        }
        else
        {
            AManager.GetManager().Userinfo.basic.Cash += amount;
            if (menuState != E_MENUSTATE._END)
            {
                ((GamePlay_Base)AManager.GetManager().baseUI).top_Menu.SetCash(amount);
            }
        }
    }
    #endregion
    #region send pen
    void SendPen()
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SendPen");
        // Pen is raised locally before the request, and its new total is sent with VALUE_SET.
        AManager.instance.basic.Pen += infoSelect.addValue;

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("V_Name", "pen");
        dic.Add("Value", AManager.instance.basic.Pen.ToString());

        LinkManager.Instance.SetRegister();
        LinkManager.Instance.Link(MSG_TYPE.VALUE_SET, dic, SendBuyLog);
    }


    #endregion
    #region send heart
    void SendHeart()
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SendHeart");
        // Heart is capped at 100 locally, but the server receives the raw addValue through
        // VALUE_ADD: with Heart 95 and addValue 10, the local value becomes 100 while 10 is sent.
        AManager.instance.basic.Heart += infoSelect.addValue;

        if (AManager.instance.basic.Heart > 100)
        {
            AManager.instance.basic.Heart = 100;
        }

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("V_Name", "heart");
        dic.Add("Value", infoSelect.addValue.ToString());

        LinkManager.Instance.SetRegister();
        LinkManager.Instance.Link(MSG_TYPE.VALUE_ADD, dic, SetHeart);
    }


    void SetHeart(object msg)
    {
        // The reply token is colon-separated; its first field is parsed as an integer for the top
        // menu heart display.
        string res = ((MSG_paser)msg).NextTocken();
        string[] arrlist = res.Split(':');

        TopMenu.Instance.SetHeart(int.Parse(arrlist[0]));

        SendBuyLog();
    }
    #endregion
    #region send inventory
    void SendInventory()
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SendInventory");
        // Sends InvenMax plus addValue as the new total; the local InvenMax is raised only in
        // SetInventory after the reply, recomputed the same way. Example: 50 plus 10 sends 60,
        // then stores 60.
        int value = infoSelect.addValue + AManager.instance.basic.InvenMax;

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("V_Name", "inven_max");
        dic.Add("Value", value.ToString());

        LinkManager.Instance.SetRegister();
        LinkManager.Instance.Link(MSG_TYPE.VALUE_SET, dic, SetInventory);
    }

    void SetInventory(object msg)
    {
        int value = infoSelect.addValue + AManager.instance.basic.InvenMax;
        AManager.instance.basic.InvenMax = value;

        SendBuyLog();
    }
    #endregion
    #region send normal item
    void SendNormalItem()
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SendNormalItem");

        // An entry for this index must already exist in GetNormalItems; its count is raised by one
        // and the entry written back before the whole collection is serialized and sent.
        ItemSlotInfo value = AManager.GetManager().Userinfo.normalitems.GetNormalItems[infoSelect.index];
        value.Count++;
        AManager.GetManager().Userinfo.normalitems.GetNormalItems[infoSelect.index] = value;

        Debug.logger.Log(value.Count+" / "+ AManager.GetManager().Userinfo.normalitems.GetNormalItems[infoSelect.index].Count);

        string json = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();
        Debug.logger.Log(json);

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("V_Name", "normal_items");
        dic.Add("Value", json);

        LinkManager.Instance.SetRegister();
        LinkManager.Instance.Link(MSG_TYPE.VALUE_SET, dic, SendBuyLog);
    }
    #endregion
    #region send equip parts
    void SendMyParts()
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SendMyParts");

        Dictionary<string, string> dic = new Dictionary<string, string>();

        // Sends the worn part indices as the string built by ListToString; the reply continues in
        // SendMyAllParts.
        List<int> parts = AManager.GetManager().Userinfo.partsitems.MyPutOnParts;

        string json = AManager.instance.ListToString(parts);

        dic.Add("V_Name", "puton_parts");
        dic.Add("Value", json);

        LinkManager.Instance.SetRegister();
        LinkManager.Instance.Link(MSG_TYPE.VALUE_SET, dic, SendMyAllParts);
    }
    #endregion
    #region send parts
    void SendMyAllParts(object msg = null)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SendMyAllParts");

        Dictionary<string, string> dic = new Dictionary<string, string>();

        // A sale has already taken the part out (SellProcess); only a purchase adds it.
        if (menuState != E_MENUSTATE._SELL)
        {
            AManager.GetManager().Userinfo.partsitems.Add_PartItems(infoSelect.index, false);
            AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(infoSelect.index);
        }
        List<int> parts = AManager.GetManager().Userinfo.partsitems.MyAllParts;

        string json = AManager.instance.ListToString(parts);

        dic.Add("V_Name", "all_parts");
        dic.Add("Value", json);

        LinkManager.Instance.SetRegister();
        // A sale continues to SetSellPartsResult for the coin credit; everything else goes
        // straight to the buy log.
        if (menuState == E_MENUSTATE._SELL)
        {
            LinkManager.Instance.Link(MSG_TYPE.VALUE_SET, dic, SetSellPartsResult);
        }
        else
        {
            LinkManager.Instance.Link(MSG_TYPE.VALUE_SET, dic, SendBuyLog);
        }
    }

    void SetSellPartsResult(object msg)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SetSellPartsResult");
        int add = infoSelect.sellPrice;
        // Example: Coins 100 and sellPrice 30 send 130; PropertyAction then adds 30 locally
        // through SetProerty.
        int amount = AManager.GetManager().Userinfo.basic.Coins + add;

        SendProperty(ENUM_GROUP.PRICETYPE.MONEY, amount);
    }
    #endregion
    #region send buy log
    void SendBuyLog(object msg = null)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SendBuyLog");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        Debug.logger.Log(infoSelect.index + " / " + infoSelect.itemType +" / "+infoSelect.name);

        // Draw results build a fresh infoSelect without a name, so the gacha name saved in GetDraw
        // is used once and then cleared.
        if (string.IsNullOrEmpty(infoSelect.name) && !string.IsNullOrEmpty(gachaName))
        {
            infoSelect.name = gachaName;
            gachaName = string.Empty;
        }

        dic.Add("V_Name", infoSelect.name);
        // Each log entry records a count of 1 under the item's name, and the reply goes to
        // SetBuyResult.
        dic.Add("Value", "1");

        LinkManager.Instance.SetRegister();
        LinkManager.Instance.Link(MSG_TYPE.LOG_ADD, dic, SetBuyResult);
    }

    void SetBuyResult(object msg)
    {
        // MyRoom takes precedence; the shop branch runs only without a MyRoom. There, a gacha
        // reward shows the drawn item in the visible draw popup, and any other purchase resets the
        // shop, refreshes the clicked ShopItem and shows the success popup.
        if (MyRoom.Instance != null)
        {
            MyRoom.Instance.SetSlotCount();
        }
        else
        {
            if(Shop.Instance != null)
            {
                if(menuState == E_MENUSTATE._END)
                {
                    if (PopupDraw.Instance != null)
                    {
                        if (PopupDraw.Instance.gameObject.activeInHierarchy)
                        {
                            PopupDraw.Instance.ShowDrawItem(infoSelect.index, infoSelect.addValue);
                        }
                    }
                }
                else
                {
                    Shop.Instance.Reseting();
                    if (selectObj != null)
                    {
                        if (selectObj.GetComponent<ShopItem>() != null)
                        {
                            selectObj.GetComponent<ShopItem>().Setting();
                        }
                    }
                    Debug.logger.Log("구매완료");
                    PopupManager.instance.AddPopup(AManager.instance.get_CommonText(441), AManager.instance.get_CommonText(440), ENUM_GROUP.POPUPTYPE.OK, null, null);
                }
            }
        }

        // Cleared in every case, so a later purchase made without a row object does not refresh an
        // old one.
        selectObj = null;
    }
    #endregion
    #region send gacha
    public void GetDraw(ItemSlotInfo info)
    {
        menuState = E_MENUSTATE._DRAW;
        infoSelect = null;
        // Only price, priceType and the name are filled; PropertyAction routes a draw by menuState
        // alone and goes straight to SendDraw.
        infoSelect = new InfoItem();
        // int.Parse throws if the slot's Price is not an integer.
        infoSelect.price = int.Parse(info.Price);
        infoSelect.priceType = info.PriceType;
        gachaName = info.Name;

        StartCoroutine(BuyProcess());
    }

    void SendDraw()
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SendDraw");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        if (infoSelect.priceType == ENUM_GROUP.PRICETYPE.MONEY)
        {
            // MONEY draws request the normal gacha, and any other price type the premium one.
            dic.Add("Type", "normal");
        }
        else
        {
            dic.Add("Type", "premium");
        }

        LinkManager.Instance.SetRegister(); 
        LinkManager.Instance.Link(MSG_TYPE.GACHA, dic, SetDraw);
    }

    void SetDraw(object msg)
    {
        // Switching to _END sends the reward's replies down the non-purchase paths in
        // PropertyAction, SetProerty and SetBuyResult.
        menuState = E_MENUSTATE._END;
        string res = ((MSG_paser)msg).NextTocken();
        string[] arrlist = res.Split(':');
        // The reply token has the form index:amount, so 13:500 grants 500 coins through the case
        // below.
        int index = int.Parse(arrlist[0]);
        int amount = int.Parse(arrlist[1]);

        infoSelect = null;
        infoSelect = new InfoItem();
        infoSelect.index = index;
        infoSelect.addValue = amount;

        // Index 1 pens, 4 to 6 hearts, 3 and 12 normal items, 13 coins and 14 gems; any other
        // index sends nothing further.
        switch (index)
        {
            case 1:
                SendPen();
                break;

            case 4:
            case 5:
            case 6:
                SendHeart();
                break;

            case 3:
            case 12:
                SendNormalItem();
                break;

            case 13:
                infoSelect.priceType = ENUM_GROUP.PRICETYPE.MONEY;
                Debug.logger.Log(JalratoDebug.VALUE, "coin : " + AManager.instance.basic.Coins +" / add : "+amount);
                // The amount becomes the new coin total for VALUE_SET: with Coins 200 and a reward
                // of 500, 700 is sent, and SetProerty later adds 500 locally.
                amount += AManager.instance.basic.Coins;
                SendProperty(ENUM_GROUP.PRICETYPE.MONEY, amount);
                break;

            case 14:
                infoSelect.priceType = ENUM_GROUP.PRICETYPE.CASH;
                Debug.logger.Log(JalratoDebug.VALUE, "gem : " + AManager.instance.basic.Cash + " / add : " + amount);
                amount += AManager.instance.basic.Cash;
                SendProperty(ENUM_GROUP.PRICETYPE.CASH, amount);
                break;
        }
    }
    #endregion
}
