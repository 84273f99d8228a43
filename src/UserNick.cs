/*
 * Runs the two-step profile setup panel. A nickname is checked locally, then checked on the server
 * for uniqueness, and after confirmation a character name is entered, confirmed and sent together
 * with the nickname. Net_ST replies come back through Event: EXIST answers the uniqueness check,
 * and VALUE_SET commits both names to the user's basic info and leads to the prologue popup. A
 * single ReConfirm dialog serves both steps, so its OK handler is replaced each time. The nickname
 * the server accepted is held in backupNick until the final send.
 */
using anysdk;
using DocsPin;
using esLibs;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 유저 닉네임 설정 UI
/// </summary>
public partial class UserNick : MonoBehaviour_Event
{
    private enum SetType
    {
        NICK,
        NAME,
    }

    public UIPanel ThisPanel;        // 패널

    public UIInput UserNickNameInput;       // 닉네임 입력창
    public UIInput CharacterNameInput;      // 이름 입력창
    public NguiAnim thisAnim;

    private UIButton nickCheckBtn;      // 닉네임 확인 버튼
    private UIButton charNameBtn;

    private bool isNicknameCheck = false;

    private UILabel confirmLabel;        // 수락 확인 텍스트
    private UILabel confirmMsgLabel;
    private UIButton confirmOkBtn;       // 수락 버튼
    private UIButton confirmCancelBtn;   // 취소 버튼


    /// <summary>
    /// The nickname as it was when the server reported it free. This is the value sent and
    /// committed later, even if the input is edited in the meantime.
    /// </summary>
    string backupNick = string.Empty;

    /// <summary>
    /// Decrypted banned-word table. It stays null until Start runs, and until then isFiltering bans
    /// nothing.
    /// </summary>
    JObject nickFilter;

    private SetType thisType;

    // NGUI Object List
    public GameObject reconfirmObj;


    [Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel nameInfo;
        public UILabel buttonCheck;
        public UILabel buttonOk;
        public UILabel buttonReconfirmCancel;
        public UILabel buttonReconfirmOk;
        public UIInput inputNick;
        public UIInput inputName;
    }
    public NGUILink gui;

