/*
 * Keeps one controller object alive across scenes to start the client, connect to the game server,
 * and route scene changes and the Back key. Start runs once in a fixed order: it builds helpers
 * and options, starts the socket coroutine, waits for the intro animation and a ready connection,
 * then loads TITLE. SwitchScene releases the current BaseUI component, loads the Unity scene named
 * after the SCENE_NAME value, records a SavePoint on SceneStack and attaches that scene's BaseUI.
 * Escape and SubMenuPop read the top SavePoint's queuePanel so that the newest sub-panel closes
 * first, and go back to the previous scene when no panels remain. isLoading keeps Back ignored
 * while a switch is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ENUM_GROUP;
using DocsPin;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using UTNotifications;
using Jalrato;

public class GameManager : MonoBehaviour
{
    //유저의 인게임 버전- 이 버전이 옛날버전이면 더이상 게임을 플레이 할 수 없다.
    public VersionList inGameVer;

    /// <summary>
    /// Frame rate that Update applies again every frame, so the 30 set early in Start lasts only
    /// until the check below or the next Update.
    /// </summary>
    private int targetFrame = 50;
    public static GameManager Instance;
    //유저의 리소스 버전-에셋번들에 관련된것
    public int resourceVersion;
    //게임의 카메라
    public Camera systemCamera;
    public UICamera systemUICamera;
    //현재 장면 
	public SCENE_NAME scene_name;
    /// <summary>
    /// Component for the current scene's UI, added by SwitchScene and destroyed on the next switch.
    /// It is null while no scene UI exists, and Start uses that to decide whether to open TITLE.
    /// </summary>
    BaseUI baseui;
    //사운드 재생 매니저
    public SoundManager soundManager;
    //서버에서 넘어오는 공통적인 이벤트(이벤트드리븐 방식)
    public Common_Event common_event;

    //장면들의 스택
    //장면을 해체할때 역순으로 리소스를 해제한다.
    public Stack<SavePoint> SceneStack;
    //카메라 이펙트(성능이 없으면 FPS가 떨어짐으로 3개만 생성해 돌리면서 사용하도록 만듬)
    public ParticleSystem[] clickEffect;
    //공지 메시지
	public Infomation_Message noticeMessage;

    //이펙트로 쏠 타이머 
    float timer;
    //텍스트 재생속도
    float dialogspeed;
    //메인유저유저인포 OverAll적으로 사용된다.
    public UserInfomation Userinfo;
    //시네마 모드에서 사용하기 위한 임시적인 값들
    public string cinemaTitlel;
    public string scenarioCommand;
    public string scenarioDialogue;
    public int chapterid;
	public int sceneid;
	public int startid;
	public int endid;
    public IDictionary<string, Texture2D> eventImage;

    /// <summary>
    /// Copied in Awake from the DocsRoot on the GameObject named DocsPin, and exposed only through
    /// GetCryptoKey.
    /// </summary>
    string cryptoKey;

    /// <summary>
    /// Set for the whole of SwitchScene. While it is true, Update and Escape ignore the Back key.
    /// </summary>
    bool isLoading = false;

    public GameObject ciObj;
    //설치용 APK이면 false
    public bool isTestAPK = false;
    /// <summary>
    /// Awake resets this to false, so a value set in the inspector never survives.
    /// </summary>
    public bool isDebug = false;
    public SystemLanguage selectLang;

    /// <summary>
    /// Unity runs Awake before Start, so Instance and cryptoKey are already set when other
    /// components' Start methods run.
    /// </summary>
    void Awake()
    {
        Instance = this;      
        // The Console component is enabled only for test builds, and it must be on this object or
        // the GetComponent result is null and the line throws.
        if (isTestAPK)
        {
            GetComponent<Console>().enabled = true;
        }
        else
        {
            GetComponent<Console>().enabled = false;
        }
        isDebug = false;
        // ciObj starts active, and Start later waits on its animation for as long as it stays
        // active in the hierarchy.
        ciObj.SetActive(true);

        // GameObject.Find returns null when no active object named DocsPin exists, so that object
        // must be in the scene when Awake runs.
        cryptoKey = GameObject.Find("DocsPin").GetComponent<DocsRoot>().cryptoKey;
    }

    public GCM_Manager gcmManager;
	IEnumerator Start ()
    {             
        Debug.logger.Log(JalratoDebug.START, this.name + "/GameManager");
        Debug.logger.Log(JalratoDebug.VALUE, "isTestAPK : " + isTestAPK + " / isDebug : " + isDebug);

        // Derives a number from the enum name. VersionList._101 gives "_101", removing the
        // underscore leaves "101", and int.Parse yields 101.
        clientVersion = int.Parse(inGameVer.ToString().Replace("_", string.Empty));

        //테스트하면서 화면에만 나오면 됨으로 리소스를 다운받을 필요가 없다.
        if (isTestAPK)
        {           
            // In test builds the server panel is opened, and setup stops here until that panel is
            // closed.
            ServerManager.Instance.Open();
            while (ServerManager.Instance.panelObj.activeInHierarchy)
            {
                yield return null;
            }
        }            

        Application.targetFrameRate = 30;//FPS30으로 기본프레임을 맞춰준다.
        startid = 1;//페이지 넘기는 파라메터
        // The notice panel and the SoundManager are found by child path, so renaming those
        // children under this object makes Start fail.
        noticeMessage = transform.FindChild("Root/Ment Panel").GetComponent<Infomation_Message>();
		noticeMessage.gameObject.SetActive(false); 
		common_event  = gameObject.AddComponent<Common_Event>();
        SceneStack = new Stack<SavePoint>();
		Userinfo  = new UserInfomation();
        // Keeps this object and every component added to it across scene loads. The scene UI
        // components added by SwitchScene are destroyed explicitly instead.
        DontDestroyOnLoad(gameObject);
        eventImage = new Dictionary<string, Texture2D>();
		soundManager = transform.FindChild("SoundManager").GetComponent<SoundManager>();
        // load_Option uses soundManager and Userinfo, so it must run after both are assigned
        // above.
        load_Option();        

        //FPS를 VSync에 맞춰 동일하게 가져갈수있는 vSync수 0에 대한 셋팅
        QualitySettings.vSyncCount = 0;

        // After this step Application.targetFrameRate equals targetFrame (50), which replaces the
        // 30 set above.
        if (!targetFrame.Equals(Application.targetFrameRate))
        {
            Application.targetFrameRate = targetFrame;
        }

        if (PlayerPrefs.HasKey("clientVer"))
        {
        }
        // A stored resource version overrides the inspector value. With no stored key, the
        // inspector value stays.
        if (PlayerPrefs.HasKey("resourceVer"))
        {
            resourceVersion = PlayerPrefs.GetInt("resourceVer");
        }

        //가장 헤더에 추가한 공통코드가 있는지 체크한다.
        if (AManager.commonText == null)
        {
            //없으면 추가한다.
            DataManager.Instance.SetCommonText();
        }

        pushManager = Manager.Instance;
        gcmManager = gameObject.AddComponent<GCM_Manager>();
        gameObject.AddComponent<UTNotification_Control>();
        // Connect only starts the Connecting coroutine and returns at once. The loop further down
        // is what waits for the result.
        Connect();

        // While the intro object is active, setup checks once per frame and continues only when
        // its AF_SPRITE_ANI reports m_isPause as true.
        if(ciObj.activeInHierarchy)
        {
            bool tempCheck = false;
            while(tempCheck.Equals(false))
            {
                tempCheck = ciObj.GetComponentInChildren<AF_SPRITE_ANI>().m_isPause;
                yield return null;
            }
        }
        Debug.logger.Log("Wait Connect");

        bool isConnect = false;
        // Polls once per frame until the socket is CONNECTED and ServerManager reports ready. If
        // the socket settles in any other state, Start keeps waiting here.
        while (!isConnect)
        {
            if (Net_ST.I.Get_State() == SOCKET_STATE.CONNECTED && ServerManager.Instance.isReady)
            {
                isConnect = true;
            }
            yield return null;
        }

        Debug.logger.Log("End Connect");
        // TITLE is loaded only when no scene UI has been attached yet.
        if (baseui == null)
        {
            //메인화면으로 강제 이동
            ChangeScene(SCENE_NAME.TITLE);
        }

        // These components are added right after the first scene switch is started, not after it
        // finishes, because ChangeScene returns without waiting.
        gameObject.AddComponent<ChaterPlay_Edit>();
		gameObject.AddComponent<MissionPlay_Edit>();
        gameObject.AddComponent<PostEditor_Control>();
        gameObject.AddComponent<kail_open>();
        gameObject.AddComponent<SNS_EditorControl>();

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Options come from the JSON file at OPTION_PATH when that file exists. Otherwise defaults are
    /// built in code and notifications are switched on.
    /// </summary>
    void load_Option()
    {
        if (File.Exists(AManager.getPathForDocumentsFile(AManager.OPTION_PATH)))
        {
            Userinfo.optionData = AManager.JsonDeserializeObject<OptionData>(AManager.OPTION_PATH);
            soundManager.setBgmVolume(AManager.GetManager().Userinfo.optionData.bgmValue);
            Manager.Instance.SetNotificationsEnabled(AManager.GetManager().Userinfo.optionData.pushOnOff);
        }
        else
        {
            // Defaults for the case where no options file exists. This method does not write them
            // to a file.
            Userinfo.optionData = new OptionData(string.Empty, string.Empty, 0.4f, 1f, 1f, true, true, string.Empty);
            Manager.Instance.SetNotificationsEnabled(true);
        }
    }

    /// <summary>
    /// Hands out the first idle effect from the pool. Returns null when all of them are playing,
    /// and the caller in Update then plays no effect for that tap.
    /// </summary>
    ParticleSystem getClickEffect(Vector3 to)
    {
        for (int a = 0; a < clickEffect.Length; a++)
        {
            // A pooled effect counts as idle only while its GameObject is inactive, and it is
            // activated and moved before it is returned.
            if (clickEffect[a].gameObject.activeInHierarchy.Equals(false))
            {
                clickEffect[a].gameObject.SetActive(true);
                clickEffect[a].transform.position = to;
                return clickEffect[a];
            }
        }
        return null;
    }

    /// <summary>
    /// Disables the UICamera component for delay seconds (1 by default) and then enables it again.
    /// It only works when run through StartCoroutine.
    /// </summary>
    public IEnumerator systemCameraLock(float delay = 1f)
    {
        systemUICamera.enabled = false;
        yield return new WaitForSeconds(delay);
        systemUICamera.enabled = true;
    }
    void Update()
    {        
        // Applied again every frame, so any other code that changes targetFrameRate is overridden
        // on the next Update.
        Application.targetFrameRate = targetFrame;
        timer += Time.deltaTime;
        // Taps and Back are read only after more than 0.35 seconds have passed since the last
        // counted tap. Only a tap resets the timer, so once that time has passed, Back is checked
        // on every frame.
        if (timer > 0.35f)
        {
            if (Input.GetMouseButtonUp(0))
            {
                Vector3 temp = systemCamera.ScreenToWorldPoint(Input.mousePosition);
                // Click effects play only in the CATSLE and FIELD scenes, at the tap's world
                // position with z forced to 0.
                if (scene_name == SCENE_NAME.CATSLE || scene_name == SCENE_NAME.FIELD)
                {
                    ParticleSystem effect = getClickEffect(VVector3.GetVector3(temp.x, temp.y, 0));
                    if (effect != null)
                        effect.Play();
                }
                
                if (baseui != null)
                {                                        
                    // The scene UI's CustomUpdate runs once per counted tap, not once per frame.
                    baseui.CustomUpdate();
                }
                timer = 0;
            }

            if(Input.GetKeyUp(KeyCode.Escape) && !isLoading)//스마트폰에서 뒤로가기버튼에 대한 대처
            {
                // Any exception thrown by Escape is caught and only "error" is logged, so a
                // failing close does not stop Update.
                try
                {
                    Escape();
                }
                catch(Exception)
                {
                    Debug.Log("error");
                }
            }
        }
    }

    /// <summary>
    /// Handler for the Back key. It does nothing while AManager.isReading is set or when no
    /// PopupManager instance exists.
    /// </summary>
    public void Escape()
    {
        if (AManager.isReading)
            return;

        //밑에로직은 PC용으로 UI 터치나 ESC키나 여튼 UI인식되는경우
        if (PopupManager.instance != null && !isLoading)
        {
            // isEscButton stays true unless a scene pop below clears it.
            AManager.isEscButton = true;
            AManager.instance.cameraColliderDelay(1);

            //메인화면(로그인화면) ESC에 대한 대처이다.
            if (scene_name == SCENE_NAME.TITLE)
            {
                //서브메뉴가 없는 상태, 즉 로그인화면일때만 반응한다.
                if (SceneStack.Peek().queuePanel.Count == 0)
                {
                    if (GetComponent<Title>() != null)
                    {
                        GetComponent<Title>().startButton.enabled = false;
                    }
                    // The quit prompt opens only when no popup is showing, and confirming it calls
                    // Quit.
                    if (PopupManager.instance.popup == null)
                    {
                        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(400), AManager.instance.get_CommonText(37), POPUPTYPE.OK_CANCEL, new EventDelegate(Quit));
                    }
                }
                else
                {
                    SubMenuPop();
                }
            }
            //프로모션 메인화면에 대한처리
            if (scene_name == SCENE_NAME.PROMOTION)
            {
                // PROMOTION is left through its own close handler, and Escape returns here, before
                // the scene-stack logic below.
                Promotion_Manager.Instance.onClicked_Closed();
                return;
            }

            // The TITLE case above does not return, so this check runs for it as well. Going back
            // needs at least two SavePoints, so that a previous scene remains after Pop.
            if (SceneStack.Count > 1)
            {
                if (SceneStack.Peek().queuePanel.Count > 0)
                {
                    // When the newest panel is CATSLE, one Back both closes that panel and leaves
                    // the current scene.
                    if (SceneStack.Peek().queuePanel.Peek() == SUBMENU.CATSLE) //밴치에서 라이브2D 캐릭터를 보는것에 대처한것이다.
                    {
                        //서브팝업을 지워주고
                        SubMenuPop();
                        SceneStack.Pop();
                        //줌인한 것을 원래 화면으로 돌려준다.
                        AManager.GetManager().StartCoroutine("SwitchScene", SceneStack.Peek().scenename);
                        AManager.isEscButton =false;
                        //반응하는 라이브 2d도 지워준다.
                        Live2d_Manager.instance.Release();
                    }
                    else
                    {
                        SubMenuPop();
                    }
                }
                else
                {
                    //스택을 통해 이전페이지를 삭제해준다.
                    SceneStack.Pop();
                    // Example: with TITLE below FIELD and no panels queued, FIELD's SavePoint is
                    // popped and TITLE is loaded. SwitchScene then finds TITLE already in the
                    // stack and does not push it again.
                    AManager.GetManager().StartCoroutine("SwitchScene", SceneStack.Peek().scenename);
                    AManager.isEscButton = false;
                }
            }

        }
    }

    /// <summary>
    /// Closes only the newest sub-panel of the current SavePoint, by popping queuePanel and calling
    /// that panel's own close routine.
    /// </summary>
    public void SubMenuPop(SUBMENU _name = SUBMENU.UNKNOW)
    {
        if (AManager.isReading)
            return;
        // The camera collider delay is applied even when the method returns early below.
        AManager.instance.cameraColliderDelay(0.5f);

        //서브메뉴가 없으면 반환처리 해준다.
        if (SceneStack.Peek().queuePanel.Count == 0 )
            return;
        
        //팝업이 활성화상태이고 확인없이 닫으면 안되는 상황은 아무 일도 일어나지 않도록
		//미니게임에 대한 예외처리
        if (SceneStack.Peek().queuePanel.Peek() == ENUM_GROUP.SUBMENU.MINIGAME_GUARD)
        {
            // For both minigames, Back pauses a running game and leaves its panel on the stack.
            // When the game is not running, nothing happens.
            if (GuardGame_Control.instance.isPlay.Equals(false))
                return;
            else
                GuardGame_Control.instance.GamePaused();
        }
        else if (SceneStack.Peek().queuePanel.Peek() == ENUM_GROUP.SUBMENU.MINIGAME_FLOWER)
        {
            if (FlowerCatch_Control.instance.isPlay.Equals(false))
                return;
            else
                FlowerCatch_Control.instance.GamePaused();
        }
        else if (PopupDraw.Instance != null && PopupDraw.Instance.gameObject.activeInHierarchy && !PopupDraw.Instance.isOk)
            return;
        else
        { //각 패널들에 대한 상세 대처
            // Only this branch pops the panel. The entry is removed before the close call, so it
            // is gone even when the panel's instance is null and nothing closes.
            switch (SceneStack.Peek().queuePanel.Pop())
            {
                case SUBMENU.FULLSCREEN_AD_POPUP:
                    if (FullScreenAd_Manager.instance != null)
                        FullScreenAd_Manager.instance.CloseAndOpenPopup();
                    break;
                case SUBMENU.CATSLE:
                    // These cases cast baseUI to GamePlay_Base, so they expect the current scene
                    // UI to be that type. The getter returns null when no scene UI is attached.
                    if (((GamePlay_Base)baseUI).Catsle != null)
                        ((GamePlay_Base)baseUI).Catsle.StartCoroutine("Close");
                    break;
                case SUBMENU.NOTICE:
                    break;
                case SUBMENU.MYROOM:
                    if (((GamePlay_Base)baseUI).MyRoom != null)
                        ((GamePlay_Base)baseUI).MyRoom.StartCoroutine("Close");
                    break;
                case SUBMENU.SHOP:
                    if (((GamePlay_Base)baseUI).Shop != null)
                        ((GamePlay_Base)baseUI).Shop.StartCoroutine("Close");
                    break;
                case SUBMENU.DRAW:
                    if (PopupDraw.Instance != null)
                    { PopupDraw.Instance.Close(); }
                    break;
                case SUBMENU.OPTION:
                    if (Option.instance != null)
                        StartCoroutine(Option.instance.Close());
                    break;
                case SUBMENU.NAMESWAP:
                    if (Option.instance != null)
                        StartCoroutine(Option.instance.swapName.Closed());
                    break;
                case SUBMENU.COUPON:
                    if (CouponObject.instance != null)
                        StartCoroutine(CouponObject.instance.Closed());
                    break;
                case SUBMENU.PRESENTBOX:
                    ((GamePlay_Base)baseUI).PresentBox.StartCoroutine("Close");
                    break;
                case SUBMENU.CINEMA_HIDEOFF:
                    // The cinema cases use Cinema_Manager.instance without a null check, so that
                    // instance has to exist.
                    Cinema_Manager.instance.Clicked_SideMenuBack();
                    break;
                case SUBMENU.TEXTREVIEW:
                    Cinema_Manager.instance.Clicked_CloseTextReview();
                    break;
                case SUBMENU.CREDIT:
                    if (Credit_Control.instance != null)
                        StartCoroutine(Credit_Control.instance.Closed());
                    break;
                case SUBMENU.MEMOREPLY:
                    if (MemoReply_Panel.instance != null)
                        StartCoroutine(MemoReply_Panel.instance.closed());
                    break;
                case SUBMENU.CHARGEMODE:
                    if (Charge_Manager.instance != null)
                        StartCoroutine(Charge_Manager.instance.Close());
                    break;
                case SUBMENU.ATTENDANCE:
                    if (AttendanceObject.instance != null)
                        AttendanceObject.instance.Release();
                    break;
                case SUBMENU.CINEMA_EDITOR:
                    if (CinemaEditor.instance != null)
                        CinemaEditor.instance.onClicked_CancelButton();
                    break;
                case SUBMENU.COLLECTION_ENDINGSCREEN:
                    if (Collection_Manager.instance != null)
                        Collection_Manager.instance.UI.onClicked_illrustTouch();
                    break;
                case SUBMENU.STORYMODE:
                    if (StoryMenu.instance != null)
                        StartCoroutine(StoryMenu.instance.Close());
                    break;
                case SUBMENU.SNS:
                    if (((GamePlay_Base)baseUI).Sns != null)
                        ((GamePlay_Base)baseUI).Sns.StartCoroutine("Close");
                    break;
                case SUBMENU.TARGETSELECT:
                    if (SelectTarget.Instance != null)
                    {
                        // When no target is chosen yet, the panel stays open and
                        // SUBMENU.TARGETSELECT is passed to the top SavePoint's Push, because the
                        // Pop above has already taken it off.
                        if (AManager.instance.basic.target != TargetsName.None)
                        { SelectTarget.Instance.End(); }
                        else
                        { AManager.GetManager().SceneStack.Peek().Push(SUBMENU.TARGETSELECT); }
                    }
                    break;
                case SUBMENU.PROFILE:
                    // PROFILE closes through SelectTarget only in the CATSLE scene. Anywhere else
                    // its entry is just dropped.
                    if (SelectTarget.Instance != null && scene_name == SCENE_NAME.CATSLE)
                    { SelectTarget.Instance.OnClickClose(); }
                    break;
                case SUBMENU.VISITROOM:
                    if (FriendRoom_Control.instacne != null)
                        StartCoroutine(FriendRoom_Control.instacne.Closed());
                    break;
                case SUBMENU.NORMAL_ITEMUSE:
                    if (MyRoom_UseNormal.inst != null)
                        StartCoroutine(MyRoom_UseNormal.inst.Closed());
                    break;
                case SUBMENU.COLLECTION:
                    if (Collection_Manager.instance != null)
                        StartCoroutine(Collection_Manager.instance.Close());
                    break;
                case SUBMENU.ALBUM:
                    break;
                case SUBMENU.TUTORIAL:
                    if (Tutorial_Manager.instance != null)
                        StartCoroutine(Tutorial_Manager.instance.Closed());
                    break;
                case SUBMENU.POLIYING:
                    if (Policy_Manager.instance != null)
                        Policy_Manager.instance.StartCoroutine("BackBtn_Closed");
                    break;
                case SUBMENU.MISSIONSTATCHECK:
                    if (MissionCheck_Manager.instance != null)
                        StartCoroutine(MissionCheck_Manager.instance.Closed());
                    break;
                case SUBMENU.STYLECHECK_RESULT:
                    if (StyleResult_Manager.instance != null)
                        StartCoroutine(StyleResult_Manager.instance.Closed());
                    break;
                case SUBMENU.MISSIONCHECK_RESULT:
                    if (MissionResult_Manager.instance != null)
                        StartCoroutine(MissionResult_Manager.instance.Closed());
                    break;
                case SUBMENU.MISSIONSTYLECHECK:
                    if (StyleCheck_Manager.instance != null)
                        StartCoroutine(StyleCheck_Manager.instance.Closed());
                    break;
                case SUBMENU.MINIGAME_GUARD:
                    if (GuardGame_Control.instance != null)
                        GuardGame_Control.instance.Release();
                    break;
                case SUBMENU.MINIGAME_FLOWER:
                    if (FlowerCatch_Control.instance != null)
                        FlowerCatch_Control.instance.Release();
                    break;
                case SUBMENU.RANKING:
                    if (Ranking_Manager.instance != null)
                        StartCoroutine(Ranking_Manager.instance.Closed());
                    break;
                case SUBMENU.POPUP:
                    PopupManager.instance.Close();
                    break;
                case SUBMENU.ROUTESELECT_POPUP:
                    if(RoutePopup_Manager.instance != null)
                        StartCoroutine(RoutePopup_Manager.instance.Closed());
                    break;
                case SUBMENU.ENDINGSELECT_NORMAL:
                    StartCoroutine(EndingPopupNor_Manager.instance.Closed());
                    break;
                case SUBMENU.ENDINGSELECT_HAPPY:
                    StartCoroutine(EndingPopupHpy_Manager.instance.Closed());
                    break;
                case SUBMENU.MEMO:
                    if(Memo_Control.instance != null)
                        StartCoroutine(Memo_Control.instance.Closed());
                    break;
                case SUBMENU.GuestLogin:
                    if(GuestJoin_Manager.instance != null)
                        StartCoroutine(GuestJoin_Manager.instance.Closed());
                        break;
                case SUBMENU.GuestCreate:
                    if (GuestCreate_Manager.instance != null)
                    {
                        // Closing the guest creation panel also starts reloading the guest login
                        // panel. Both coroutines run on this object at the same time.
                        StartCoroutine(GuestCreate_Manager.instance.UI.load_guestLoginPanel());
                        StartCoroutine(GuestCreate_Manager.instance.Closed());
                    }
                    break;
                case SUBMENU.GuestPWChange:
                    if (GuestPWCh_Manager.instance != null)
                        StartCoroutine(GuestPWCh_Manager.instance.Closed());
                    break;
                // A panel with no matching case still loses its entry, since it was already
                // popped, and only an error is logged.
                default:
                    Debug.LogError("일치되는 서브메뉴가 없습니다.");
                    break;
            }
        }
    }

    /// <summary>
    /// Must run as a coroutine on this object. Each StartLoading call here is matched by the
    /// EndLoading call at the end.
    /// </summary>
    public IEnumerator SwitchScene(SCENE_NAME sName)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SwitchScene : " + sName);
        isLoading = true;
        if (sName != SCENE_NAME.TITLE)
        {
            // Only TITLE loads without the background image.
            ScreenManager.Instance.StartLoading(E_LOADING._IMAGE, "loading_bg01");
        }
        else
        {
            ScreenManager.Instance.StartLoading(E_LOADING._NONE);
        }


        //기존 root를 날려줘서 쓰레기 값음 남겨두지 않도록 하자.
        if (baseui != null)
        {
            // The old UI fades out over 0.2 seconds while it is released, and the 0.22 second wait
            // below lets the fade finish before the scene is replaced.
            TweenAlpha.Begin(baseui.parentRoot.gameObject, 0.2f, 0);
            baseui.CustomRelease();
            yield return new WaitForEndOfFrame();
            // Destroy removes only the BaseUI component. This GameObject itself persists because
            // of DontDestroyOnLoad.
            Destroy(baseui);
            baseui = null;
        }

        yield return new WaitForSeconds(0.22f);

        // The Unity scene has to be named exactly like the SCENE_NAME member, because the enum's
        // name is used as the scene name.
        var async = Application.LoadLevelAsync(sName.ToString());

        while (!async.isDone)
        {
            yield return true;
        }

        yield return async;

        // PROMOTION scenes get no fade-in and need no UI Root. Every other scene must contain an
        // object named UI Root, because a null result from GameObject.Find would throw at
        // GetComponent.
        if (sName != SCENE_NAME.PROMOTION)
        {
            UIPanel root = GameObject.Find("UI Root").GetComponent<UIPanel>();
            if (root != null)
            {
                TweenAlpha.Begin(root.gameObject, 0.2f, 1);
            }
        }

        scene_name = sName;

        // The search runs from the top of the stack to the bottom. A SavePoint is added only when
        // none matches, so returning to an earlier scene keeps its existing entry and queued
        // panels.
        bool check = false;
        foreach (SavePoint data in SceneStack)
        {
            if (data.isCheck(scene_name))
            {
                check = true;
                break;
            }
        }
        if (check == false && scene_name != SCENE_NAME.PROMOTION)
            SceneStack.Push(new SavePoint(scene_name));

        // The new scene's UI is attached to this persistent object. Scenes other than TITLE,
        // CATSLE and FIELD get none, so baseui stays null for them.
        switch (scene_name)
        {
            case SCENE_NAME.TITLE:
                baseui = gameObject.AddComponent<Title>();
                // For TITLE, the loading screen stays up until the main music coroutine has
                // finished.
                yield return StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_main", 0.35f));     
                break;
            case SCENE_NAME.CATSLE:
                baseui = gameObject.AddComponent<GamePlay_Base>();
                break;
            case SCENE_NAME.FIELD:
                baseui = gameObject.AddComponent<Field>();
                break;
        }
        Debug.Log("SceneQueue : " + SceneStack.Count);
        Debug.Log("Queue Count :" + SceneStack.Peek().queuePanel.Count);
        yield return null;
        ScreenManager.Instance.EndLoading();
        isLoading = false;
    }

    /// <summary>
    /// Starts SwitchScene without waiting, so the caller continues before the scene has loaded.
    /// </summary>
    public void ChangeScene(ENUM_GROUP.SCENE_NAME scene)
    {
        StartCoroutine(SwitchScene(scene));
    }

    public string GetCryptoKey()
    {
        return cryptoKey;
    }

    /// <summary>
    /// The getter logs a message and returns null when there is no scene UI. The setter replaces
    /// the reference without destroying the old component.
    /// </summary>
    public BaseUI baseUI
    {
        get
        {
            if (baseui == null)
            {
                Debug.Log("BaseUI is Null");
                return null;
            }
            else
                return baseui;
        }
        set
        {
            baseui = value;
        }
    }

    /// <summary>
    /// The getter turns the stored value into a small step: setting 0.4 gives (1 - 0.4) * 0.01 =
    /// 0.006, setting 1 gives 0, and any value above 1 gives a negative result.
    /// </summary>
    public float dialogSpeed
    {
        get
        {
            return (1 - dialogspeed) * 0.01f;
        }
        set
        {
            dialogspeed = value;
        }
    }

    /// <summary>
    /// Set once in Start from inGameVer.
    /// </summary>
    public int clientVersion { get; set; }

    public Manager pushManager { get; set; }

    //미해결이지만 456버전에서 변경된 [모바일]백그라운드 실행에 대한 예외처리
    public DateTime pausetime;
    public DateTime ontime;
    /// <summary>
    /// Records the local time when the app goes to the background and again when it comes back, and
    /// time holds the gap between the two.
    /// </summary>
    void OnApplicationPause(bool state)
    {
        if (state)
        {
            pausetime = System.DateTime.Now;// 일지시간을 가져온다.
        }
        else
        {
            ontime = System.DateTime.Now;
            TimeSpan time = ontime - pausetime;
        }
    }

    /// <summary>
    /// 어플리케이션 종료
    /// 1.카메라를 끈다 출력 부분을 해제하고 카메라를 꺼서 배경에 대한 렌더링을 중지한다.
    /// </summary>
    public void Quit()
    {
        Debug.Log("Quit");
        //밑에 과정을 진행할시 오디오 데이터가 해제 불가능하다.
        systemCamera.enabled = false;
        systemUICamera.enabled = false;
        AManager.isEscButton = false;

        Application.Quit();
    }

    /// <summary>
    /// Logs the current socket state and starts Connecting, then returns without waiting.
    /// </summary>
    public void Connect()
    {
        Debug.logger.Log(JalratoDebug.SERVER, Net_ST.I.Get_State());

        StartCoroutine(Connecting());
    }

    /// <summary>
    /// 서버에 연결하여 받을 준비를 한다.
    /// </summary>
    IEnumerator Connecting()
    {
        //로딩이미지를 출력하여 현재 로딩중이라는 것을 표현한다.
        ScreenManager.Instance.StartLoading(E_LOADING._NONE);
        Net_ST.I.Register(common_event); //서버에서 이벤트를 받아낼 오브젝트
        Net_ST.I.Connect();                 //서버에 연결하는 함수
        yield return null;
        
        // Starting the local state at CONNECTING makes the loop below run at least once, so it
        // reads the real state after Connect.
        SOCKET_STATE state = SOCKET_STATE.CONNECTING;       //서버의 연결 상태결과를 반환받기 위해
        //서버의 상태가 연결 중이라면
        while (state == SOCKET_STATE.CONNECTING)
        {
            state = Net_ST.I.Get_State();       //서버 연결상태에 대한 결과
            yield return null;                  //다음 프레임까지 루프처리
        }
        //SOCKET_STATE.CONNECTING 이 끝나면 서버에 대한 상태를 출력
        Debug.logger.Log(JalratoDebug.SERVER, Net_ST.I.Get_State());
        // The loading screen is removed whether or not the socket ended up connected. Start's own
        // loop decides whether setup continues.
        ScreenManager.Instance.EndLoading();   //연결이 완료 됨으로 로딩화면 제거
    }

    /// <summary>
    /// Start parses these names into clientVersion, so any new member must be an underscore
    /// followed by digits. For example, _103 becomes 103.
    /// </summary>
    public enum VersionList
    {
        _100,
        _101,
        _102
    }
}
