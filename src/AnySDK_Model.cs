/*
 * Drives the AnySDK sign-in. ResultAnySDKLoign stores the credentials and, once the server manager
 * is ready, asks the server whether the id exists. Event then receives each reply and chooses the
 * next request. An existing id is logged in, and its saved cinema, mission and charge-time values
 * are fetched before the next scene is chosen. A new id is joined, logged in, seeded with default
 * values that are written back one request at a time, and sent to the name panel. isAready records
 * which of the two paths is running, and CallBack holds the step that the next value-set reply
 * should trigger.
 */
using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using System.Text.RegularExpressions;


public class AnySDK_Model : MonoBehaviour_Event
{

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static AnySDK_Model Instance;

    /// <summary>
    /// Captured by ResultAnySDKLoign. sdkID is the lookup and join key. sdkPW is hashed through
    /// Net_ST before Join and Login send it. sdkStore is passed only to Join.
    /// </summary>
    string sdkID;
    string sdkPW;
    string sdkStore;

    /// <summary>
    /// 이미 계정이 있는지 확인.
    /// </summary>
    bool isAready = false;

    /// <summary>
    /// Signature of a step in the value-write chain; the string is the token read from a VALUE_SET
    /// or ARRAY_VALUE_SET reply.
    /// </summary>
    delegate void delegatecallback(string msg);
    /// <summary>
    /// Next step to run when a value-set reply arrives; while it is null such replies are read and
    /// ignored. write_cinema and write_missionstyle each replace it before sending their request,
    /// so each write waits for the reply to the previous one.
    /// </summary>
    delegatecallback CallBack = null;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/AnySDK_Model");
    }

    //------------------------------------------
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        Debug.logger.Log(JalratoDebug.SERVER, _msg_type);
        string temp = string.Empty;

        // Every branch falls through to the lines after the switch, so each reply, error codes
        // included, ends the loading icon.
        switch (_msg_type)
        {
            // The id already exists: the server's uid is kept, the existing-account path is marked
            // and login starts with that uid.
            case MSG_TYPE.FIND_ID:
                {
                    string guestid = (_msg as MSG_paser).NextTocken();
                    AManager.instance.uid = guestid;
                    AdIntegrated.instance.UId = AManager.instance.uid;
                    // Must be set before Login so that the LOGIN and PUBLIC_VALUE replies take the
                    // existing-account branches.
                    isAready = true;
                    Login();
                }

                break;

            // Unknown id: it is registered, and the JOIN reply continues the flow.
            case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
                Join();
                break;

            case MSG_TYPE.JOIN:
                {
                    string guestid = (_msg as MSG_paser).NextTocken();
                    AManager.instance.uid = guestid;
                    AdIntegrated.instance.UId = AManager.instance.uid;
                    // Keeps the new uid and the sdk id locally under the guest keys.
                    PlayerPrefs.SetString("guest_uid", guestid);
                    PlayerPrefs.SetString("guest_id", sdkID);
                    // New-account path: GameStart will seed default data, and PUBLIC_VALUE will
                    // open the name panel.
                    isAready = false;
                    Login();
                }
                break;

            // Reply to the mission fetch sent by recived_cinemaInfo; it is handled here directly,
            // not through CallBack.
            case MSG_TYPE.VALUE_GET:
                {
                    string data = (_msg as MSG_paser).NextTocken();
                    recived_missionInfo(data);
                }
                break;

            // Both replies carry one token, which is passed to the pending step of the new-account
            // write chain.
            case MSG_TYPE.VALUE_SET:
            case MSG_TYPE.ARRAY_VALUE_SET:
                //로그인 중에만 반응.
                if (isAready == false)
                {
                    temp = (_msg as MSG_paser).NextTocken();

                    if (CallBack != null)
                        CallBack(temp);
                }
                break;

            case MSG_TYPE.LOGIN:
                GameStart(_msg);
                break;

            // This is the charge_time reply; the flag chooses between entering the game and
            // finishing the new profile.
            case MSG_TYPE.PUBLIC_VALUE:
                if (isAready == true)
                    recived_chargeTime(_msg);
                else
                    Create_Account(_msg);//첨 게임 들어온사람
                break;

            default:
                // Any other message type goes to the shared server error handler.
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
        ScreenManager.Instance.EndLoading();
        // Paired with the StartLoading calls: nothing else clears it, and while it is set the
        // back button and SubMenuPop do nothing.
        AManager.isReading = false;
    }
    //---------------------------------
    /// <summary>
    /// 입력 내용에 xss 공격이 있는지 확인
    /// </summary>
    /// <param name="str"></param>
    /// <returns> Validation Check 통과 시 true, 통과하지 못하면 false </returns>
    public bool IsValidStr(string str)
    {
        // Allows only the letters A-Z and a-z and the digits, with no length bound. "abc123"
        // passes and "a_b" fails. An empty string passes because of the *. A null str makes
        // Regex.IsMatch throw.
        string patterns = @"^[a-zA-Z0-9]*$";
        return Regex.IsMatch(str, patterns);
    }

    /// <summary>
    /// Last step for a new account: system camera input is locked for half a second and the title's
    /// name panel opens. baseUI must be a Title, or the as-cast yields null and the call throws.
    /// </summary>
    void createId_Done()
    {
        AManager.instance.SystemCam_Lock(0.5f);
        (AManager.GetManager().baseUI as Title).Open_NamePanel();
    }

    void write_Mans()
    {
        AManager.GetManager().Userinfo.mans = new UserInfomation_ManInfo();
        AManager.GetManager().Userinfo.mans.mansList.Add(ENUM_GROUP.TargetsName.Jang, new UserInfomation_ManInfo.ManInfo(0, ENUM_GROUP.TargetsName.Jang, false, false, false, false));
        AManager.GetManager().Userinfo.mans.mansList.Add(ENUM_GROUP.TargetsName.Phil, new UserInfomation_ManInfo.ManInfo(0, ENUM_GROUP.TargetsName.Phil, false, false, false, false));
        AManager.GetManager().Userinfo.mans.mansList.Add(ENUM_GROUP.TargetsName.Im, new UserInfomation_ManInfo.ManInfo(0, ENUM_GROUP.TargetsName.Im, false, false, false, false));
        AManager.GetManager().Userinfo.mans.mansList.Add(ENUM_GROUP.TargetsName.Ban, new UserInfomation_ManInfo.ManInfo(0, ENUM_GROUP.TargetsName.Ban, false, false, false, false));

        AManager.GetManager().Userinfo.mans.targetlist.Add(ENUM_GROUP.TargetsName.Jang);
        AManager.GetManager().Userinfo.mans.targetlist.Add(ENUM_GROUP.TargetsName.Phil);
        AManager.GetManager().Userinfo.mans.targetlist.Add(ENUM_GROUP.TargetsName.Im);
        AManager.GetManager().Userinfo.mans.targetlist.Add(ENUM_GROUP.TargetsName.Ban);

        string manStr = AManager.JsonSerialize<UserInfomation_ManInfo>(AManager.GetManager().Userinfo.mans, AManager.MANSLIST_PATH);
        Debug.Log(manStr);
        Net_ST.I.Call_PrivateValSet("mans", manStr);
    }

    /// <summary>
    /// 파츠 풀 리셋
    /// </summary>
    /// <param name="_parts"></param>
    void write_parts(string[] _parts)
    {
        // Sets both the owned and the worn part lists to the same ids, in order; "3,7" gives [3,7]
        // in each. An empty string splits to one empty entry, which int.Parse rejects with a
        // FormatException.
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
        // Each comma-separated id goes to set_Init in order; "1,2" calls set_Init(1), then
        // set_Init(2).
        string[] tempArr = _normals.Split(',');

        for (int i = 0; i < tempArr.Length; i++)
        {
            AManager.GetManager().Userinfo.normalitems.set_Init(int.Parse(tempArr[i]));
        }
    }

    //------------------------------------------------

    void write_cinema()
    {
        // Builds default cinema data, serializes it along with CINEMALEVEL_PATH and starts the
        // write chain: cinema, then mission, then a charge_time request.
        AManager.GetManager().Userinfo.cinemalevel.create_Cinmea();
        string cinemaStr = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);

        // Assigned before the request so the step is already in place whenever the reply is
        // delivered.
        CallBack = new delegatecallback(write_missionstyle);
        Net_ST.I.Call_PrivateValSet("cinema", cinemaStr);
    }

    void write_missionstyle(string msg)
    {
        // Runs on the cinema write's reply, and msg is unused. The next value-set reply will
        // trigger request_ChargeTime.
        CallBack = null;
        AManager.GetManager().Userinfo.mission.create_CheckList();
        CallBack = new delegatecallback(request_ChargeTime);

        string missionStr = AManager.JsonSerialize<UserInfomation_Mission>(AManager.GetManager().Userinfo.mission, AManager.MISSION_PATH);
        Debug.Log("===================== 미션 저장값 ====================");
        Debug.Log(missionStr);
        Net_ST.I.Call_PrivateValSet("mission", missionStr);
    }

    void request_ChargeTime(string msg)
    {
        // Final write step. The public charge_time value comes back as PUBLIC_VALUE, which on this
        // path goes to Create_Account.
        Net_ST.I.Call_PublicValue("charge_time");
    }

    void Create_Account(object msg)
    {
        // The charge time is read as an integer into MAX_CHARGETIME. A non-numeric token throws
        // before the name panel opens.
        string time = (msg as MSG_paser).NextTocken(); //인증시간 선언
        AManager.GetManager().Userinfo.basic.MAX_CHARGETIME = int.Parse(time);
        createId_Done();
    }

    //---------------------------------------

    public void ResultAnySDKLoign(string _id, string _pw, string _storeName)
    {
        // Entry point: the loading icon is shown and a server read is marked in progress before
        // anything is sent.
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);
        AManager.isReading = true;

        Net_ST.I.isOk = true;

        //변수 정렬.
        sdkID = _id;
        sdkPW = _pw;
        sdkStore = _storeName;
        // The id check runs in a coroutine because the server may not be ready yet.
        StartCoroutine(Check_C());
    }
    //-------------------------------------------

    IEnumerator Check_C()
    {
        // Polls once per frame until ServerManager reports ready, with no timeout.
        while (ServerManager.Instance.isReady == false)
            yield return null;

        // This component is registered with Net_ST before each request it sends.
        Net_ST.I.Register(this);
        Net_ST.I.Call_Findid(string.Empty, sdkID);
    }


    //------------------------------------------
    void Join()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);
        AManager.isReading = true;
        Net_ST.I.Register(this);
        // Sends the hashed password's string form and the store name, with empty strings in the
        // remaining fields.
        Net_ST.I.Call_Join(sdkID, Net_ST.I.GetHash(sdkPW).ToString(), string.Empty, string.Empty, string.Empty, sdkStore, string.Empty);
    }
    //------------------------------------------
    void Login()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);
        AManager.isReading = true;

        Debug.logger.Log(AManager.instance.uid);
        Net_ST.I.Register(this);
        // Logs in by uid, not by sdkID, so it must follow the FIND_ID or JOIN reply that set
        // AManager.instance.uid.
        Net_ST.I.Call_Login(AManager.instance.uid, Net_ST.I.GetHash(sdkPW).ToString(), "AnySDK");
    }

    //---------------------------
    /// <summary>
    /// 시작
    /// </summary>
    /// <param name="_msg"></param>
    void GameStart(object _msg)
    {
        // The login reply is read as sequential tokens, so these reads must stay in the order the
        // server sends the fields.
        string str = string.Empty;
        str = (_msg as MSG_paser).GetText();
        string cookie = (_msg as MSG_paser).NextTocken();

        string guest_id = (_msg as MSG_paser).NextTocken();
        string nick = (_msg as MSG_paser).NextTocken();
        string email = (_msg as MSG_paser).NextTocken();        //텍스트에서 그냥 공백으로 온다.
        string lv = (_msg as MSG_paser).NextTocken();
        string exp = (_msg as MSG_paser).NextTocken();
        string name = (_msg as MSG_paser).NextTocken();
        string mins = (_msg as MSG_paser).NextTocken();
        string link = (_msg as MSG_paser).NextTocken();
        string beauty = (_msg as MSG_paser).NextTocken();
        string gold = (_msg as MSG_paser).NextTocken();
        string cash = (_msg as MSG_paser).NextTocken();
        string mailCount = (_msg as MSG_paser).NextTocken();

        string data_cinema = (_msg as MSG_paser).NextTocken();
        string arrary_mission = (_msg as MSG_paser).NextTocken();

        string maxItem = (_msg as MSG_paser).NextTocken();

        string push_time = (_msg as MSG_paser).NextTocken();
        string voice = (_msg as MSG_paser).NextTocken();
        string eventKey = (_msg as MSG_paser).NextTocken();
        string time_gage = (_msg as MSG_paser).NextTocken();
        string max_gage = (_msg as MSG_paser).NextTocken();


        // Existing accounts carry three more tokens after max_gage; the new-account branch reads
        // none.
        if (isAready == true)
        {
            string beauty_list = (_msg as MSG_paser).NextTocken();
            string data_chargeTime = (_msg as MSG_paser).NextTocken();
            string leader = (_msg as MSG_paser).NextTocken();

            bool hasLeader = false;
            // Any non-empty leader token counts as having a leader.
            if (leader != string.Empty)
                hasLeader = true;

            // The email token is empty: the name panel opens, the top scene's submenu is popped
            // and the guest-join panel closes, and the game is not entered.
            if (email == string.Empty)
            {
                (AManager.GetManager().baseUI as Title).Open_NamePanel();
                AManager.GetManager().SceneStack.Peek().Pop();
                StartCoroutine(GuestJoin_Manager.instance.Closed());
                return;
            }

            // Email is present but eventKey is empty: the name panel opens with the email token
            // shown as the nickname, and the submenu closes.
            if (eventKey == string.Empty)
            {
                (AManager.GetManager().baseUI as Title).Open_NamePanel();
                (AManager.GetManager().baseUI as Title).userNick.set_Nick(email);
                AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
                return;
            }

            // push_time and voice must each hold at least four comma-separated integers.
            // "5,10,15,20" gives [5,10,15,20], and extra entries are ignored. Fewer entries throw
            // IndexOutOfRangeException before the try below.
            string[] beast_normal = push_time.Split(',');
            int[] temp_NormalMins = new int[4] { int.Parse(beast_normal[0]), int.Parse(beast_normal[1]), int.Parse(beast_normal[2]), int.Parse(beast_normal[3]) };
            string[] beast_special = voice.Split(',');
            int[] temp_LastMins = new int[4] { int.Parse(beast_special[0]), int.Parse(beast_special[1]), int.Parse(beast_special[2]), int.Parse(beast_special[3]) };

            ENUM_GROUP.TargetsName targetName;

            // The lowercase token "none" maps to TargetsName.None. Any other value must be an
            // exact member name, or Enum.Parse throws.
            if (arrary_mission == "none")
                targetName = ENUM_GROUP.TargetsName.None;
            else
                targetName = (ENUM_GROUP.TargetsName)Enum.Parse(typeof(ENUM_GROUP.TargetsName), arrary_mission);

            // An empty level token is treated as level 0.
            if (lv == string.Empty)
                lv = "0";

            // The token read into gold sets mailCount, and an empty token means 0.
            if (gold == string.Empty)
                AManager.GetManager().Userinfo.mailCount = 0;
            else
                AManager.GetManager().Userinfo.mailCount = int.Parse(gold);
                                                                
            // A parse failure shows a toast and ends the login here; Event then ends the loading.
            try
            {
                AManager.GetManager().Userinfo.basic = new UserInfomation_BasicInfo(sdkID, cookie, email, eventKey, targetName, int.Parse(exp), int.Parse(name), temp_NormalMins, temp_LastMins, mins, int.Parse(max_gage), int.Parse(time_gage), int.Parse(lv), hasLeader, ENUM_GROUP.Login_Type.Guest);
            }
            catch (System.Exception e)
            {
                Debug.LogError("기본정보 파싱중 오류 발생.");
                KakaoLinkManager.GetInstance().toastMessage("Error");
                return;
            }

            // Cleared before refilling, so the list holds only this reply's entries.
            AManager.GetManager().Userinfo.basic.Beauty_List.Clear();

            // Entries are separated by '|' and empty ones are dropped; "a||b|" adds a and b.
            if (beauty_list != string.Empty)
            {
                string[] dataary = beauty_list.Split('|');
                for (int i = 0; i < dataary.Length; i++)
                {
                    if (!string.IsNullOrEmpty(dataary[i]))
                        AManager.GetManager().Userinfo.basic.Beauty_List.Add(dataary[i]);
                }
            }

            // The mailCount token holds the owned part ids and the data_cinema token the worn part
            // ids, both comma-separated.
            string[] tmpAllParts = mailCount.Split(',');
            string[] tmpPutonParts = data_cinema.Split(',');
            // Unlike the basic info above, a parse failure here only shows a toast, and the login
            // continues.
            try
            {
                recived_PartsItems(tmpAllParts, tmpPutonParts);
            }
            catch(System.Exception err)
            {
                Debug.LogError("파츠정보 파싱중 오류 발생.");
                KakaoLinkManager.GetInstance().toastMessage("Error");
            }

            try
            {
                recived_normal(cash);
            }
            catch(System.Exception err)
            {
                Debug.LogError("노멀아이템 파싱중 오류 발생.");
                KakaoLinkManager.GetInstance().toastMessage("Error");
            }
            // The data_chargeTime token is the cinema JSON; loading it starts the mission fetch.
            recived_cinemaInfo(data_chargeTime);
        }
        else
        {
            // For new accounts, a missing max gauge defaults to 5.
            if (string.IsNullOrEmpty(max_gage))
                max_gage = "5";

            if (lv == string.Empty)
                lv = "0";

            string[] beast_normal = push_time.Split(',');
            int[] temp_NormalMins = new int[4] { int.Parse(beast_normal[0]), int.Parse(beast_normal[1]), int.Parse(beast_normal[2]), int.Parse(beast_normal[3]) };
            beast_normal = voice.Split(',');
            int[] temp_LastMins = new int[4] { int.Parse(beast_normal[0]), int.Parse(beast_normal[1]), int.Parse(beast_normal[2]), int.Parse(beast_normal[3]) };

            try
            {
                // Here the uid fills the slot that the existing path fills from cookie, and email,
                // eventKey and target are empty or None. A failure logs and toasts but does not
                // return, so the writes below still run.
                AManager.GetManager().Userinfo.basic = new UserInfomation_BasicInfo(
                    sdkID, AManager.instance.uid, string.Empty, string.Empty, ENUM_GROUP.TargetsName.None,
                    int.Parse(exp), int.Parse(name), temp_NormalMins, temp_LastMins, mins, int.Parse(max_gage),
                    int.Parse(time_gage), int.Parse(lv),
                    false, ENUM_GROUP.Login_Type.Guest);
            }
            catch (System.Exception e)
            {
                Debug.LogError("기본정보 생성중 오류 발생." + e.ToString());
                KakaoLinkManager.GetInstance().toastMessage("Error");
            }

            if (gold == string.Empty)
                AManager.GetManager().Userinfo.mailCount = 0;
            else
                AManager.GetManager().Userinfo.mailCount = int.Parse(gold);

            // Seeds the new account: the mailCount token gives the starting parts, both owned and
            // worn, then normal items follow, then the cinema write chain.
            string[] tempParts = mailCount.Split(',');
            write_parts(tempParts);
            write_normal(cash);
            write_cinema();
        }
    }

    void recived_PartsItems(string[] allparts, string[] putons)
    {
        Debug.Log(" =================  Cliend : 유저 데이터 Get. ==================");

        // Fills the two part lists from separate arrays, so owned and worn parts can differ. An
        // entry that is not an integer throws part-way and leaves the lists partly filled.
        AManager.GetManager().Userinfo.partsitems.MyAllParts.Clear();
        AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Clear();

        for (int i = 0; i < allparts.Length; i++)
        {
            AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(int.Parse(allparts[i]));
        }

        for (int i = 0; i < putons.Length; i++)
        {
            AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Add(int.Parse(putons[i]));
        }

    }

    void recived_normal(string _normals)
    {
        // Parses the same way as write_normal: one set_Init call per comma-separated id.
        string[] tempArr = _normals.Split(',');

        for (int i = 0; i < tempArr.Length; i++)
        {
            AManager.GetManager().Userinfo.normalitems.set_Init(int.Parse(tempArr[i]));
        }
    }

    void recived_cinemaInfo(string msg)
    {
        CallBack = null;
        // Loads the cinema JSON with Json.NET, then requests the saved mission value. Its
        // VALUE_GET reply reaches recived_missionInfo through Event.
        AManager.GetManager().Userinfo.cinemalevel = JsonConvert.DeserializeObject<UserInfomation_CinemaLevel>(msg);
        CallBack = recived_missionInfo;
        Net_ST.I.Call_PrivateValGet("mission");
    }

    void recived_missionInfo(string msg)
    {
        Debug.Log(" =========  미션 받은 데이터 ==========");
        Debug.Log(msg);
        CallBack = null;
        // Replaces the mission data with the fetched JSON, then requests charge_time. isAready is
        // true on this path, so the reply goes to recived_chargeTime.
        AManager.GetManager().Userinfo.mission = JsonConvert.DeserializeObject<UserInfomation_Mission>(msg);
        Net_ST.I.Call_PublicValue("charge_time");
    }

    void recived_chargeTime(object msg)
    {
        string time = (msg as MSG_paser).NextTocken(); //인증시간 선언
        // Stores the charge time and closes the submenu. SwitchNextScene runs only after the event
        // URLs have been requested.
        AManager.GetManager().Userinfo.basic.MAX_CHARGETIME = int.Parse(time);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        FullScreenAd_Manager.instance.RequestEventURLs(SwitchNextScene);
    }

    void SwitchNextScene()
    {
        // With a target set, the castle scene loads directly. With None, the castle is pushed as a
        // save point, and the prologue scenario in the selected language plays in the field scene
        // first.
        if (AManager.GetManager().Userinfo.basic.target != ENUM_GROUP.TargetsName.None)
        {
            AManager.GetManager().StartCoroutine("SwitchScene", ENUM_GROUP.SCENE_NAME.CATSLE);
        }
        else
        {
            AManager.GetManager().SceneStack.Push(new SavePoint(ENUM_GROUP.SCENE_NAME.CATSLE));
            AManager.GetManager().scenarioCommand = "StCmd_prologue";
            string language = GameManager.Instance.selectLang.ToString().ToLower();
            // The language name is lowercased, so an enum value English gives
            // Story_prologue_english.
            AManager.GetManager().scenarioDialogue = "Story_prologue_" + language;
            AManager.GetManager().StartCoroutine("SwitchScene", ENUM_GROUP.SCENE_NAME.FIELD);
        }
    }
}
