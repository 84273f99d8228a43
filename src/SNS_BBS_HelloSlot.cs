/*
 * A greeting row. Awake looks up its labels, reply button and animation sprite by child path and
 * binds the reply handler, and set_Data copies nick, date and message into the labels. Reply,
 * visit and delete each open an OK/Cancel popup whose OK runs the matching Send_ method.
 * Send_Visit and Send_Delete only close the submenu, Send_Reply only logs, and Event handles no
 * message types.
 */
using UnityEngine;


public class SNS_BBS_HelloSlot : MonoBehaviour_Event
{
	public UILabel nickLabel;
	public UILabel dateLabel;
	public UILabel msgLabel;

	UIButton replyButton;
	NguiAnim replyAnim;

	void Awake()
	{
		nickLabel = transform.FindChild("UI/Labels/nick").GetComponent<UILabel>();
		dateLabel = transform.FindChild("UI/Labels/date").GetComponent<UILabel>();
		msgLabel = transform.FindChild("UI/Labels/msg").GetComponent<UILabel>();
		replyButton = transform.FindChild("UI/reply button").GetComponent<UIButton>();
		replyAnim = transform.FindChild("UI/Done Spr").GetComponent<NguiAnim>();

		// Added once in Awake without a prior Clear, so the reply button keeps a single handler
		// for the object's lifetime.
		replyButton.onClick.Add( new EventDelegate(onClicked_Reply));

	}
	public override void Event( MSG_TYPE _msg_type, object _msg)
	{
		switch(_msg_type)
		{
		}
	}
	public void set_Data(ref BBS_HelloInfo info)
	{
		nickLabel.text = info.Nick;
		dateLabel.text = info.datetime;
		msgLabel.text = info.msg;
	}



	#region - EventFunc -
	void onClicked_Visit()
	{
		Debug.Log("방문 클릭");
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(74), "(" + nickLabel.text + ") " + AManager.instance.get_CommonText(95), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Send_Visit), null );
	}
	void onClicked_Delete()
	{
		Debug.Log("삭제 클릭");
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(429), AManager.instance.get_CommonText(106), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Send_Delete), null );

	}
	void onClicked_Reply()
	{
		Debug.Log("답례 하기 클릭.");
		// Here the nickname is joined directly to common text 169, without the parentheses that
		// the visit prompt puts around it.
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(73), nickLabel.text + AManager.instance.get_CommonText(169), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(Send_Reply), null );
	}
	#endregion

	#region - Send&Recived -
	void Send_Visit()
	{
		//친구 방 방문 메시지
		Debug.Log("친구방을 방문 합니다.");
		//메뉴닫기
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

	}
	void Send_Delete()
	{
		Debug.Log("이 슬롯을 삭제합니다.");
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}
	void Send_Reply()
	{
		UnityEngine.Debug.Log("답례하기 클릭함.");

	}
	#endregion Send&Recived

	/// <summary>
	/// Only the three labels are nulled before the component destroys itself.
	/// </summary>
	void OnDestroy()
	{
		nickLabel = dateLabel = msgLabel = null;
		Destroy(this);
	}
}
