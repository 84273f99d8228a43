/*
 * Drives the title screen. Awake wires the scene's NGUI objects and, when the selected language is
 * Chinese, starts the AnySDK user plugin. Start waits for the socket connection, then CustomInit
 * runs the APK and table version requests one after the other before it shows the start button.
 * Pressing start changes scene based on the saved user info, or opens the guest login panel. In
 * Chinese, login goes through AnySDK instead, and its callbacks arrive in UserExternalCall.
 * Recived handles a Google login result: it saves the login and character data, zooms the camera,
 * then switches scene.
 */
using DocsPin;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using esLibs;
using anysdk;
using System.Collections.Generic;

public class Title : BaseUI
{
    UITexture texture;
    public UserNick userNick;
    public UIButton startButton;

    Camera uicamera;
    public UIPanel joinSelectPanel;
    UIButton account_GuestBtn;
    UIButton account_GoogleBtn;

    private Title_Model MODEL;




    private string Server_Ver;
    public AnySDK_Model anySDKModel;

    /// <summary>
    /// Status text drawn by OnGUI. UserExternalCall overwrites it with a message for each SDK
    /// callback code it recognises.
    /// </summary>
    string test = string.Empty;
    void OnGUI()
    {
        // Draws the latest SDK status at a fixed screen rectangle on every GUI pass.
        GUI.Label(new Rect(100, 100, 100, 300), test);
    }
    /// <summary>
    /// Listener that Awake registers by name with AnySDKUser.setListener, so renaming it breaks the
    /// callback. The message must convert to a dictionary holding an integer "code" and a "msg"
    /// entry. A missing key or a non-numeric code throws before the switch is reached.
    /// </summary>
    private void UserExternalCall(string msg)
    {
        Debug.Log("UserExternalCall(" + msg + ")");
        Dictionary<string, string> dictionary = AnySDKUtil.stringToDictionary(msg);
        int code = System.Convert.ToInt32(dictionary["code"]);
        string str = dictionary["msg"];
        switch (code)
        {
            // Codes not listed below leave the status text unchanged.
            case 0:
                test = "SDK成功回调";

                break;
            case 1:
                test = "SDK初始化SDK失败回调";

                break;
            case 2:
                test = "SDK登陆成功回调";
                // The login id is the channel id followed by the SDK user id, e.g. channel "000"
                // and user "123" give "000123". The same value is passed as both of the first two
                // arguments, with "anysdk" as the third.
                anySDKModel.ResultAnySDKLoign(AnySDK.getInstance().getChannelId() + AnySDKUser.getInstance().getUserID(),
                                                                       AnySDK.getInstance().getChannelId() + AnySDKUser.getInstance().getUserID(), "anysdk");
                break;
            case 3:
            case 5:
            case 6:
                test = "SDK 登陆网络出错回调";
                break;
            case 7:
                test = "SDK 登出成功回调";
                break;
            case 8:
                test = "SDK 登出失败回调";
                break;
            case 9:
                test = "SDK 平台中心进入回调";
                break;
            case 10:
                test = "SDK 平台中心退出回调";
                break;
            case 11:
                test = "SDK 暂停界面回调";
                break;
            case 12:
                test = "SDK 退出游戏回调";
                break;
            case 13:
                test = "SDK 防沉迷查询回调";
                break;
            case 14:
                test = "SDK 实名注册回调";
                break;
            case 15:
                test = "SDK 切换账号成功回调";
                break;
            case 16:
                test = "SDK 切换账号成功回调";
                break;
        }
    }

