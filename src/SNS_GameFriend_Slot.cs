/*
 * Shows one entry of the game friend list and handles its visit, memo and delete buttons. Awake
 * finds the buttons by child path and binds one click handler to each, and Start fills in the
 * localized captions. set_Data copies a GameFriend_SlotInfo into the labels and keeps the entry's
 * position in SNSManager.instance.friendList. Visit and delete first open an OK/Cancel popup whose
 * OK delegate does the work. Delete goes to the server through Net_ST, and the FRIEND_DELETE reply
 * delivered to Event removes the entry at the kept position and rebuilds the list view.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SNS_GameFriend_Slot : MonoBehaviour_Event
{
    /// <summary>
    /// These label references are never assigned in this class, but SetLabel and set_Data write to
    /// all five, so each must be set before Start and set_Data run.
    /// </summary>
    [System.Serializable]
    public class NGUILink
    {
        public UILabel nick = null;  //– 닉네임이 들어 있는 문구
        public UILabel timeName = null;
        public UILabel timeValue = null; //– 날짜가 들어 있는 문구
        public UILabel buttonVisit = null;
        public UILabel buttonMemo = null;
    }

    public UITexture shapshotTexture;

    /// <summary>
    /// 방문 쪽지 친삭
    /// </summary>
    public UIButton visitButton;
    public UIButton memoButton;
    public UIButton deleteButton;

    /// <summary>
    /// Position of this entry in SNSManager.instance.friendList, copied in set_Data and used by
    /// recived_Delete to pick the entry to remove.
    /// </summary>
    int index;

    public NGUILink gui = null;

	void Awake()
    {
        // FindChild returns null for a path missing from the prefab, and GetComponent on that null
        // then throws, so these paths must match the hierarchy exactly.
        shapshotTexture = transform.FindChild("User Infomation/Target").GetComponent<UITexture>();

        visitButton = transform.FindChild("Buttons/visit Button").GetComponent<UIButton>();
        memoButton = transform.FindChild("Buttons/memo Button").GetComponent<UIButton>();
        deleteButton = transform.FindChild("Buttons/delete Button").GetComponent<UIButton>();

        //방문
        visitButton.onClick.Clear();
        // Each onClick list was cleared just before the Add, so after Awake every button fires
        // only the handler added here.
        visitButton.onClick.Add(new EventDelegate(onClicked_Visit));
        //쪽지
        memoButton.onClick.Clear();
        memoButton.onClick.Add(new EventDelegate(onClicked_Memo));
        //삭제
        deleteButton.onClick.Clear();
        deleteButton.onClick.Add(new EventDelegate(onClicked_Delete));
    }


    // Use this for initialization
    void Start()
    {
        SetLabel();
    }

    void SetLabel()
    {
        // Runs from Start, after Awake, so the gui labels must already be linked; the numbers are
        // keys into the shared localized text table.
        gui.timeName.text = AManager.instance.get_CommonText(243);

        gui.buttonVisit.text = AManager.instance.get_CommonText(54);
        gui.buttonMemo.text = AManager.instance.get_CommonText(56);
    }

    /// <summary>
    /// Net_ST delivers replies here once Send_Delete has registered this slot; only FRIEND_DELETE
    /// is handled and every other message type goes to Server_ErrorMsg.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        switch (_msg_type)
        {
          
            case MSG_TYPE.FRIEND_DELETE:  //친구 삭제
                recived_Delete(_msg);
                break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    /// <summary>
    /// The ref parameter is only read; its value at call time becomes this slot's index.
    /// </summary>
    public void set_Data(GameFriend_SlotInfo info, ref int _index)
    {
        gui.nick.text = info.Nick;
        gui.timeValue.text = info.datetime;

        index = _index;
    }

    private void onClicked_Visit()
    {
        UnityEngine.Debug.Log("방문 클릭");
        // Cancel has no delegate, so only OK continues to Send_Visit.
        PopupManager.instance.AddPopup(
                                AManager.instance.get_CommonText(74),//"친구 방문",
                                "(" + gui.nick.text + ") " + AManager.instance.get_CommonText(95),//"님의 방으로 놀러 가시겠습니까?",
                                ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                                new EventDelegate(Send_Visit),
                                null);
    }

    private void onClicked_Memo()
    {
        UnityEngine.Debug.Log("메모 클릭");
        AManager.instance.cameraColliderDelay(0.3f);

        // With no memo panel open, the click only logs and delays the camera collider.
        if (Memo_Control.instance != null)
        {
            Memo_Control.instance.toNick(gui.nick.text); 
        }
    }

    private void onClicked_Hello()
    {
        UnityEngine.Debug.Log("인사 클릭");
    }

    private void onClicked_Delete()
    {
        UnityEngine.Debug.Log("친삭 클릭");
        PopupManager.instance.AddPopup(
                        AManager.instance.get_CommonText(406),//"친구 삭제",
                        "(" + gui.nick.text + ") " + AManager.instance.get_CommonText(98),//"님을 리스트에서 삭제하시겠습니까?",
                        ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                        new EventDelegate(Send_Delete),
                        null);
    }

    #region Send
    private void Send_Hello()
    {
        UnityEngine.Debug.Log("인사를 보냅니다.");
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    private void Send_Delete()
    {
        UnityEngine.Debug.Log("친구리스트에서 삭제합니다.");
        AManager.instance.cameraColliderDelay(0.3f);
        // Registering before the request makes sure the FRIEND_DELETE reply reaches Event on this
        // slot; the nickname on the label is what identifies the friend to the server.
        Net_ST.I.Register(this);
        Net_ST.I.Friend_delete(gui.nick.text);
    }

    /// <summary>
    /// Removes the entry at the kept index and hands the shorter list to the friend list view, then
    /// pops the submenu; with three friends and index 1, the second entry is dropped and two
    /// remain.
    /// </summary>
    private void recived_Delete(object msg)
    {
        //목록에서 제거
        SNSManager.instance.friendList.RemoveAt(index);
        Friend_Control.instance.slotlist.Reset<GameFriend_SlotInfo>(ref SNSManager.instance.friendList);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    private void Send_Visit()
    {
        UnityEngine.Debug.Log("방문합니다.");
        AManager.instance.cameraColliderDelay(0.5f);

        // Room loading is skipped if no SNSManager exists, but the top scene of SceneStack is
        // still popped and the popup closed.
        if (SNSManager.instance != null)
        {
            SNSManager.instance.RndFriendRoom(gui.nick.text);
        }
        AManager.GetManager().SceneStack.Peek().Pop();
        PopupManager.instance.Close();
    }
    #endregion


    /// <summary>
    /// Drops the references found in Awake when Unity destroys the object.
    /// </summary>
    void OnDestroy()
    {
        shapshotTexture = null;

        visitButton = null;
        memoButton = null;
        deleteButton = null;
    }
}
