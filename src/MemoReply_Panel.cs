/*
 * Drives the memo reply panel: it shows who the reply goes to, takes the typed text and sends it
 * to the server as memo mail. Awake finds the input and its two child buttons and wires their
 * clicks. Open must run after Awake because it uses the animator found there. Sending goes from a
 * confirmation popup to request_Data, which registers this object as the network listener. The
 * server's answer then comes back through Event to Recived_Data, which either reports an error or
 * pops submenus. The slot passed to Open is kept and read again when the reply is actually sent.
 */
using UnityEngine;
using System;
using System.Collections;

public class MemoReply_Panel : MonoBehaviour_Event {

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened panel.
    /// </summary>
    public static MemoReply_Panel instance;
    UIButton sendButton;
    UIButton cancelButton;
    UIInput input;

    NguiAnim anim;

    // 슬롯정보
    SNS_BBS_MemoSlot slot;

    /// <summary>
    /// Labels assigned in the inspector; SetLabel fills them from common text in Start, after Awake
    /// has wired the buttons.
    /// </summary>
    public NGUILink gui;
    [Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel friend;

        public UILabel buttonOk;
        public UILabel buttonCancel;

        public UIInput inputMsg;
    }

    void Awake()
    {
        instance = this;

        // Both buttons live under this input object, so this lookup must succeed before the button
        // lookups below can run.
        input = transform.FindChild("memo Input").GetComponent<UIInput>();

        sendButton = input.transform.FindChild("Send Button").GetComponent<UIButton>();
        cancelButton = input.transform.FindChild("Cancel Button").GetComponent<UIButton>();

        sendButton.onClick.Add(new EventDelegate(onClicked_Send));
        cancelButton.onClick.Add(new EventDelegate(onClicked_Cancel));

        anim = GetComponent<NguiAnim>();
    }

	void Start ()
    {
        SetLabel();
    }
    void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(42);
        gui.buttonOk.text = AManager.instance.get_CommonText(13);
        gui.buttonCancel.text = AManager.instance.get_CommonText(14);
        gui.inputMsg.defaultText = AManager.instance.get_CommonText(414);
    }

    /// <summary>
    /// The slot must be non-null here because its nick label is read at once; request_Data checks
    /// it again before sending.
    /// </summary>
    public void Open(SNS_BBS_MemoSlot _slot)
    {
        slot = _slot;
        // The recipient comes from the slot's nick label text, and the same text is the address
        // used later in request_Data.
        gui.friend.text = "To. " + slot.gui.nick.text;

        // The panel is activated before MoveIn so it is visible while the move-in tween plays.
        gameObject.SetActive(true);
        anim.MoveIn();

        // Registers this panel as a submenu on the top scene, so the later SubMenuPop calls close
        // it through the same stack.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.MEMOREPLY);
    }

    /// <summary>
    /// Network replies arrive here after request_Data registers this object; anything other than a
    /// mail result goes to the shared error handler.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string strMsg = string.Empty;

        switch (_msg_type)
        {
            // 우편 보내기 결과
            case MSG_TYPE.MAIL_SAND: Recived_Data(_msg); break;

            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    void Recived_Data(object msg)
    {
        Debug.Log("========== 답장 완료 됨. ============");
        // The reply counts as a success only when the server text contains "ok"; any other text
        // shows an error popup and leaves the panel open.
        if (!(msg as MSG_paser).GetText().Contains("ok"))
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(180), ENUM_GROUP.POPUPTYPE.OK, null, null);
            return;
        }
        // On success SubMenuPop is called twice, where cancel calls it once.
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }
	void onClicked_Send()
    {
        AManager.instance.cameraColliderDelay(0.5f);
        // Empty text only shows a warning popup; nothing is sent.
        if (input.value == string.Empty)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(225), ENUM_GROUP.POPUPTYPE.OK);
        }
        else
        {
            // The send happens only if the user confirms, since request_Data is the popup's
            // confirm callback.
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(240), AManager.instance.get_CommonText(431), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(request_Data));
        }
    }
    // 메세지 제출
    void request_Data()
    {
        AManager.instance.cameraColliderDelay(0.5f);
        Net_ST.I.Register(this);



        // A missing slot is logged as an error and no request is made.
        if (slot != null)
        {
            // The "m:" prefix marks the title as a memo, the same prefix
            // PostEditor_Control.Request_Memo uses; the last two arguments are left empty.
            Net_ST.I.Call_MailSand_Nick(slot.gui.nick.text, AManager.instance.basic.Nickname, "m:" + input.value, string.Empty, string.Empty);
        }
        else
        {
            Debug.LogError("슬롯 정보가 없습니다.");
        }
    }
    void onClicked_Cancel()
    {
        AManager.instance.cameraColliderDelay(0.5f);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }
    /// <summary>
    /// Plays the exit animation and deactivates the panel after 0.3 seconds, so the object is
    /// reused rather than destroyed.
    /// </summary>
    public IEnumerator closed()
    {
        anim.MoveOut();
        yield return new WaitForSeconds(0.3f);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the click delegates added in Awake before the references are dropped.
    /// </summary>
    void OnDestroy()
    {
        sendButton.onClick.Clear();
        cancelButton.onClick.Clear();
        sendButton = null;
        cancelButton = null;
    }
}
