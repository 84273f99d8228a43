/*
 * Handles server replies for the Google login flow. A login reply is split into tokens that fill
 * the shared user info: basic profile, beauty rewards, owned and worn parts, and normal items. A
 * chain of requests then follows. The cinema info is stored and a private "mission" value is
 * requested. Its VALUE_GET reply reaches recived_missionInfo through the CallBack field, which
 * then requests the public "charge_time" value. That PUBLIC_VALUE reply stores the max charge time
 * and may switch scene. FIND_ID replies save the user id, and other message types go to the
 * manager's server error handler.
 */
using UnityEngine;
using System;

public class GoogleJoin : MonoBehaviour_Event
{	
	/// <summary>
	/// Signature of the handler that receives the first token of the next VALUE_GET reply.
	/// </summary>
	private delegate void delegatecallback(string msg);

	/// <summary>
	/// Only recived_cinemaInfo sets it. It is cleared when the cinema info step starts, when the
	/// mission reply arrives, or when the id is not found. A VALUE_GET that arrives with no handler
	/// set is ignored.
	/// </summary>
	private delegatecallback CallBack = null;


	
	/// <summary>
	/// Holds the full text of the last login reply, or the last VALUE_GET token.
	/// </summary>
	private string msg = string.Empty;
	public override  void Event(MSG_TYPE _msg_type, object _msg)
	{
		Debug.logger.LogError(JalratoDebug.EVENT, "GoogleJoin : " + _msg_type + "/" + _msg);
		
		switch(_msg_type)
		{
		case MSG_TYPE.LOGIN:
		case MSG_TYPE.LOGIN_SOCIAL:
			
			msg = ((MSG_paser)_msg).GetText();
			
			// Tokens are read strictly in server order. Each unnamed NextTocken call below still
			// consumes a field, so the named fields stay aligned.
			string number			= ((MSG_paser)_msg).NextTocken();	//유저번호입니다.
			((MSG_paser)_msg).NextTocken();
			((MSG_paser)_msg).NextTocken();
			string user_nick		= ((MSG_paser)_msg).NextTocken();	//닉네임
			string attendCount 		= ((MSG_paser)_msg).NextTocken();
			string lv				= ((MSG_paser)_msg).NextTocken();
			string exp				= ((MSG_paser)_msg).NextTocken();
			string skin_color		= ((MSG_paser)_msg).NextTocken();
			((MSG_paser)_msg).NextTocken();
			((MSG_paser)_msg).NextTocken();
			string mailcnt 			= ((MSG_paser)_msg).NextTocken();	//메일 갯수
			Debug.Log("mailcnt :" + mailcnt);
			string normals			= ((MSG_paser)_msg).NextTocken();
			string all_parts		= ((MSG_paser)_msg).NextTocken();
			string puton_parts		= ((MSG_paser)_msg).NextTocken();
			string target_name		= ((MSG_paser)_msg).NextTocken();
			((MSG_paser)_msg).NextTocken();
			string parts			= ((MSG_paser)_msg).NextTocken();
			string cinema_item_tean = ((MSG_paser)_msg).NextTocken();
			string target			= ((MSG_paser)_msg).NextTocken();
			string jewel			= ((MSG_paser)_msg).NextTocken();
			string money			= ((MSG_paser)_msg).NextTocken();
			// An empty money field is read as 5 before the int.Parse in the profile step.
			if(string.IsNullOrEmpty(money)) money = "5";
			
			string beauty		    = ((MSG_paser)_msg).NextTocken();	// 뷰티보상 여부
			string cinemaInfo 		= ((MSG_paser)_msg).NextTocken();
         
			((MSG_paser)_msg).NextTocken();
			((MSG_paser)_msg).NextTocken();
			
			bool adminagree =false;
            
            string ad_agree = ((MSG_paser)_msg).NextTocken();

            // Any non-empty token counts as agreement, whatever its content; for example, "0"
            // still sets true.
            if (ad_agree != string.Empty)
            {
                adminagree = true;
            }
            else
            {
                adminagree = false;
            }
            
            // With no nickname, the player must pick a name: the name panel opens, the top of the
            // current scene stack is popped, and the guest join panel closes. With a nickname but
            // no target, the panel opens prefilled with that nickname and the submenu closes.
            // Neither case stores any login data.
            if(user_nick == string.Empty)
			{ 
				((Title)AManager.GetManager().baseUI).Open_NamePanel();
				AManager.GetManager().SceneStack.Peek().Pop();
				StartCoroutine(GuestJoin_Manager.instance.Closed());
				return;
			}
			else if (target ==string.Empty)
			{
				((Title)AManager.GetManager().baseUI).Open_NamePanel();
				((Title)AManager.GetManager().baseUI).userNick.set_Nick(user_nick);
				AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
				return;
			}

			// Only the first four comma fields are used, so "3,7,1,0,9" gives {3,7,1,0}. There
			// must be at least four integer fields. The cinema item field below follows the same
			// rule.
			string[] partarr = parts.Split(',');
			int[] partArr ={ int.Parse(partarr[0]), int.Parse(partarr[1]), int.Parse(partarr[2]), int.Parse(partarr[3]) };

            partarr = cinema_item_tean.Split(',');
			int[] citc_arr ={ int.Parse(partarr[0]), int.Parse(partarr[1]), int.Parse(partarr[2]), int.Parse(partarr[3]) };

			ENUM_GROUP.TargetsName ctarget;
			
			// The literal "none" maps to None. Any other name must match a TargetsName member
			// exactly, or Enum.Parse throws.
			if(target_name == "none")
				ctarget = ENUM_GROUP.TargetsName.None;
			else
				ctarget = (ENUM_GROUP.TargetsName) Enum.Parse(typeof(ENUM_GROUP.TargetsName),target_name);


			// Empty attendance and mail counts default to 0.
			if (attendCount == string.Empty)	attendCount = "0";


			//메일 카운트 
			if(mailcnt == string.Empty)
				AManager.GetManager().Userinfo.mailCount = 0;
			else
				AManager.GetManager().Userinfo.mailCount = int.Parse(mailcnt);

			// A parse failure in level, exp, money, jewel or attendance aborts the login. A toast
			// is shown, loading ends, and the start button is re-enabled so the player can retry.
			try
			//유저 기본정보 계산 
			{
				AManager.GetManager().Userinfo.basic = new UserInfomation_BasicInfo(	AManager.eMail, 
				                                                                    number, 
				                                                                    user_nick, 
				                                                                    target, 
				                                                                    ctarget, 
				                                                                    int.Parse(lv), 
				                                                                    int.Parse(exp), 
				                                                                    partArr,
                                                                                    citc_arr,
				                                                                    skin_color, 
				                                                                    int.Parse(money), 
				                                                                    int.Parse(jewel), 
				                                                                    int.Parse(attendCount),
                                                                                    adminagree, ENUM_GROUP.Login_Type.Google
				                                                                    );
			} 
			catch(Exception)
			{
				Debug.LogError("기본정보 파싱중 오류 발생.");
                KakaoLinkManager.GetInstance().toastMessage("Error");
				ScreenManager.Instance.EndLoading();
				((Title)AManager.GetManager().baseUI).SetStartButton(true);
				return;
			}
            
			// The beauty list is rebuilt from scratch. Entries are separated by '|', and empty
			// ones are skipped, so "a||b|" adds a and b.
			AManager.GetManager().Userinfo.basic.Beauty_List.Clear();
			if (beauty != string.Empty)
			{				
				string[] beautys = beauty.Split(new char[] { '|' });
				for (int i = 0; i < beautys.Length; i++)
				{
					if(string.IsNullOrEmpty(beautys[i])==true)
						continue;
									
					AManager.GetManager().Userinfo.basic.Beauty_List.Add(beautys[i]);
				}				
			}
			
			string[] allInfo_arr = all_parts.Split(','); 
			string[] putInfo_arr = puton_parts.Split(',');	  
		
			// Failures in parts and normal items are only logged and toasted. The login still
			// continues to the cinema info step.
			try
			{
				recived_PartsItems( allInfo_arr, putInfo_arr);
			}
			catch(Exception)
			{
				Debug.LogError("파츠정보 파싱중 오류 발생.");
                KakaoLinkManager.GetInstance().toastMessage("Error");
			}
			
			
			try
			{
				recived_normal(normals);
			}
			catch(Exception)
			{
				Debug.LogError("노멀아이템 파싱중 오류 발생.");
                KakaoLinkManager.GetInstance().toastMessage("Error");
			}
			
			// Starts the request chain that ends in recived_chargeTime.
			recived_cinemaInfo(cinemaInfo);
			
			break;
			
		case MSG_TYPE.FIND_ID:
			
			string id = ((MSG_paser)_msg).NextTocken(); //아이디 받기
			recived_Msg(id);
			
			break;
			
		// Drops any pending value handler so a later VALUE_GET is not routed to it.
		case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
			CallBack = null;
			break;
			
		case MSG_TYPE.VALUE_GET:
			
			// Only the first token is passed to the handler.
			msg = ((MSG_paser)_msg).NextTocken(); //밸류값
			if(CallBack!=null) CallBack(msg);
			break;
			
		case MSG_TYPE.PUBLIC_VALUE:
			
			recived_chargeTime(_msg);

			break;
		default :
			AManager.instance.Server_ErrorMsg(_msg_type, _msg);
			break;
		}
	}
	
