/*
 * Drives the friend-search submenu panel, which has two tabs: nickname search with a random visit,
 * and invite code entry. Awake caches the tab panels, binds the tab buttons by method name and
 * computes the player's stats including worn part bonuses. Open shows the panel and always ends on
 * the search tab, while Close animates it out over 0.3 seconds. Nickname search sends a request
 * through SNSManager.instance.MODEL. Invite code entry needs a charm of at least 50 and sends
 * Call_Parent with the model registered as the reply target. The static instacne points at the
 * live panel until Release.
 */
using UnityEngine;
using System.Collections;

public class Search_Control : SubPanel {
    /// <summary>
    /// None is the state after Close, so the next tab click or Open is never skipped by the
    /// same-tab guard.
    /// </summary>
    private enum FriendTabName
    {
        None = 0,
        FriendCode_Enter = 1,
        Friend_Search,
    }

    [System.Serializable]
    public class NGUILink
    {
        public UILabel inviteInfo = null;
        public UILabel inviteMent = null;
        public UILabel inviteName = null;
        public UILabel inviteKakaoInfo = null;

        public UILabel[] buttonInvite = null;
        public UILabel[] buttonSearch = null;

        public UILabel buttonOk = null;
        public UILabel buttonFind = null;
        public UILabel buttonNewFriend = null;

        public UIInput inputFriend = null;
    }

    /// <summary>
    /// Static handle to the live panel, set in Awake and cleared in Release.
    /// </summary>
    public static Search_Control instacne;
    public FriendRoom_Control friendPanel { get; set; }

    /// <summary>
    /// Slot under the search panel; Visit_SlotObject hides itself in its Start until it is shown
    /// again.
    /// </summary>
    public Visit_SlotObject findSlotObject { get; set; }
    private FriendTabName thisTabName = Search_Control.FriendTabName.None;

    public UIPanel panel;
    public NguiAnim anim;

    public UIToggle toggle;

    public UIButton kakaoButton;
    public UIButton inviteButton;
    public UILabel inviteLabel;

    private NguiAnim searchAnim;
    private NguiAnim fcodeAnim;

    private UIButton codeTabButton;
    private UIButton searchTabButton;

    public UIInput findInput;
    public UIInput inviteInput;
    public UIButton searchButton;

    public Search_FriendButton randomSearch;
    public UIButton randButton;


    public NGUILink gui = null;

    /// <summary>
    /// Four stat values kept as strings, base values plus bonuses from worn parts; slot 0 is charm,
    /// which gates the invite.
    /// </summary>
    private string[] myStat = new string[4];

    void Awake()
    {
        instacne = this;

        codeTabButton = transform.FindChild("Tab/codeTab button").GetComponent<UIButton>();
        searchTabButton = transform.FindChild("Tab/searchTab button").GetComponent<UIButton>();
        // These delegates bind by method name, so renaming onClicked_Tab_FriendCode or
        // onClicked_Tab_Search breaks them without a compile error.
        codeTabButton.onClick.Add(new EventDelegate(this, "onClicked_Tab_FriendCode"));
        searchTabButton.onClick.Add(new EventDelegate(this, "onClicked_Tab_Search"));

        //친구 신청 탭
        randButton = transform.FindChild("Friend Search Panel/Buttons/Random Button").GetComponent<UIButton>();
        randButton.onClick.Add(new EventDelegate(onClicked_Random));

        findSlotObject = transform.FindChild("Friend Search Panel/Slot").GetComponent<Visit_SlotObject>();

    //탭

        searchAnim = transform.FindChild("Friend Search Panel").GetComponent<NguiAnim>();
        fcodeAnim = transform.FindChild("Friend Code Panel").GetComponent<NguiAnim>();

        // Both tab panels start inactive; Open activates the search panel through
        // onClicked_Tab_Search.
        searchAnim.gameObject.SetActive(false);
        fcodeAnim.gameObject.SetActive(false);

        anim = GetComponent<NguiAnim>();
        panel = GetComponent<UIPanel>();

        // Stats are computed once here, so AManager.instance.basic and the worn part list must
        // already be loaded when the panel is created.
        MySetStats();
    }

    // Use this for initialization
    void Start()
    {
        SetLabel();
    }

    void SetLabel()
    {
        gui.inviteInfo.text = AManager.instance.get_CommonText(245);
        gui.inviteMent.text = AManager.instance.get_CommonText(247);
        gui.inviteName.text = AManager.instance.get_CommonText(246);
        gui.inviteKakaoInfo.text = AManager.instance.get_CommonText(248);

        // Every label in each array gets the same text.
        for (int i = 0; i < gui.buttonInvite.Length; i++)
        {
            gui.buttonInvite[i].text = AManager.instance.get_CommonText(244);
        }

        for (int i = 0; i < gui.buttonSearch.Length; i++)
        {
            gui.buttonSearch[i].text = AManager.instance.get_CommonText(62);
        }

        gui.buttonOk.text = AManager.instance.get_CommonText(13);
        gui.buttonFind.text = AManager.instance.get_CommonText(64);
        gui.buttonNewFriend.text = AManager.instance.get_CommonText(66);
        // Sets the placeholder shown while the friend input is empty.
        gui.inputFriend.defaultText = AManager.instance.get_CommonText(242);
    }