    /// <summary>
    /// Wires the check buttons and the ReConfirm dialog's cancel button by child path. The OK
    /// button is left unwired here, because set_ConfirmNick and set_ConfirmChanracter attach the
    /// handler for the current step. The character-name input stays hidden until a nickname is
    /// accepted.
    /// </summary>
    private void Awake()
    {
        nickCheckBtn = transform.FindChild("Input Panel/UserName Input/Check Button").GetComponent<UIButton>();
        charNameBtn = transform.FindChild("Input Panel/CharacterName Input/Check Button").GetComponent<UIButton>();
        nickCheckBtn.onClick.Add(new EventDelegate(onClicked_UsernickCheck));


        charNameBtn.onClick.Add(new EventDelegate(onClicked_CharacterNameOK));

        // 내용물


        confirmLabel = transform.FindChild("ReConfirm/Label_Nick").GetComponent<UILabel>();
        confirmMsgLabel = transform.FindChild("ReConfirm/Label_Reconfirm").GetComponent<UILabel>();


        confirmOkBtn = transform.FindChild("ReConfirm/ok Button").GetComponent<UIButton>();
        confirmCancelBtn = transform.FindChild("ReConfirm/cancel Button").GetComponent<UIButton>();

        reconfirmObj = transform.FindChild("ReConfirm").gameObject;
        reconfirmObj.SetActive(false);

        confirmCancelBtn.onClick.Add(new EventDelegate(onClicked_confirmCancel));



        gui.inputName.gameObject.SetActive(false);
    }

    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, gameObject.name + "/UserNick");

        SetLabel();

        // Loads the encrypted filter asset and decrypts it with the DocsPin root's key into the
        // JObject that isFiltering walks.
        TextAsset filterText = Resources.Load<TextAsset>("Nickname Filter");
        byte[] bytes = filterText.bytes;
        DocsRoot root = GameObject.Find("DocsPin").GetComponent<DocsRoot>();
        string decypted = esCrypto.decrypt(bytes, root.cryptoKey);

        nickFilter = JObject.Parse(decypted);
    }

    private void SetLabel()
    {
        // All panel labels come from the common text table by numeric id. The same id fills both
        // OK labels.
        gui.title.text = AManager.instance.get_CommonText(320);
        gui.nameInfo.text = AManager.instance.get_CommonText(359);
        gui.inputNick.defaultText = AManager.instance.get_CommonText(355);
        gui.inputName.defaultText = AManager.instance.get_CommonText(396);


        gui.buttonCheck.text = AManager.instance.get_CommonText(356);
        gui.buttonOk.text = AManager.instance.get_CommonText(13);
        gui.buttonReconfirmCancel.text = AManager.instance.get_CommonText(14);
        gui.buttonReconfirmOk.text = AManager.instance.get_CommonText(13);



    }



    // 이벤트 응답
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        Debug.logger.Log(JalratoDebug.SERVER, _msg_type + "/" + _msg);
        string next_token = string.Empty;


        switch (_msg_type)
        {
            // The EXIST reply's next token says whether the nickname is taken. "no" moves on to
            // confirmation with the current input, "yes" shows a popup, and any other token does
            // nothing.
            case MSG_TYPE.EXIST:
                next_token = (_msg as MSG_paser).NextTocken();

                if (next_token == "no")
                {
                    Recived_NickName(UserNickNameInput.value);
                }
                else if (next_token == "yes")
                {
                    // 팝업생성

                    PopupManager.instance.AddPopup(AManager.instance.get_CommonText(135),
                                                   AManager.instance.get_CommonText(154),
                                                   ENUM_GROUP.POPUPTYPE.OK,
                                                   null, null);
                }


                break;
            case MSG_TYPE.VALUE_SET:           // 닉네임등록과 이름등록에서 오는 응답
                // Commits the names only after the server accepts them. The nickname is taken from
                // backupNick rather than from the input field.
                AManager.GetManager().Userinfo.basic.Nickname = backupNick;                                         // 서버에 보낼 닉네임을 백업하고 임시 저장해 놨던 것을 여기서 커밋한다.
                AManager.GetManager().Userinfo.basic.Charactername = CharacterNameInput.value;


                StartCoroutine(OpenPrologue());
                break;
            default:
                // Any other message type is passed to AManager's server error handling.
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }



    /// <summary>
    /// 닉네임 재설정
    /// </summary>
    public void set_Nick(string nick)
    {
        // Fills in a known nickname and skips the check step: the check button is hidden and the
        // character-name input is shown directly.
        UserNickNameInput.value = nick;

        nickCheckBtn.gameObject.SetActive(false);
        gui.inputName.gameObject.SetActive(true);
    }


    /// <summary>
    /// 닉네임 확인 창입력
    /// </summary>
    /// <param name="nick"></param>
    private void set_ConfirmNick(string nick)
    {
        confirmLabel.text = nick;

        confirmMsgLabel.text = AManager.instance.get_CommonText(127);

        // Clearing first leaves exactly one OK handler. Otherwise the character step's
        // Send_UserInfo could also fire while a nickname is being confirmed.
        confirmOkBtn.onClick.Clear();
        confirmOkBtn.onClick.Add(new EventDelegate(onClicked_nickConfirm_OK));

    }

    private void set_ConfirmChanracter()
    {
        // An empty input falls back to the placeholder text. Any "|" is stripped because
        // Send_UserInfo joins fields with "|", and a stray one would shift the fields.
        if (string.IsNullOrEmpty(gui.inputName.value))
        {
            CharacterNameInput.text = gui.inputName.defaultText;
        }
        else
        {
            CharacterNameInput.text = gui.inputName.value.Replace("|", string.Empty);
        }

        confirmLabel.text = AManager.instance.get_CommonText(360) + ":" + backupNick + " ," +
                                AManager.instance.get_CommonText(361) + ":" + CharacterNameInput.text;


        confirmMsgLabel.text = AManager.instance.get_CommonText(128);

        confirmOkBtn.onClick.Clear();
        // From here the shared OK button sends the profile instead of advancing the nickname step.
        confirmOkBtn.onClick.Add(new EventDelegate(Send_UserInfo));
    }

    private void onClicked_nickConfirm_OK()
    {
        // Locks the system camera for half a second, as the other confirm and check handlers do,
        // so a tap can't pass through while the dialog changes.
        AManager.instance.SystemCam_Lock(0.5f);

        reconfirmObj.SetActive(false);
        gui.inputName.gameObject.SetActive(true);
    }

    /// <summary>
    /// 넥네임 확인창 닫기
    /// </summary>
    private void onClicked_confirmCancel()
    {
        AManager.instance.SystemCam_Lock(0.5f);

        reconfirmObj.SetActive(false);

    }




    /// <summary>
    /// 특수문자 인식 스트링.
    /// </summary>
    /// <param name="txt"></param>
    /// <returns></returns>
    public bool CheckingSpecialText(string txt)
    {
        // True if any one of the listed punctuation characters appears anywhere in the text.
        string patton = @"[~!@\#$%^&*\()\=+|\\/:;?""<>']";
        Regex specialText = new Regex(patton);

        return specialText.IsMatch(txt);
    }

    /// <summary>
    /// Banned-word check. It is true when the nickname contains any word in the nickFilter table,
    /// ignoring case. The table is keyed by row id like the other decrypted tables, so every
    /// non-empty string value in it, at any depth, counts as a banned word. With no table loaded,
    /// nothing is banned.
    /// </summary>
    public bool isFiltering(string nick)
    {
        if (nickFilter == null || string.IsNullOrEmpty(nick))
            return false;

        // Descendants walks every nested token, so string values at any depth are checked. Numbers
        // and other non-string values are skipped.
        foreach (JToken token in nickFilter.Descendants())
        {
            if (token.Type != JTokenType.String)
                continue;

            string word = token.ToString().Trim();
            if (word.Length == 0)
                continue;

            // Substring match ignoring case, so a banned word "ab" also rejects "xAbc".
            if (nick.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                return true;
        }
        return false;
    }

    // 정규식 허용 문자 검사
    public bool IsValidStr(string str)
    {

        // Admits ASCII letters and digits, Hangul syllables and the listed CJK ideograph blocks.
        // Because of the * quantifier an empty string also matches, but the empty case is already
        // rejected before this is called.
        string pattern = "^[a-zA-Z0-9가-힣\\u4E00-\\u9FFF\\\\\\u3400-\\u4DBF\\\\\\uF900-\\uFAFF]*$";

        Regex reg = new Regex(pattern);


        return Regex.IsMatch(str, pattern);
    }







    /// <summary>
    /// Checks run in a fixed order, and the first failure shows a popup and stops: empty input
    /// (silently), byte length, allowed characters, banned words, special characters. Only an input
    /// that passes all of them is sent to the server as an EXIST query.
    /// </summary>
    public void onClicked_UsernickCheck()
    {
        AManager.instance.SystemCam_Lock(0.5f);

        if (UserNickNameInput.value == string.Empty)
            return;

        // 12byte 예외 처리
        if (System.Text.Encoding.Default.GetBytes(UserNickNameInput.value).Length > 12)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(160),
                                     ENUM_GROUP.POPUPTYPE.OK,
                                     null, null);
            return;
        }

        // 정규식 검사
        if (!IsValidStr(UserNickNameInput.value))
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(160),
                                     ENUM_GROUP.POPUPTYPE.OK,
                                     null, null);

            return;
        }

        // 금지어 검사
        if (isFiltering(UserNickNameInput.value))
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(178),
                     ENUM_GROUP.POPUPTYPE.OK,
                     null, null);
            return;
        }

        // 특수문자 검사
        if (CheckingSpecialText(UserNickNameInput.value))
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(175),
                      ENUM_GROUP.POPUPTYPE.OK,
                      null, null);

            return;
        }

        // 닉네임 존재 확인
        Net_ST.I.Register(this);
        Net_ST.I.Call_Exist("nick", UserNickNameInput.value);
    }

    public void onClicked_CharacterNameOK()
    {
        Debug.Log("닉네임 리턴을 받았습니다.");
        // 이름 입력 창 밑을 확인하고 닉네임 설정.
        string strName = string.Empty;
        // 1. 닉네임 예외 사항 체크


        if (string.IsNullOrEmpty(gui.inputName.value))
        {
            strName = gui.inputName.defaultText;
        }
        else
        {
            strName = gui.inputName.value;
        }

        // Same 12-byte limit as the nickname, applied to the placeholder text when the input is
        // empty. An over-long name shows a popup and the dialog stays closed.
        if (System.Text.Encoding.Default.GetBytes(strName).Length > 12)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(397),
                                     ENUM_GROUP.POPUPTYPE.OK,
                                     null, null);
        }
        else
        {
            AManager.instance.SystemCam_Lock(0.5f);
            // 전송
            set_ConfirmChanracter();
            reconfirmObj.SetActive(true);
        }
    }

    void Send_UserInfo()
    {
        AManager.instance.cameraColliderDelay(1f);
        Net_ST.I.Register(this);
        // Sends key/value pairs joined by "|": hero_name, then the character name, then nick, then
        // the confirmed nickname. The VALUE_SET reply to this request arrives in Event.
        Net_ST.I.Call_PrivateValSet(
            "hero_name|" + CharacterNameInput.value +
            "|nick|" + backupNick
            );
    }


    void Recived_NickName(string data)
    {
        Debug.logger.Log("Recived_NickName : " + data);
        isNicknameCheck = true;
        // Captures the input at the moment the server says it is free. Later steps use this copy.
        backupNick = UserNickNameInput.value;

        Debug.logger.Log(UserNickNameInput.value);
        set_ConfirmNick(backupNick);
        reconfirmObj.SetActive(true);
    }


    /// <summary>
    /// Pushes a CATSLE save point on the scene stack, sets the prologue scenario command, and sets
    /// the dialogue name from the lower-cased language name (e.g. Korean gives
    /// "Story_prologue_korean"). Then it changes to the PROMOTION scene.
    /// </summary>
    void onClicked_Prologue()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        AManager.GetManager().SceneStack.Push(new SavePoint(ENUM_GROUP.SCENE_NAME.CATSLE));

        AManager.GetManager().scenarioCommand = "StCmd_prologue";
        string szlang = GameManager.Instance.selectLang.ToString().ToLower();
        AManager.GetManager().scenarioDialogue = "Story_prologue_" + szlang;

        GameManager.Instance.ChangeScene(ENUM_GROUP.SCENE_NAME.PROMOTION);
    }




    IEnumerator OpenPrologue()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

        while (PopupManager.instance.popup != null) yield return null;

        PopupManager.instance.AddPopup(
                                        AManager.instance.get_CommonText(223),
                                        AManager.instance.get_CommonText(144),
                                        ENUM_GROUP.POPUPTYPE.OK,
                                        new EventDelegate(onClicked_Prologue),
                                        null);
    }



    /// <summary>
    /// Called from Title.CustomRelease. It clears every button's click list before dropping the
    /// references, then destroys only this component, not its game object.
    /// </summary>
    public void Release()
    {
        ThisPanel = null;
        thisAnim = null;

        if (nickCheckBtn != null)
        {
            nickCheckBtn.onClick.Clear();
        }
        if (charNameBtn != null)
        {
            charNameBtn.onClick.Clear();
        }

        this.charNameBtn = this.nickCheckBtn = null;
        UserNickNameInput = null;
        CharacterNameInput = null;


        confirmLabel = null;
        confirmMsgLabel = null;

        if (confirmOkBtn != null)
        {

            confirmOkBtn.onClick.Clear();
        }
        if (confirmCancelBtn != null)
        {
            confirmCancelBtn.onClick.Clear();
        }

        this.confirmOkBtn = this.confirmCancelBtn = null;


        GameObject.Destroy(this);
    }
}
