/*
 * Handles the Google sign-up replies. request_Join registers this component and sends a join with
 * the stored e-mail. The JOIN reply logs in with the returned uid, and the LOGIN reply builds the
 * basic profile and seeds default parts, items and cinema data. The seeded values are written one
 * request at a time, with CallBack naming the step the next value-set reply runs, ending with a
 * charge_time request whose PUBLIC_VALUE reply stores the charge time. A FIND_ID reply instead
 * reports an existing account in a popup.
 */
using System;
using UnityEngine;
using System.Collections;

public class GoogleCreate : MonoBehaviour_Event
{
    delegate void delegatecallback(string msg);
    /// <summary>
    /// Step to run on the next VALUE_SET or ARRAY_VALUE_SET reply; while it is null the reply is
    /// ignored.
    /// </summary>
    delegatecallback CallBack = null;
    string sendMsg = string.Empty;
    //------------------------------------------
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string temp = string.Empty;

        switch (_msg_type)
        {
            // The e-mail already has an account: a popup is shown, and its OK closes the submenu
            // and enables the start button.
            case MSG_TYPE.FIND_ID:
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(135), AManager.instance.get_CommonText(130), ENUM_GROUP.POPUPTYPE.OK, new EventDelegate(FindIdTrue));
                break;
            case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
                break;

            case MSG_TYPE.JOIN:
                Debug.LogWarning("소셜 링크 콜");
                // Logs in with the new uid straight away, then keeps the uid and the e-mail under
                // the google keys.
                string guestid = (_msg as MSG_paser).NextTocken();
                Net_ST.I.Call_Login(guestid, string.Empty, "android_free");
                AManager.instance.uid = guestid;
                AdIntegrated.instance.UId = AManager.instance.uid;
                PlayerPrefs.SetString("google_uid", guestid);
                PlayerPrefs.SetString("google_id", AManager.eMail);
                break;

            case MSG_TYPE.SOCIAL_LINK:
                string result = (_msg as MSG_paser).NextTocken();

                // Any result containing "ok" counts as success.
                if (result.Contains("ok") == true)
                {
                    KakaoLinkManager.GetInstance().toastMessage("구글 계정 생성 완료.");
                    Debug.LogWarning("소셜 로그인 콜");
                }
                else
                {
                    KakaoLinkManager.GetInstance().toastMessage("구글 계정 등록 실패하였습니다.");
                }
                break;

            case MSG_TYPE.VALUE_SET:
            case MSG_TYPE.ARRAY_VALUE_SET:
                Debug.Log("시네마 정보 셋");
                // Every value-set reply is passed on; no path flag is checked here.
                temp = (_msg as MSG_paser).NextTocken();

                if (CallBack != null)
                    CallBack(temp);
                break;

            case MSG_TYPE.LOGIN:
            case MSG_TYPE.LOGIN_SOCIAL:
                Debug.Log("로그인 완료");

                // Tokens are read in the server's field order, so this sequence must be kept.
                string str = (_msg as MSG_paser).NextTocken();
                string name = (_msg as MSG_paser).NextTocken();
                string nickName = (_msg as MSG_paser).NextTocken();
                string email = (_msg as MSG_paser).NextTocken();
                string cash = (_msg as MSG_paser).NextTocken();
                string lv = (_msg as MSG_paser).NextTocken();
                string exp = (_msg as MSG_paser).NextTocken();
                string beauty = (_msg as MSG_paser).NextTocken();
                string gold = (_msg as MSG_paser).NextTocken();
                string maxItem = (_msg as MSG_paser).NextTocken();
                string mailCount = (_msg as MSG_paser).NextTocken();
                string normalJoitem = (_msg as MSG_paser).NextTocken();
                string data_cinema = (_msg as MSG_paser).NextTocken();

                string push_time = (_msg as MSG_paser).NextTocken();
                string voice = (_msg as MSG_paser).NextTocken();
                string eventKey = (_msg as MSG_paser).NextTocken();

                string normalMin = (_msg as MSG_paser).NextTocken();
                string lastMin = (_msg as MSG_paser).NextTocken();
                string userName = (_msg as MSG_paser).NextTocken();

                string max_gage = (_msg as MSG_paser).NextTocken();
                string time_gage = (_msg as MSG_paser).NextTocken();

                // Missing tokens get defaults so int.Parse below does not throw: time_gage becomes
                // 5 and cash becomes 0.
                if (string.IsNullOrEmpty(time_gage))
                    time_gage = "5";

                if (cash == string.Empty)
                    cash = "0";

                // normalMin and lastMin each need at least four comma-separated integers; fewer
                // throw before the try below.
                string[] beast_normal = normalMin.Split(',');
                int[] temp_NormalMins = new int[4] { int.Parse(beast_normal[0]), int.Parse(beast_normal[1]), int.Parse(beast_normal[2]), int.Parse(beast_normal[3]) };
                beast_normal = lastMin.Split(',');
                int[] temp_LastMins = new int[4] { int.Parse(beast_normal[0]), int.Parse(beast_normal[1]), int.Parse(beast_normal[2]), int.Parse(beast_normal[3]) };

