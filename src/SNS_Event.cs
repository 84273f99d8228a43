/*
 * Drives the friend-data load that ends by opening the SNS screen. Request_FriendList fetches the
 * friend list, and its handler fills SNSManager.friendList and calls Request_ReqFriendList. That
 * handler rebuilds requestFriendList and calls request_Invite, which asks for the parent and
 * invite values; recived_Invite, when CallBack runs it, stores them, starts the icon loading
 * screen and calls SNSOpen. Each request sets the single CallBack, registers with Net_ST and
 * sends. PARENT replies go straight to Search_Control, and unlisted types go to Server_ErrorMsg.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class SNS_Event : MonoBehaviour_Event
{
	delegate void delegatecallback( object msg );
	delegatecallback CallBack;

	public override void Event(MSG_TYPE _msg_type, object _msg)
	{
		switch(_msg_type)
		{
		case MSG_TYPE.PARENT:
			Search_Control.instacne.Recived_Invite(_msg);
			break;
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


	public void Request_FindFriend(string fnick)
	{
		AManager.instance.cameraColliderDelay( 0.5f );
		CallBack = new delegatecallback(Recived_FindFriend);
		Net_ST.I.Register(this);
		Net_ST.I.Friend_find(fnick); //FRIEND_FIND
	}
	void Recived_FindFriend(object msg)
	{
		Debug.Log("친구 찾기.");
		Debug.Log((msg as MSG_paser).GetText());

		string receiveStr = (msg as MSG_paser).GetText();

		if(receiveStr.Contains("ok"))
		{
			Search_Control.instacne.findSlotObject.Write(Search_Control.instacne.findInput.value);
			Search_Control.instacne.findSlotObject.gameObject.SetActive(true);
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
		Debug.Log("친구 리스트 요청.");
		Debug.Log((msg as MSG_paser).GetText());
		// Tokens are consumed in order: a nickname and a status, read only so the parser moves
		// past them, then the count, then two tokens per friend.
		string nickVisit = (msg as MSG_paser).NextTocken();
		string status = (msg as MSG_paser).NextTocken();
		// int.Parse throws on a count that is not numeric. That throw is outside the per-friend
		// try, so the handler stops and Request_ReqFriendList is never called.
		int cnt = int.Parse( (msg as MSG_paser).NextTocken() );

		for(int i = 0 ; i < cnt ; i++)
		{
			// Each friend gets its own try. A date that fails to parse logs an error and skips
			// that friend, and the loop goes on with the next nickname and date pair.
			try
			{
				GameFriend_SlotInfo gameFriendSlotInfo;

				gameFriendSlotInfo = new GameFriend_SlotInfo();
				gameFriendSlotInfo.Nick = (msg as MSG_paser).NextTocken();

				string logDate = (msg as MSG_paser).NextTocken();
				// An empty date token marks the friend as Online.
				if(logDate == string.Empty)
				{gameFriendSlotInfo.datetime = "Online";}
				else
				{
					// The date must match yy-MM-dd-HH-mm exactly. The age is shown in the largest
					// nonzero unit: 2 days 3 hours gives "2 <text 411> <text 405>", and 45 minutes
					// gives "45 <text 413> <text 405>". An age under one minute leaves datetime
					// unset.
					DateTime logTime = DateTime.ParseExact(logDate, "yy-MM-dd-HH-mm", CultureInfo.InvariantCulture);

					TimeSpan ts = DateTime.Now - logTime;
					string strTs =  AManager.instance.get_CommonText(405);
					if(ts.Days > 0)
					{gameFriendSlotInfo.datetime = ts.Days +" "+ AManager.instance.get_CommonText(411) +" "+ strTs;}
					else if(ts.Hours > 0)
					{gameFriendSlotInfo.datetime = ts.Hours +" "+ AManager.instance.get_CommonText(412) +" "+ strTs;}
					else if(ts.Minutes > 0)
					{gameFriendSlotInfo.datetime = ts.Minutes +" "+ AManager.instance.get_CommonText(413) +" "+ strTs;}
				}
				// Appends to the existing friendList; this handler does not clear it first.
				SNSManager.instance.friendList.Add(gameFriendSlotInfo);
			}
			catch (Exception e)
			{Debug.LogError("친구 리스트 에러 : " +  e.Message);}
		}
		Request_ReqFriendList();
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
		Debug.Log("받은요청 리스트 : " + (msg as MSG_paser).GetText());
		// Unlike friendList, the request list is replaced by a new empty list on every reply.
		SNSManager.instance.requestFriendList = new List<Request_friend>();
		string str =(msg as MSG_paser).NextTocken();	//주인님

		// This reply carries one leading token before the count, not the two that the friend-list
		// reply has.
		int RcvCnt = int.Parse((msg as MSG_paser).NextTocken());//cnt개수..

		for(int i = 0 ; i < RcvCnt ; i++)
		{
			try
			{
				Request_friend tmpWaitFriend;
				tmpWaitFriend = new Request_friend();

				tmpWaitFriend.Nick = (msg as MSG_paser).NextTocken();
				string logDate = (msg as MSG_paser).NextTocken();

				// There is no empty-date branch here. An empty or malformed date makes ParseExact
				// throw, and that entry is logged and skipped.
				DateTime logTime = DateTime.ParseExact(logDate, "yy-MM-dd-HH-mm", CultureInfo.InvariantCulture);
				TimeSpan ts = DateTime.Now - logTime;
				Debug.Log(ts);
				string strTs =  AManager.instance.get_CommonText(405);
				// Uses the same largest-unit choice as the friend list, with a seconds case added:
				// an age of 40 seconds gives "40 <text 454> <text 405>". An age of zero or a time
				// in the future leaves requestdate unset.
				if(ts.Days > 0)
				{tmpWaitFriend.requestdate = ts.Days +" "+ AManager.instance.get_CommonText(411) +" "+ strTs;}
				else if(ts.Hours > 0)
				{tmpWaitFriend.requestdate = ts.Hours +" "+ AManager.instance.get_CommonText(412) +" "+ strTs;}
				else if(ts.Minutes > 0)
				{tmpWaitFriend.requestdate = ts.Minutes +" "+ AManager.instance.get_CommonText(413) +" "+ strTs;}
				else if(ts.Seconds > 0)
				{tmpWaitFriend.requestdate = ts.Seconds +" "+ AManager.instance.get_CommonText(454) +" "+ strTs;}
				SNSManager.instance.requestFriendList.Add(tmpWaitFriend);
			}
			catch (Exception e)
			{
				Debug.LogError("받은 요청 에러 : " +  e.Message);
			}
		}

		request_Invite();
	}

	public void request_Invite()
	{
		CallBack = null;
		CallBack = new delegatecallback(recived_Invite);
		Net_ST.I.Register(this);
		Net_ST.I.Call_PrivateValGet("parent|invite"); //PARENT
	}
	void recived_Invite(object msg)
	{
		Debug.Log((msg as MSG_paser).GetText());
		string receivedMsg = (msg as MSG_paser).GetText();
		// Text in the form "abc|3" gives parent "abc" and 3 invites, and "abc|" gives 0. Text
		// without a '|' has no second element, so indexing it throws.
		string[] seperatedMsg = receivedMsg.Split(new char[1]{'|'});

		SNSManager.instance.Search_Parent = seperatedMsg[0];
		if(seperatedMsg[1] == string.Empty)
		{SNSManager.instance.invite_Count = 0;}
		else
		{SNSManager.instance.invite_Count = int.Parse(seperatedMsg[1]);}

		// The loading screen starts just before SNSOpen, the last step of the load chain.
		ScreenManager.Instance.StartLoading(E_LOADING._ICON);

		SNSManager.instance.SNSOpen(); //이벤트로 SNSOPEN() 요청하기.
	}


	private void Recived_BeautyList(object msg)
	{
		Debug.Log("받은 예뻐요 리스트");
		Debug.Log((msg as MSG_paser).GetText());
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
		Debug.Log("요청할 친구.");
		Debug.Log((msg as MSG_paser).GetText());
	}
	public void Request_FriendSlotAdd(string count)
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_FriendSlotAdd);
		Net_ST.I.Register(this);
		Net_ST.I.Friend_max_add(count); //FRIEND_MAX_ADD
	}
	void Recived_FriendSlotAdd(object msg)
	{
		Debug.Log("친구 슬롯 확장");
		Debug.Log((msg as MSG_paser).GetText());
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
		Debug.Log("수락할 친구.");
		Debug.Log((msg as MSG_paser).GetText());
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
		Debug.Log("요청 친구 삭제");
		Debug.Log((msg as MSG_paser).GetText());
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
		Debug.Log("내친구 삭제");
		Debug.Log((msg as MSG_paser).GetText());
	}

}