    void Awake()
    {
        // Every lookup here finds a child of "UI Root" by exact name. A renamed object makes
        // GetComponent run on null and Awake fail.
        Transform root = GameObject.Find("UI Root").transform;
        userNick = root.FindChild("Nickname Panel").GetComponent<UserNick>();
        userNick.gameObject.SetActive(false);

        uicamera = root.FindChild("Camera").GetComponent<Camera>();

        startButton = root.FindChild("Start Button").GetComponent<UIButton>();
        startButton.onClick.Add(new EventDelegate(this, "OnClickStart"));

        // Hidden until CustomInit finishes both version checks, so start can't be pressed before
        // the server data is current.
        startButton.gameObject.SetActive(false);


        joinSelectPanel = root.transform.FindChild("JoinSelect Panel").GetComponent<UIPanel>();
        account_GuestBtn = joinSelectPanel.transform.FindChild("Guest Button").GetComponent<UIButton>();
        account_GuestBtn.onClick.Add(new EventDelegate(onClicked_Guest));




        // The model is added to the UI Root object, not to this one. CustomInit registers it with
        // Net_ST as the receiver for the version replies.
        MODEL = root.gameObject.AddComponent<Title_Model>();

        // The SDK is set up only for the Chinese language. In that case JoinSelect_View calls
        // AnySDK login instead of showing the join panel.
        if (GameManager.Instance.selectLang == SystemLanguage.Chinese)
        {
            anySDKModel = gameObject.AddComponent<AnySDK_Model>();

            string sAppKey = "YOUR_ANYSDK_APP_KEY";
            string sAppSecret = "YOUR_ANYSDK_APP_SECRET";
            string sPrivateKey = "YOUR_ANYSDK_PRIVATE_KEY";
            string OAuthLoginServer = ("http://oauth.anysdk.com/api/OauthLoginDemo/Login.php");

            AnySDK.getInstance().init(sAppKey, sAppSecret, sPrivateKey, OAuthLoginServer);
            // The method name must match UserExternalCall exactly, because the SDK calls back by
            // name.
            AnySDKUser.getInstance().setListener(this, "UserExternalCall");
          
        }
        else
        {
            // Outside Chinese, no AnySDK_Model exists, so the code 2 login callback has no model
            // to report to.
            anySDKModel = null;

        }
    }

    IEnumerator Start()
    {
        Debug.logger.Log(JalratoDebug.START, gameObject.name + "/Title");
        // The loading icon stays up across the connection wait and both version checks, and
        // EndLoading removes it only after CustomInit completes.
        ScreenManager.Instance.StartLoading(E_LOADING._ICON, null);
        // Title 스크립트에 대한 호출은 전체 서버 접속이 완료되어야 가능하다.
        while (Net_ST.I.Get_State() != SOCKET_STATE.CONNECTED)
        {
            // Checks the socket state once per frame, with no time limit, until it reports
            // CONNECTED.
            yield return null;
        }

        yield return StartCoroutine(CustomInit());
        ScreenManager.Instance.EndLoading();
    }

    /// <summary>
    /// Runs two server requests strictly in sequence. isOk is set true before each call, and the
    /// loop waits until it is cleared elsewhere. isApkVer is true only while the first request is
    /// outstanding. Sending the second request before the first is cleared would leave both waits
    /// sharing one flag.
    /// </summary>
    public override IEnumerator CustomInit()
    {
        MODEL.isApkVer = true;
        Net_ST.I.Register(MODEL);
        Net_ST.I.isOk = true;
        Net_ST.I.Call_PublicValue("ver_and");           // APK 버전 체크

        while (Net_ST.I.isOk) yield return null;

        MODEL.isApkVer = false;
        Net_ST.I.isOk = true;
        Net_ST.I.Call_PublicValue("table_ver");         // Table 버전 체크

        while (Net_ST.I.isOk) yield return null;
        // Reached only after both waits end, so a reply that never clears isOk leaves the start
        // button hidden.
        startButton.gameObject.SetActive(true);


        yield break;
    }


