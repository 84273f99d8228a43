/*
 * One row in the list of received beauty mails. Awake finds the row's labels, buttons and disable
 * icon by child path, OnEnable rebinds the click handlers, and set_Data fills the row from a
 * BBS_BeautyInfo. Get registers the slot with Net_ST and sends a mail-get. The MAIL_GET reply
 * clears the entry's isRead flag, raises BeautyValue, lowers mailCount and sends the new value,
 * and the VALUE_SET reply then shows the row as claimed. Delete asks for confirmation and sends a
 * mail-delete; the MAIL_DEL reply removes the row's entry from beautyList and the slot from
 * BBS_Control.
 */
using UnityEngine;
using System;



public class SNS_BBS_BeautySlot : MonoBehaviour_Event
{
	delegate void delegatecallback(object obj);
	delegatecallback CallBack;
	public UILabel nickLabel;
	public UILabel dateLabel;
	public UILabel msgLabel;
	/// <summary>
	/// Mail uid copied from info.uid in set_Data; both the mail-get and the mail-delete request
	/// send it.
	/// </summary>
	string mailid;
	public bool isRead;

	int cnt;
	/// <summary>
	/// Position of this row's entry in Present_Control.instance.beautyList, taken from info.index.
	/// The MAIL_GET reply writes back to this position and the MAIL_DEL reply removes at it.
	/// </summary>
	public int slotindex;

	public UIButton visitButton;
	public UIButton getButton;
	public UIButton deleteButton;
	public UIButton allgetButton;
	public UISprite disableIcon;

	[Serializable]
	public class NGUILink
	{
		public UILabel nick;
		public UILabel date;
		public UILabel msg;
		public UILabel beauty;
		public UILabel buttonVisit;
	}
	/// <summary>
	/// Labels assigned in the Inspector, apart from the ones Awake finds. SetLabel fills beauty,
	/// msg and buttonVisit with common texts, and the visit prompt reads the nickname from nick.
	/// </summary>
	public NGUILink gui;

	/// <summary>
	/// Every path must exist under this transform. If FindChild returns null, the GetComponent call
	/// on it throws.
	/// </summary>
	void Awake()
	{
		nickLabel = transform.FindChild("UI/Labels/nick").GetComponent<UILabel>();
		dateLabel = transform.FindChild("UI/Labels/date").GetComponent<UILabel>();
		msgLabel = transform.FindChild("UI/Labels/msg").GetComponent<UILabel>();
		visitButton = transform.FindChild("UI/Buttons/visit").GetComponent<UIButton>();
		getButton = transform.FindChild("UI/Buttons/get").GetComponent<UIButton>();
		deleteButton = transform.FindChild("UI/Buttons/delete").GetComponent<UIButton>();
		disableIcon = transform.FindChild("UI/layer/icon disable").GetComponent<UISprite>();
	}

	/// <summary>
	/// Clearing before adding leaves exactly one handler per button, however often the slot is
	/// disabled and re-enabled.
	/// </summary>
	void OnEnable()
	{
		visitButton.onClick.Clear();
		visitButton.onClick.Add(new EventDelegate(onClicked_Visit));

		getButton.onClick.Clear();
		getButton.onClick.Add(new EventDelegate(onClicked_Get));

		deleteButton.onClick.Clear();
		deleteButton.onClick.Add(new EventDelegate(onClicked_Delete));
	}
	void Start()
	{
		SetLabel();
	}

	void SetLabel()
	{
		gui.beauty.text = AManager.instance.get_CommonText(50);
		gui.msg.text = AManager.instance.get_CommonText(428);
		gui.buttonVisit.text = AManager.instance.get_CommonText(54);
	}
	/// <summary>
	/// Replies reach this method only after a handler has called Net_ST.I.Register(this). Any type
	/// not listed goes to Server_ErrorMsg.
	/// </summary>
	public override void Event( MSG_TYPE _msg_type, object _msg)
	{
		string Msg = string.Empty;

		switch(_msg_type)
		{
		case MSG_TYPE.VALUE_SET:
			recived_GetMail(_msg); //메일 확인받음. (예뻐요 +1)
			break;
		case MSG_TYPE.MAIL_GET:
			// Reads the entry at slotindex, clears its isRead flag and stores it back at the same
			// index, then sends the count update.
			Present_Model.Save_Beauty beauty = Present_Control.instance.beautyList[slotindex];
			beauty.isRead = false;
			Present_Control.instance.beautyList[slotindex] = beauty;

			request_BeautycntUp();
			break;
		case MSG_TYPE.MAIL_DEL:
			Recived_RemoveDone(); //메일 삭제받음
			break;
		default:
			AManager.instance.Server_ErrorMsg( _msg_type, _msg );
			break;
		}
	}