    public override void Open()
    {
        panel.gameObject.SetActive(true);
        anim.MoveIn();
        toggle.Set(true, true);

        // Close resets thisTabName to None, so each reopening passes the guard and the search tab
        // is shown again.
        onClicked_Tab_Search();

        // The invite count is refreshed on every Open.
        inviteLabel.text = SNSManager.instance.invite_Count.ToString();
        //초대자 정보가 있으면 초대코드 입력 기능은 비 활성화 상태가 된다.
        if (SNSManager.instance.Search_Parent != string.Empty)
        {
            // A non-empty Search_Parent means an inviter is already registered, so the code input
            // and its button are locked: the collider is off, no characters are allowed, and the
            // text is replaced with the inviter's name and a message.
            inviteInput.GetComponent<Collider>().enabled = false;
            inviteInput.characterLimit = 0;
            //"님이 이미 존재합니다.";
            inviteInput.text = SNSManager.instance.Search_Parent + " " + AManager.instance.get_CommonText(407);
            inviteButton.GetComponent<Collider>().enabled = false;
            inviteButton.SetState(UIButtonColor.State.Disabled, false);
        }
    }

    public override IEnumerator Close()
    {
        thisTabName = FriendTabName.None;
        // isState is checked so that only panels currently shown get a MoveOut.
        if (fcodeAnim.isState)
        {
            fcodeAnim.MoveOut();
        }

        if (searchAnim.isState)
        {
            searchAnim.MoveOut();
        }

        anim.MoveOut();
        // The wait lets the MoveOut animations play before the panel is deactivated; because Close
        // is an IEnumerator, it has to run as a coroutine.
        yield return new WaitForSeconds(0.3f);

        panel.gameObject.SetActive(false);
    }

    private void onClicked_Tab_FriendCode()
    {
        // Clicking the tab that is already shown does nothing.
        if (thisTabName == FriendTabName.FriendCode_Enter)
            return;

        thisTabName = FriendTabName.FriendCode_Enter;

        // The chosen panel is activated and the other deactivated before the animations start.
        fcodeAnim.gameObject.SetActive(true);
        searchAnim.gameObject.SetActive(false);

        
        if (fcodeAnim.isState == false)
        {
            fcodeAnim.MoveIn();
        }
        if (searchAnim.isState)
        {
            searchAnim.MoveOut();
        }
    }

    private void onClicked_Tab_Search()
    {
        if (thisTabName == FriendTabName.Friend_Search)
            return;

        thisTabName = FriendTabName.Friend_Search;

        searchAnim.gameObject.SetActive(true);
        fcodeAnim.gameObject.SetActive(false);

        if (searchAnim.isState == false)
        {
            searchAnim.MoveIn();
        }
        if (fcodeAnim.isState)
        {
            fcodeAnim.MoveOut();
        }
    }


    public void onClicked_Random()
    {
        UnityEngine.Debug.Log("랜덤방문 클릭");
        if (randomSearch != null)
        {
            // GameObject.Find returns null when no object has that name, and a null Unity object
            // converts to false, so a random visit starts only while no FriendRoom panel clone
            // exists.
            if (GameObject.Find("FriendRoom Panel(Clone)") == false)
            {
                randomSearch.onClicked_Random();
            }
        }
    }

    private bool Rnd_Bool()
    {
        int rnd = UnityEngine.Random.Range(0, 2) ;

        return rnd > 0;
    }

    private int Rnd_Value(int min = 0, int max = 100)
    {
        return UnityEngine.Random.Range(min, max);
    }
    public void onClicked_KakaoLinked()
    {
        //kakao 초대.
        string url = "https://store.example/apps/details?id=com.example.game";
        url = "https://store.example/apps/details?id=com.example.game";
        // The share text embeds the player's own nickname from AManager.instance.basic.
        string text = "글로리 아트센터에서 좌충우돌 로맨스! 엽기적인 그녀와 만만찮은 그놈들이 당신을 기다리고 있습니다. 친구-추가-초대 메뉴에서 [" + AManager.instance.basic.Nickname + "] 추천하고 선물을 받아가세요! ";
        KakaoLinkManager.GetInstance().kakaoLink_key("com.example.game","YOUR_KAKAO_APP_KEY","엽기적인 그녀", url, text);
    }

