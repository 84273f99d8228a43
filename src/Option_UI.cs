/*
 * Runs the options panel. Awake finds the sliders, toggles and buttons by child path and attaches
 * NGUI callbacks to them. Start fills the fixed labels from the common text table, and set_load
 * copies saved OptionData and account details into the controls. Other code reads the control
 * values back through the getters and opens or closes the panel through the uiOpen and uiClosed
 * coroutines. Closing hands control to the model held by Option.instance and then pops the
 * submenu.
 */
using System.Collections;
using UnityEngine;
using Jalrato;

public class Option_UI : MonoBehaviour
{
    /// <summary>
    /// Labels assigned in the inspector. SetLabel and set_load write their text, so every field
    /// must be linked in the prefab.
    /// </summary>
    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel id, idValue;
        public UILabel name, nameValue;
        public UILabel bgm, voice, speed;
        public UILabel push, effect;
        public UILabel ver, verValue;
        public UILabel nameTite;
        public UILabel buttonName;
        public UILabel buttonLeave, buttonRequest, buttonHelp, buttonPolicy, buttonCredit;
        public UILabel buttonOk, buttonCancel;
        public UILabel buttonAttendance;
        public UIInput inputName;
    }

    /// <summary>
    /// These are not assigned in the inspector. Awake looks them up by path under this transform.
    /// </summary>
    private UISlider bgmSlider, voiceSlider, speedSlider;
    private UIToggle effectToggle, pushToggle;

    private UIButton closedButton;
    private UIButton creditButton;
    private NguiAnim optionAnim;
    private UIButton policyButton;
    private UIButton nameSwapButton;
    private UIButton requestButton;
    private UIButton helpButton;
    private UIButton youfire;

    private UIButton platformLogin;
    /// <summary>
    /// Looked up through the Option singleton on every access, so Option.instance must exist
    /// whenever a handler that uses MODEL runs.
    /// </summary>
    private Option_Model MODEL
    {
        get { return Option.instance.MODEL; }
    }

    public Option_UI.NGUILink gui;
    void Awake()
    {
        // Each path must match the prefab's child names. FindChild returns null for a missing
        // child, and the GetComponent call then throws.
        bgmSlider = transform.FindChild("Slider Group/BGM").GetComponent<UISlider>();
        voiceSlider = transform.FindChild("Slider Group/Voice").GetComponent<UISlider>();
        speedSlider = transform.FindChild("Slider Group/Speed").GetComponent<UISlider>();

        // These callbacks also run when set_load changes a slider value, so loading saved data
        // pushes the BGM level to the sound manager.
        bgmSlider.onChange.Add(new EventDelegate(onChange_bgm));
        voiceSlider.onChange.Add(new EventDelegate(onChange_voice));
        speedSlider.onChange.Add(new EventDelegate(onChange_speed));

        effectToggle = transform.FindChild("Toggle Group/Effect").GetComponent<UIToggle>();
        pushToggle = transform.FindChild("Toggle Group/Push").GetComponent<UIToggle>();

        // set_load uses Set with notify on, so these handlers also run during loading, not only on
        // user clicks.
        effectToggle.onChange.Add(new EventDelegate(onClicked_EffectOnOff));
        pushToggle.onChange.Add(new EventDelegate(onClicked_PushOnOff));

        closedButton = transform.FindChild("Button Group/closed Button").GetComponent<UIButton>();
        closedButton.onClick.Add(new EventDelegate(onClicked_Closed));

        // The animator sits on the parent object, so this component must be a child of an object
        // that has NguiAnim.
        optionAnim = transform.parent.GetComponent<NguiAnim>();

        policyButton = transform.FindChild("Button Group/Policy Button").GetComponent<UIButton>();
        policyButton.onClick.Add(new EventDelegate(onClicked_Poliy));

        nameSwapButton = transform.FindChild("Button Group/NameChange Button").GetComponent<UIButton>();
        nameSwapButton.onClick.Add(new EventDelegate(onClicked_NameSwap));

        creditButton = transform.FindChild("Button Group/Credit Button").GetComponent<UIButton>();
        creditButton.onClick.Add(new EventDelegate(onClicked_Credit));

        requestButton = transform.FindChild("Button Group/Request Button").GetComponent<UIButton>();
        helpButton = transform.FindChild("Button Group/Help Button").GetComponent<UIButton>();
        youfire = transform.FindChild("Button Group/withdrawal").GetComponent<UIButton>();

        // The login button is always found, but it only gets a click handler in the NONE and
        // Google branches below. Any other login type leaves it with its prefab sprites and no
        // handler.
        platformLogin = transform.FindChild("Button Group/Login Button").GetComponent<UIButton>();

        requestButton.onClick.Add(new EventDelegate(onClicked_Request));
        helpButton.onClick.Add(new EventDelegate(onClicked_Help));
        youfire.onClick.Add(new EventDelegate(onClicked_YouFire)); //탈퇴.

        // The sprites and the handler are chosen from the stored login type. With NONE the button
        // shows login and calls onClicked_PlatformLogin; with Google it shows logout and calls
        // onClicked_PlatformLogout.
        if (AManager.instance.basic.logintype == ENUM_GROUP.Login_Type.NONE)
        {
            platformLogin.transform.FindChild("Platform Spr").GetComponent<UISprite>().spriteName = "btn_gplus_txt";
            platformLogin.transform.FindChild("State Sprite").GetComponent<UISprite>().spriteName = "btn_login_txt";

            platformLogin.onClick.Add(new EventDelegate(onClicked_PlatformLogin));
        }
        else if (AManager.instance.basic.logintype == ENUM_GROUP.Login_Type.Google)
        {
            platformLogin.transform.FindChild("Platform Spr").GetComponent<UISprite>().spriteName = "btn_gplus_txt";
            platformLogin.transform.FindChild("State Sprite").GetComponent<UISprite>().spriteName = "btn_logout_txt";

            platformLogin.onClick.Add(new EventDelegate(onClicked_PlatformLogout));
        }
    }

    // Use this for initialization
    void Start()
    {
        SetLabel();
    }

    /// <summary>
    /// Each label takes its text from AManager's common text table by a numeric key. The name input
    /// gets a placeholder rather than text.
    /// </summary>
    private void SetLabel()
    {
        this.gui.title.text = AManager.instance.get_CommonText(200);
        this.gui.id.text = AManager.instance.get_CommonText(221);
        this.gui.name.text = AManager.instance.get_CommonText(222);
        this.gui.bgm.text = AManager.instance.get_CommonText(380);
        this.gui.voice.text = AManager.instance.get_CommonText(381);
        this.gui.speed.text = AManager.instance.get_CommonText(382);
        this.gui.push.text = AManager.instance.get_CommonText(228);
        this.gui.effect.text = AManager.instance.get_CommonText(229);
        this.gui.ver.text = AManager.instance.get_CommonText(385);
        this.gui.nameTite.text = AManager.instance.get_CommonText(386);
        this.gui.buttonName.text = AManager.instance.get_CommonText(224);
        this.gui.buttonLeave.text = AManager.instance.get_CommonText(230);
        this.gui.buttonRequest.text = AManager.instance.get_CommonText(231);
        this.gui.buttonHelp.text = AManager.instance.get_CommonText(232);
        this.gui.buttonPolicy.text = AManager.instance.get_CommonText(233);
        this.gui.buttonCredit.text = AManager.instance.get_CommonText(234);
        this.gui.buttonOk.text = AManager.instance.get_CommonText(13);
        this.gui.buttonCancel.text = AManager.instance.get_CommonText(14);
        this.gui.buttonAttendance.text = AManager.instance.get_CommonText(288);
        this.gui.inputName.defaultText = AManager.instance.get_CommonText(225);
    }

    /// <summary>
    /// Shows the account id and name from Userinfo and the client version. It then restores the
    /// sliders and toggles from data and applies the push setting at once.
    /// </summary>
    public void set_load(OptionData data)
    {
        gui.idValue.text = AManager.GetManager().Userinfo.basic.id;
        gui.nameValue.text = AManager.GetManager().Userinfo.basic.Charactername;

        // The integer version is split into digits. For example, 123 gives 1, 2 and 3, shown as
        // "1.2.3"; 1234 gives 12, 3 and 4, shown as "12.3.4".
        int ver = AManager.GetManager().clientVersion;
        int main = ver / 100;
        int sub1 = (ver % 100) / 10;
        int sub2 = (ver % 100) % 10;
        this.gui.verValue.text = main.ToString() + "." + sub1.ToString() + "." + sub2.ToString();

        bgmSlider.value = data.bgmValue;
        voiceSlider.value = data.voiceValue;
        speedSlider.value = data.speedValue;

        effectToggle.Set(data.effectVolumeOnOff, true);
        pushToggle.Set(data.pushOnOff, true);
        // The push manager is set straight from the toggle's new value, on top of the notification
        // sent by Set.
        AManager.GetManager().pushManager.SetNotificationsEnabled(pushToggle.value);
    }

    /// <summary>
    /// Starts the slide-in and waits 0.4 seconds, so a caller that yields on this resumes after the
    /// animation.
    /// </summary>
    public IEnumerator uiOpen()
    {
        optionAnim.MoveIn();
        yield return new WaitForSeconds(0.4f);
    }

    // 캐릭터 이름 바꾸기.
    private void onClicked_NameSwap()
    {
        // This only shows the name-change object that Option holds. setCharacterName refreshes the
        // label afterwards.
        Option.instance.swapName.gameObject.SetActive(true);
    }

    //효과음 On/Off
    void onClicked_EffectOnOff()
    {
        Debug.Log("효과음 상태 : " + effectToggle.value);
    }

    private void onClicked_YouFire()
    {
        Debug.Log("계정 탈퇴.");
        // Asks for confirmation first. OK runs Call_YouFire and cancel has no callback.
        PopupManager.instance.AddPopup(
            AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(183)
           , ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Call_YouFire), null);
    }
    
    private void Call_YouFire()
    {
        // Delays the camera collider by 0.5 seconds. The model is registered with Net_ST before
        // KILL_ME is sent.
        AManager.instance.cameraColliderDelay(0.5f);
        Net_ST.I.Register(this.MODEL);
        Net_ST.I.KILL_ME(string.Empty);
    }

    /// <summary>
    /// Opens article 9 through GLink when it has an instance; otherwise opens a web page with
    /// Application.OpenURL.
    /// </summary>
    void onClicked_Request()
    {
        //1:1 고객센터
        if(GLink.sharedInstance() != null)
        {
            GLink.sharedInstance().executeArticle(9);
        }
        else
        {
            //테스트 버젼일시.
            Application.OpenURL("http://community.example/9");
        }
    }

    void onClicked_Help()
    {
        // Same pattern as onClicked_Request, using article 53.
        if(GLink.sharedInstance() != null)
        {
            GLink.sharedInstance().executeArticle(53);
        }
        else
        {
            //도움말
            Application.OpenURL("http://community.example/53");
        }
    }

    void onClicked_PushOnOff()
    {
        Debug.Log("푸시 상태 : " + pushToggle.value);
        // Every change of the toggle goes to the push manager, including the one made by set_load.
        AManager.GetManager().pushManager.SetNotificationsEnabled(pushToggle.value);
    }

    void onClicked_PlatformLogin()
    {
        Debug.Log("플랫폼 연결");
        // Confirmation popup; OK runs Call_GoogleLogin.
        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(190),
            ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Call_GoogleLogin), null);
    }

    private void Call_GoogleLogin()
    {
        // The model is registered once before authentication starts and again on success just
        // before Call_SocialLink. Authenticate reports its result later through the callback.
        Net_ST.I.Register(MODEL);
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                // A fixed placeholder string is stored as the e-mail and sent with the social link
                // call.
                string mailid = "email";
                //현재 유니 EMail 정보가 브릿지 하기전에는 필요가 없어서, 임의의 값을 줌.
                AManager.eMail = mailid;
                // Marks the user as linked before the server call. The next Awake will then choose
                // the logout branch.
                AManager.GetManager().Userinfo.basic.logintype = ENUM_GROUP.Login_Type.Google;
                Net_ST.I.Register(MODEL);
                Net_ST.I.Call_SocialLink(mailid);
            }
            else
            {
                Debug.logger.Log("LogOut");
            }
        });
    }

    void onClicked_PlatformLogout()
    {
        Debug.Log("플랫폼 로그 아웃.");
        // Confirmation popup; OK runs Call_GoogleLogOut.
        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(189),
            ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Call_GoogleLogOut), null);
    }

    private void Call_GoogleLogOut()
    {
        Debug.logger.Log("Call_GoogleLogOut");
        //로그아웃.
        Debug.LogWarning("타이틀로 이동합니다.");
    }

    void onClicked_Credit()
    {
        Debug.Log("크레딧 화면");

        // Loads the credit prefab and creates it as a child of the Option object's parent, so it
        // sits next to the options panel.
        GameObject o = Resources.Load("Prefabs/Panel/Credit Panel") as GameObject;
        NGUITools.AddChild(Option.instance.transform.parent.gameObject, o);

        // Called after the instance is created, so only assets that are no longer referenced are
        // freed.
        Resources.UnloadUnusedAssets();
    }

    void onChange_bgm()
    {
        // Passes the slider's value, which runs from 0 to 1, to the sound manager.
        AManager.GetManager().soundManager.setBgmVolume(bgmSlider.value);
    }

    void onChange_voice()
    {
    }

    void onChange_speed()
    {	
    }

    void onClicked_Closed()
    {
        // The model's ChagneData runs before the submenu is popped.
        MODEL.ChagneData();
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }
	
    void onClicked_Poliy()
    {
        Debug.Log("운영 정책 클릭.");
		
        // Loads only when no Policy_Manager exists, so clicking again while the policy panel is
        // open does nothing.
        if(Policy_Manager.instance == null)
            this.StartCoroutine(load_Policy());
    }

    public void OnClickAttendance()
    {
        // The coroutine is started on this component, so it stops if this component is destroyed
        // or disabled.
        this.StartCoroutine(Catsle_Control.instance.MODEL.load_Attendance());
    }

    /// <summary>
    /// Relies on the loaded panel setting Policy_Manager.instance. After waiting for the end of the
    /// frame, it places the panel at the local origin, marks it as opened from the options panel,
    /// and yields on its Open coroutine.
    /// </summary>
    IEnumerator load_Policy()
    {
        GameObject o = Resources.Load<GameObject>("Prefabs/Panel/Policy Panel");
        NGUITools.AddChild(Option.instance.transform.parent.gameObject, o);
        yield return new WaitForEndOfFrame();

        Resources.UnloadUnusedAssets();
		
        Policy_Manager.instance.transform.localPosition = VVector3.GetVector3(0f, 0f, 0f);
        Policy_Manager.instance.setType(Policy_Manager.OpenType.OPTION);

        yield return StartCoroutine(Policy_Manager.instance.Open());
    }
		
    /// <summary>
    /// Getters used to read the current control values, for example when settings are saved.
    /// </summary>
    public float getBGM()
    {
        return bgmSlider.value;
    }

    public float getVoice()
    {
        return voiceSlider.value;
    }

    public float getSpeed()
    {
        return speedSlider.value;
    }

    public bool getEffect()
    {
        return effectToggle.value;
    }

    public bool getPush()
    {
        return pushToggle.value;
    }

    public void setCharacterName()
    {
        // Re-reads the character name from AManager.instance.basic, for use after a name change.
        gui.nameValue.text = AManager.instance.basic.Charactername;
    }
    public IEnumerator uiClosed()
    {
        // Starts the slide-out and waits 0.3 seconds before the caller continues.
        optionAnim.MoveOut();
        yield return new WaitForSeconds(0.3f);
    }
    /// <summary>
    /// Clears the click lists of the close and policy buttons and drops the cached references. It
    /// then destroys only this component and leaves the GameObject in place.
    /// </summary>
    public void Release()
    {
        nameSwapButton = null;
        this.bgmSlider = this.voiceSlider = this.speedSlider = null;
        this.effectToggle = this.pushToggle = null;
        optionAnim = null;
        creditButton = null;
        closedButton.onClick.Clear();
        closedButton = null;
        policyButton.onClick.Clear();
        policyButton = null;

        Destroy(this);
    }
}
