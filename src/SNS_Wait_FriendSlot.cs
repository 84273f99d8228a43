/*
 * Shows one incoming friend request with accept and refuse buttons. Awake binds each button to a
 * handler that opens an OK/Cancel popup. On OK, the slot registers itself with Net_ST and sends an
 * accept or a denial for the nickname on the label. Event routes the replies: when a reply
 * contains "ok", the request at slotindex is removed from SNSManager.instance.requestFriendList
 * and the request view is rebuilt. After an accept, the slot asks for the player's friend list and
 * closes the submenu when that answer arrives; after a refusal, it closes the submenu at once.
 */
using UnityEngine;
[System.Serializable]
public class SNS_Wait_FriendSlot : MonoBehaviour_Event {
    [System.Serializable]
    public class NGUILink
    {
        public UILabel nick = null;  //– 닉네임이 들어 있는 문구
        public UILabel timeName = null;
        /// <summary>
        /// Holds the request date written by set_Data.
        /// </summary>
        public UILabel tileValue = null; //– 날짜가 들어 있는 문구
        public UILabel buttonAccept = null;
        public UILabel buttonCancel = null;        
    }

    public UITexture shapshotTexture;
    public UIButton cancelButton;
    public UIButton rightButton;

    /// <summary>
    /// Position of this request in SNSManager.instance.requestFriendList, set by set_Data and used
    /// when an accept or a refusal succeeds.
    /// </summary>
    int slotindex;

    public NGUILink gui = null;

	/// <summary>
	/// Unlike the other slots, the snapshot texture is not looked up here and stays whatever was
	/// assigned to the field.
	/// </summary>
	void Awake () {
        cancelButton = transform.FindChild("Buttons/cancel Button").gameObject.GetComponent<UIButton>();
        rightButton = transform.FindChild("Buttons/right Button").gameObject.GetComponent<UIButton>();

        //거절
        cancelButton.onClick.Clear();
        cancelButton.onClick.Add(new EventDelegate(onClicked_Cancel));
        //수락
        rightButton.onClick.Clear();
        rightButton.onClick.Add(new EventDelegate(onClicked_Right));
	}

    void Start()
    {
        SetLabel();
    }

    void SetLabel()
    {
        gui.timeName.text = AManager.instance.get_CommonText(243);
        gui.buttonAccept.text = AManager.instance.get_CommonText(59);
        gui.buttonCancel.text = AManager.instance.get_CommonText(14);
    }

    /// <summary>
    /// Three reply types are handled; any other is passed to Server_ErrorMsg.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.FRIEND_ACCEPT: //수락
                recived_Accept(_msg);
                break;
            case MSG_TYPE.FRIEND_DENIED: //거절
                recived_ReqestRemove(_msg);
                break;
            case MSG_TYPE.FRIEND_MY_LIST:
                recived_MyFriendList(_msg);
                break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    /// <summary>
    /// The ref index is only read and copied into slotindex.
    /// </summary>
    public void set_Data(Request_friend info, ref int index)
    {
        gui.nick.text = info.Nick;
        gui.tileValue.text = info.requestdate;
        slotindex = index;
    }
    private void onClicked_Cancel()
    {
        UnityEngine.Debug.Log("친삭 클릭");
        // OK leads to Send_Remove, which sends a denial; Cancel does nothing.
        PopupManager.instance.AddPopup(
                                AManager.instance.get_CommonText(409),//"친구 삭제",
                                "(" + gui.nick.text + ") " + AManager.instance.get_CommonText(104),
                                ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                                new EventDelegate(Send_Remove),
                                null);
    }

    private void onClicked_Right()
    {
        UnityEngine.Debug.Log("수락 클릭.");
        // OK leads to Send_Right, which accepts the request.
        PopupManager.instance.AddPopup(
                                AManager.instance.get_CommonText(408),//"친구 신청",
                                "(" + gui.nick.text + ") " + AManager.instance.get_CommonText(103),//"님으로부터 친구신청 요청이 도착하였습니다.",
                                 ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                                new EventDelegate(Send_Right),
                                null);
    }

  

    #region Send
    private void Send_Remove()
    {
        UnityEngine.Debug.Log("친구리스트에서 삭제합니다.");
        // Registration must come before the request so the FRIEND_DENIED reply comes back to this
        // slot's Event.
        Net_ST.I.Register(this);
        Net_ST.I.Friend_denied(gui.nick.text);
    }

    private void Send_Right()
    {
        UnityEngine.Debug.Log("친구리스트에 추가합니다.");
        Net_ST.I.Register(this);
        Net_ST.I.Friend_accept(gui.nick.text);
    }

    private void recived_Accept(object msg)
    {
        UnityEngine.Debug.Log((msg as MSG_paser).GetText());
        // Success is a substring test on the reply text, so any text containing "ok", for example
        // "ok" or "ok:1", counts; anything else shows an error popup and leaves the list
        // unchanged.
        string result = (msg as MSG_paser).GetText();

        if(result.Contains("ok") == false)
        {
            PopupManager.instance.AddPopup(
                                AManager.instance.get_CommonText(223),//"Error",
                                AManager.instance.get_CommonText(454),//"이미 친구 리스트 에서 등록 되어 있습니다.",
                                ENUM_GROUP.POPUPTYPE.OK,
                                null,
                                null);
        }
        else
        {
            // Removes the accepted request and rebuilds RequestView from the shorter list, then
            // registers again and asks for the friend list so its FRIEND_MY_LIST reply also
            // arrives here.
            SNSManager.instance.requestFriendList.RemoveAt(slotindex);
            Wait_Control.instance.RequestView.Reset<Request_friend>(ref SNSManager.instance.requestFriendList);
            Net_ST.I.Register(this);
            Net_ST.I.Friend_my_list();
      
        }
    }
    private void recived_ReqestRemove(object msg)
    {
        UnityEngine.Debug.Log((msg as MSG_paser).GetText());
        // Same substring test as recived_Accept; on failure the request stays in the list.
        string result = (msg as MSG_paser).GetText();

        if (result.Contains("ok") == false)
        {
            PopupManager.instance.AddPopup(
                                AManager.instance.get_CommonText(223),//"Error",
                                AManager.instance.get_CommonText(455),//"거절 처리가 완료 되지 않았습니다.",
                                ENUM_GROUP.POPUPTYPE.OK,
                                null,
                                null);
        }
        else
        {            
            // With four pending requests and slotindex 2, the third is removed and the view is
            // rebuilt from the remaining three.
            SNSManager.instance.requestFriendList.RemoveAt(slotindex);
            Wait_Control.instance.RequestView.Reset<Request_friend>(ref SNSManager.instance.requestFriendList);
            //목록에서 제거
            AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        }
    }
    private void recived_MyFriendList(object msg)
    {
        // Only logs the reply text and pops the submenu; the friend list contents are not read
        // here.
        UnityEngine.Debug.Log("내 친구 리스트 : " + (msg as MSG_paser).GetText());
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    #endregion

    /// <summary>
    /// Clears both click lists before dropping the references, then destroys only this component
    /// and leaves its GameObject in place.
    /// </summary>
    public void Release()
    {
        shapshotTexture = null;
        cancelButton.onClick.Clear();
        cancelButton = null;
        rightButton.onClick.Clear();
        rightButton = null;

        Destroy(this);
    }
}
