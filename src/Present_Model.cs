/*
 * Loads the player's mailbox from the server and sorts each mail into greeting, beauty, memo or
 * item lists held on CONTROL. It also grants the contents of item mails to the player. Server
 * replies arrive through Event, which dispatches on message type: VALUE_GET refreshes the beauty
 * count and then requests the mail list, and MAIL_LIST reaches MailList_Parse through the one-shot
 * CallBack. MAIL_DEL leads to Request_Check, and VALUE_SET either saves the pen value or runs
 * Request_Check again. Claiming items sets the pending flags and amounts, and deletes the claimed
 * mails; Request_Check then sends one combined save and finally resets the present view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Newtonsoft.Json.Linq;

public class Present_Model : MonoBehaviour_Event
{
	/// <summary>
	/// Greeting mail, built from mails whose message prefix is "h"; Date holds the short date
	/// string produced in MailList_Parse.
	/// </summary>
	public struct Save_Hello
	{
		public string mailId;
		public string Date;
		public string fromNick;
		public string fromId;
		public bool isRead;

		public Save_Hello (string _mailid, string _date, string _uid, string _nick, bool _isread)
		{
			this.mailId = _mailid;
			this.Date = _date;
			this.fromId = _uid;
			this.fromNick = _nick;
			this.isRead = _isread;
		}
	}

	/// <summary>
	/// Mail of type "b"; cnt is the parsed items field, or 0 when that field is empty.
	/// </summary>
	public struct Save_Beauty
	{
		public string mailId;
		public string Date;
		public string fromNick;
		public string fromId;
		public int cnt;
		public bool isRead;

		public Save_Beauty (string _mailid, string _date, string _uid, string _nick, int _cnt, bool _isread)
		{
			this.mailId = _mailid;
			this.Date = _date;
			this.fromId = _uid;
			this.fromNick = _nick;
			this.cnt = _cnt;
			this.isRead = _isread;
		}
	}

	/// <summary>
	/// Mail of type "m", also used when the message has no ':' prefix; msg is the text after the
	/// prefix.
	/// </summary>
	public struct Save_Memo
	{
		public string mailId;
		public string Date;
		public string fromNick;
		public string fromId;
		public bool isRead;
		public string msg;

		public Save_Memo (string _mailid, string _date, string _uid, string _nick, bool _isread, string _msg)
		{
			this.mailId = _mailid;
			this.Date = _date;
			this.fromId = _uid;
			this.fromNick = _nick;
			this.isRead = _isread;
			this.msg = _msg;
		}
	}

	/// <summary>
	/// One item inside an item mail; idx and cnt stay as the server's strings and are parsed with
	/// int.Parse each time they are granted.
	/// </summary>
	public struct Save_BodyItem
	{
		public ENUM_GROUP.ITEMTYPE itemtype;
		public string idx;
		public string cnt;

		public Save_BodyItem (ENUM_GROUP.ITEMTYPE _type, string _idx, string _cnt)
		{
			this.itemtype = _type;
			this.idx = _idx;
			this.cnt = _cnt;
		}
	}

	public struct Save_Items
	{
		public string mailId;
		public string Date;
		public string fromNick;
		public string fromId;
		public bool isRead;
		public string message;

		public string itemname;
		public ENUM_GROUP.ITEMTYPE itemtype;
		public string iconname;
		public string idx;
		public string cnt;

		public Save_Items (string _mailid, string _date, string _uid, string _nick, bool _isread, string _message, string _idx, string _cnt, ENUM_GROUP.ITEMTYPE _type, string _icon, string _itemname)
		{
			this.mailId = _mailid;
			this.Date = _date;
			this.fromId = _uid;
			this.fromNick = _nick;
			this.isRead = _isread;
			this.message = _message;
			this.idx = _idx;
			this.cnt = _cnt;
			this.itemtype = _type;
			this.iconname = _icon;
			this.itemname = _itemname;
		}
	}

	/// <summary>
	/// Item mail as listed in the present view. type is PACKAGE when the mail carries several
	/// items, otherwise the type of its single item (ETC for normal items); bodylist holds one
	/// entry per item, and for packages message lists them as Name x count.
	/// </summary>
	public struct Save_HeaderItem
	{
		public string mailId;
		public string Date;
		public string Title;
		public string fromNick;
		public string fromId;
		public bool isRead;
		public string message;
		public ENUM_GROUP.ITEMTYPE type;
		public string icon;
		public List<Save_BodyItem> bodylist;
	}

	public Present_Control CONTROL;
	public Present_UI UI;

	/// <summary>
	/// One-shot handler for the MAIL_LIST reply: Get_MailList sets it to MailList_Parse, and
	/// MailList_Parse and Request_SaveParts clear it, so a MAIL_LIST reply with no handler set is
	/// ignored.
	/// </summary>
	private delegate void delegategetall (object obj);
	private delegategetall CallBack;

	/// <summary>
	/// Ids of the mails being claimed, joined by '|', sent as one argument to Call_MailDel.
	/// </summary>
	private StringBuilder deletemailBuilder;

	/// <summary>
	/// Pending-save flags: set while granting items, read by Request_Check to choose which values
	/// go into the save request, and cleared by the Request_Save method that consumes each one.
	/// </summary>
	private bool isCoin = false;
	private bool isCash = false;
	private bool isNormal = false;
	private bool isParts = false;
	private bool isPen = false;
	/// <summary>
	/// Pen amount added by the last package; reset to 0 whenever the pen value is saved.
	/// </summary>
	private int penAmount = 0;
	/// <summary>
	/// Coin and cash totals accumulated across claimed mails until Request_SaveCoin or
	/// Request_SaveCash adds them to the player and resets them to 0.
	/// </summary>
	int AddCoin = 0;
	int AddCash = 0;
	public int addpartCnt;

	void Awake ()
	{
		this.isPen = false;
		this.penAmount = 0;
	}

	/// <summary>
	/// Receives the replies this object registered for with Net_ST.I.Register; message types not
	/// handled here go to Server_ErrorMsg.
	/// </summary>
	public override void Event (MSG_TYPE _msg_type, object _msg)
	{
		string token = string.Empty;
		switch (_msg_type) {
		case MSG_TYPE.VALUE_GET:
			// An empty token means a beauty value of 0; any other token must parse as an int or
			// int.Parse throws. The mail list is requested afterwards, so Get_BeautyCount is the
			// call that loads the whole box.
			token = (_msg as MSG_paser).NextTocken ();
			if (token == string.Empty) {
				AManager.GetManager ().Userinfo.basic.BeautyValue = 0;
			} else {
				AManager.GetManager ().Userinfo.basic.BeautyValue = int.Parse (token);
			}
			UI.beautycntLabel.text = AManager.instance.basic.BeautyValue.ToString ();
			Get_MailList ();
			break;

		case MSG_TYPE.MAIL_LIST:
			if (CallBack != null) {
				CallBack (_msg);
			}
			break;
		case MSG_TYPE.MAIL_DEL:
			Recived_deleteDone ();
			break;
		// VALUE_SET replies drive a loop. The first save carries coins, cash, items and parts; if
		// a pen change is pending, the next reply saves the pen alone. The reply after that finds
		// all flags clear, so Request_Check closes the menu and resets the view.
		case MSG_TYPE.VALUE_SET:
			if (isPen) {
				Net_ST.I.Register (this);
				Net_ST.I.Call_PrivateValSet ("pen", AManager.instance.basic.Pen.ToString ());
				this.isPen = false;
				this.penAmount = 0;
			} else {
				Request_Check ();
			}
			break;

		default:
			AManager.instance.Server_ErrorMsg (_msg_type, _msg);
			break;
		}
	}

	/// <summary>
	/// Takes one id or several ids joined by '|'. The MAIL_DEL reply continues in
	/// Recived_deleteDone.
	/// </summary>
	public void Request_DeleteMail (string _mailid)
	{
		AManager.instance.cameraColliderDelay (1.2f);

		Net_ST.I.Register (this);
		Net_ST.I.Call_MailDel (_mailid);
	}

	/// <summary>
	/// Runs after the server confirms the deletion, so granted values are saved only after the
	/// mails are gone.
	/// </summary>
	void Recived_deleteDone ()
	{
		Debug.Log ("삭제가 완료 되었습니다.");
		Request_Check ();
	}

	/// <summary>
	/// CallBack is reset before MailList_Parse is attached, so only one handler runs per reply.
	/// </summary>
	public void Get_MailList ()
	{
		Net_ST.I.Register (this);
		this.CallBack = null;
		this.CallBack += new delegategetall (this.MailList_Parse);

		Net_ST.I.Call_MailList ("0", "200");
	}

	public void Get_BeautyCount ()
	{
		Net_ST.I.Register (this);
		Net_ST.I.Call_PrivateValGet ("beauty");
	}

	/// <summary>
	/// Reads the reply as a flat token stream: a count, then seven tokens per mail in fixed order
	/// (id, date, read flag, sender id, nickname, message, items). All five lists on CONTROL are
	/// replaced first, so they reflect only this reply. Errors inside the type switch are logged
	/// and that mail is skipped. Errors in the count, date or read flag are outside that try, so
	/// they leave the method before Open is started.
	/// </summary>
	void MailList_Parse (object msg)
	{
		this.CallBack = null;
		Debug.Log ((msg as MSG_paser).GetText ());
		string count = (msg as MSG_paser).NextTocken ();

		CONTROL.helloList = new List<Save_Hello> ();
		CONTROL.beautyList = new List<Save_Beauty> ();
		CONTROL.memoList = new List<Save_Memo> ();

		CONTROL.itemList = new List<Save_Items> ();
		CONTROL.headerItems = new List<Save_HeaderItem> ();

		for (int i = 0; i < int.Parse(count); ++i) {
			string mailId = (msg as MSG_paser).NextTocken ();

			string getDate = (msg as MSG_paser).NextTocken ();
			// The date is parsed with the invariant culture and then reformatted by
			// ToShortDateString, so only the date part in the current culture's format is kept.
			System.DateTime result = System.DateTime.ParseExact (getDate, "yy-MM-dd-HH-mm", System.Globalization.CultureInfo.InvariantCulture);

			getDate = result.ToShortDateString ();
			bool getIsread = bool.Parse ((msg as MSG_paser).NextTocken ());
			string uid = (msg as MSG_paser).NextTocken ();
			string nick = (msg as MSG_paser).NextTocken ();
			string message = (msg as MSG_paser).NextTocken ();

			// The message is split on ':'. For "i:text", typeEx[0] is the type letter and
			// typeEx[1] the text. With no ':', reading typeEx[1] throws, and the mail becomes a
			// memo "m" holding the whole message. Text after a second ':' is dropped.
			string[] typeEx = message.Split (':');
			string tg_Type = string.Empty;
			string msg_box = string.Empty;
			try {
				tg_Type = typeEx [0];
				msg_box = typeEx [1];
			} catch (Exception) {
				tg_Type = "m";
				msg_box = typeEx [0];
			}

			string getitems = (msg as MSG_paser).NextTocken ();
			string paserIdx = string.Empty;
			string paserCnt = string.Empty;

			try {
				switch (tg_Type) {
				case "h":
					Save_Hello getHello = new Save_Hello (mailId, getDate, uid, nick, getIsread);
					CONTROL.helloList.Add (getHello);

					break;
				case "b":
					int count_b = 0;
					if (getitems != string.Empty) {
						count_b = int.Parse (getitems);
					}
					Save_Beauty getBeauty = new Save_Beauty (mailId, getDate, uid, nick, count_b, getIsread);
					CONTROL.beautyList.Add (getBeauty);
					break;
				case "m":
					Save_Memo getMemo = new Save_Memo (mailId, getDate, uid, nick, getIsread, msg_box);	
					CONTROL.memoList.Add (getMemo);
					break;

				case "i":
					// A ',' in the items field marks a package of "idx:cnt" entries. For
					// "5:100,25:1" the icon becomes "package02", 5 is looked up as a normal item
					// and 25 as a part, and message becomes "<name of 5>x100,<name of 25>x1" once
					// Remove drops the leading comma.
					if (getitems.Contains (",")) {
						Save_HeaderItem newHeader = new Save_HeaderItem ();

						newHeader.mailId = mailId;
						newHeader.Date = getDate;
						newHeader.Title = msg_box;
						newHeader.fromId = uid;
						newHeader.fromNick = nick;
						newHeader.isRead = getIsread;
						newHeader.message = msg_box;
						newHeader.type = ENUM_GROUP.ITEMTYPE.PACKAGE;

						string bodymsg = string.Empty;
						newHeader.bodylist = new List<Save_BodyItem> ();
						string[] itemsEx = getitems.Split (',');
						newHeader.icon = "package0" + itemsEx.Length.ToString ();
						for (int j = 0; j < itemsEx.Length; j++) {
							string[] nameEx = itemsEx [j].Split (':');
							paserIdx = nameEx [0];
							paserCnt = nameEx [1];
							// Indices below 20 come from the normal item table and all others from
							// the parts table; the single-item branch uses the same threshold to
							// choose the header type.
							if (int.Parse (paserIdx) < 20) {
								var tgItem = AManager.instance.get_NormalItem (int.Parse (paserIdx));
								var getBodyItem = new Save_BodyItem (tgItem.Itemtype, paserIdx, paserCnt);
								bodymsg = bodymsg + "," + tgItem.Name + "x" + paserCnt;
								newHeader.bodylist.Add (getBodyItem);
							} else {
								var tgItem = AManager.instance.Get_Parts (int.Parse (paserIdx));
								var getBodyItem = new Save_BodyItem (tgItem.itemtype, paserIdx, paserCnt);
								bodymsg = bodymsg + "," + tgItem.Name + "x" + paserCnt;
								newHeader.bodylist.Add (getBodyItem);
							}
						}
						newHeader.message = bodymsg.Remove (0, 1);
						CONTROL.headerItems.Add (newHeader);
					} else {
						Save_HeaderItem newHeader = new Save_HeaderItem ();

						newHeader.mailId = mailId;
						newHeader.Date = getDate;
						newHeader.fromId = uid;
						newHeader.fromNick = nick;
						newHeader.isRead = getIsread;
						newHeader.message = msg_box;

						newHeader.bodylist = new List<Save_BodyItem> ();
						// A single item must be exactly "idx:cnt"; a field without ':' makes
						// nameEx[1] throw, and the mail is logged and skipped.
						string[] nameEx = getitems.Split (':');
						paserIdx = nameEx [0];
						paserCnt = nameEx [1];

						if (int.Parse (paserIdx) < 20) {
							// Normal items get type ETC whatever their own item type, and the
							// claim methods switch on this; parts keep their own type.
							newHeader.type = ENUM_GROUP.ITEMTYPE.ETC;
							var tgItem = AManager.instance.get_NormalItem (int.Parse (paserIdx));
							newHeader.icon = tgItem.IconName;
							newHeader.Title = tgItem.Name;
							var getBodyItem = new Save_BodyItem (tgItem.Itemtype, paserIdx, paserCnt);
							newHeader.bodylist.Add (getBodyItem);
						} else {
							var tgItem = AManager.instance.Get_Parts (int.Parse (paserIdx));
							newHeader.type = tgItem.itemtype;
							newHeader.icon = tgItem.iconName;
							newHeader.Title = tgItem.Name;
							var getBodyItem = new Save_BodyItem (tgItem.itemtype, paserIdx, paserCnt);
							newHeader.bodylist.Add (getBodyItem);
						}
						CONTROL.headerItems.Add (newHeader);
					}
					break;
				default:
					Debug.LogError ("일치하는 타입이 없습니다. type : " + tg_Type);
					break;
				}

			} catch (Exception e) {
				Debug.LogError ("파싱 초기화 중 오류 :  " + e.Message);
			}
		}
		// Starts only after every mail has been read, so the view is built from the final
		// headerItems.Count.
		StartCoroutine (this.Open ());
	}

	/// <summary>
	/// true claims normal items and parts, false claims normal items only. Both skip PACKAGE mails,
	/// which are claimed one at a time through Package_Recived.
	/// </summary>
	public void Request_getAll (bool isparts)
	{
		if (isparts) {
			All_Recived ();
		} else {
			All_Recived_Normal ();
		}
	}

	/// <summary>
	/// Grants every non-package item mail, reading only bodylist[0] because such headers hold one
	/// item. Coins (idx "13") and cash (idx "14") are accumulated for later saving, other normal
	/// items go straight into the inventory, and parts go into both the part items and MyAllParts.
	/// Each granted id is appended to deletemailBuilder, the granted headers are removed locally,
	/// and one delete request carries them all. Saving follows in Request_Check once MAIL_DEL
	/// returns.
	/// </summary>
	void All_Recived ()
	{
		int delCnt = 0;

		// Only the flags are cleared here; AddCoin and AddCash keep any amount not yet saved.
		this.isCoin = this.isCash = this.isNormal = this.isParts = false;
		if (Present_Control.instance.headerItems != null) {
			deletemailBuilder = new StringBuilder ();
			for (int i = 0; i < Present_Control.instance.headerItems.Count; i++) {
				Save_HeaderItem getbox = Present_Control.instance.headerItems [i];
				switch (getbox.type) {
				case ENUM_GROUP.ITEMTYPE.ETC:
					if (getbox.bodylist [0].idx == "13") {
						isCoin = true;
						AddCoin += int.Parse (getbox.bodylist [0].cnt);
						delCnt++;
						deletemailBuilder.Append (getbox.mailId + "|");
					} else if (getbox.bodylist [0].idx == "14") {
						isCash = true;
						AddCash += int.Parse (getbox.bodylist [0].cnt);
						delCnt++;
						deletemailBuilder.Append (getbox.mailId + "|");
					} else {
						isNormal = true;
						AManager.instance.normalitem.Add_NormalItem (int.Parse (getbox.bodylist [0].idx), int.Parse (getbox.bodylist [0].cnt));
						delCnt++;
						deletemailBuilder.Append (getbox.mailId + "|");
					}
					break;
				case ENUM_GROUP.ITEMTYPE.HAIR:
				case ENUM_GROUP.ITEMTYPE.TOPS:
				case ENUM_GROUP.ITEMTYPE.BOTTOM:
				case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY:
				case ENUM_GROUP.ITEMTYPE.LEFT_HAND:
				case ENUM_GROUP.ITEMTYPE.RIGHT_HAND:
					this.isParts = true;
					AManager.GetManager ().Userinfo.partsitems.Add_PartItems (int.Parse (getbox.bodylist [0].idx), false);
					AManager.GetManager ().Userinfo.partsitems.MyAllParts.Add (int.Parse (getbox.bodylist [0].idx));
					deletemailBuilder.Append (getbox.mailId + "|");
					delCnt++;
					break;
				}
			}
			// Drops the trailing '|', so "a|b|" becomes "a|b".
			if (deletemailBuilder.Length > 0) {
				deletemailBuilder.Remove (deletemailBuilder.Length - 1, 1);
			}
			Debug.Log (deletemailBuilder.ToString ());
			AManager.GetManager ().Userinfo.mailCount -= delCnt;
			// Keeps only PACKAGE headers in the local list.
			CONTROL.headerItems.RemoveAll (x => x.type != ENUM_GROUP.ITEMTYPE.PACKAGE);
			Request_DeleteMail (deletemailBuilder.ToString ());
		}
	}

	/// <summary>
	/// Same flow as All_Recived, but only ETC headers are granted and removed; parts mails stay in
	/// the list and on the server.
	/// </summary>
	void All_Recived_Normal ()
	{
		int delCnt = 0;
		this.isCoin = this.isCash = this.isNormal = this.isParts = false;
		if (Present_Control.instance.headerItems != null) {
			deletemailBuilder = new StringBuilder ();
			for (int i = 0; i < Present_Control.instance.headerItems.Count; i++) {
				Save_HeaderItem getbox = Present_Control.instance.headerItems [i];
				switch (getbox.type) {
				case ENUM_GROUP.ITEMTYPE.ETC:
					if (getbox.bodylist [0].idx == "13") {
						isCoin = true;
						AddCoin += int.Parse (getbox.bodylist [0].cnt);
						deletemailBuilder.Append (getbox.mailId + "|");
						delCnt++;
					} else if (getbox.bodylist [0].idx == "14") {
						isCash = true;
						AddCash += int.Parse (getbox.bodylist [0].cnt);
						deletemailBuilder.Append (getbox.mailId + "|");
						delCnt++;
					} else {
						isNormal = true;
						AManager.instance.normalitem.Add_NormalItem (int.Parse (getbox.bodylist [0].idx), int.Parse (getbox.bodylist [0].cnt));
						deletemailBuilder.Append (getbox.mailId + "|");
						delCnt++;
					}
					break;
				}
			}
			if (deletemailBuilder.Length > 0) {
				deletemailBuilder.Remove (deletemailBuilder.Length - 1, 1);
			}
			Debug.Log (deletemailBuilder.ToString ());
			AManager.GetManager ().Userinfo.mailCount -= delCnt;
			CONTROL.headerItems.RemoveAll (x => x.type == ENUM_GROUP.ITEMTYPE.ETC);
			Request_DeleteMail (deletemailBuilder.ToString ());
		}
	}

	/// <summary>
	/// Grants every item in one package, then decrements mailCount by one, removes that mail from
	/// headerItems and deletes it on the server. Unlike the bulk claims, normal indices 1 and 2 add
	/// to the pen value: the shop entry's "add" times the count, so add 5 with cnt 3 gives 15.
	/// </summary>
	public void Package_Recived (Save_HeaderItem header)
	{
		Debug.logger.Log ("Package_Recived");
		isCoin = isCash = isNormal = isParts = false;
		if (header.bodylist != null) {
			for (int i = 0; i < header.bodylist.Count; i++) {
				Save_BodyItem getbox = header.bodylist [i];
				switch (getbox.itemtype) {
				case ENUM_GROUP.ITEMTYPE.ETC:
					if (getbox.idx == "13") {
						isCoin = true;
						AddCoin += int.Parse (getbox.cnt);
					} else if (getbox.idx == "14") {
						isCash = true;
						AddCash += int.Parse (getbox.cnt);
					} else {
						int index = int.Parse (getbox.idx);
						int cnt = int.Parse (getbox.cnt);
						if (index == 1 || index == 2) {
							this.penAmount = 0;
							isPen = true;
							// If the shop entry is missing or its add field is not an int, isPen
							// stays set with penAmount 0 and nothing is added.
							var _jToken = AManager.TotalShopDbJObject [index.ToString ()];
							if (_jToken != null) {
								int _add = 0;
								if (int.TryParse (_jToken ["add"].ToString (), out _add)) {
									_add *= cnt;
									Debug.logger.Log (JalratoDebug.VALUE, "now : " + AManager.instance.basic.Pen + " / add : " + _add);
									AManager.instance.basic.Pen += _add;
									this.penAmount = _add;
								}
							}
						} else {
							isNormal = true;
							AManager.instance.normalitem.Add_NormalItem (int.Parse (getbox.idx), int.Parse (getbox.cnt));
						}
					}
					break;
				case ENUM_GROUP.ITEMTYPE.HAIR:
				case ENUM_GROUP.ITEMTYPE.TOPS:
				case ENUM_GROUP.ITEMTYPE.BOTTOM:
				case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY:
				case ENUM_GROUP.ITEMTYPE.LEFT_HAND:
				case ENUM_GROUP.ITEMTYPE.RIGHT_HAND:
					isParts = true;
					AManager.GetManager ().Userinfo.partsitems.Add_PartItems (int.Parse (getbox.idx), false);
					AManager.GetManager ().Userinfo.partsitems.MyAllParts.Add (int.Parse (getbox.idx));
					break;
				}
			}
			AManager.GetManager ().Userinfo.mailCount--;
			string _mailId = header.mailId;
			CONTROL.headerItems.RemoveAll (x => x.mailId == header.mailId);
			Request_DeleteMail (_mailId);
		}
	}

	/// <summary>
	/// Builds one save request from the flags that are set. Each Request_Save method returns a
	/// "|key|value" fragment and clears its flag, in the order cash, coin, normal, parts. With cash
	/// and coins pending the string is "|gem|&lt;cash&gt;|gold|&lt;coins&gt;", and Remove(0,1)
	/// drops the leading '|'. If nothing but a pen change is pending, only the pen is saved. If
	/// nothing is pending, the submenu closes and the view resets from headerItems.
	/// </summary>
	void Request_Check ()
	{
		AManager.instance.cameraColliderDelay (1);
		Net_ST.I.Register (this);
		StringBuilder urlBuilder = new StringBuilder ();
		if (this.isCash) {
			urlBuilder.Append (this.Request_SaveCash ());
		}
		if (this.isCoin) {
			urlBuilder.Append (this.Request_SaveCoin ());
		}
		if (this.isNormal) {
			urlBuilder.Append (this.Request_SaveNormal ());
		}
		if (this.isParts) {
			urlBuilder.Append (this.Request_SaveParts ());
		}
		if (urlBuilder.Length > 0) {
			string url = urlBuilder.Remove (0, 1).ToString ();
			Net_ST.I.Register (this);
			Net_ST.I.Call_PrivateValSet (url);
		} else if (this.isPen) {
			this.isPen = false;
			this.penAmount = 0;
			Net_ST.I.Call_PrivateValSet ("pen", AManager.instance.basic.Pen.ToString ());
		} else {
			AManager.GetManager ().SubMenuPop (ENUM_GROUP.SUBMENU.UNKNOW);
			BBS_Control.instance.presentView.Reset (ref Present_Control.instance.headerItems);
		}
	}

	/// <summary>
	/// Adds AddCoin to the stored coins and returns the fragment with the new total. The loop runs
	/// within one call, so the label ends at its previous number plus AddCoin. The label must hold
	/// an int or int.Parse throws.
	/// </summary>
	string Request_SaveCoin ()
	{
		isCoin = false;
		AManager.GetManager ().Userinfo.basic.Coins += AddCoin;

		Net_ST.I.Register (this);
		int count = 0;
		int tgcoin = int.Parse (((GamePlay_Base)AManager.GetManager ().baseUI).top_Menu.CoinLabel.text);
		int curcoin = 0;
		while (count < AddCoin) {
			count++;
			curcoin = tgcoin + count;
			((GamePlay_Base)AManager.GetManager ().baseUI).top_Menu.CoinLabel.text = curcoin.ToString ();
		}
		AddCoin = 0;
		return "|gold|" + AManager.instance.basic.Coins;
	}

	/// <summary>
	/// Same steps as Request_SaveCoin, applied to cash and sent under the key gem.
	/// </summary>
	string Request_SaveCash ()
	{
		isCash = false;
		AManager.GetManager ().Userinfo.basic.Cash += AddCash;
		Net_ST.I.Register (this);
		int count = 0;
		int tgcash = int.Parse (((GamePlay_Base)AManager.GetManager ().baseUI).top_Menu.CashLabel.text);
		int curcash = 0;
		while (count < AddCash) {
			count++;
			curcash = tgcash + count;
			((GamePlay_Base)AManager.GetManager ().baseUI).top_Menu.CashLabel.text = curcash.ToString ();
		}
		AddCash = 0;
		return "|gem|" + AManager.instance.basic.Cash;
	}

	/// <summary>
	/// Sends the whole serialized normal-item inventory, not only the granted items.
	/// </summary>
	string Request_SaveNormal ()
	{
		isNormal = false;
		string saveItem = AManager.GetManager ().Userinfo.normalitems.get_ItemSerialize ();
		Net_ST.I.Register (this);

		return "|normal_items|" + saveItem;
	}

	/// <summary>
	/// Sends the full MyAllParts list, which the claim methods have already extended.
	/// </summary>
	string Request_SaveParts ()
	{
		isParts = false;
		Net_ST.I.Register (this);
		this.CallBack = null;

		return "|all_parts|" + AManager.instance.ListToString (AManager.GetManager ().Userinfo.partsitems.MyAllParts);
	}

	/// <summary>
	/// Slides in every animation on CONTROL and the UI tabs, and creates one view slot per header
	/// item.
	/// </summary>
	public IEnumerator Open ()
	{
		for (var index = 0; index < this.CONTROL.anims.Length; index++) {
			this.CONTROL.anims [index].MoveIn ();
		}

		BBS_Control.instance.presentView.Create (CONTROL.headerItems.Count);
		this.UI.uiOpen ();

		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Starts the close and "catsleOpen" coroutines by name, then calls Release, after which
	/// CONTROL and UI are null.
	/// </summary>
	public IEnumerator Close ()
	{
		CONTROL.Parent.TopInfo.StartCoroutine ("Close");
		AManager.GetManager ().baseUI.StartCoroutine ("catsleOpen", string.Empty);
		Release ();
		yield break;
	}

	/// <summary>
	/// Methods that use CONTROL or UI must not run after this until both are set again.
	/// </summary>
	public void Release ()
	{
		this.deletemailBuilder = null;
		CONTROL = null;
		UI = null;
	}
}