                try
                {
                    AManager.GetManager().Userinfo.basic = new UserInfomation_BasicInfo(AManager.eMail, AManager.instance.uid, string.Empty, string.Empty, ENUM_GROUP.TargetsName.None, int.Parse(lv), int.Parse(exp), temp_NormalMins, temp_LastMins, beauty, int.Parse(time_gage), int.Parse(max_gage), int.Parse(cash), false, ENUM_GROUP.Login_Type.Google);
                }
                catch(System.Exception e)
                {
                    Debug.LogError("기본정보 생성중 오류 발생." + e.ToString());
                    KakaoLinkManager.GetInstance().toastMessage("기본정보 생성중 오류 발생.");
                }

                // An empty mail count means 0.
                if (mailCount == string.Empty)
                    AManager.GetManager().Userinfo.mailCount = 0;
                else
                    AManager.GetManager().Userinfo.mailCount = int.Parse(mailCount);

                // The data_cinema token seeds both owned and worn parts. The cinema write then
                // starts the chain.
                string[] tempParts = data_cinema.Split(',');
                write_parts(tempParts);
                write_normal(normalJoitem);

                write_cinema();
                break;

            case MSG_TYPE.PUBLIC_VALUE:
                Create_Account(_msg);
                break;

            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    void FindIdTrue()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        (AManager.GetManager().baseUI as Title).SetStartButton(true);
    }

    void Call_Join()
    {
        Debug.Log("==============가입 요청==============");

        StartCoroutine(coLogin());
    }

    IEnumerator coLogin()
    {
        yield break;
    }
    //----------------------------------
    void write_parts(string[] _parts)
    {
        // The same list fills both owned and worn parts; "3,7" gives [3,7] in each. An empty entry
        // makes int.Parse throw.
        AManager.GetManager().Userinfo.partsitems.MyAllParts.Clear();
        AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Clear();

        for (int i = 0; i < _parts.Length; i++)
        {
            AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(int.Parse(_parts[i]));
            AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Add(int.Parse(_parts[i]));
        }
    }

    /// <summary>
    /// 일반아이템
    /// </summary>
    /// <param name="_normals"></param>
    void write_normal(string _normals)
    {
        // set_Init receives each comma-separated id in order.
        string[] tempArr = _normals.Split(',');

        for (int i = 0; i < tempArr.Length; i++)
        {
            AManager.GetManager().Userinfo.normalitems.set_Init(int.Parse(tempArr[i]));
        }


    }

    //------------------------------------------------
    void write_cinema()
    {
        // Serializes default cinema data and sends it. Its reply runs write_missionstyle, whose
        // own reply runs request_ChargeTime.
        AManager.GetManager().Userinfo.cinemalevel.create_Cinmea();
        string cinemaStr = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);

        CallBack = new delegatecallback(write_missionstyle);
        Net_ST.I.Call_PrivateValSet("cinema", cinemaStr);
    }

    void write_missionstyle(string msg)
    {
        CallBack = null;
        // Builds the default mission checklist before it is serialized.
        AManager.GetManager().Userinfo.mission.create_CheckList();
        CallBack = new delegatecallback(request_ChargeTime);

        string missionStr = AManager.JsonSerialize<UserInfomation_Mission>(AManager.GetManager().Userinfo.mission, AManager.MISSION_PATH);
        Debug.Log("===================== 미션 저장값 ====================");
        Debug.Log(missionStr);
        Net_ST.I.Call_PrivateValSet("mission", missionStr);
    }

    void request_ChargeTime(string msg)
    {
        // Ends the write chain; the reply arrives as PUBLIC_VALUE and goes to Create_Account.
        Net_ST.I.Call_PublicValue("charge_time");
    }

    void Create_Account(object msg)
    {
        // Stores the charge time, and a non-numeric token throws. CallBack is left on set_Push for
        // the next value-set reply.
        string time = (msg as MSG_paser).NextTocken(); //인증시간 선언
        AManager.GetManager().Userinfo.basic.MAX_CHARGETIME = int.Parse(time);
        CallBack = null;

        CallBack = new delegatecallback(set_Push);
    }

    void createId_Done()
    {
    }

    void onClicked_Create()
    {
        // Locks system camera input for half a second, then shows the policy panel.
        AManager.instance.SystemCam_Lock(0.5f);
        load_PoliyPanel();
    }

    public void load_PoliyPanel()
    {
        Debug.Log("미춰버리것네");
        // Instantiates the policy panel under the manager's Root child, frees unused assets, then
        // centres it and opens it in platform-login mode. The lines after AddChild rely on
        // Policy_Manager.instance being set by then.
        GameObject PolicyPanelPrefab = Resources.Load("Prefabs/Panel/Policy Panel") as GameObject;
        NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, PolicyPanelPrefab);

        Resources.UnloadUnusedAssets();

        Policy_Manager.instance.transform.localPosition = VVector3.GetVector3(0, 0, 0);
        Policy_Manager.instance.setType(Policy_Manager.OpenType.PLATFORM_LOGIN);
        Policy_Manager.instance.StartCoroutine("Open");
    }

    void set_Push(object msg)
    {
        // Clears the step so later value-set replies do nothing.
        CallBack = null;
        createId_Done();
        Debug.Log("푸시가 등록");
    }

    public void request_Join()
    {
        // The e-mail is sent as the id and again in the third field, with "google" as the store
        // and no password.
        Net_ST.I.Register(this);
        Net_ST.I.Call_Join(AManager.eMail, string.Empty, AManager.eMail, string.Empty, string.Empty, "google", string.Empty);
    }
}
