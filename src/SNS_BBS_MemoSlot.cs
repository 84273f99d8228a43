/*
 * A memo row. Awake binds the reply and delete handlers once, and set_Data stores the mail uid,
 * list index and read flag and fills the Inspector-linked labels. After confirmation, Reply closes
 * the submenu and opens the shared MemoReply_Panel with this slot. After confirmation, Delete
 * registers with Net_ST and sends a mail-delete. The MAIL_DEL reply removes the entry at slotindex
 * from Present_Control.memoList and the slot from BBS_Control.
 */
using UnityEngine;
using System;

public class SNS_BBS_MemoSlot : MonoBehaviour_Event
{

	string mailId;
	/// <summary>
	/// Position in Present_Control.instance.memoList, copied from info.index. Recived_RemoveDone
	/// removes at this index, so it must still match this row when the reply arrives.
	/// </summary>
	public int slotindex;
	public bool isRead;

	public UIButton replyButton;
	public UIButton deleteButton;

	[Serializable]
	public class NGUILink
	{
		public UILabel nick;
		public UILabel date;
		public UILabel msg;

		public UILabel buttonReply;
	}
	public NGUILink gui;

	void Awake()
	{
		replyButton = transform.FindChild("UI/Buttons/reply").GetComponent<UIButton>();
		deleteButton = transform.FindChild("UI/Buttons/delete").GetComponent<UIButton>();
		replyButton.onClick.Add( new EventDelegate(onClicked_Reply));
		deleteButton.onClick.Add( new EventDelegate(onClicked_Delete));
	}
	void Start()
	{
		SetLabel();
	}

	void SetLabel()
	{
		gui.buttonReply.text = AManager.instance.get_CommonText(71);
	}

	public override void Event( MSG_TYPE _msg_type, object _msg)
	{
		switch(_msg_type)
		{
		case MSG_TYPE.MAIL_DEL://삭제 메시지 오면
			Recived_RemoveDone();
			break;
		default:
			AManager.instance.Server_ErrorMsg( _msg_type, _msg );
			break;
		}
	}

	public void set_Data(ref BBS_MemoInfo info)
	{
		mailId = info.uid;
		gui.nick.text = info.Nick;
		gui.date.text = info.datetime;
		gui.msg.text = info.msg;
		slotindex = info.index;
		isRead = info.isread;
	}

	#region - DropDown -
	void onClicked_Reply()
	{
		Debug.Log("답장 클릭");
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(73), "(" + gui.nick.text + ") " + AManager.instance.get_CommonText(169), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Send_Reply), null );
	}
	void onClicked_Delete()
	{
		Debug.Log("쪽지삭제 클릭");
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(42), "(" + gui.nick.text + ") " + AManager.instance.get_CommonText(97), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Send_Delete), null );
	}
	#endregion

	#region - EventFunction -
	/// <summary>
	/// Closes the submenu first. MemoReply_Panel is looked up under BBS_Control's UI/Reply Panel
	/// only while its static instance is still null, so later replies reuse the cached panel.
	/// </summary>
	void Send_Reply()
	{
		//답장쓰기 공간 만들기
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
		//답시 페널을 열자
		if(MemoReply_Panel.instance == null)
		{MemoReply_Panel.instance = BBS_Control.instance.transform.FindChild("UI/Reply Panel").GetComponent<MemoReply_Panel>();}
		MemoReply_Panel.instance.Open(this);
	}

	void Send_Delete()
	{
		AManager.instance.cameraColliderDelay( 0.5f );
		//쪽지 삭제 코딩.
		Debug.Log("이 슬롯을 삭제합니다.");



		// Registering routes the MAIL_DEL reply to Event. Any other reply type is passed to
		// Server_ErrorMsg instead.
		Net_ST.I.Register(this);
		Net_ST.I.Call_MailDel(mailId);
	}

	void Recived_RemoveDone()
	{
		// Drops the list entry by position, then hands this slot to BBS_Control for removal from
		// the view.
		Present_Control.instance.memoList.RemoveAt(slotindex);
		BBS_Control.instance.Remove_MemoSlot(this);
	}
	#endregion Send&Recived

	void OnDestroy()
	{
		replyButton.onClick.Clear();
		deleteButton.onClick.Clear();

		replyButton = deleteButton = null;

		Destroy(this);
	}

}