	/// <summary>
	/// Closes the submenu, ends loading and re-enables the start button on the title UI.
	/// </summary>
	private void FindIdTrue()
	{
		Debug.logger.Log("FindIdTrue");
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
		ScreenManager.Instance.EndLoading();
		((Title)AManager.GetManager().baseUI).SetStartButton(true);
	}
	
	/// <summary>
	/// Starts the icon loading screen and saves the received id with the current e-mail in
	/// PlayerPrefs. It also copies the id to the ad integration and marks the login type as Google.
	/// </summary>
	public void recived_Msg(string msg)
	{
		Debug.Log(" =================  Cliend : 정상적으로 데이터를 받았습니다. ==================");
		ScreenManager.Instance.StartLoading(E_LOADING._ICON);

		PlayerPrefs.SetString("google_uid",msg);
		PlayerPrefs.SetString("google_id",AManager.eMail);
		
		AManager.instance.uid = msg;
		AdIntegrated.instance.UId = AManager.instance.uid;
		AManager.GetManager().Userinfo.basic.logintype = ENUM_GROUP.Login_Type.Google;
	}
	
	/// <summary>
	/// Both lists are cleared first, so the result replaces earlier data. Every field must be an
	/// integer, so an empty input string, which splits into one empty field, throws.
	/// </summary>
	private void recived_PartsItems(string[] allparts, string[] putons)
	{
		Debug.Log(" =================  Cliend : 유저 데이터 Get. ==================");
		AManager.GetManager ().Userinfo.partsitems.MyAllParts.Clear ();
		AManager.GetManager ().Userinfo.partsitems.MyPutOnParts.Clear ();

		for(int i = 0; i < allparts.Length; i++)
		{
			AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(int.Parse(allparts[i]));
		}
		for(int i = 0; i < putons.Length; i++)
		{
			AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Add(int.Parse(putons[i]));
		}
	}
	