    /// <summary>
    /// Picks the common text file by language. Only Korean and Chinese have a file name here. The
    /// asset is decrypted with the DocsPin root's key and parsed as JSON into AManager.commonText,
    /// which get_CommonText lookups use.
    /// </summary>
    IEnumerator CommonTextLoad()
    {
        string path = "Text/Base/";
        string fileName = string.Empty;

        switch (GameManager.Instance.selectLang)
        {
            case SystemLanguage.Korean:
                fileName = "commonText_korean";
                break;
            case SystemLanguage.Chinese:
                fileName = "commonText_chinese";
                break;
        }

        UnityEngine.Object objtext = Resources.Load<TextAsset>(path + fileName);
        TextAsset txt = objtext as TextAsset;


        DocsRoot rot = GameObject.Find("DocsPin").GetComponent<DocsRoot>();
        string dectrypted = esCrypto.decrypt(txt.bytes, rot.cryptoKey);


        AManager.commonText = JObject.Parse(dectrypted);

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Start 버튼을 눌렀을때
    /// </summary>
    public void OnClickStart()
    {
        Debug.logger.Log(JalratoDebug.FUNC, "OnClickStart");
        // Disables the button and dims the background first, and delays camera colliders for half
        // a second, so a second tap can't start another transition.
        SetStartButton(false);
        AManager.instance.cameraColliderDelay(0.5f);

        if (GameManager.Instance.Userinfo.basic == null)
        {
            Debug.LogWarning("GameManager.Instance.Userinfo.basic : " + GameManager.Instance.Userinfo.basic);
        }

        // Users with saved basic info and a non-empty id go straight to a scene: FIELD when no
        // target is set, CATSLE otherwise. Missing info or an empty id falls through to guest
        // login.
        if (GameManager.Instance.Userinfo.basic != null)
        {
            if (!string.IsNullOrEmpty(GameManager.Instance.Userinfo.basic.id))
            {
                if (GameManager.Instance.Userinfo.basic.target == ENUM_GROUP.TargetsName.None)
                {
                    GameManager.Instance.ChangeScene(ENUM_GROUP.SCENE_NAME.FIELD);
                }
                else
                {
                    GameManager.Instance.ChangeScene(ENUM_GROUP.SCENE_NAME.CATSLE);
                    
                }
            }
            else
            {
                onClicked_Guest();
            }
        }
        else
        {
            onClicked_Guest();
        }
    }

    /// <summary>
    /// 조인 화면 켜기
    /// </summary>
    /// <param name="state"></param>
    public void JoinSelect_View(bool state)
    {
        // In Chinese the state argument is ignored and the SDK login is started. Elsewhere the
        // panel is shown or hidden, and it plays its move-in animation only when shown.
        if (GameManager.Instance.selectLang == SystemLanguage.Chinese)//중국 한정 시작화면에서 만들기, 로그인 화면 제작 넘어갑니다.
        {
            AnySDKUser.getInstance().login();
        }
        else
        {
            joinSelectPanel.gameObject.SetActive(state);

            if (state)
            {
                joinSelectPanel.GetComponent<NguiAnim>().MoveIn();
            }
        }
        
    }

    /// <summary>
    /// start 버튼 On/Off
    /// </summary>
    /// <param name="value"></param>
    public void SetStartButton(bool value)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "SetStartButton : " + value);
        startButton.gameObject.SetActive(value);

        // Full-brightness background while the button is usable, and a grey of 80/80/80 while it
        // is off.
        if (value)
        {
            parentRoot.transform.FindChild("background").GetComponent<UITexture>().color = Color.white;
        }
        else
        {
            parentRoot.transform.FindChild("background").GetComponent<UITexture>().color = new Color32(80, 80, 80, 255);
        }