    public void MySetStats()
    {
        // Base values fill slots 0 to 3; set_MyAddStat then adds each worn part's bonus to one of
        // them.
        myStat[0] = AManager.instance.basic.CharmValue.ToString();
        myStat[1] = AManager.instance.basic.StatelyValue.ToString();
        myStat[2] = AManager.instance.basic.IntelligenceValue.ToString();
        myStat[3] = AManager.instance.basic.LovelinessValue.ToString();

        if (AManager.instance.partsitem.MyPutOnParts != null)
        {
            // Each worn part is looked up and its bonus added; with no worn part list, the base
            // values stand.
            for (int i = 0; i < AManager.instance.partsitem.MyPutOnParts.Count; i++)
            {
                PartsSlotInfo info = AManager.instance.Get_Parts(AManager.instance.partsitem.MyPutOnParts[i]);
                set_MyAddStat(ref info);
            }
        }
    }

    public void set_MyAddStat(ref PartsSlotInfo info)
    {
        int _type = 0;

        // The slot index is the integer value of UserState, so it must be 0 to 3, and both strings
        // must parse as integers or int.Parse throws; with myStat[0] at "40", UserState 0 and
        // addValue "15", slot 0 becomes "55".
        _type = int.Parse(myStat[(int)info.AddValue.UserState]) + int.Parse(info.AddValue.addValue);

        myStat[(int)info.AddValue.UserState] = _type.ToString();
    }

    //초대코드 입력
    public void onClicked_Invite()
    {
        // Only charm, with part bonuses included, gates the invite: 55 passes, while 49 gets the
        // refusal popup.
        if (int.Parse(myStat[0]) >= 50)
        {
            UnityEngine.Debug.Log("1회 등록.");
            //초대자 등록 메세지 출력한다.
            PopupManager.instance.AddPopup(
                    AManager.instance.get_CommonText(223),//"Error",
                    inviteInput.text + "\n" + AManager.instance.get_CommonText(182),//"님을 초대자로 등록 하시겠습니까? 초대 코드는 한번만 사용하실 수 있습니다.",
                    ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                    new EventDelegate(send_Invite),
                    null);
        }
        else
        {
            PopupManager.instance.AddPopup(
                    AManager.instance.get_CommonText(223),//"Error",
                    AManager.instance.get_CommonText(188), //"매력은 50부터 신청가능합니다.",
                    ENUM_GROUP.POPUPTYPE.OK,
                    null,
                    null);
        }
    }

    private void send_Invite()
    {
        // Entering the player's own nickname ends silently, and so does an empty input.
        if (inviteInput.value == AManager.instance.basic.Nickname)
        {
            return;
        }

        if (inviteInput.value != string.Empty)
        {
            AManager.instance.cameraColliderDelay(0.5f);
            // The model, not this panel, is registered, so the Call_Parent reply goes to
            // SNSManager.instance.MODEL.
            Net_ST.I.Register(SNSManager.instance.MODEL);
            Net_ST.I.Call_Parent(inviteInput.value);
        }
    }

    public void Recived_Invite(object msg)
    {
        UnityEngine.Debug.Log((msg as MSG_paser).GetText());
        // Stores the inviter so later Open calls keep the invite field locked, locks it now in the
        // same way, then pops the submenu.
        SNSManager.instance.Search_Parent = inviteInput.value;
        inviteInput.GetComponent<Collider>().enabled = false;
        inviteInput.characterLimit = 0;
        inviteInput.text = SNSManager.instance.Search_Parent + "유저를 등록하였습니다.";
        inviteButton.GetComponent<Collider>().enabled = false;
        inviteButton.SetState(UIButtonColor.State.Disabled, false);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    //친구 닉네임 입력
    public void onClicked_FindNick()
    {
        // An empty input shows a popup; the check below then also skips the request.
        if (findInput.value == string.Empty)
        {
            PopupManager.instance.AddPopup(
                    AManager.instance.get_CommonText(62), //"친구 신청하기",
                    AManager.instance.get_CommonText(87),//"닉네임을 입력해 주세요.",
                    ENUM_GROUP.POPUPTYPE.OK,
                    null,
                    null);
        }

        // Searching for the player's own nickname is ignored without a message.
        if (findInput.value != string.Empty && findInput.value != AManager.instance.basic.Nickname)
        {
            SNSManager.instance.MODEL.Request_FindFriend(findInput.value);
        }
    }

    /// <summary>
    /// Clears the static handle and the cached references, then destroys the component and its
    /// GameObject.
    /// </summary>
    public override void Release()
    {
        instacne = null;
        fcodeAnim = searchAnim = null;
        friendPanel = null;
        codeTabButton = null;
        searchTabButton = null;
        panel = null;
        anim = null;
        toggle = null;

        Destroy(this);
        Destroy(gameObject);
    }
}
