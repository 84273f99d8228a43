/*
 * Ties three offerwall SDKs to one persistent singleton: IGAWorks starts in Awake and Start, and
 * InitAll later gives IGAWorks, NAS and TNK the same user id. SDK handlers report a reward through
 * SendAddGem, which starts a chain of server requests answered in Event. The gem add returns the
 * new total, cash is updated, a CS message with the before and after values is sent, two log
 * entries follow, and the second log reply shows the reward popup and resets currentAdInfo.
 * currentAdInfo, the three callback fields and isSentOnce carry state between these steps, so a
 * second chain started before the first ends would share them.
 */
using System.Text;
using UnityEngine;
using IgaworksUnityAOS;
using TnkAd;

/// <summary>
/// Holds one reward as it passes through the server round trips: the platform, the gems granted,
/// and the gem total the server returns; Init sets it back to None and zeros.
/// </summary>
public struct AdInfo
{
    public AdIntegrated.eAdType type;
    public int gemToAdd;
    public int gemTotal;

    public AdInfo(AdIntegrated.eAdType _type, int _gemToAdd, int _gemTotal)
    {
        type = _type;
        gemToAdd = _gemToAdd;
        gemTotal = _gemTotal;
    }

    public void Init()
    {
        type = AdIntegrated.eAdType.None;
        gemToAdd = 0;
        gemTotal = 0;
    }

    public override string ToString()
    {
        return string.Format("type : {0}, gemToAdd : {1}, gemTotal : {2}", 
            type, gemToAdd, gemTotal);
    }
}

public class AdIntegrated : MonoBehaviour_Event
{
    /// <summary>
    /// None (-1) marks that no reward is in progress; the platforms take 0 to 2, and Max follows
    /// them with the value 3.
    /// </summary>
    public enum eAdType
    {
        None = -1,
        IGAWorks,
        NAS,
        TNK,
        Max,
    }

    /// <summary>
    /// Filled by SendAddGem and the VALUE_ADD reply, read by the CS and log messages, and reset
    /// after the final LOG_ADD reply; being a struct field, its members are changed in place.
    /// </summary>
    public AdInfo currentAdInfo;
    
