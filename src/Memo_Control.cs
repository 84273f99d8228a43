/*
 * Composes a short memo to one player. It stays inactive until toNick supplies a recipient, then
 * registers as the MEMO submenu and slides in. Send registers this object with Net_ST and posts
 * the message. The server reply comes back through Event, which handles the mail-send result and
 * passes any other message type to AManager's error handler. Cancel and a completed send both pop
 * the submenu.
 */
using UnityEngine;
using System.Collections;

public class Memo_Control : MonoBehaviour_Event {
    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel friend;
        public UILabel buttonOk;
        public UILabel buttonCancel;

        public UIInput inputMsg;
    }

    private string recipientNick;
    public UIInput memoInput { get; set; }
    public UIButton cancelButton { get; set; }
    public UIButton sendButton { get; set; }

    public NguiAnim anim { get; set; }

    public static Memo_Control instance;
    public Memo_Control.NGUILink gui;

    void Awake()
    {
        instance = this;

        memoInput = transform.FindChild("memo Input").GetComponent<UIInput>();
        sendButton = transform.FindChild("memo Input/Send Button").GetComponent<UIButton>();
        cancelButton = transform.FindChild("memo Input/Cancel Button").GetComponent<UIButton>();

        cancelButton.onClick.Add(new EventDelegate(onClicked_Cancel));
        sendButton.onClick.Add(new EventDelegate(onClicked_Send));

        anim = GetComponent<NguiAnim>();

        // Because the object is deactivated at the end of Awake, Start and SetLabel first run when
        // toNick activates it.
        gameObject.SetActive(false);
    }

    void Start() 
    {
        SetLabel();
    }

    private void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(42);
        gui.buttonOk.text = AManager.instance.get_CommonText(13);
        gui.buttonCancel.text = AManager.instance.get_CommonText(14);
        gui.inputMsg.defaultText = AManager.instance.get_CommonText(414);
    }

    public override void Event(MSG_TYPE _msg_type, System.Object _msg)
    {
        switch (_msg_type)
        {
            // 쪽지 보내기 결과.
            case MSG_TYPE.MAIL_SAND:
                recived_MemoResult(_msg);
                break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    public void toNick(string _nick)
    {
        recipientNick = _nick;
        gui.friend.text = "To. " + recipientNick;
        this.gameObject.SetActive(true);
        // Pushing MEMO onto the current scene's submenu stack is what the SubMenuPop calls in
        // cancel and result handling later remove.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.MEMO);
        anim.MoveIn();
    }

    public IEnumerator Closed()
    {
        anim.MoveOut();
        yield return new WaitForSeconds(0.25f);
        this.gameObject.SetActive(false);
    }

    public void onClicked_Cancel()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    public void onClicked_Send()
    {
        // An empty message sends nothing and leaves the composer open.
        if (memoInput.value == string.Empty)
        {
            return;
        }
            
        // Registration comes before the call so the reply reaches Event; the body is sent with an
        // "m:" prefix.
        Net_ST.I.Register(this);
        Net_ST.I.Call_MailSand_Nick(recipientNick, AManager.instance.basic.Nickname, "m:"+memoInput.value, string.Empty, string.Empty);
    }

    private  void recived_MemoResult(System.Object msg)
    {
        Debug.Log("쪽지 전송 완료.");

        string txt = (msg as MSG_paser).GetText();
        // The submenu is popped whether or not the send succeeded; a reply text without "ok" then
        // shows a failure popup.
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        if (!txt.Contains("ok"))
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(180),ENUM_GROUP.POPUPTYPE.OK, null, null);
            return;
        }
    }

    void OnDestroy()
    {
        // Clears the static reference so it does not keep pointing at a destroyed instance.
        instance = null;
    }
}
