/*
 * Turns game requests into pipe-delimited text commands, sends them through one NetSocket, and
 * routes server replies to a single registered MonoBehaviour_Event listener. Each request method
 * records the expected reply type in m_netType before calling Sand, and Receive_Parse uses that
 * type, plus the token NetSocket.Sand returned, to decide where a reply goes. Because m_netType
 * and m_checker are single fields, only the latest request is tracked at a time. After a login
 * reply, an AutoLogin object holds the login command. A later send on a disconnected socket then
 * reconnects, logs in again and resends the interrupted request. Notice texts are cached in
 * PlayerPrefs and the event list in memory.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Net_ST
{
	private NetSocket m_netSocket;
	private MonoBehaviour_Event m_sander;
	private MSG_TYPE m_netType;
	private AutoLogin m_autoLogin;
	/// <summary>
	/// Token returned by NetSocket.Sand for the last send; Receive_Parse drops replies whose first
	/// token differs from it.
	/// </summary>
	private string m_checker = String.Empty;
	/// <summary>
	/// Last login command text, handed to a new AutoLogin when its reply arrives.
	/// </summary>
	private string m_login_msg = string.Empty;
	/// <summary>
	/// Cached event list; once non-empty, Call_EVENT_LIST answers from it without a request.
	/// </summary>
	private string m_event_list_msg = string.Empty;

	public bool isOk = true;


	private static Net_ST instance = new Net_ST();
	private Net_ST()
	{
		GameObject obj = new GameObject("Net Socket");
		m_netSocket = obj.AddComponent<NetSocket>();
	}
	public static Net_ST I
	{
		get { return instance; }
	}

	/// <summary>
	/// Quotes and escapes free text only when it contains a quote or pipe, so it cannot split
	/// fields: a|b becomes "a|b", and say "hi" becomes "say \"hi\"" with outer quotes added; other
	/// values pass unchanged.
	/// </summary>
	public string CPC(string _val)
	{
		if (_val.Contains("\"") || _val.Contains("|"))
			return '\"' + _val.Replace("\"", "\\\"") + '\"';
		return _val;
	}

	/// <summary>
	/// Values are stored as Base64 of their UTF-8 bytes.
	/// </summary>
	private void SAVETEXT(string _key, string _val) { PlayerPrefs.SetString(_key, Convert.ToBase64String(Encoding.UTF8.GetBytes(_val))); }

	/// <summary>
	/// The default is encoded the same way so a missing key decodes back to _default; data that
	/// fails to decode yields an empty string, not the default.
	/// </summary>
	private string LOADTEXT(string _key, string _default)
	{
		try	{ return Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(_key, Convert.ToBase64String(Encoding.UTF8.GetBytes(_default))))); }
		catch { return string.Empty; }
	}

	/// <summary>
	/// While an AutoLogin exists, SERVER_CONNECT is taken as the reconnect result and continues
	/// recovery instead of reaching the listener.
	/// </summary>
	public void CALLBACK_MESSAGE(MSG_TYPE _type, string _msg)
	{
		if (m_autoLogin != null && _type == MSG_TYPE.SERVER_CONNECT)
		{
			m_autoLogin.ReLogin_2();
			return;
		}
		MSG_paser msg = new MSG_paser(_msg);
		if (m_sander != null)
			m_sander.Event(_type, msg);
	}

	/// <summary>
	/// Maps socket states to listener events with an empty payload; other states and a missing
	/// listener produce nothing.
	/// </summary>
	public void SOCKET_MESSAGE(SOCKET_STATE _state)
	{
		if (m_sander == null)
			return;

		switch (_state)
		{
			case SOCKET_STATE.DISCONNECT:
				m_sander.Event(MSG_TYPE.SOCKET_DISCONNECT, string.Empty);
				break;
			case SOCKET_STATE.CONNECTING:
				m_sander.Event(MSG_TYPE.SOCKET_CONNECTING, string.Empty);
				break;
			case SOCKET_STATE.CONNECTED:
				m_sander.Event(MSG_TYPE.SOCKET_CONNECTED, string.Empty);
				break;
		}
	}

	public void Register(MonoBehaviour_Event _sander) { m_sander = _sander; }

	public void Connect() { m_netSocket.Connect(); }

	/// <summary>
	/// Sends exit first, then clears auto-login so no reconnect is attempted after the socket
	/// closes.
	/// </summary>
	public void Exit()
	{
		m_netSocket.Sand("exit");
		m_autoLogin = null;
		m_netSocket.CloseSocket();
	}

	public SOCKET_STATE Get_State() { return m_netSocket.STATE; }

	public void Call_Notice_1()
	{
		m_netType = MSG_TYPE.NOTICE_1;
		// Includes the locally saved notice version and the socket's language; the reply is cached
		// in Receive_Parse.
		Sand("pv||notice1|" + LOADTEXT("notice_ver1", String.Empty) + "|" + m_netSocket.m_LANG);
	}

	public void Call_Notice_2()
	{
		m_netType = MSG_TYPE.NOTICE_2;
		Sand("pv||notice2|" + LOADTEXT("notice_ver2", String.Empty) + "|" + m_netSocket.m_LANG);
	}

	public void Call_EVENT_LIST()
	{
		// Only the first call goes to the server; later calls answer from the cache, which needs a
		// registered listener.
		if (string.IsNullOrEmpty(m_event_list_msg))
		{
			m_netType = MSG_TYPE.EVENT_LIST;
			Sand("pv||event_urls");
		}
		else
		{
			m_sander.Event(MSG_TYPE.EVENT_LIST, m_event_list_msg);
		}
	}

	public void Call_PublicValue(string _valName)
	{
		m_netType = MSG_TYPE.PUBLIC_VALUE;
		Sand("pv||" + _valName);
	}

	public void Call_Join(string _id, string _pass, string _social_id, string _pw_qustion, string _pw_answer, string _storeType, string _referrer)
	{
		m_netType = MSG_TYPE.JOIN;
		Sand("jo||" + _id + "|" + _pass + "|" + _social_id + "|" + _pw_qustion + "|" + _pw_answer + "||" + _storeType + "|" + _referrer);
	}

	public void Call_Login(string _id, string _pass, string _pushType)
	{
		m_netType = MSG_TYPE.LOGIN;
		Sand("login||" + _id + "|" + _pass + "|" + m_netSocket.m_LANG + "|" + _pushType);
	}

	public void Call_SocialLink(string _id)
	{
		m_netType = MSG_TYPE.SOCIAL_LINK;
		Sand("li||" + _id);
	}

	public void Call_SocialLogin(string _type, string _id, string _token, string _pushType)
	{
		m_netType = MSG_TYPE.LOGIN_SOCIAL;
		Sand("login_s||" + _type + "|" + _id + "|" + _token + "|" + m_netSocket.m_LANG + "|" + _pushType);
	}

	public void Call_LostPassLogin(string _id, string _token, string _pushType)
	{
		m_netType = MSG_TYPE.LOGIN_LOSTPASS;
		Sand("login_p||" + _id + "|" + _token + "|" + m_netSocket.m_LANG + "|" + _pushType);
	}

	public void Call_Logout()
	{
		// Cleared before sending so this send cannot start a reconnect in Sand.
		m_autoLogin = null;
		m_netType = MSG_TYPE.LOGOUT;
		Sand("logout||");
	}

	public void Call_PrivateValGet_Nick(string _name, string _nick)
	{
		m_netType = MSG_TYPE.VALUE_GET_NICK;
		Sand("ge_n||" + _nick + "|" + _name);
	}

	public void Call_PrivateValGet(string _name)
	{
		m_netType = MSG_TYPE.VALUE_GET;
		Sand("ge||" + _name);
	}

	public void Call_PrivateValSet(string _name, string _val)
	{
		m_netType = MSG_TYPE.VALUE_SET;
		Sand("se||" + _name + "|" + _val);
	}

	public void Call_PrivateValSet(string _order)
	{
		m_netType = MSG_TYPE.VALUE_SET;
		Sand("se||" + _order);
	}

	public void Call_PrivateValAdd(string _name, string _val)
	{
		m_netType = MSG_TYPE.VALUE_ADD;
		Sand("ad||" + _name + "|" + _val);
	}

	public void Call_PrivateValAppend(string _name, string _val)
	{
		m_netType = MSG_TYPE.VALUE_APPEND;
        // Only the value goes through CPC; the name is sent as given.
        Sand("ap||" + _name + "|" + CPC(_val));
	}

	public void Call_ArrayValGet(string _array_name, string _val_name)
	{
		m_netType = MSG_TYPE.ARRAY_VALUE_GET;
		Sand("ag||" + _array_name + "|" + _val_name);
	}

	public void Call_ArrayValSet(string _array_name, string _val_name, string _val)
	{
		m_netType = MSG_TYPE.ARRAY_VALUE_SET;
		Sand("as||" + _array_name + "|" + _val_name + "|" + _val);
	}

	public void Call_LogAdd(string _name, int _val)
	{
		m_netType = MSG_TYPE.LOG_ADD;
		Sand("log_add||" + _name + "|" + _val);
	}

	public void Call_LogMid(string _name, int _val)
	{
		m_netType = MSG_TYPE.LOG_Mid;
		Sand("log_mid||" + _name + "|" + _val);
	}

	public void Call_LogMax(string _name, int _val)
	{
		m_netType = MSG_TYPE.LOG_MAX;
		Sand("log_max||" + _name + "|" + _val);
	}

	public void Call_MailList(string _startPos, string _length)
	{
		m_netType = MSG_TYPE.MAIL_LIST;
		Sand("m_l||" + _startPos + "|" + _length);
	}

	public void Call_MailGet(string _mail_id)
	{
		m_netType = MSG_TYPE.MAIL_GET;
		Sand("m_g||" + _mail_id);
	}

	public void Call_MailRead(string _mail_ids)
	{
		m_netType = MSG_TYPE.MAIL_READ;
		Sand("m_r||" + _mail_ids);
	}

	public void Call_MailDel(string _mail_ids)
	{
		m_netType = MSG_TYPE.MAIL_DEL;
		Sand("m_d||" + _mail_ids);
	}

	public void Call_MailSand(string _fNum, string _sanderName, string _title, string _text, string _data)
	{
		m_netType = MSG_TYPE.MAIL_SAND;
		// Sender name, title and text go through CPC; the number and data fields are sent raw.
		Sand("m_s||" + _fNum + "|" + CPC(_sanderName) + "|" + CPC(_title) + "|" + CPC(_text) + "|" + _data);
	}

	public void Call_MailSand_Nick(string _receiverName, string _sanderName, string _title, string _text, string _data)
	{
		m_netType = MSG_TYPE.MAIL_SAND;
		Sand("m_s_nick||" + _receiverName + "|" + CPC(_sanderName) + "|" + CPC(_title) + "|" + CPC(_text) + "|" + _data);
	}

	public void Call_SocialFriendCheck(string _friends)
	{
		m_netType = MSG_TYPE.FRIEND_CHECK;
		Sand("fc||" + _friends);
	}

	public void Call_Push(string _fNum, string _delaySec, string _msg)
	{
		m_netType = MSG_TYPE.PUSH;
		Sand("push||" + _fNum + "|" + _delaySec + "|" + _msg);
	}

	public void Call_Findid(string _social_id, string _user_id)
	{
		m_netType = MSG_TYPE.FIND_ID;
		Sand("id||" + _social_id + "|" + _user_id);
	}

	public void Call_Parent(string _user_nick)
	{
		m_netType = MSG_TYPE.PARENT;
		Sand("pa||" + _user_nick);
	}

	public void Call_PayLog(string _pay_name, int _money, string _signatures, string _description1, string _description2, string _payType)
	{
		m_netType = MSG_TYPE.PAY_LOG;
		Sand("pay||" + _pay_name + "|" + _money + "|" + _signatures + "|" + _description1 + "|" + _description2 + "|" + _payType);
	}

	public void Call_Exist(string _name, string _val)
	{
		m_netType = MSG_TYPE.EXIST;
		Sand("exist||" + _name + "|" + _val);
	}

	public void Call_UseCoupon(string _sirial)
	{
		m_netType = MSG_TYPE.COUPON;
		Sand("coupon||" + _sirial);
	}

	public void Call_RankInfo(string _type)
	{
		m_netType = MSG_TYPE.RANK_MSG;
		Sand("rank_msg||" + _type);
	}

	/// <summary>
	/// Same reply type as the one-argument overload but a different command with a count field.
	/// </summary>
	public void Call_RankInfo(string _type, string _topCount)
	{
		m_netType = MSG_TYPE.RANK_MSG;
		Sand("rank_my||" + _type + "|" + _topCount);
	}

	public void Call_GachaInfo(string _type)
	{
		m_netType = MSG_TYPE.GACHA_MSG;
		Sand("gacha_msg||" + _type);
	}

	public void Call_GachaUse(string _type)
	{
		m_netType = MSG_TYPE.GACHA;
		Sand("gacha||" + _type);
	}

	public void Friend_find(string _nick)
	{
		m_netType = MSG_TYPE.FRIEND_FIND;
		Sand("friend||find|" + _nick);
	}

	public void Friend_my_list()
	{
		m_netType = MSG_TYPE.FRIEND_MY_LIST;
		Sand("friend||my_list");
	}

	public void Friend_sand(string _nick)
	{
		m_netType = MSG_TYPE.FRIEND_SAND;
		Sand("friend||sand|" + _nick);
	}

	public void Friend_req_list()
	{
		m_netType = MSG_TYPE.FRIEND_REQ_LIST;
		Sand("friend||req_list");
	}

	public void Friend_max_add(string _val)
	{
		m_netType = MSG_TYPE.FRIEND_MAX_ADD;
		Sand("friend||max_add|" + _val);
	}

	public void Friend_accept(string _nick)
	{
		m_netType = MSG_TYPE.FRIEND_ACCEPT;
		Sand("friend||accept|" + _nick);
	}

	public void Friend_denied(string _nick)
	{
		m_netType = MSG_TYPE.FRIEND_DENIED;
		Sand("friend||denied|" + _nick);
	}

	public void Friend_delete(string _nick)
	{
		m_netType = MSG_TYPE.FRIEND_DELETE;
		Sand("friend||delete|" + _nick);
	}

	public void Friend_msg(string _nick)
	{
		m_netType = MSG_TYPE.FRIEND_MSG;
		Sand("friend||msg|" + _nick);
	}

	public void Random_nick()
	{
		m_netType = MSG_TYPE.RAND_NICK;
		Sand("rand||");
	}

	public void KILL_ME(string _testament)
	{
		m_netType = MSG_TYPE.KILL_ME;
		Sand("KILL_ME||" + _testament);
	}

	/// <summary>
	/// Login commands are remembered and always sent directly. For any other command on a
	/// disconnected socket with an idle AutoLogin, the command is handed to ReLogin_1 instead,
	/// which stores it and reconnects. Recovery sends made via FREE_SET happen while AutoLogin is
	/// not OFF, so they reach the socket.
	/// </summary>
	private void Sand(string _msg)
	{
		switch (m_netType)
		{
			case MSG_TYPE.LOGIN:
			case MSG_TYPE.LOGIN_SOCIAL:
			case MSG_TYPE.LOGIN_LOSTPASS:
				m_login_msg = _msg;
				break;

			default:
				if (m_netSocket.STATE == SOCKET_STATE.DISCONNECT && m_autoLogin != null && m_autoLogin.STATE == AutoLogin.AUTO_STATE.OFF)
				{
					m_autoLogin.ReLogin_1(_msg, m_netType);
					return;
				}
				break;
		}

		m_checker = m_netSocket.Sand(_msg);
	}

	/// <summary>
	/// Any exception, such as a non-numeric code, is swallowed, so a malformed reply is dropped
	/// silently.
	/// </summary>
	public void Receive_Parse(string _msg)
	{
		try
		{
			MSG_paser msg = new MSG_paser(_msg);
			string tocken_0 = msg.NextTocken();

			// Error code is offset by 1000 to form the type: a code token of 5 gives MSG_TYPE
			// value 1005. The listener gets that and CONNECT_BREAK, and the pending request is
			// forgotten.
			if (tocken_0 == "ERR")
			{
				MSG_TYPE type = (MSG_TYPE)(1000 + int.Parse(msg.NextTocken()));

				m_sander.Event(type, msg);
				m_sander.Event(MSG_TYPE.CONNECT_BREAK, msg);
				m_netType = MSG_TYPE.NONE;

				m_autoLogin = null;

				// A duplicate-login error logs out; any other error closes and reopens the socket.
				if (type == MSG_TYPE.SERVER_MSG_DUPLICATE_LOGIN)
				{
					Call_Logout();
				}
				else
				{
					if (m_autoLogin != null)
						m_autoLogin.m_LastMsg = string.Empty;
					m_netSocket.CloseSocket();
					m_netSocket.Connect();
				}
				return;
			}
			// Server-pushed messages use the same offset and leave the pending request and checker
			// untouched.
			if (tocken_0 == "MSG")
			{
				MSG_TYPE type = (MSG_TYPE)(1000 + int.Parse(msg.NextTocken()));

				m_sander.Event(type, msg);
				return;
			}

			// Replies failing NetSocket's chunk check are reported with null payloads and the
			// pending request is dropped.
			if (m_netSocket.IsTrueChunk(msg) == false)
			{
				m_sander.Event(MSG_TYPE.SERVER_MSG_BAD_CHUNK, null);
				m_sander.Event(MSG_TYPE.DETECT_HACKING, null);
				m_netType = MSG_TYPE.NONE;
				return;
			}

			// In LOGIN state this reply answers the re-login, so ReLogin_3 resends the stored
			// request and dispatch stops. In RE_MSG state it answers the resent request, so
			// recovery ends and the reply is dispatched normally.
			if (m_autoLogin != null && m_autoLogin.STATE != AutoLogin.AUTO_STATE.OFF)
			{
				switch(m_autoLogin.STATE)
				{
					case AutoLogin.AUTO_STATE.LOGIN:	m_autoLogin.ReLogin_3(); return;
					case AutoLogin.AUTO_STATE.RE_MSG:	m_autoLogin.ReLogin_4(); break;
				}
			}

			if (tocken_0 != m_checker)
			{
				Debug.Log("Net_ST.Receive_Parse : 보낸메세지에 대한 수신이 아닌 다른타입의 값이 수신됨. 다중발송 가능성 있음");
				return;
			}

			switch (m_netType)
			{
				case MSG_TYPE.LOGIN:
				case MSG_TYPE.LOGIN_SOCIAL:
				case MSG_TYPE.LOGIN_LOSTPASS:
					// Any login reply reaching here arms recovery with the stored login command.
					m_autoLogin = new AutoLogin(m_login_msg);
					m_sander.Event(m_netType, msg);
					break;
				// 공지사항의 경우 로컬에 저장하자
				case MSG_TYPE.NOTICE_1:
				case MSG_TYPE.NOTICE_2:
					// Tokens after pv are text then version; e.g. saved "3" and received "4"
					// overwrites both saved values. The listener always gets the saved text, or "
					// " if none.
					if (tocken_0 != "pv")
						break;

					string num = (m_netType == MSG_TYPE.NOTICE_1) ? "1" : "2";

					string tgetMsg = msg.NextTocken();
					string savedVer = LOADTEXT("notice_ver" + num, string.Empty);
					string getVer = msg.NextTocken();

					if (savedVer != getVer)
					{
						SAVETEXT("notice_ver" + num, getVer);
						SAVETEXT("notice_text" + num, tgetMsg);
					}
					m_sander.Event(m_netType, LOADTEXT("notice_text" + num, " "));
					break;

				case MSG_TYPE.EVENT_LIST:
					if (tocken_0 != "pv")
						break;

					// Cached only from a pv reply; later Call_EVENT_LIST calls reuse it.
					m_event_list_msg = msg.NextTocken();
					m_sander.Event(m_netType, m_event_list_msg);
					break;

				default:
					m_sander.Event(m_netType, msg);
					break;
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Returns 0 for empty text. Bytes are walked from last to first; seed accumulates each byte
	/// and its low five bits choose a shift of 0 to 31 for that byte before the XOR. For the single
	/// byte 'a' (97), seed becomes 245245342, whose low bits are 30, so 97 is shifted left by 30.
	/// </summary>
	public int GetHash(string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		if (bytes.Length == 0) return 0;
		
		int hash = 245245245;
		int seed = hash;
		
		for (int pos = bytes.Length - 1; pos >= 0; pos--)
		{
			hash ^= (bytes[pos] << ((seed = seed + bytes[pos]) & 31));
		}
		
		// Mixes the hash with its own left and arithmetic-right shifts, then negates negative
		// results.
		hash = (int)(((hash << 1) & 0xffffffff) ^ ((hash >> 1) & 0xffffffff));
		return (hash<0)? -hash : hash;
		
	}

	/// <summary>
	/// Sends an arbitrary command with a chosen reply type through Sand's normal rules; AutoLogin
	/// uses it for its resends.
	/// </summary>
	public void FREE_SET(string _msg, MSG_TYPE _type)
	{
		m_netType = _type;
		Sand(_msg);
	}
}

/// <summary>
/// Listener base; the default Event ignores everything. The payload is a MSG_paser, a string or
/// null depending on the path.
/// </summary>
public class MonoBehaviour_Event : MonoBehaviour
{
	public virtual void Event(MSG_TYPE _msg_type, object _msg) { }
}


/// <summary>
/// Reconnect state machine driven by Net_ST: ReLogin_1 from Sand, ReLogin_2 from CALLBACK_MESSAGE,
/// ReLogin_3 and ReLogin_4 from Receive_Parse, moving OFF, CONNECT, LOGIN, RE_MSG and back to OFF.
/// </summary>
class AutoLogin
{
	public enum AUTO_STATE	{ OFF, CONNECT, LOGIN, RE_MSG };
	public AUTO_STATE STATE;

	public string m_LoginMsg	= string.Empty;
	public string m_LastMsg		= string.Empty;
	public MSG_TYPE m_LastType;

	public AutoLogin(string _msg)	{ m_LoginMsg = _msg; }

	/// <summary>
	/// Stores the interrupted command and its type, then starts connecting.
	/// </summary>
	public void ReLogin_1(string _msg, MSG_TYPE _type)
	{
		m_LastMsg = _msg;
		m_LastType = _type;
		STATE = AUTO_STATE.CONNECT;
		Net_ST.I.Connect();
		Debug.Log("======= 자동 접속 복구 PHASE 1: 접속 =======");
	}

	public void ReLogin_2()
	{
		STATE = AUTO_STATE.LOGIN;
		// Resends the saved login with an extra q field and type NONE; its reply is consumed by
		// ReLogin_3, not dispatched.
		Net_ST.I.FREE_SET(m_LoginMsg + "|q", MSG_TYPE.NONE);
		Debug.Log("======= 자동 접속 복구 PHASE 2: Q로그인 =======");
	}

	public void ReLogin_3()
	{
		STATE = AUTO_STATE.RE_MSG;

		// With nothing to resend, recovery ends here.
		if (string.IsNullOrEmpty(m_LastMsg))
		{
			STATE = AUTO_STATE.OFF;
			return;
		}

		Net_ST.I.FREE_SET(m_LastMsg, m_LastType);
		Debug.Log("======= 자동 접속 복구 PHASE 3: 재송신 =======");
	}

	/// <summary>
	/// Runs on the reply to the resent command, clearing it so it is not sent twice.
	/// </summary>
	public void ReLogin_4()
	{
		m_LastMsg = string.Empty;
		STATE = AUTO_STATE.OFF;
		Debug.Log("======= 자동 접속 복구 PHASE 4: 종료 =======");
	}
}