    // monobehaviour 로 생성하기 때문 handlerName 을 Inspector 에서 설정.
    public string nasHandlerName;
    /// <summary>
    /// Passed to the TNK list call; InitAll only logs when it is null, but ShowTNKOfferwall refuses
    /// to open without it.
    /// </summary>
    public string tnkHandlerName;
    private bool isAllInitialized = false;
    /// <summary>
    /// Shared user id set through UId before InitAll; the user-id setup of every SDK and the NAS
    /// offerwall do nothing while it is null.
    /// </summary>
    string uId;
    bool isTestModeNAS = false;
    string offerwallTitleName = "보상 보기";
    /// <summary>
    /// Slot for the pending server reply: it is the only callback run on VALUE_ADD and the first
    /// one tried on VALUE_SET.
    /// </summary>
    delegateCallBack callBack;
    delegateError errorCallBack;
    /// <summary>
    /// Tried on VALUE_SET only when callBack is null, so AddDone must clear callBack before
    /// SendSetGemForCS for OnCS to run.
    /// </summary>
    delegateCS CScallBack;
    /// <summary>
    /// False when the gem log goes out and set true right after it, so the next LOG_ADD reply sends
    /// the count log and flips it back, and the LOG_ADD after that finishes the chain.
    /// </summary>
    bool isSentOnce = false; // have to send CS msg one time when it is 1
    //# singleton
    private static AdIntegrated s_Instance = null;
    /// <summary>
    /// Returns the cached component, else any AdIntegrated in the scene, else a new GameObject with
    /// one added; adding the component runs Awake, so IGAWorks is initialized on first access when
    /// no instance existed.
    /// </summary>
    public static AdIntegrated instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(AdIntegrated)) as AdIntegrated;
            }

            if (s_Instance == null)
            {
                GameObject container = new GameObject("AdIntegrated");
                s_Instance = container.AddComponent(typeof(AdIntegrated)) as AdIntegrated;
            }
            return s_Instance;
        }
    }

    // Awake is called when the script instance is being loaded.
    void Awake ()
    {
        // Kept across scene loads: the user id set at login (title) is read by InitAll in the
        // lobby, and the SDKs are initialised only once.
        DontDestroyOnLoad(gameObject);
        // initialize IGAWorks SDK
        InitIGAWorks();
    }
    
    // Use this for initialization
    void Start ()
    {
        // start IGAWorks SDK
        StartIGAWorksSession();
    }


    //# property
    public string OfferwallTitleName
    {
        get
        {
            return offerwallTitleName;
        }
    }

    /// <summary>
    /// SDKs MUST be initialized only once.
    /// </summary>
    public bool IsAllInitialized
    {
        get
        {
            return isAllInitialized; 
        }
        set
        {
            isAllInitialized = value; 
        }
    }

    /// <summary>
    /// User ID MUST be same for all SDKs.
    /// </summary>
    public string UId
    {
        get
        {
            return uId;
        }
        set
        {
            uId = value;
        }
    }

    /// <summary>
    /// This must be called only one time at title screen!! 
    /// </summary>
    /// <returns></returns>
    public bool InitAll()
    { 
        // A second call does nothing and reports success, so the SDKs are not initialized twice.
        if (IsAllInitialized)
        {
            Debug.Log("AdIntegrated is already initialized");
            return true;
        }

        // Missing handler names are only logged here; InitNAS and ShowTNKOfferwall do the blocking
        // checks.
        if (nasHandlerName == null)
        {
            Debug.LogError("NasHandlerName is not set, please check in Inspector of AdIntegrated GameObject");
        }

        if (tnkHandlerName == null)
        {
            Debug.LogError("TnkHandlerName is not set, please check in Inspector of AdIntegrated GameObject");
        }

        // # User ID should be used in same way
        // IGAWorks : setUserId()
        // NAS : init()
        // TNK : setUserName()
        // # If UID is not fixed, the edit box just for test should be opened at first!!

        // init IGAWorks
        IGAWorksHandler.instance.Init();

        // Both results are stored before the check, so TNK is initialized even when NAS fails.
        bool isNASInitSuccess = InitNAS();

        bool isTNKInitSuccess = InitTNK();

        // On failure the flag stays false, so the next InitAll call runs every step again,
        // IGAWorksHandler.Init included.
        if (!isNASInitSuccess || !isTNKInitSuccess)
        {
            return false;
        }

        IsAllInitialized = true;

        return true;
    }

    #region Initialization

    private bool InitIGAWorks()
    {
        IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityPluginAOS.Common.startApplication();    // Start the IGAWorks App
        IgaworksUnityPluginAOS.Adpopcorn.setSensorLandscapeEnable(true);
        return true;
    }

    private void StartIGAWorksSession()
    {
        IgaworksUnityPluginAOS.Common.startSession();
    }

    public void EndSessionIGAWorks()
    {
        IgaworksUnityPluginAOS.Common.endSession();
    }

    /// <summary>
    /// Called from IGAWorksHandler.Init during InitAll; it logs and returns without setting
    /// anything while uId is null.
    /// </summary>
    public void SetIGAWorksUserId()
    {
        if (uId == null)
        {
            Debug.LogError("[IGAWorks] uId == null");
            return;
        }

        IgaworksUnityPluginAOS.Common.setUserId(uId);
    }

    /// <summary>
    /// Returns false without touching the plugin when uId or nasHandlerName is null, which makes
    /// InitAll fail.
    /// </summary>
    private bool InitNAS()
    {
        if (uId == null)
        {
            Debug.LogError("[NAS] uId == null");
            return false;
        }

        if (nasHandlerName == null)
        {
            Debug.LogError("[NAS] NasHandlerName == null");
            return false;
        }

        // initialize NAS plugin
        Nas.Plugin.Instance.init(isTestModeNAS, uId, nasHandlerName);
    
        Debug.Log("[NAS] NAS plugin is initialized");

        return true;
    }

    /// <summary>
    /// Only uId is required; TNK is created, given the user id as its user name and set to hide the
    /// video close button, then reported as successful.
    /// </summary>
    private bool InitTNK()
    {
        if (uId == null)
        {
            Debug.LogError("[TNK] uId == null");
            return false;
        }

        // initialize TNK plugin
        TnkAd.Plugin.Instance.initInstance();
            
        //set user name
        TnkAd.Plugin.Instance.setUserName(uId);

        //set whether to show close button
        TnkAd.Plugin.Instance.showVideoCloseButton (false);

        Debug.Log("[TNK] TNK plugin is initialized");

        return true;
    }

    #endregion Initialization


    #region Unity Life Cycle
    /// <summary>
    /// Ends the IGAWorks session when the app goes to the background and starts a new one on
    /// return, pairing with the session begun in Start.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.Log("[IGAWorks] go to Background, so end session");
            IgaworksUnityPluginAOS.Common.endSession();        // end session
        }
        else
        {
            Debug.Log("[IGAWorks] go to Foreground, so start session");
            IgaworksUnityPluginAOS.Common.startSession();        // start session
        }
    }

    void OnApplicationQuit()
    {
        Debug.Log("[IGAWorks] end session");
        IgaworksUnityPluginAOS.Common.endSession();        // end session
    }
    #endregion
    

    #region Show Ads

    // 1. show popup ad as long as there is one
    public void ShowIGAWorksOfferwall()
    {
        IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
    }
    
    // 2. always rewarded with video ad
    public void ShowNASOfferwall()
    {
        if (uId == null)
        {
            Debug.LogError("[NAS] uId == null");
            return;
        }

        Nas.Plugin.Instance.open(uId);
    }

    // 3.show offerwall list
    public void ShowTNKOfferwall()
    {
        if (offerwallTitleName == null)
        {
            Debug.LogError("[TNK] offerwallTitleName == null");
            return;
        }

        if (tnkHandlerName == null)
        {
            Debug.LogError("[TNK] TnkHandlerName == null");
            return;
        }

        // Both the title and the handler name must be non-null, or nothing opens.
        TnkAd.Plugin.Instance.popupAdList(offerwallTitleName, tnkHandlerName);
    }
    #endregion

    #region Reward Feedback
    /// <summary>
    /// Writes the server's total into the user info and the top menu; the cast expects the current
    /// baseUI to be a GamePlay_Base and throws otherwise.
    /// </summary>
    void SetGameCash(int totalGem)
    {
        AManager.GetManager().Userinfo.basic.Cash = totalGem;
        ((GamePlay_Base)AManager.GetManager().baseUI).top_Menu.SetCash(totalGem);
    }


    /// <summary>
    /// Shows an OK-only popup whose text begins with the gem count followed by common text 490.
    /// </summary>
    public void ShowRewardPopup(int quantityToAdd)
    {
        PopupManager.instance.AddPopup(
            "안내",
                    quantityToAdd + " " + AManager.instance.get_CommonText(490),
                    ENUM_GROUP.POPUPTYPE.OK,
                    null,
                    null
            );
    }

    /// <summary>
    /// Reward entry used by the IGAWorks, NAS and TNK handlers: records platform and amount, arms
    /// AddDone for the VALUE_ADD reply and asks the server to add the gems, leaving gemTotal for
    /// the reply to fill.
    /// </summary>
    public void SendAddGem(eAdType eType, int iQuantityToAdd)
    {
        Debug.Log("[AdIntegrated] SendAddGem() called ");
        
        currentAdInfo.type = eType;
        currentAdInfo.gemToAdd = iQuantityToAdd;
        
        callBack = null;
        callBack = new delegateCallBack(this.AddDone);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValAdd("gem", "" + iQuantityToAdd);
    }

    void SendSetGemForCS()
    {
        Debug.Log("[AdIntegrated] SendSetGemForCS() called");

        // The reply gave the total after the add, so subtracting the grant recovers the old value,
        // e.g. a total of 150 with 30 added gives 120.
        int gemBeforeChange = currentAdInfo.gemTotal - currentAdInfo.gemToAdd;
        System.Text.StringBuilder sb = new StringBuilder();
        
        // Starts with the cs_msg| prefix shared by all CS reports here; the after value is read
        // from AManager.instance.basic.Cash.
        sb.Append("cs_msg|" + 
            "[소진]" + 
            "  변경 전 젬:" + gemBeforeChange + 
            ", 변경 후 젬:" + AManager.instance.basic.Cash +
            "광고 타입:" + currentAdInfo.type.ToString());
        
        CScallBack = null;
        CScallBack = new delegateCS(this.OnCS);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet(sb.ToString());
    }

    void OnCS()
    {
        CScallBack = null;
        SendLogAddGem();
    }

    /// <summary>
    /// Maps TNK failure codes -1, -2, -3, -4 and -9 to a description and any other code to a
    /// generic one, then sends it as a CS message whose VALUE_SET reply runs OnError.
    /// </summary>
    public void SendErrorCodeForCS_TNK(int errCode)
    {
        string strErrorCode = string.Empty;
        switch (errCode)
        {
            case -1:
                strErrorCode = "광고가 가능하지 않음";
                break;
            case -2:
                strErrorCode = "광고 이미지가 가능하지 않음";
                break;
            case -3:
                strErrorCode = "5초 동안 광고가 도착하지 않음";
                break;
            case -4:
                strErrorCode = "광고 주기 설정";
                break;
            case -9:
                strErrorCode = "시스템 실패";
                break;
            default:
                strErrorCode = "기타 실패";
                break;
        }
        System.Text.StringBuilder sb = new StringBuilder();
        sb.Append("cs_msg|" + "TNK 광고 에러 코드:" + errCode + ", " + strErrorCode);
        
        errorCallBack = null;
        errorCallBack = new delegateError(this.OnError);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet(sb.ToString());
    }

    public void SendUserErrorCodeForCS_NAS(int errCode)
    {
        System.Text.StringBuilder sb = new StringBuilder();
        sb.Append("cs_msg|" + "NAS 광고 에러 코드:" + errCode + ", " + "포인트 조회 실패");

        errorCallBack = null;
        errorCallBack = new delegateError(this.OnError);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet(sb.ToString());
    }

    /// <summary>
    /// Maps NAS purchase codes -10, -11 and -12 to descriptions and others to a generic one; this
    /// reply is armed in callBack, so the first VALUE_SET branch runs OnError.
    /// </summary>
    public void SendPurchaseErrorCodeForCS_NAS(int errCode)
    {
        string strErrorCode = string.Empty;
        switch (errCode)
        {
            case -10:
                strErrorCode = "앱KEY 가 잘못되었습니다.";
                break;
            case -11:
                strErrorCode = "잘못된 아이템ID 입니다.";
                break;
            case -12:
                strErrorCode = "잘못된 구매 수량 입니다.";
                break;
            default:
                strErrorCode = "기타 오류";
                break;
        }
        System.Text.StringBuilder sb = new StringBuilder();
        sb.Append("cs_msg|" + "NAS 광고 에러 코드:" + errCode + ", " + strErrorCode);

        callBack = null;
        callBack = new delegateCallBack(this.OnError);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet(sb.ToString());
    }

    /// <summary>
    /// Clears callBack; nothing further is sent after an error report.
    /// </summary>
    void OnError()
    {
        callBack = null;
    }

    delegate void delegateCallBack();
    delegate void delegateError();
    delegate void delegateCS();

    /// <summary>
    /// Single receiver for server replies to this object; which step runs depends on the message
    /// type and on which callback or flag the previous step set.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        Debug.Log("[AdIntegrated] Event() called, _msg_type = " + _msg_type + " _msg = " + _msg);

        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_ADD:
                {
                    string gem = (_msg as MSG_paser).NextTocken();
                    // The reply's first token is the new gem total; int.Parse throws if it is not
                    // a whole number.
                    int totalGem = int.Parse(gem);
                    Debug.Log("[AdIntegrated] gem = " + totalGem);
                    currentAdInfo.gemTotal = totalGem;

                    if (callBack != null)
                    {
                        callBack();
                    }
                }
                break;
            case MSG_TYPE.VALUE_SET:
                {
                    // Checked in this order, so an armed callBack wins over a pending CS or error
                    // callback.
                    if (callBack != null)
                    {
                        callBack();
                    }
                    else if (CScallBack != null)
                    {
                        CScallBack();
                    }
                    else if (errorCallBack != null)
                    {
                        errorCallBack();
                    }
                    else
                    {
                        Debug.LogError("MSG_TYPE.VALUE_SET: cannot call any other callback function");
                    }
                                      
                }
                break;
            case MSG_TYPE.LOG_ADD:
                {
                    // Both log requests are answered with LOG_ADD, so isSentOnce tells which one
                    // this reply belongs to.
                    if (isSentOnce)
                    {
                        SendLogAddNumber();
                    }
                    else
                    {
                        ScreenManager.Instance.EndLoading();
                        ShowRewardPopup(currentAdInfo.gemToAdd);

                        // reset current ad info
                        currentAdInfo.Init();
                    }
                }
                break;
            case MSG_TYPE.SOCKET_CONNECTING:
            case MSG_TYPE.SOCKET_CONNECTED:
                // ignore these two kind of messages
                break;
            // Any other type is logged and passed to the manager's server error handler.
            default:
                {
                    Debug.LogError("[AdIntegrated] _msg_type == " + _msg_type);
                    AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                }
                break;
        }
    }

    /// <summary>
    /// Runs after the VALUE_ADD reply stored gemTotal; clearing callBack first lets the next
    /// VALUE_SET reach CScallBack.
    /// </summary>
    void AddDone()
    {
        Debug.Log("[AdIntegrated] AddDone() called ");
        
        callBack = null;
        SetGameCash(currentAdInfo.gemTotal);
        SendSetGemForCS();
    }

    /// <summary>
    /// Spends the granted amount back on its platform: IGAWorks only ends the loading icon, NAS
    /// buys a fixed item, TNK withdraws points, and None or Max is only logged.
    /// </summary>
    void SendUseRemainedPoints()
    {
        // send http get to each ad platform
        switch (currentAdInfo.type)
        {
            case eAdType.IGAWorks:
                ScreenManager.Instance.EndLoading();
                break;
            case eAdType.NAS:
                SendUseRemainedPointsNAS(currentAdInfo.gemToAdd);
                break;
            case eAdType.TNK:
                SendUseRemainedPointsTNK(currentAdInfo.gemToAdd);
                break;
            default:
                Debug.LogError("adInfo.type == " + currentAdInfo.type);
                break;
        }
    }

    void SendLogAddGem()
    {
        callBack = null;

        //CS 오퍼월 지급 합니다.[무료 젬]
        Net_ST.I.Call_LogAdd("오퍼월_" + currentAdInfo.type.ToString() + "_젬", currentAdInfo.gemToAdd);
        isSentOnce = true;
    }

    void SendLogAddNumber()
    {
        callBack = null;
        //CS 오퍼월 지급 합니다.[횟수]
        Net_ST.I.Call_LogAdd("오퍼월_" + currentAdInfo.type.ToString() + "_횟수", 1);
        isSentOnce = false;
    }

    void SendUseRemainedPointsNAS(int _point)
    {
        if (_point <= 0)
        {
            Debug.LogError("[AdIntegrated] point == " + _point);
            return;
        }

        Nas.Plugin.Instance.purchaseItem("428", _point);
    }

    void SendUseRemainedPointsTNK(int _point)
    {
        // Zero or negative amounts are logged and not sent; the withdrawal note begins with the
        // amount.
        if (_point <= 0)
        {
            Debug.LogError("[AdIntegrated] point == " + _point);
            return;
        }

        TnkAd.Plugin.Instance.withdrawPoints(_point + " 포인트 차감", tnkHandlerName);
    }

    #endregion
}
