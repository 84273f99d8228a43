/*
 * Sends friend and value requests through Net_ST and routes each reply to the one handler kept in
 * CallBack. Every Request_ method sets CallBack to its own handler, registers this object with
 * Net_ST and then makes the server call. For the friend message types and VALUE_GET, Event invokes
 * whichever callback is current; any other type goes to Server_ErrorMsg. Only one callback is
 * held, so a new request replaces the handler of one still pending. The nested Send_ structs hold
 * a target nickname, or an index and count in Send_SlotAdd, and those with a nickname format it
 * into a log string.
 */
using UnityEngine;

public class SNS_EditorControl : MonoBehaviour_Event
{
	public Send_FindNick send_findnick;
	public Send_MyFriendList send_myfriendlist;
	public Send_RequestFriendList send_requestfriendlist;
	public Send_RequestFriend send_requestfriend;
	public Send_BeautyList send_beautylist;
	public Send_SlotAdd send_slotadd;
	public Send_AcceptFriend send_acceptfriend;
	public Send_RequestDelete send_requestdelete;
	public Send_MyFriendDelete send_myfrienddelete;

	delegate void delegatecallback( object msg );
	delegatecallback CallBack;
	#region -Function-

	/// <summary>
	/// A reply of a listed type that arrives while CallBack is null is dropped without any message.
	/// </summary>
	public override void Event(MSG_TYPE _msg_type, object _msg)
	{
		switch(_msg_type)
		{
		case MSG_TYPE.FRIEND_FIND:
		case MSG_TYPE.FRIEND_MY_LIST:
		case MSG_TYPE.FRIEND_SAND:
		case MSG_TYPE.FRIEND_REQ_LIST:
		case MSG_TYPE.FRIEND_MAX_ADD:
		case MSG_TYPE.FRIEND_ACCEPT:
		case MSG_TYPE.FRIEND_DENIED:
		case MSG_TYPE.FRIEND_DELETE:
		case MSG_TYPE.FRIEND_MSG:
		case MSG_TYPE.VALUE_GET:
			if( CallBack != null)
			{ CallBack.Invoke(_msg);	}
			break;
		default:
			AManager.instance.Server_ErrorMsg( _msg_type, _msg );
			break;
		}
	}
	#endregion Function

	#region -Protocol-
	/// <summary>
	/// Holds the nickname to search for; ToString turns it into a log line.
	/// </summary>
	public struct Send_FindNick
	{
		public string to_Nick;
		public override string ToString()
		{
			return string.Format("찾을 닉네임: {0}", to_Nick);
		}
	}
	/// <summary>
	/// This is the only request here that calls cameraColliderDelay(0.5f) before sending. It also
	/// assigns CallBack without nulling it first, which has the same effect.
	/// </summary>
	public void Request_FindFriend(string fnick)
	{
		AManager.instance.cameraColliderDelay( 0.5f );

		CallBack = new delegatecallback(Recived_FindFriend);
		Net_ST.I.Register(this);
		Net_ST.I.Friend_find(fnick); //FRIEND_FIND
	}
	void Recived_FindFriend(object msg)
	{
		Debug.Log("리턴 받음");
		Debug.Log((msg as MSG_paser).GetText());

		string receiveStr = (msg as MSG_paser).GetText();

		// A substring test, so any reply text that contains "ok" anywhere counts as found. The
		// result slot is then written with the text currently in the search input, not with the
		// nickname that was sent.
		if(receiveStr.Contains("ok"))
		{
			Search_Control.instacne.findSlotObject.Write(Search_Control.instacne.findInput.value);
			Search_Control.instacne.findSlotObject.gameObject.SetActive(true);
		}
	}


