/*
 * Runs a popup that consumes one normal item to raise the player's pen, heart or inventory
 * capacity through server calls. Open fills the icon, description and counts, and from the item
 * index picks the request that OK will send. Server replies reach Event, which on VALUE_SET runs
 * whatever CallBack the previous step stored, so the chain goes request, then the matching
 * received handler, then request_Normal, then Done. The heart path differs: its VALUE_ADD reply
 * calls recived_Heart directly. Done updates the slot and closes the popup after a delay.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
using ENUM_GROUP;using System;
public class MyRoom_UseNormal : MonoBehaviour_Event
{
	public static MyRoom_UseNormal inst;
	delegate void delegateCallBack();

	/// <summary>
	/// Holds the step to run on the next VALUE_SET reply. Each stage replaces it, first with the
	/// received handler and then with Done.
	/// </summary>
	delegateCallBack CallBack;
	/// <summary>
	/// Set by Open from the index and cleared after one OK press, so further presses send nothing
	/// until Open runs again.
	/// </summary>
	delegateCallBack RequestCall;

	UISprite icon;
	UILabel descriptLabel;
	UILabel countLabel;
	UILabel addCountLabel;

	int addcount = 0;
	int count;
	/// <summary>
	/// The new absolute value computed by a request; the pen and closet handlers write it into
	/// basic once the server replies.
	/// </summary>
	int total;

	UIButton okBtn;
	UIButton cancelBtn;

	NguiAnim addlabelAnim;
	NguiAnim thisAnim;

	ItemSlotObject slotObject;
	/// <summary>
	/// Passed by ref to Remove_NormalItem, so that call may change it.
	/// </summary>
	int itemIdx;

	void Awake ()
	{
		inst = this;

		icon = transform.FindChild("Data/Icon").GetComponent<UISprite>();
		descriptLabel = transform.FindChild("Data/Desc Label").GetComponent<UILabel>();
		countLabel = transform.FindChild("Data/Count Label").GetComponent<UILabel>();
		addCountLabel = transform.FindChild("Data/root/Label").GetComponent<UILabel>();
		addlabelAnim = addCountLabel.GetComponent<NguiAnim>();

		okBtn = transform.FindChild("Button/Use").GetComponent<UIButton>();
		cancelBtn = transform.FindChild("Button/Cancel").GetComponent<UIButton>();

		okBtn.onClick.Add(new EventDelegate(onClicked_OK));
		cancelBtn.onClick.Add(new EventDelegate(onClicked_Cancel));

		// The popup starts hidden, placed under the manager's Root at a fixed position on the
		// System layer; Open reactivates it.
		inst.gameObject.SetActive(false);
		inst.transform.parent = AManager.GetManager().transform.FindChild("Root").transform;
		inst.transform.localPosition = VVector3.GetVector3(-38f, 0f, 289f);
		inst.gameObject.layer = LayerMask.NameToLayer("System");

		thisAnim = GetComponent<NguiAnim>();
	}

	#region 초기화
	void Start ()
	{
		Debug.logger.Log(JalratoDebug.START, name + "/MyRoom_UseNormal");
		SetLabel();
	}

	void SetLabel ()
	{
		gui.title.text = AManager.instance.get_CommonText(261);
		gui.now.text = AManager.instance.get_CommonText(262);

		gui.buttonOk.text = AManager.instance.get_CommonText(13);
		gui.buttonCancel.text = AManager.instance.get_CommonText(14);
	}
#endregion

	#region UI Open/Close
	public void Open (int idx, ItemSlotObject obj)
	{
		addlabelAnim.MoveOut();

		slotObject = obj;
		itemIdx = idx;

		ItemSlotInfo _itemSlot = slotObject.infodata;
		icon.spriteName = _itemSlot.IconName;
		icon.MakePixelPerfect();

		// Rejoins the words with two spaces after each word, trailing ones included, so "a b"
		// becomes "a  b  ".
		string[] slist = _itemSlot.Description.Split(' ');
		string desc = string.Empty;
		for (int i = 0; i < slist.Length; i++ ) desc += slist[i] + "  ";
		descriptLabel.text = desc;

		addcount = _itemSlot.AddValue;
		addCountLabel.text = "+" + addcount.ToString();

		// The index picks the resource: 1–2 pen, 4–6 heart, 7–9 closet. Any other index leaves
		// count and RequestCall as the previous Open set them.
		switch(idx)
		{
			case 1 : case 2 :
				icon.spriteName = "pen_icon";
				icon.MakePixelPerfect();

				count = AManager.instance.basic.Pen;
				RequestCall = new delegateCallBack(request_Pen);
				break;

			case 4 : case 5 : case 6 :
				icon.spriteName = "HP_icon";
				icon.MakePixelPerfect();

				count = AManager.instance.basic.Heart;
				RequestCall = new delegateCallBack(request_Heart);
				break;

			case 7 : case 8 : case 9 :
				icon.spriteName = "Cabinet_L";
				icon.MakePixelPerfect();

				count = AManager.instance.basic.InvenMax;
				RequestCall = new delegateCallBack(request_Closet);
				break;
		}
		countLabel.text = count.ToString();

		gameObject.SetActive(true);
		thisAnim.MoveIn();

		// Registers this submenu on the top scene's stack, which onClicked_Cancel pops.
		AManager.GetManager().SceneStack.Peek().Push(SUBMENU.NORMAL_ITEMUSE);
	}
	
	/// <summary>
	/// Looks the item up in the ETC item map instead of a slot. slotObject is null here, so Done
	/// changes no slot count.
	/// </summary>
	public void Open(int idx)
	{
		addlabelAnim.MoveOut();
		
		slotObject = null;
		itemIdx = idx;
		ItemSlotInfo _itemSlot = AManager.mapItemlist[ITEMTYPE.ETC][idx];
		icon.spriteName = _itemSlot.IconName;
		icon.MakePixelPerfect();
		

		string[] slist = _itemSlot.Description.Split(' ');
		string desc = string.Empty;
		for (int i = 0; i < slist.Length; i++ ) desc += slist[i] + "  ";
		descriptLabel.text = desc;

		addcount = _itemSlot.AddValue;
		addCountLabel.text = "+" + addcount.ToString();

		switch(idx)
		{
			case 1 : case 2 :
				icon.spriteName = "pen_icon";
				icon.MakePixelPerfect();
				
				count = AManager.instance.basic.Pen;
				RequestCall = new delegateCallBack(request_Pen);
				break;
				
			case 4 : case 5 : case 6 :
				icon.spriteName = "HP_icon";
				icon.MakePixelPerfect();
				
				count = AManager.instance.basic.Heart;
				RequestCall = new delegateCallBack(request_Heart);
				break;
				
			case 7 : case 8 : case 9 :
				icon.spriteName = "Cabinet_L";
				icon.MakePixelPerfect();
				
				count = AManager.instance.basic.InvenMax;
				RequestCall = new delegateCallBack(request_Closet);
				break;
		}
		countLabel.text = count.ToString();
		
		gameObject.SetActive(true);
		thisAnim.MoveIn();
		
		AManager.GetManager().SceneStack.Peek().Push(SUBMENU.NORMAL_ITEMUSE);
	}

	public IEnumerator Closed ()
	{
		AManager.instance.cameraColliderDelay(0.5f);

		thisAnim.MoveOut();
		transform.GetComponent<Animation>().Play();

		// Waits for the close animation before hiding the object, so the caller must run this as a
		// coroutine.
		yield return new WaitForSeconds(0.35f);
		gameObject.SetActive(false);
	}
#endregion

	#region Server 메시지 처리
	public override void Event(MSG_TYPE _msg_type, object _msg)
	{
		string ret = string.Empty;

		switch(_msg_type)
		{
			case MSG_TYPE.VALUE_SET :
				ret = ((MSG_paser)_msg).NextTocken();
				if(CallBack != null) CallBack();
				break;

			case MSG_TYPE.VALUE_ADD :
				ret = ((MSG_paser)_msg).NextTocken();
				// The first ':'-separated part is the new heart value. recived_Heart parses it as
				// an int, so a non-numeric token throws.
				string[] sList = ret.Split(':');
				recived_Heart(sList[0]);

				break;

			default : AManager.instance.Server_ErrorMsg(_msg_type, _msg); break;
		}	
	}
#endregion

	#region UI Event
	void onClicked_OK ()
	{
		AManager.instance.cameraColliderDelay(0.5f);

		if(RequestCall != null) RequestCall();
		RequestCall = null;
	}
	
	void onClicked_Cancel ()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		
		AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);
	}
#endregion

	#region Pen, Heart, Closet 증가 요청
	void request_Pen ()
	{
		CallBack = new delegateCallBack(recived_Pen);

		total = 0;
		// The pen is sent as an absolute value: with addcount 5 and Pen 20, the server is asked to
		// set "pen" to 25.
		total = addcount + AManager.instance.basic.Pen;

		Net_ST.I.Register(this);
		Net_ST.I.Call_PrivateValSet("pen", total.ToString());
		
		Debug.Log("Pen Total : " + total);
	}

	void request_Heart ()
	{
		// At 100 hearts or more nothing is sent. RequestCall is still cleared, so OK stays
		// inactive until the popup reopens.
		if(AManager.instance.basic.Heart >= 100) return;

		total = 0;
		total = addcount + AManager.instance.basic.Heart;

		Net_ST.I.Register(this);
		// Hearts are sent as an increment, not as total, which is only logged here.
		Net_ST.I.Call_PrivateValAdd("heart", addcount.ToString());

		Debug.Log("Heart Total : " + total);
	}

	void request_Closet ()
	{
		CallBack = new delegateCallBack(recived_Closet);

		total = 0;
		total = addcount + AManager.instance.basic.InvenMax;
		
		Net_ST.I.Register(this);
		Net_ST.I.Call_PrivateValSet("inven_max", total.ToString());

		Debug.Log("Closet Total : " + total);
	}
#endregion

	#region Pen, Heart, Closet 응답 수신
	void recived_Pen ()
	{
		UserInfomation_BasicInfo _basic = AManager.instance.basic;
		// Writes the confirmed total back into the manager's user info so later reads of basic see
		// the new pen count.
		_basic.Pen = total;
		AManager.GetManager().Userinfo.basic = _basic;

		countLabel.text = total.ToString();

		request_Normal();
	}

	void recived_Heart (string heart)
	{
		UserInfomation_BasicInfo _basic = AManager.instance.basic;
		_basic.Heart = int.Parse(heart);
		AManager.GetManager().Userinfo.basic = _basic;

		countLabel.text = _basic.Heart.ToString();

		request_Normal();
	}

	void recived_Closet ()
	{
		UserInfomation_BasicInfo _basic = AManager.instance.basic;
		_basic.InvenMax = total;
		AManager.GetManager().Userinfo.basic = _basic;

		// The inventory maximum changed, so the room's slot count is refreshed.
		MyRoomTest.instance.SetSlotCount();

		countLabel.text = total.ToString();
		
		request_Normal();
	}
#endregion

	#region normalItem 감소 요청
	void request_Normal ()
	{
		// The VALUE_SET reply for normal_items will run Done.
		CallBack = new delegateCallBack(Done);

		// One of the item is removed locally before the whole serialized list is sent to the
		// server.
		AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref itemIdx, 1);
		string normalitemString = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();
		Net_ST.I.Call_PrivateValSet("normal_items", normalitemString);
	}
#endregion

	void Done ()
	{
		Debug.Log("완료");

		AManager.instance.cameraColliderDelay(1f);

		addlabelAnim.MoveOut();

		if (slotObject != null)
		{
			// Decrements the slot's count and redraws it at its array position.
			slotObject.infodata.Count--;
			slotObject.WriteItemData(slotObject.infodata, slotObject.infodata.Arraypos, 0f);
		}
		// Moves the "+N" label to y 62 over 0.4 seconds as the gain is shown.
		TweenPosition.Begin(addCountLabel.gameObject, 0.4f, VVector3.GetVector3(addCountLabel.transform.position.x, 62f, 0f));

		addlabelAnim.MoveIn();

		// Closes through the cancel handler after 0.8 seconds, giving the label animation time to
		// play.
		Invoke("onClicked_Cancel", 0.8f);
	}

	#region Release
	/// <summary>
	/// Clears the cached references and destroys only this component; the game object stays.
	/// </summary>
	public void Release ()
	{
		Debug.logger.Log("Release : " + name);

		inst = null;

		icon = null;
		descriptLabel = null;
		countLabel = null;
		addCountLabel = null;

		okBtn = null;
		cancelBtn = null;

		addlabelAnim = null;

		CallBack = null;

		Destroy(this);
	}
#endregion

	#region UI 바인딩
	/// <summary>
	/// Labels assigned in the inspector; SetLabel fills them with common texts in Start.
	/// </summary>
	[System.Serializable]
	public class NGUILink
	{
		public UILabel title;
		public UILabel now;
		public UILabel buttonOk;
		public UILabel buttonCancel;
	}

	public NGUILink gui;
#endregion
}