	/// <summary>
	/// CallBack is cleared before deserializing, so a JSON failure leaves no handler. On success,
	/// the mission handler is set before the request is sent so its reply is caught.
	/// </summary>
	private void recived_cinemaInfo(string msg)
	{
		CallBack = null;
		AManager.GetManager().Userinfo.cinemalevel = Newtonsoft.Json.JsonConvert.DeserializeObject<UserInfomation_CinemaLevel>(msg);
		CallBack = recived_missionInfo;
		Net_ST.I.Call_PrivateValGet("mission");
	}

	/// <summary>
	/// Clears itself so it runs once, stores the mission data, and asks for the charge time. That
	/// reply arrives as PUBLIC_VALUE.
	/// </summary>
	private void recived_missionInfo(string msg)
	{
		Debug.Log(" =========  미션 받은 데이터 ==========");
		Debug.Log(msg);
		CallBack = null;
        AManager.GetManager().Userinfo.mission = Newtonsoft.Json.JsonConvert.DeserializeObject<UserInfomation_Mission>(msg);

        Net_ST.I.Call_PublicValue("charge_time");
	}

	private void recived_chargeTime( object msg)
	{
		string chargeTime = (msg as MSG_paser).NextTocken();

        AManager.GetManager().Userinfo.basic.MAX_CHARGETIME = int.Parse(chargeTime);

        Debug.logger.Log("MAX_CHARGETIME : " + AManager.GetManager().Userinfo.basic.MAX_CHARGETIME);

        Debug.Log(AManager.GetManager().gcmManager.GetRegister);

        // On Android, the app version and push registration id are sent as one
        // "key|value:|key|value" string.
        if (Application.platform == RuntimePlatform.Android)
        {
            Net_ST.I.Call_PrivateValSet("app_ver|" + Application.version +":|push_id|"+ AManager.GetManager().gcmManager.GetRegister);
        }
		
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

        // The scene switches to CATSLE only when the stored target is set.
        if (AManager.GetManager().Userinfo.basic.target != ENUM_GROUP.TargetsName.None)
        {
            AManager.GetManager().StartCoroutine("SwitchScene", ENUM_GROUP.SCENE_NAME.CATSLE);
        }
	}
	
	/// <summary>
	/// Each comma field is an item id passed to set_Init; for example, "4,9" initializes items 4
	/// and 9.
	/// </summary>
	private void recived_normal(string _normals)
	{
		string [] normals = _normals.Split(',');
		
		for(int i = 0; i < normals.Length; i++)
		{
			AManager.GetManager().Userinfo.normalitems.set_Init(int.Parse(normals[i]));
		}
	}
}