	/// <summary>
	/// On isread true the get button is shown and rebound to onClicked_Get, and the disable icon is
	/// hidden. On false the button is hidden, its handlers are cleared and the icon is shown.
	/// </summary>
	public void set_Data(ref BBS_BeautyInfo info, int index)
	{
		mailid = info.uid;
		nickLabel.text = info.Nick;
		dateLabel.text = info.datetime;
		msgLabel.text = info.msg;
		isRead = info.isread;
		cnt = info.cnt;
		slotindex = info.index;

		if(isRead)
		{
			getButton.gameObject.SetActive(true);
			getButton.onClick.Clear();
			getButton.onClick.Add(new EventDelegate(onClicked_Get));
			disableIcon.gameObject.SetActive(false);
		}

		if(!isRead)
		{
			getButton.gameObject.SetActive(false);
			getButton.onClick.Clear();
			disableIcon.gameObject.SetActive(true);
		}
	}


    #region - DropDown -
    void onClicked_Visit()
	{
		Debug.Log("방문 클릭");
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(74), "(" + gui.nick.text + ") " + AManager.instance.get_CommonText(95), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Send_Visit), null );
	}
	
	/// <summary>
	/// Disabling the button component and clearing its handlers stops a second tap from sending
	/// another mail-get for the same mailid while the reply is pending.
	/// </summary>
	void onClicked_Get()
	{
		Debug.Log("예뻐요 수령.");

		getButton.enabled = false;
		Net_ST.I.Register(this);
		Net_ST.I.Call_MailGet(mailid);
		getButton.onClick.Clear();
	}
	
	void onClicked_Delete()
	{
		Debug.Log("슬롯 삭제");
		
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(429), AManager.instance.get_CommonText(430), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(request_maildelete), null );
	}

	/// <summary>
	/// Runs from the OK of the delete popup. Registering routes MAIL_DEL back to Event, and
	/// clearing the delete handlers keeps the row from sending the delete twice.
	/// </summary>
	void request_maildelete()
	{
		AManager.instance.cameraColliderDelay( 0.5f );
		Net_ST.I.Register(this);
		Net_ST.I.Call_MailDel(mailid);
		deleteButton.onClick.Clear();
	}

	void onClicked_AllGet()
	{
		Debug.Log("예뻐요 모두 받기.");
	}
	#endregion

	#region - EventFunction -
	void Send_Visit()
	{
		Debug.Log("친구방을 방문 합니다.");
		AManager.instance.cameraColliderDelay( 0.5f );
		//메뉴닫기
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

		// Starts the visit as a coroutine on this slot, using the nickname in nickLabel. The popup
		// text used gui.nick instead.
		StartCoroutine(BBS_Control.instance.RndFriendRoom(nickLabel.text) );

	}
	void Recived_RemoveDone()
	{
		Debug.Log("삭제 완료.");
		// Removal is by position, so slotindex must still point at this row's entry when the reply
		// arrives.
		Present_Control.instance.beautyList.RemoveAt(slotindex);
		BBS_Control.instance.Remove_BeautySlot(this);
	}
	void recived_GetMail(object obj)
	{
		Debug.Log("아이템 수령 받음.");

		// Shows the current BeautyValue as text in the present panel's count label.
		Present_Control.instance.UI.beautycntLabel.text = (AManager.instance.basic.BeautyValue).ToString();


		//수령받는 장면 연출하기
		disableIcon.gameObject.SetActive(true);
		getButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// The counters change locally before the call: BeautyValue 4 becomes 5 and "5" is sent under
	/// the key beauty, while mailCount drops by one. The VALUE_SET reply then goes to
	/// recived_GetMail.
	/// </summary>
	void request_BeautycntUp()
	{
		Net_ST.I.Register(this);
		AManager.GetManager().Userinfo.basic.BeautyValue ++;
		//예뻐요수령완료해서 예뻐요리스트 카운트 감소
		AManager.GetManager().Userinfo.mailCount -- ;

		//수정된 예뻐요 값을 기록
		Net_ST.I.Call_PrivateValSet("beauty", (AManager.GetManager().Userinfo.basic.BeautyValue).ToString() );
	}
	#endregion




	/// <summary>
	/// Clears the visit and delete click lists that OnEnable filled and drops those references
	/// before destroying the component.
	/// </summary>
	void OnDestroy()
	{
		visitButton.onClick.Clear();
		deleteButton.onClick.Clear();

		deleteButton = null;
		disableIcon = null;
		visitButton = null;

		Destroy(this);
	}

}
