/*
 * Drives a test panel for a network client: its button handlers read NGUI input fields, pass the
 * values to the shared Net_ST.I object, and the replies come back through Event, which writes them
 * into a result label. Start registers this object with Net_ST.I before connecting. Update shows
 * or hides the connect and exit prompts every frame from the socket state. Most results replace
 * the label text and then replay its colour tween. A server alert instead slides a top banner in
 * and returns before that tween.
 */
using UnityEngine;

public class NetExampleObject : MonoBehaviour_Event
{
	/// <summary>
	/// Receives every reply and status text; its UILabel and TweenColor are used at the end of
	/// nearly every Event call.
	/// </summary>
	public GameObject m_result_Label;
	public GameObject m_top_message;
	public GameObject m_connect_message;
	public GameObject m_exit_message;

	// Use this for initialization
	void Start()
	{
		// Registration comes first, so this object is already listed with Net_ST.I when Connect
		// starts.
		Net_ST.I.Register( this );
		Net_ST.I.Connect();
	}

	// Update is called once per frame
	void Update()
	{
		// The two prompts are always set opposite to each other, so exactly one is active in any
		// state other than CONNECTED.
		m_connect_message.SetActive( Net_ST.I.Get_State() != SOCKET_STATE.CONNECTED );
		m_exit_message.SetActive( Net_ST.I.Get_State() == SOCKET_STATE.CONNECTED );
	}