        // 서버 체크가 완료되지 않으면, 수동패치 창을 끈다.
        if ((Patch_Manager.instance != null)
            && GameManager.Instance.isTestAPK) Patch_Manager.instance.UI.SetManualPatchButton(value);
    }


    void onClicked_Guest()
    {
        // The null check on GuestJoin_Manager.instance means the guest login prefab is
        // instantiated once under AManager's Root, so repeated clicks don't stack panels.
        if (GuestJoin_Manager.instance == null)
        {
            GameObject obj = Resources.Load<GameObject>(@"Prefabs/Guest Login Panel");
            NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, obj);

            // Frees assets left without references after the prefab has been loaded and copied
            // into the scene.
            Resources.UnloadUnusedAssets();
        }
    }


    public void Open_NamePanel()
    {
        // Clears any loading overlay before the nickname panel is shown and animated in.
        ScreenManager.Instance.EndLoading();
        userNick.gameObject.SetActive(true);
        userNick.thisAnim.MoveIn();
    }





    #region --------GooglePlay Login-----------------
    void Recived(string data)
    {
        Debug.logger.Log(data);

        // Writes a Google login record with a fixed id to the login file before the character data
        // is loaded.
        AManager.GetManager().Userinfo.login = new UserInfomation_Login(UserInfomation_Login.PLATFORM.Google, "10001");
        AManager.JsonSerialize(AManager.GetManager().Userinfo.login, AManager.LOGIN_PATH);




        // Basic info is loaded only if its file exists. Otherwise whatever is already in
        // Userinfo.basic stays.
        if (File.Exists(AManager.getPathForDocumentsFile(AManager.BASIC_PATH)))
        {
            AManager.GetManager().Userinfo.basic = AManager.JsonDeserializeObject<UserInfomation_BasicInfo>(AManager.BASIC_PATH);
        }

        if (File.Exists(AManager.getPathForDocumentsFile(AManager.MANSLIST_PATH)))
        {
            AManager.GetManager().Userinfo.mans = AManager.JsonDeserializeObject<UserInfomation_ManInfo>(AManager.MANSLIST_PATH);

            Debug.Log("선택중인 타켓 정보:" + AManager.GetManager().Userinfo.mans.selectMans.ToString());
        }
        else
        {
            // With no saved list, four default targets are created, Jang is selected, and the list
            // is written to disk so the next login reads it back.
            AManager.GetManager().Userinfo.mans = new UserInfomation_ManInfo();
            AManager.GetManager().Userinfo.mans.mansList.Add(ENUM_GROUP.TargetsName.Jang,
                new UserInfomation_ManInfo.ManInfo(90f, ENUM_GROUP.TargetsName.Jang, true, false, true, true));
            AManager.GetManager().Userinfo.mans.mansList.Add(ENUM_GROUP.TargetsName.Phil,
                new UserInfomation_ManInfo.ManInfo(88f, ENUM_GROUP.TargetsName.Phil, false, true, true, false));
            AManager.GetManager().Userinfo.mans.mansList.Add(ENUM_GROUP.TargetsName.Im,
                new UserInfomation_ManInfo.ManInfo(78f, ENUM_GROUP.TargetsName.Im, true, false, false, true));
            AManager.GetManager().Userinfo.mans.mansList.Add(ENUM_GROUP.TargetsName.Ban,
                new UserInfomation_ManInfo.ManInfo(95f, ENUM_GROUP.TargetsName.Ban, false, true, true, false));

            AManager.GetManager().Userinfo.mans.selectMans = AManager.GetManager().Userinfo.mans.mansList[ENUM_GROUP.TargetsName.Jang];
            AManager.JsonSerialize(AManager.GetManager().Userinfo.mans, AManager.MANSLIST_PATH);
        }

        // Persisting finishes before the scene-switch sequence starts.
        StartCoroutine(CallStart());
    }

    /// <summary>
    /// Waits 0.3 s, starts the zoom without waiting for it, then switches to CATSLE about 1.5 s
    /// later through AManager's SwitchScene coroutine called by name.
    /// </summary>
    IEnumerator CallStart()
    {
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(cameraZoomout());
        yield return new WaitForSeconds(1.5f);
        yield return AManager.GetManager().StartCoroutine("SwitchScene", ENUM_GROUP.SCENE_NAME.CATSLE);
    }

    IEnumerator cameraZoomout()
    {
        // Shrinks the orthographic size by 0.002 per step until it reaches 0.8. A wait of 0.002 s
        // still lasts at least one frame, so going from 1.0 takes about 100 steps, and so at least
        // about 100 frames.
        while (uicamera.orthographicSize > 0.8f)
        {
            uicamera.orthographicSize -= 0.002f;
            yield return new WaitForSeconds(0.002f);
        }
    }
    #endregion

    /// <summary>
    /// Public entry point for login results; it hands the data to Recived unchanged.
    /// </summary>
    public void Server_Recived(string data)
    {
        Recived(data);
    }


    public override void CustomRelease()
    {
        texture = null;

        // Releases the nickname panel's button handlers and references through UserNick.Release
        // before dropping the field, then removes this component.
        if (!userNick.Equals(null))
        {
            userNick.Release();
        }

        userNick = null;

        Destroy(this);
    }

    public override void CustomUpdate()
    {

    }
}