	public struct Send_MyFriendList
	{
		public string to_Nick;
		public override string ToString()
		{
			return string.Format("친구 리스트 요청: {0}", to_Nick);
		}
	}
	public void Request_FriendList()
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_FriendList);
		Net_ST.I.Register(this);
		Net_ST.I.Friend_my_list(); //FRIEND_MY_LIST
	}
	void Recived_FriendList(object msg)
	{
		Debug.Log("리턴 받음");
		Debug.Log((msg as MSG_paser).GetText());
	}

	public struct Send_RequestFriendList
	{
		public string to_Nick;
		public override string ToString()
		{
			return string.Format("요청받은 친구 리스트: {0}", to_Nick);
		}
	}
	public void Request_ReqFriendList()
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_ReqFriendList);
		Net_ST.I.Register(this);
		Net_ST.I.Friend_req_list(); //FRIEND_REQ_LIST
	}
	void Recived_ReqFriendList(object msg)
	{
		Debug.Log("리턴 받음");
		// Each NextTocken call consumes the next token, so these logs show the first three fields
		// of the reply in order.
		Debug.Log((msg as MSG_paser).NextTocken());	//주인님
		Debug.Log((msg as MSG_paser).NextTocken());	//nickVisit 
		Debug.Log((msg as MSG_paser).NextTocken());	//cnt개수..
	}


	public struct Send_BeautyList
	{
		public string to_Nick;
		public override string ToString()
		{
			return string.Format("예뻐요보낸 리스트: {0}", to_Nick);
		}
	}
	public void Request_GetBeautyList()
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_BeautyList);
		Net_ST.I.Register(this);
		// Asks for the private value under the key beauty_list. Its VALUE_GET reply is routed to
		// Recived_BeautyList.
		Net_ST.I.Call_PrivateValGet("beauty_list");
	}
	void Recived_BeautyList(object msg)
	{
		Debug.Log("리턴 받음");
		Debug.Log((msg as MSG_paser).NextTocken());
	}




	public struct Send_RequestFriend
	{
		public string to_Nick;
		public override string ToString()
		{
			return string.Format("친구 요청날림: {0}", to_Nick);
		}
	}
	public void Request_RequestFriend(string fnick)
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_RequesFriend);
		Net_ST.I.Register(this);
		Net_ST.I.Friend_sand(fnick); //FRIEND_SAND
	}
	void Recived_RequesFriend(object msg)
	{
		Debug.Log("리턴 받음");
		Debug.Log((msg as MSG_paser).GetText());
	}


	/// <summary>
	/// Holds an index and a count as strings. Unlike the other request structs, it has no ToString
	/// override.
	/// </summary>
	public struct Send_SlotAdd
	{
		public string idx;
		public string cnt;
	}
	public void Request_FriendSlotAdd(string count)
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_FriendSlotAdd);
		Net_ST.I.Register(this);
		// count is passed through unchanged as a string; no range or numeric check happens here.
		Net_ST.I.Friend_max_add(count); //FRIEND_MAX_ADD
	}
	void Recived_FriendSlotAdd(object msg)
	{
		Debug.Log("리턴 받음");
		Debug.Log((msg as MSG_paser).GetText());
	}


	public struct Send_AcceptFriend
	{
		public string to_Nick;
		public override string ToString()
		{
			return string.Format("수락할 친구 닉: {0}", to_Nick);
		}
	}
	public void Request_AcceptFriend(string fnick)
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_AcceptFriend);
		Net_ST.I.Register(this);
		Net_ST.I.Friend_accept(fnick); //FRIEND_ACCEPT
	}
	void Recived_AcceptFriend(object msg)
	{
		Debug.Log("리턴 받음");
		Debug.Log((msg as MSG_paser).GetText());
	}


	public struct Send_RequestDelete
	{
		public string to_Nick;
		public override string ToString()
		{
			return string.Format("요청 친구중 삭제 : {0}", to_Nick);
		}
	}
	public void Request_DeleteRequest(string fnick)
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_DeleteRequest);
		Net_ST.I.Register(this);
		Net_ST.I.Friend_denied(fnick); //FRIEND_DENIED
	}
	void Recived_DeleteRequest(object msg)
	{
		Debug.Log("리턴 받음");
		Debug.Log((msg as MSG_paser).GetText());
	}

	public struct Send_MyFriendDelete
	{
		public string to_Nick;
		public override string ToString()
		{
			return string.Format("내 친구중 삭제 : {0}", to_Nick);
		}
	}
	public void Request_DeleteFriend(string fnick)
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_DeleteFriend);
		Net_ST.I.Register(this);
		Net_ST.I.Friend_delete(fnick); //FRIEND_DELETE
	}
	void Recived_DeleteFriend(object msg)
	{
		Debug.Log("리턴 받음");
		Debug.Log((msg as MSG_paser).GetText());
	}


	public void Request_GetHeart()
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_Heart);
		Net_ST.I.Register(this);
		// Sends a private-value add of "0" under the key heart. The reply reaches Recived_Heart
		// only if its type is among those listed in Event; otherwise it goes to Server_ErrorMsg.
		Net_ST.I.Call_PrivateValAdd("heart", "0");
	}
	void Recived_Heart(object msg)
	{
		Debug.Log((msg as MSG_paser).GetText());
	}
	#endregion





}
