/*
 * Drives one row of the present mailbox. Set_Slot fills the icon, labels, item id and count from a
 * header item or a saved item, and the receive button opens a confirmation popup. Confirming
 * either hands a package to the model or deletes the mail; when Event then receives MAIL_DEL, the
 * slot credits gold, gems, normal items, pens or a part locally and sends the new value with
 * Call_PrivateValSet. On VALUE_SET the row at slotindex is removed from Present_Control's
 * headerItems, mailCount drops and the view is rebuilt. Pen items (idx 1 or 2) first add their
 * pens and send one more value, guarded by isPenDone.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class PresentSlotObject : MonoBehaviour_Event {
    /// <summary>
    /// Item id of the slot, parsed from text in Set_Slot; the code branches on it: 13 gold, 14
    /// cash, 1 or 2 pen, and above 20 an inventory space check.
    /// </summary>
    int idx;
    /// <summary>
    /// Quantity of the item; for a package it holds the number of bodylist entries instead.
    /// </summary>
    int cnt;

    string mailid;
    /// <summary>
    /// Position of this row in Present_Control.instance.headerItems, used by RemoveAt when the item
    /// is collected.
    /// </summary>
    public int slotindex;

    public UISprite itemIconSprite;
    UIButton getItemButton;
    public UILabel countLabel;
    public Infomation_Message scrolllabel;
    ENUM_GROUP.ITEMTYPE slotType;
    /// <summary>
    /// Set only by the header-item Set_Slot; the package path in onClicked_Get reads its bodylist.
    /// </summary>
    Present_Model.Save_HeaderItem Info;
    bool isCoin = false;
    bool isCash = false;
    bool isNormal = false;
    bool isParts = false;

    int AddCoin;
    int AddCash;
    /// <summary>
    /// 녹스결제시 펜 합산 문제로
    /// 추가 예외처리
    /// </summary>
    public bool isPenDone = false;
    public NGUILink gui;
    #region LifeCycle
    void Awake() {
        getItemButton = transform.FindChild("Recived Button").GetComponent<UIButton>();
        // Clearing first leaves onClicked_Get as the only click handler on the button.
        getItemButton.onClick.Clear();
        getItemButton.onClick.Add(new EventDelegate(onClicked_Get));

        isPenDone = false;
    }

	// Use this for initialization
	void Start () {
        SetLabel();
	}

    private void SetLabel()
    {
        gui.buttonGet.text = AManager.instance.get_CommonText(432);
    }
    #endregion
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.MAIL_DEL:
                Debug.Log("삭제 완료");
                // Recived_GetDoen credits the reward and sends the new value, and the VALUE_SET
                // case below then handles that send.
                Recived_GetDoen();
                break;
            // 루비 증가
            case MSG_TYPE.VALUE_SET:
                Debug.Log("완료");
                // 3. 마지막 펜 적립이면 삭제, UI 리셋
                if (idx == 1 || idx == 2)
                {
                    // Pens take two VALUE_SET messages: the first, after the normal_items send,
                    // adds the pens and sends them, and the second removes the row.
                    if (isPenDone)
                    {
                        // Removes by the index given to Set_Slot; Reset then rebuilds the present
                        // view from the shortened list and the submenu is popped.
                        Present_Control.instance.headerItems.RemoveAt(slotindex);
                        AManager.GetManager().Userinfo.mailCount -= 1;

                        BBS_Control.instance.presentView.Reset(ref Present_Control.instance.headerItems);
                        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
                    }
                    else
                    {
                        // 2. 루비 정산하기
                        JToken result = AManager.TotalShopDbJObject[idx.ToString()];

                        // If the entry is missing, or add does not parse as an integer, Pen stays
                        // unchanged, but it is still sent and isPenDone still becomes true.
                        if (result != null)
                        {
                            int x = 0;
                            if (int.TryParse(result["add"].ToString(), out x))
                            {
                                x = x * cnt;
                                Debug.logger.Log(JalratoDebug.VALUE, "now : " + AManager.instance.basic.Pen + " / add : " + x);
                                AManager.instance.basic.Pen += x;
                            }
                        }

                        // 2. 적립완료
                        Net_ST.I.Register(this);
                        // The Pen total is sent as a string; the VALUE_SET that follows takes the
                        // isPenDone branch above.
                        Net_ST.I.Call_PrivateValSet("pen", AManager.instance.basic.Pen.ToString());
                        isPenDone = true;
                    }
                }
                else
                {
                    Present_Control.instance.headerItems.RemoveAt(slotindex);
                    AManager.GetManager().Userinfo.mailCount -= 1;
                    BBS_Control.instance.presentView.Reset(ref Present_Control.instance.headerItems);
                    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
                }
                break;
            default:
                // Any other message goes to Server_ErrorMsg and leaves the row in place.
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    /// <summary>
    /// Reads partsAtlas, so it must run after Present_Control's load_Atlas has built the map; an
    /// item type with no atlas entry throws KeyNotFoundException.
    /// </summary>
    public void Set_Slot(Present_Model.Save_HeaderItem info, int _index)
    {
        Info = info;
        itemIconSprite.atlas = Present_Control.instance.partsAtlas[info.type];
        slotType = info.type;
        itemIconSprite.spriteName = info.icon;
        itemIconSprite.MakePixelPerfect();
        gui.item.text = info.Title;
        gui.msg.text = info.message;
        gui.date.text = info.Date;
        mailid = info.mailId;

        // A single item takes idx and cnt from the first bodylist entry; int.Parse throws on
        // non-numeric text, and an empty bodylist throws out of range.
        if (info.type != ENUM_GROUP.ITEMTYPE.PACKAGE)
        {
            idx = int.Parse(info.bodylist[0].idx);
            cnt = int.Parse(info.bodylist[0].cnt);
            countLabel.text = "x" + cnt;
            countLabel.enabled = true;
            scrolllabel.gameObject.SetActive(false);
            gui.msg.enabled = true;
        }
        else
        {
            // A package shows no count and no plain message, and its message goes to the scrolling
            // label instead; idx keeps whatever value it had before.
            cnt = info.bodylist.Count;
            countLabel.text = "x" + cnt;
            countLabel.enabled = false;
            scrolllabel.Set_Message(info.message);
            gui.msg.enabled = false;
        }

        slotindex = _index;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills the row from a saved item; this overload leaves Info and the scrolling label
    /// untouched.
    /// </summary>
    public void Set_Slot(Present_Model.Save_Items info, int _index)
    {
        slotType = info.itemtype;
        itemIconSprite.atlas = Present_Control.instance.partsAtlas[info.itemtype];
        itemIconSprite.spriteName = info.iconname;
        countLabel.text = "x" + info.cnt;
        itemIconSprite.MakePixelPerfect();
        gui.item.text = info.itemname;
        gui.msg.text = info.message;
        gui.date.text = info.Date;
        mailid = info.mailId;
        idx = int.Parse(info.idx);
        cnt = int.Parse(info.cnt);
        slotindex = _index;
        gameObject.SetActive(true);
    }
    #region Get Item
    void onClicked_Get()
    {
        if (slotType == ENUM_GROUP.ITEMTYPE.PACKAGE)
        {
            // Counts the package entries that take an inventory slot, which is every type except
            // PACKAGE and ETC; two TOPS and one ETC give 2, and with 48 parts owned and InvenMax
            // 50 the sum 50 is not above the limit, so the confirm popup opens.
            int needSize = 0;
            

            for(int i = 0; i < Info.bodylist.Count; i++)
            {
                if (Info.bodylist[i].itemtype != ENUM_GROUP.ITEMTYPE.PACKAGE)
                {
                    if (Info.bodylist[i].itemtype != ENUM_GROUP.ITEMTYPE.ETC)
                    {
                        needSize++;
                    }
                }
            }

            if (AManager.instance.partsitem.MyAllParts.Count + needSize > AManager.instance.basic.InvenMax)
            {
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                AManager.instance.get_CommonText(186),
                ENUM_GROUP.POPUPTYPE.OK, null, null);
            }
            else
            {
                // 팝업 - 획득하시겠습니다
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
              AManager.instance.get_CommonText(197),
              ENUM_GROUP.POPUPTYPE.OK_CANCEL,
              new EventDelegate(Request_Package), null);
            }
        }
        else
        {
            // Ids above 20 need a free inventory slot, and the check refuses when the count
            // already equals InvenMax, for example 50 owned out of 50.
            if (idx > 20)
            {
                if (AManager.instance.basic.InvenMax <= AManager.instance.partsitem.MyAllParts.Count) 
                {
                    PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                        AManager.instance.get_CommonText(186),
                        ENUM_GROUP.POPUPTYPE.OK, null, null);

                }
                else
                {
                    // addpartCnt is lowered when the popup opens, before the player confirms or
                    // cancels.
                    Present_Control.instance.MODEL.addpartCnt--;
                    // 팝업 - 획득하시겠습니다.
                    PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                        AManager.instance.get_CommonText(187),
                        ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                        new EventDelegate(Request_GetItem), null);
                }
            }
            else
            {
                // 팝업 - 획득하시겠습니다.
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                    AManager.instance.get_CommonText(187),
                    ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                    new EventDelegate(Request_GetItem), null);
            }
        }
    }

    /// <summary>
    /// 아이템 수령 요청
    /// </summary>
    void Request_Package()
    {
        // The model handles the whole package; the slot sends no request of its own here.
        Present_Control.instance.MODEL.Package_Recived(Info);
    }

    void Request_GetItem()
    {
        //카메라가 원활하지 않는현상 때문에 1초동안 카메라 정지 후 호출. 
        //훌룡한 방법은 아니지만 임시
        AManager.instance.cameraColliderDelay(1f);

        // 메일 삭제
        Net_ST.I.Register(this);
        // Deleting the mail is the first step of receiving; the reward is credited only when Event
        // gets MAIL_DEL.
        Net_ST.I.Call_MailDel(mailid);
    }

    /// <summary>
    /// Same steps as Request_GetItem, with a 1.2 second camera delay instead of 1.
    /// </summary>
    void DeleteMail()
    {
        //카메라가 원활하지 않는현상 때문에 1초동안 카메라 정지 후 호출. 
        //훌룡한 방법은 아니지만 임시
        AManager.instance.cameraColliderDelay(1.2f);

        // 메일 삭제
        Net_ST.I.Register(this);
        Net_ST.I.Call_MailDel(mailid);
    }
    /// <summary>
    /// 획득  성공
    /// </summary>
    void Recived_GetDoen()
    {
        // 코인이거나 루비
        if (slotType == ENUM_GROUP.ITEMTYPE.ETC)
        {
                // 골드
                if (idx == 13)
                {
                    // Gold and cash update locally and send their own value, while pens wait for
                    // the VALUE_SET step in Event.
                    Add_Coin(cnt);
                }
                //Cash
                else if (idx == 14)
                {
                    Add_Cash(cnt);
                }
                else
                {
                    if (idx == 1 || idx == 2)
                    {
                        // Pens are not added to normal items here, but the normal_items send still
                        // happens, and its VALUE_SET starts the pen step in Event.
                        Debug.logger.Log("Recived_GetDoen : Pen");
                    }
                    else
                    {
                        AManager.GetManager().Userinfo.normalitems.Add_NormalItem(idx, cnt);
                    }

                    string NormalServerData = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();
                    Net_ST.I.Register(this);
                    Net_ST.I.Call_PrivateValSet("normal_items", NormalServerData);

                }
        }
        else
        {
            // Any type other than ETC is stored as a part: it goes through Add_PartItems, is
            // appended to MyAllParts, and the whole list is sent as all_parts.
            AManager.GetManager().Userinfo.partsitems.Add_PartItems(idx, false);

            AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(idx);

            Net_ST.I.Register(this);
            Net_ST.I.Call_PrivateValSet("all_parts", AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyAllParts));
        }
    }

    private void Add_Coin(int cnt)
    {
        // The stored coin total rises first; the loop below only changes the top-menu label.
        AManager.GetManager().Userinfo.basic.Coins += cnt;

        Net_ST.I.Register(this);

        int max = 0;
        // The label text must be a plain integer or int.Parse throws; with label 100 and cnt 3 the
        // loop sets 101, 102 and 103 within one frame, so 103 is shown.
        int Coin = int.Parse((AManager.GetManager().baseUI as GamePlay_Base).top_Menu.CoinLabel.text);
        int temp = 0;

        while (max < cnt)
        {
            max = max + 1;

            temp = Coin + max;
            (AManager.GetManager().baseUI as GamePlay_Base).top_Menu.CoinLabel.text = temp.ToString();
        }

        Net_ST.I.Call_PrivateValSet("gold", AManager.GetManager().Userinfo.basic.Coins.ToString());
    }

    /// <summary>
    /// Same steps as Add_Coin, applied to Cash, the cash label and the gem key.
    /// </summary>
    private void Add_Cash(int cnt)
    {
        AManager.GetManager().Userinfo.basic.Cash += cnt;

        Net_ST.I.Register(this);
        int max = 0;
        int Cash = int.Parse((AManager.GetManager().baseUI as GamePlay_Base).top_Menu.CashLabel.text);
        int temp = 0;

        while (max < cnt) {
            max = max + 1;

            temp = Cash + max;
            (AManager.GetManager().baseUI as GamePlay_Base).top_Menu.CashLabel.text = temp.ToString();

        }
        Net_ST.I.Call_PrivateValSet("gem", AManager.GetManager().Userinfo.basic.Cash.ToString());
    }
    #endregion
    #region Release
    /// <summary>
    /// Removes the click handler from the button found in Awake before dropping the references.
    /// </summary>
    void OnDestroy() {
        itemIconSprite = null;
        getItemButton.onClick.Clear();
        getItemButton = null;
        scrolllabel = null;

        Destroy(this);
    }
    #endregion
    /// <summary>
    /// Labels set in the inspector, filled by Set_Slot and SetLabel.
    /// </summary>
    [System.Serializable]
    public class NGUILink
    {
        public UILabel item;
        public UILabel date;
        public UILabel msg;
        public UILabel buttonGet;
    }
}
