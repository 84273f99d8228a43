/*
 * Handles server replies for guest account creation and drives the follow-up save sequence. Event
 * branches on each message type: ID lookups open popups, a join reply logs in with the hashed
 * password, and the login reply parses the user record and seeds local user data. Saving then
 * chains through the shared CallBack field. write_cinema sends cinema data and arms
 * write_missionstyle, which sends mission data and arms request_ChargeTime; each step is fired by
 * the next VALUE_SET reply. The final charge_time reply arrives as PUBLIC_VALUE, finishes the
 * account and shows a popup whose confirm closes the panel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;
using ENUM_GROUP;


public class GuestCreate_Model : MonoBehaviour_Event
{
    #region Property
	/// 참조 인터페이스
    private GuestCreate_UI UI { get { return GuestCreate_Manager.instance.UI; } }
	/// 반환된 응답을 처리할 델리게이트
    private delegatecallback CallBack;

    private delegate void delegatecallback(string msg);

    #endregion // Property
    #region Life

    void Start()
    {
    }

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string str = string.Empty;

        switch (_msg_type)
        {		
            case MSG_TYPE.FIND_ID:
                // The server found the ID: the popup shows the entered ID followed by a localized
                // message, with no follow-up action.
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(135/*안내*/), UI.idInput.value + AManager.instance.get_CommonText(130/*$은(는) 아이디로 등록하면 됩니다.*/), POPUPTYPE.OK, null);
			break;
            case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
                // The ID was not found, so it is available; choosing USE in the popup calls
                // id_select, which unlocks the rest of the form.
                string msgUseWarn = UI.idInput.value + "\n" + AManager.instance.get_CommonText(155/*사용하시겠습니까?*/);
                // Turns literal backslash-n sequences in the localized text into real line breaks.
                msgUseWarn = msgUseWarn.Replace("\\n", "\n");
                PopupManager.instance.AddPopup( AManager.instance.get_CommonText(136/*확인*/), msgUseWarn, POPUPTYPE.USE_CANCEL, new EventDelegate(id_select), null);
            break;		
            case MSG_TYPE.JOIN:   // 회원가입 호출에 대한 응답
                // The first token of the join reply is the new user ID.
                string UID = (_msg as MSG_paser).NextTocken();
                
                // Logs in with the same GetHash of the first password field that Request_CreateID
                // sent at join, so the credentials match. The uid is stored right after the call,
                // before the LOGIN reply arrives.
                Net_ST.I.Call_Login(UID, Net_ST.I.GetHash(UI.pwInput_1.value).ToString(), "android_free");
                // 로그인 성공.
                AManager.instance.uid = UID;
                AdIntegrated.instance.UId = AManager.instance.uid;
            break;

            case MSG_TYPE.VALUE_SET:
            case MSG_TYPE.ARRAY_VALUE_SET:
                UnityEngine.Debug.Log("시네마 정보 셋");
                // Only the first token is read and passed to the pending save step; if no step is
                // armed, the reply is ignored.
                str = (_msg as MSG_paser).NextTocken();
                              
                if (CallBack != null)
                {
                    CallBack(str);
                }
            break;
            
            
            case MSG_TYPE.LOGIN: // 로그인 완료시
                Debug.Log("로그인 완료");		

				// 로그인 정보 가져옴
                string id = (_msg as MSG_paser).NextTocken();
                // Tokens are consumed strictly in order, so every read here, even of a value not
                // stored, keeps the following fields aligned with the server's layout. Adding or
                // removing a read shifts every later field.
                string exp = (_msg as MSG_paser).NextTocken();
                string equips = (_msg as MSG_paser).NextTocken();
                string gifts = (_msg as MSG_paser).NextTocken();
                string charge_time = (_msg as MSG_paser).NextTocken();// 차지타임 시간

                string cash = (_msg as MSG_paser).NextTocken();	// 캐시
                string sugar = (_msg as MSG_paser).NextTocken();	// 설탕
                string nickname = (_msg as MSG_paser).NextTocken();  // 닉네임

                string chatBackGround = (_msg as MSG_paser).NextTocken();
                string mAlbum = (_msg as MSG_paser).NextTocken();

                string mail_count = (_msg as MSG_paser).NextTocken();	// 우편 새로운 우편 갯수 표시
				string normals = (_msg as MSG_paser).NextTocken();// 오브젝트 목록
				str = (_msg as MSG_paser).NextTocken();			// 구매한 파츠

                string empathy = (_msg as MSG_paser).NextTocken();
                string extraInfo1 = (_msg as MSG_paser).NextTocken();
                string extraInfo2 = (_msg as MSG_paser).NextTocken();

                string memberships = (_msg as MSG_paser).NextTocken();	// 멤버십 정보 가져옴
                string mConsumable = (_msg as MSG_paser).NextTocken();
                string extraInfo3 = (_msg as MSG_paser).NextTocken();
                string chargeTimeMax = (_msg as MSG_paser).NextTocken(); // 최대 차지타임
                string soundMode = (_msg as MSG_paser).NextTocken(); // 사운드 모드.

                // 데이터 영역
                if (string.IsNullOrEmpty(soundMode)) soundMode = "5";
                // Together with the sound-mode default of 5, an empty charge time becomes 0 so
                // int.Parse below succeeds.
                if (charge_time == string.Empty) charge_time = "0";

                string[] items = memberships.Split(',');
                // The membership and consumable strings each need at least four comma-separated
                // integers. For example, "3,0,1,0" becomes {3,0,1,0}, and any fields after the
                // fourth are dropped.
                int[] membershipsItem = new int[] { int.Parse(items[0]), int.Parse(items[1]), int.Parse(items[2]), int.Parse(items[3]) };

                items = mConsumable.Split(',');
                int[] mConsumableItem = new int[] { int.Parse(items[0]), int.Parse(items[1]), int.Parse(items[2]), int.Parse(items[3]) };

                // 유저정보를 셋팅한다.
                try
                {
                    // Basic info combines the typed ID, the uid stored at JOIN and the parsed
                    // numbers. A parse failure here is logged and shown as a toast, and processing
                    // still continues with mail, parts and objects.
                    AManager.GetManager().Userinfo.basic = new UserInfomation_BasicInfo(UI.getId, AManager.instance.uid, string.Empty, string.Empty,
                        ENUM_GROUP.TargetsName.None, int.Parse(cash), int.Parse(sugar), membershipsItem, mConsumableItem, nickname, int.Parse(soundMode),
                        int.Parse(chargeTimeMax), int.Parse(charge_time), false, ENUM_GROUP.Login_Type.Guest);
                } catch(Exception e)
                {
                    Debug.LogError("기본정보 생성중 오류 발생." + e.ToString());
                    KakaoLinkManager.GetInstance().toastMessage("Error");
                }

				// An empty mail count means zero new mail.
				if (mail_count == string.Empty) AManager.GetManager().Userinfo.mailCount = 0;
				else						    AManager.GetManager().Userinfo.mailCount = int.Parse(mail_count);

                // str holds the purchased-parts token read earlier; "12,40" adds parts 12 and 40.
                items = str.Split(',');
				write_parts(items);

				write_normal(normals);

				// Starts the save chain; its replies arrive later as VALUE_SET messages.
				write_cinema();
                
            break;
            case MSG_TYPE.PUBLIC_VALUE:
                Create_Account(_msg);
            break;

            default: AManager.instance.Server_ErrorMsg(_msg_type, _msg); break;
        }

        // Runs after every message, including the error path, to end the loading icon started by
        // the ID check.
        ScreenManager.Instance.EndLoading();
	}
    
	#endregion // Life
	#region Public

	public IEnumerator Open()
	{
        yield return StartCoroutine(UI.uiOpen());
	}

    public bool IsValidStr(string str)
    {
        //영문과 숫자만 허용
        string source = "^[a-zA-Z0-9]*$";
        // The pattern allows only ASCII letters and digits, and the * also accepts an empty
        // string: "abc12" passes, "ab_c" fails.
        return Regex.IsMatch(str, source);
    }


    void id_select()
    {
        Debug.Log("이 계정을 사용합니다.");
        // Locks the camera briefly, reveals the password and answer fields, and closes the current
        // sub-menu. It also disables the ID field's collider so the checked ID can no longer be
        // edited.
        AManager.instance.SystemCam_Lock(0.5f);
		UI.SubAnims();
		AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);
		UI.idInput.GetComponent<Collider>().enabled = false;
    }
    void createId_Done()
    {
		// Runs after the account-created popup is confirmed: it opens the name panel, closes open
		// panels, pops the current scene's top sub-menu entry, then runs the manager's close
		// coroutine.
		AManager.instance.SystemCam_Lock(0.5f);
		(AManager.GetManager().baseUI as Title).Open_NamePanel();	// 이름
		AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);	// 패널들 미리 꺼준다.
		AManager.GetManager().SceneStack.Peek().Pop();

		StartCoroutine(GuestCreate_Manager.instance.Closed());
	}
	void write_Mans()
	{
		// Replaces the target data with four fresh entries, each starting at 0 with all flags
		// false, and lists the same four as targets. It then serializes the result to
		// MANSLIST_PATH and sends the JSON as the private value "mans".
		AManager.GetManager().Userinfo.mans = new UserInfomation_ManInfo();

		AManager.GetManager().Userinfo.mans.mansList.Add(TargetsName.Jang,  new UserInfomation_ManInfo.ManInfo(0, TargetsName.Jang,  false, false, false, false));
		AManager.GetManager().Userinfo.mans.mansList.Add(TargetsName.Phil,  new UserInfomation_ManInfo.ManInfo(0, TargetsName.Phil,  false, false, false, false));
		AManager.GetManager().Userinfo.mans.mansList.Add(TargetsName.Im,    new UserInfomation_ManInfo.ManInfo(0, TargetsName.Im,    false, false, false, false));
		AManager.GetManager().Userinfo.mans.mansList.Add(TargetsName.Ban,   new UserInfomation_ManInfo.ManInfo(0, TargetsName.Ban,   false, false, false, false));

		AManager.GetManager().Userinfo.mans.targetlist.Add(TargetsName.Jang);
		AManager.GetManager().Userinfo.mans.targetlist.Add(TargetsName.Phil);
		AManager.GetManager().Userinfo.mans.targetlist.Add(TargetsName.Im);
		AManager.GetManager().Userinfo.mans.targetlist.Add(TargetsName.Ban);

		string str = AManager.JsonSerialize<UserInfomation_ManInfo>(AManager.GetManager().Userinfo.mans, AManager.MANSLIST_PATH);
        Debug.Log(str);
		Net_ST.I.Call_PrivateValSet("mans", str);
	}

	void write_parts(string[] _parts)
	{
		// Both lists are cleared first so a repeated login does not duplicate entries. Every
		// purchased part is also added to the worn list.
		AManager.GetManager().Userinfo.partsitems.MyAllParts.Clear();
		AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Clear();

		for (int i = 0; i < _parts.Length; i++)
		{
			AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(int.Parse(_parts[i]));        // 구매한 파츠
			AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Add(int.Parse(_parts[i]));	    // 착용한 파츠 
		}
	}
	void write_normal(string _normals)
	{
		// Each comma-separated ID is passed to set_Init; "3,7" calls it for 3 and then for 7.
		string[] normalitems = _normals.Split(',');
		for (int i = 0; i < normalitems.Length; i++)
		{
			AManager.GetManager().Userinfo.normalitems.set_Init(int.Parse(normalitems[i]));
		}
	}
	void write_cinema()
	{
		AManager.GetManager().Userinfo.cinemalevel.create_Cinmea();
		string str = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
		// The callback is armed before the request goes out, so the VALUE_SET reply finds it.
		CallBack = new delegatecallback(write_missionstyle);
        
		Net_ST.I.Call_PrivateValSet("cinema", str);
	}

	void write_missionstyle(string msg)
	{
		// Cleared and then re-armed so the mission reply triggers the charge-time request instead
		// of running this step again.
		CallBack = null;

		AManager.GetManager().Userinfo.mission.create_CheckList();
		CallBack = new delegatecallback(request_ChargeTime);

		string str = AManager.JsonSerialize<UserInfomation_Mission>(AManager.GetManager().Userinfo.mission, AManager.MISSION_PATH);
		Debug.Log("===================== 미션 저장값 ====================");
		Debug.Log(str);
		Net_ST.I.Call_PrivateValSet("mission", str);
	}    

    void request_ChargeTime(string msg)
    {
        // Its reply arrives as PUBLIC_VALUE and ends in Create_Account.
        Net_ST.I.Call_PublicValue("charge_time");
    }

    void Create_Account(object msg)
    {
        // Disarms the save chain so later VALUE_SET replies call nothing.
        CallBack = null;

        Net_ST.I.Register(null);

		// 푸시 아이디 각인
		Net_ST.I.Call_PrivateValSet("app_ver", Application.version + "|push_id|" + AManager.GetManager().gcmManager.GetRegister);

        // The reply token becomes MAX_CHARGETIME, replacing the maximum taken from the login
        // record.
        string case_ = (msg as MSG_paser).NextTocken();

        AManager.GetManager().Userinfo.basic.MAX_CHARGETIME = int.Parse(case_);

        // Confirming the popup runs createId_Done.
        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(136/*확인*/), UI.idInput.value + AManager.instance.get_CommonText(139/*$ 계정이 생성 되었습니다.*/), POPUPTYPE.OK, new EventDelegate(createId_Done), null);
	}

    public IEnumerator Closed()
    {
        yield return StartCoroutine(UI.uiClosed());
    }
    
    /// 네트워크 객체 해제
    public void Release()
    {
        // Destroys only this component, not its GameObject.
        Destroy(this);
    }    

    #endregion // Public

}