	/// <summary>
	/// Turns an input object into request text: a null object, a missing UIInput or any thrown
	/// exception all give an empty string; otherwise the field's value goes through Net_ST.I.CPC
	/// before it is returned.
	/// </summary>
	private string GetLabel( GameObject _val )
	{
		try
		{
			if( _val == null )
				return string.Empty;

			return Net_ST.I.CPC( _val.GetComponent<UIInput>().value );
		}
		catch
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Handles results pushed from Net_ST.I. Most cases cast _msg to MSG_paser and read values with
	/// NextTocken, which takes the fields in order. The notice cases cast _msg to string instead.
	/// </summary>
	public override void Event( MSG_TYPE _msg_type , object _msg )
	{
		switch( _msg_type )
		{
			// Hacking detection and connection break leave the label unchanged, but still reach
			// the colour tween below.
			case MSG_TYPE.DETECT_HACKING:
				break;

			case MSG_TYPE.CONNECT_BREAK:
				break;

			// The default can sit among the cases because C# matches it only when no other case
			// label fits; it shows the whole reply through GetText.
			default:
				m_result_Label.GetComponent<UILabel>().text = ( ( MSG_paser )_msg ).GetText();
				break;

			case MSG_TYPE.FIND_ID:
				{
					// The first token is the found id and the second is the password question;
					// swapping these two reads would swap what is shown.
					string icnt_text = ( ( MSG_paser )_msg ).NextTocken();
					string temp = ( ( MSG_paser )_msg ).NextTocken();

					// Copies the returned id into the Account Id field, so a following login can
					// reuse it.
					transform.Find( "Account Id TextBox" ).GetComponent<UIInput>().value = icnt_text;
					m_result_Label.GetComponent<UILabel>().text = icnt_text + "\n패스워드 찾기 질문 : " + temp;
				}
				break;

			case MSG_TYPE.JOIN:
				{
					string icnt_text = ( ( MSG_paser )_msg ).NextTocken();

					transform.Find( "Account Id TextBox" ).GetComponent<UIInput>().value = icnt_text;
					m_result_Label.GetComponent<UILabel>().text = icnt_text;
				}
				break;

			case MSG_TYPE.NOTICE_1:
			case MSG_TYPE.NOTICE_2:
				{
					m_result_Label.GetComponent<UILabel>().text = ( ( string )_msg );
				}
				break;

			case MSG_TYPE.PUBLIC_VALUE:
			case MSG_TYPE.SOCIAL_LINK:
			case MSG_TYPE.FRIEND_CHECK:
			case MSG_TYPE.VALUE_GET:
			case MSG_TYPE.VALUE_SET:
			case MSG_TYPE.VALUE_ADD:
			case MSG_TYPE.VALUE_APPEND:
			case MSG_TYPE.ARRAY_VALUE_GET:
			case MSG_TYPE.ARRAY_VALUE_SET:
			case MSG_TYPE.LOG_ADD:
			case MSG_TYPE.LOG_Mid:
			case MSG_TYPE.LOG_MAX:
			case MSG_TYPE.MAIL_SAND:
			case MSG_TYPE.MAIL_LIST:
			case MSG_TYPE.MAIL_GET:
			case MSG_TYPE.MAIL_READ:
			case MSG_TYPE.MAIL_DEL:
			case MSG_TYPE.PUSH:
			case MSG_TYPE.PARENT:
			case MSG_TYPE.PAY_LOG:
			case MSG_TYPE.EXIST:
			case MSG_TYPE.COUPON:
			case MSG_TYPE.GACHA:
				{
					//	결과값	icnt_idx	값
					m_result_Label.GetComponent<UILabel>().text = ( ( MSG_paser )_msg ).NextTocken();
				}
				break;

			//	SERVER! 
			case MSG_TYPE.SERVER_CONNECT:
				// Uses += so the connect notice is added under whatever the label already shows,
				// not put in its place.
				m_result_Label.GetComponent<UILabel>().text += "\n" + "서버와 접속되었습니다 !!";
				break;

			case MSG_TYPE.SERVER_NOTFOUND:
				m_result_Label.GetComponent<UILabel>().text = "서버를 찾을 수 없습니다 !!" + "\n" + "OFFLINE 모드로 전환합니다.";
				break;

			case MSG_TYPE.SERVER_ALERT:
				// The tween is played forward, reset to its start and played again, so the banner
				// runs its full slide even if an earlier alert is still moving.
				m_top_message.GetComponent<TweenPosition>().PlayForward();
				m_top_message.GetComponent<TweenPosition>().ResetToBeginning();
				m_top_message.GetComponent<TweenPosition>().Play( true );

				m_top_message.transform.Find( "Label" ).GetComponent<UILabel>().text = ( ( MSG_paser )_msg ).NextTocken();
				// Returns instead of breaking, so an alert leaves the result label's colour tween
				// alone.
				return;
			case MSG_TYPE.SERVER_MSG_BAD_CHUNK:
				m_result_Label.GetComponent<UILabel>().text = "서버 0 : 청크값이 틀렸음";
				break;

			case MSG_TYPE.SERVER_MSG_TYPE_NOT_FOUND:
				m_result_Label.GetComponent<UILabel>().text = "서버 1 : 없는 형식을 요청";
				break;

			case MSG_TYPE.SERVER_MSG_EMPTY_PACKET:
				m_result_Label.GetComponent<UILabel>().text = "서버 2 : 빈 메세지를 보냈음";
				break;

			case MSG_TYPE.SERVER_MSG_SERVER_BUSY:
				m_result_Label.GetComponent<UILabel>().text = "서버 3 : 서버 혼잡, 20초 뒤에 재시도 바람";
				break;

			case MSG_TYPE.SERVER_MSG_DUPLICATE_LOGIN:
				m_result_Label.GetComponent<UILabel>().text = "서버 4 : 다른 기기에서 접속, 연결을 종료";
				break;

			// C# evaluates the concatenation from left to right, so the first NextTocken gives the
			// block end date and the second gives the reason.
			case MSG_TYPE.SERVER_MSG_BLOCK_USER:
				{
					//	블럭해제기간	사유
					m_result_Label.GetComponent<UILabel>().text = "서버 5 : 운영자에 의해 " + ( ( MSG_paser )_msg ).NextTocken() + "까지" + "\n"
																 				 + " 게임 접속을 제한 합니다." + "\n"
																 				 + "사유 : " + ( ( MSG_paser )_msg ).NextTocken();
				}
				break;

			case MSG_TYPE.SERVER_MSG_FAIL:
				m_result_Label.GetComponent<UILabel>().text = "서버 10 : 실패";
				break;

			case MSG_TYPE.SERVER_MSG_LOGIN_FIRST:
				m_result_Label.GetComponent<UILabel>().text = "서버 11 : 로그인 먼저 해야함";
				break;

			case MSG_TYPE.SERVER_MSG_REQ_INVALID_VAL:
				m_result_Label.GetComponent<UILabel>().text = "서버 12 : 잘못된 값을 요청하였음";
				break;

			case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
				m_result_Label.GetComponent<UILabel>().text = "서버 13 : 아이디를 찾을 수 없습니다.";
				break;

			case MSG_TYPE.SERVER_MSG_LOG_OUT_FIRST:
				m_result_Label.GetComponent<UILabel>().text = "서버 14 : 로그아웃을 먼저 해야함";
				break;

			case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL:
				m_result_Label.GetComponent<UILabel>().text = "서버 15 : 이미 등록된 값 [유니크 Value]";
				break;

			case MSG_TYPE.SERVER_MSG_NO_PUSH_ID:
				m_result_Label.GetComponent<UILabel>().text = "서버 16 : Push 값 미등록";
				break;

			case MSG_TYPE.SERVER_MSG_NO_OS_TYPE:
				m_result_Label.GetComponent<UILabel>().text = "서버 17 : OS 타입(1:and,2:ios) 값 미등록";
				break;

			case MSG_TYPE.SERVER_MSG_PASSWORD_WRONG:
				m_result_Label.GetComponent<UILabel>().text = "서버 18 : hard_num 틀렸음";
				break;

			case MSG_TYPE.SERVER_MSG_NO_TASK_PERMISSION:
				m_result_Label.GetComponent<UILabel>().text = "서버 19 : 작업 권한이 없음";
				break;

			case MSG_TYPE.SERVER_MSG_SOCIAL_TOKENS_EXPIRE:
				m_result_Label.GetComponent<UILabel>().text = "서버 20 : Social 엑세스토큰 이 유효하지않음";
				break;

			case MSG_TYPE.SERVER_MSG_DB_MAINTENANCE:
				m_result_Label.GetComponent<UILabel>().text = "서버 100 : 서버 점검중" + "\n"
															 + ( ( MSG_paser )_msg ).NextTocken();
				break;
		}

		//	기본 TWEEN
		m_result_Label.GetComponent<TweenColor>().ResetToBeginning();
		m_result_Label.GetComponent<TweenColor>().Play( true );
	}

	//	공지 확인 구버전
	public void Click_Notice1()
	{
		Net_ST.I.Call_Notice_1();
	}

	//	공지 확인 신버전
	public void Click_Notice2()
	{
		Net_ST.I.Call_Notice_2();
	}

	//	공개값 얻어오기
	public void Click_PublicValue( GameObject _valName )
	{
		Net_ST.I.Call_PublicValue( GetLabel( _valName ) );
	}

	//	회원가입
	public void Click_Join( GameObject _id , GameObject _pass )
	{
		// The password is only sent as GetHash(...).ToString(). The question, answer and store
		// name are fixed strings, and both empty arguments are passed as string.Empty.
		Net_ST.I.Call_Join( GetLabel( _id ) , Net_ST.I.GetHash( GetLabel( _pass ) ).ToString() , string.Empty , "당신의 취미는 무엇입니까?" , "야근" , "test_store" , string.Empty );
	}

	//	로그인
	public void Click_Login( GameObject _id , GameObject _pass )
	{
		// Uses the same hashing as Click_Join, so an account made here can log in with the same
		// typed password.
		Net_ST.I.Call_Login( GetLabel( _id ) , Net_ST.I.GetHash( GetLabel( _pass ) ).ToString() , "android_free" );
	}

	//	소셜 연동
	public void Click_SocialLink( GameObject _id )
	{
		Net_ST.I.Call_SocialLink( GetLabel( _id ) );
	}

	//	소셜 로그인
	public void Click_SocialLogin( GameObject _id , GameObject _token )
	{
		// The provider is always "google" and the client type is always "android_free"; only the
		// id and token come from the inputs.
		Net_ST.I.Call_SocialLogin( "google" , GetLabel( _id ) , GetLabel( _token ) , "android_free" );
	}

	//	패스워드 분실 로그인
	public void Click_LostPassLogin( GameObject _id , GameObject _pw_answer )
	{
		Net_ST.I.Call_LostPassLogin( GetLabel( _id ) , GetLabel( _pw_answer ) , "android_free" );
	}

	//	개인값 얻어오기
	public void Click_PrivateValGet( GameObject _name )
	{
		Net_ST.I.Call_PrivateValGet( GetLabel( _name ) );
	}

	//	개인값 설정하기
	public void Click_PrivateValSet( GameObject _name , GameObject _val )
	{
		Net_ST.I.Call_PrivateValSet( GetLabel( _name ) , GetLabel( _val ) );
	}

	//	소셜 친구 체크
	public void Click_SocialFriendCheck( GameObject _friends )
	{
		Net_ST.I.Call_SocialFriendCheck( GetLabel( _friends ));
	}

	//	배열값 읽어오기
	public void Click_ArrayValGet( GameObject _array_name , GameObject _val_name)
	{
		// The value name comes from a popup list and not from GetLabel, so it skips the null guard
		// and CPC. Every carriage return is removed first, so "hp\r" is sent as "hp".
		Net_ST.I.Call_ArrayValGet( GetLabel( _array_name ) , _val_name.GetComponent<UIPopupList>().value.Replace( "\r" , string.Empty ) );
	}

	//	배열값 설정하기
	public void Click_ArrayValSet( GameObject _array_name , GameObject _val_name , GameObject _val )
	{
		Net_ST.I.Call_ArrayValSet( GetLabel( _array_name ) , _val_name.GetComponent<UIPopupList>().value.Replace( "\r" , string.Empty ) , GetLabel( _val ) );
	}

	//	로그 기록하기
	public void Click_LogAdd( GameObject _name , GameObject _val )
	{
		// The value field is parsed into an int before the call. For example, the text "15" is
		// sent as 15.
		Net_ST.I.Call_LogAdd( GetLabel( _name ) , int.Parse( GetLabel( _val ) ) );
	}

	//	로그 기록하기
	public void Click_LogMid( GameObject _name , GameObject _val )
	{
		Net_ST.I.Call_LogMid( GetLabel( _name ) , int.Parse( GetLabel( _val ) ) );
	}

	//	로그 기록하기
	public void Click_LogMax( GameObject _name , GameObject _val )
	{
		Net_ST.I.Call_LogMax( GetLabel( _name ) , int.Parse( GetLabel( _val ) ) );
	}

	//	우편 정보 요청하기
	public void Click_MailList( GameObject _startPos , GameObject _length )
	{
		Net_ST.I.Call_MailList( GetLabel( _startPos ) , GetLabel( _length ) );
	}

	//	우편물 하나 받기
	public void Click_MailGet( GameObject _mail_id )
	{
		Net_ST.I.Call_MailGet( GetLabel( _mail_id ) );
	}

	//	우편물 삭제
	public void Click_MailDel( GameObject _mail_ids )
	{
		Net_ST.I.Call_MailDel( GetLabel( _mail_ids ) );
	}

	//	우편물 보내기
	public void Click_MailSand( GameObject _fNum , GameObject _sanderName , GameObject _title , GameObject _text , GameObject _data )
	{
		Net_ST.I.Call_MailSand_Nick( GetLabel( _fNum ) , GetLabel( _sanderName ) , GetLabel( _title ) , GetLabel( _text ) , GetLabel( _data ) );
	}

	//	푸시 보내기
	public void Click_Push( GameObject _fNum , GameObject _delaySec , GameObject _msg )
	{
		Net_ST.I.Call_Push( GetLabel( _fNum ) , GetLabel( _delaySec ) , GetLabel( _msg ) );
	}

	//	아이디 찾기
	public void Click_Findid( GameObject _social_id , GameObject _user_id )
	{
		Net_ST.I.Call_Findid( GetLabel( _social_id ) , GetLabel( _user_id ) );
	}

	public void Click_Parent( GameObject _user_nick )
	{
		Net_ST.I.Call_Parent( GetLabel( _user_nick ) );
	}

	//	연결 하기
	public void Click_Connect()
	{
		Net_ST.I.Connect();
	}

	//	연결 끊기
	public void Click_Exit()
	{
		Net_ST.I.Exit();
	}

	//	FREE
	public void Click_FreeSet( GameObject _msg )
	{
		// Reads the raw UIInput value directly, without GetLabel's guard or CPC, and sends it with
		// MSG_TYPE.NONE.
		Net_ST.I.FREE_SET( _msg.GetComponent<UIInput>().value , MSG_TYPE.NONE );
	}

	//	COUPON
	public void Click_Test_Coupon()
	{
		// Application.LoadLevel replaces the current scene, so this panel and its registration
		// with Net_ST.I go away with it.
		Application.LoadLevel( "Coupon" );
	}

	//	EVENT
	public void Click_Test_Event()
	{
		Application.LoadLevel( "Event" );
	}

	//	ATTENDANCE
	public void Click_Test_Attendance()
	{
		// The prefab is loaded from Resources by path, and the cast with as gives null if the
		// asset is not a GameObject.
		GameObject pref = Resources.Load( "Prefabs/Panel/Attendance Panel" ) as GameObject;
		// Adds the panel next to this one, under the same parent, and not as a child of this
		// object.
		NGUITools.AddChild( transform.parent.gameObject , pref );
		// Runs after AddChild, so the new instance is already in the scene when unused assets are
		// released.
		Resources.UnloadUnusedAssets();
	}
}
