/*
 * Runs the dressing-room screen. Awake registers the static Instance, creates the three event
 * handlers and a paused save-effect sprite, and Start fills the labels and per-style counts. Open
 * slides the panel in, closes the top menu and selects the first tab. A selected tab sets
 * menuState, and CreateItem rebuilds pooled rows from SelectData. Save, reset, sell and extend
 * actions change the shared user data and refresh the view. Close writes parts and basic info to
 * JSON, resets worn parts, waits for the next screen if one is needed, then Release tears
 * everything down.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using PathologicalGames;
using DocsPin;

public class MyRoom : MonoBehaviour
{
	/// <summary>
	/// Tab order matters here. OnClickTab casts a tab's index in tabObjList to this enum, so
	/// tabObjList must list the tabs in this same order.
	/// </summary>
	public enum E_MENUSTATE
	{
		_HAIR_ACC = 0,
		_HAIR,
		_TOP,
		_BOTTOM,
		_LHAND_ACC,
		_RHAND_ACC,
		_END,
	}

	[System.Serializable]
	public class NGUILink
	{
		public UILabel buttonReset;
		public UILabel buttonSave;
		public UILabel buttonHelp;
		public UILabel count;
		public UILabel[] style;

		public UILabel penCount;
		public UILabel hintCount;
		public UILabel bookmarkCount;
	}

	public delegate void delegateSetSlotCount();

	/// <summary>
	/// Set in Awake and set back to null in Release.
	/// </summary>
	public static MyRoom Instance = null;
	private int valueCount;
	public NguiAnim Anim;
	private GamePlay_Base parent;
	public GamePlay_Base Parent
	{
		get
		{
			if (parent == null) {
				parent = AManager.GetManager().GetComponent<GamePlay_Base> ();
			}
			return parent;
		}
	}
	
	private Transform root;

	/// <summary>
	/// Bound to SetSlotCount in Open. Done_SellPartsItem invokes it through the base UI's MyRoom
	/// reference to refresh the owned/max label.
	/// </summary>
	public delegateSetSlotCount CallSlotCount;
	public IDictionary<PartsLink.PARTS, UIAtlas> partsAtlas;

	public Parts_Event Parts_Event = null;
	public Normal_Event Normal_Event = null;
	public Save_Puton savePutOn_Event = null;

	public E_MENUSTATE menuState = E_MENUSTATE._HAIR_ACC;
	public SpawnPool poolList;

	public GameObject grid;
	public GameObject scrollView;
	public List<GameObject> tabObjList;
	public NGUILink gui;
	
	/// <summary>
	/// Save-effect sprite: created paused in Awake, replayed by OnClickSave, destroyed in Release.
	/// </summary>
	private AF_SPRITE_ANI AF_Ani = null;
	
	void Awake()
	{
		Instance = this;
		
		((GamePlay_Base)GameManager.Instance.baseUI).setSceneName(AManager.instance.get_CommonText(438));
		root = GameObject.Find ("UI Root").transform;
		
		Parts_Event = new Parts_Event ();
		Normal_Event = new Normal_Event ();
		savePutOn_Event = new Save_Puton ();
		
		GameObject child = new GameObject ("SaveSpb");
		child.transform.parent = transform;
		child.transform.position = Vector3.zero;
		
		AF_Ani = child.AddComponent<AF_SPRITE_ANI>();
		AF_Ani.m_visual_id = 40001;
		AF_Ani.m_mesh_name = "myroom.spb";
		// Auto update stays off until OnClickSave restarts playback from frame 0.
		AF_Ani.m_isAutoUpdate = false;
		
		AF_Ani.m_isLoop = false;
		AF_Ani.m_isPause = false;
		AF_Ani.gameObject.layer = LayerMask.NameToLayer ("System");
		
		// Reparenting moves the sprite out from under this object. That is why Release has to
		// destroy its gameObject explicitly instead of relying on Destroy(gameObject).
		AF_Ani.transform.parent = AManager.GetManager().transform.FindChild ("Root").transform;
		AF_Ani.transform.localPosition = VVector3.GetVector3 (-224, 0, 0);
		AF_Ani.transform.localScale = Vector3.one;
	}

	void Start()
	{
		Debug.logger.Log (JalratoDebug.START, name);
		
		SetLabel ();
		SetStyleCount ();
	}

	void SetLabel()
	{
		gui.buttonReset.text = AManager.instance.get_CommonText (8);
		gui.buttonSave.text = AManager.instance.get_CommonText (258);
		gui.buttonHelp.text = AManager.instance.get_CommonText (373);

		gui.penCount.text 	= GameManager.Instance.Userinfo.basic.Pen.ToString();
		gui.hintCount.text 	= AManager.instance.normalitem.GetNormalItems [3].Count.ToString ();
		gui.bookmarkCount.text = AManager.GetManager ().Userinfo.normalitems.GetNormalItems [12].Count.ToString ();
	}

	/// <summary>
	/// Tallies owned parts per style, using the style's enum value as an index, so every style
	/// value must be below gui.style.Length. Each label gets the style colour and text entry 32
	/// plus its index, followed by the count. For example, two parts of style 1 show text 33 then "
	/// 2".
	/// </summary>
	void SetStyleCount()
	{
		List<PartsSlotInfo> tmp = AManager.GetManager().Userinfo.partsitems.GetPartItems;
		
		int[] value = new int[gui.style.Length];
		for (int i = 0; i < tmp.Count; i++) {
			value[(int)tmp[i].Style.itemstyle]++;
		}
		
		for (int i = 0; i < gui.style.Length; i++) {
			gui.style[i].color = AManager.instance.GetStyleColor((ENUM_GROUP.PARTS_STYLE)i);
			string tmpStr = AManager.instance.get_CommonText (32 + i);
			gui.style[i].text = tmpStr + " " + value[i];
		}
	}

	/// <summary>
	/// Shows owned parts against capacity. For example, 18 owned with InvenMax 30 gives "18 / 30".
	/// </summary>
	public void SetSlotCount()
	{
		int ownCnt = AManager.instance.partsitem.MyAllParts.Count;
		int maxCnt = AManager.instance.basic.InvenMax;
		gui.count.text = ownCnt + " / " + maxCnt;
	}
	
	/// <summary>
	/// Buying is allowed only while the owned count is below InvenMax. An equal count already
	/// counts as full.
	/// </summary>
	public bool get_CandoBuy()
	{
		if( AManager.instance.basic.InvenMax <= AManager.instance.partsitem.MyAllParts.Count )
		{
			return false;
		}
		return true;
	}
	
	public void set_TopInfo(bool stat)
	{
		parent.TopInfo.Open ();
	}
	
	public void Open()
	{
		if(Anim != null)Anim.MoveIn();
		// StartCoroutine runs OpenTopMenu up to its first yield right away, so Parent is resolved
		// before parent.TopInfo is used below.
		StartCoroutine (OpenTopMenu ());

		Avata_Manager.instance.Infomation_Open();
		TweenPosition.Begin(Live2d_Manager.instance.Live2dAvatar.gameObject, 0.3f, VVector3.GetVector3(-220,67,0));

		CallSlotCount = new delegateSetSlotCount(SetSlotCount);
		CallSlotCount.Invoke();
		
		AManager.GetManager().SceneStack.Peek().Push (ENUM_GROUP.SUBMENU.MYROOM);
		parent.TopInfo.topInfoAnim.MoveIn();

		// Every tab is switched off first, then the first one on, so exactly one tab starts
		// selected.
		for(int i=0; i<tabObjList.Count; i++)
		{
			tabObjList[i].GetComponent<UIToggle>().Set(false);
		}
		tabObjList[0].GetComponent<UIToggle>().Set(true);
	}
	
	/// <summary>
	/// Recomputes style counts and stats, shows the model again and rebuilds the rows for the
	/// current tab.
	/// </summary>
	public void Reseting()
	{
		SetStyleCount ();
		Avata_Manager.instance.StatInfomation.SetStats ();
		Live2d_Manager.instance.MODEL.ObjectView (true);
		StartCoroutine (CreateItem ());
	}

	/// <summary>
	/// The top menu's Close runs as a coroutine on the top menu itself. TopInfo opens 0.2 s after
	/// that close begins.
	/// </summary>
	IEnumerator OpenTopMenu()
	{
		Parent.top_Menu.StartCoroutine( Parent.top_Menu.Close() );
		yield return new WaitForSeconds(0.2f);
		set_TopInfo(false);
	}
	
	/// <summary>
	/// Reacts only to a toggle turning on, so the off event from the previously selected tab does
	/// nothing. FindIndex gives -1 for an object not in tabObjList.
	/// </summary>
	public void OnClickTab(GameObject obj)
	{
		bool state = obj.GetComponent<UIToggle>().value;
		
		if(state == true)
		{
			menuState = (E_MENUSTATE)tabObjList.FindIndex(delegate(GameObject x) {return x.gameObject.Equals(obj);});
			
			Debug.logger.Log ("OnClickTab : " + menuState + " / " + obj.name );
			
			StartCoroutine (CreateItem ());
		}
	}

	/// <summary>
	/// Returns all pooled rows, then spawns one MyRoomItem per selected part. It resets each row's
	/// local transform so UIGrid.Reposition can lay the rows out. The loading overlay ends one
	/// frame after the grid and scroll view are reset.
	/// </summary>
	IEnumerator CreateItem()
	{
		ScreenManager.Instance.StartLoading (E_LOADING._ICON);
	
		poolList.DespawnAll ();
		
		List<PartsSlotInfo> selectList = SelectData (menuState);
		
		for(int i=0; i<selectList.Count; i++)
		{
			Transform tr = poolList.Spawn ("MyRoomItem");
			tr.parent = grid.transform;
			tr.localPosition = Vector3.zero;
			tr.localRotation = Quaternion.identity;
			tr.localScale = Vector3.one;
			
			MyRoomItem item = tr.GetComponent<MyRoomItem>();
			
			item.infoParts = selectList[i];
			item.menuState = MyRoomItem.E_MENUSTATE._MYROOM;
			item.itemType = MyRoomItem.E_TYPE._PARTS;
			
			item.Setting();
		}

		grid.GetComponent<UIGrid>().Reposition();
		scrollView.GetComponent<UIScrollView>().ResetPosition();
		yield return null;

		ScreenManager.Instance.EndLoading ();
	}
	
	/// <summary>
	/// Keeps parts whose type matches menuState. Unworn parts are sorted with CompareItem, and the
	/// worn one goes first. If several matching parts are worn, only the last one found is listed.
	/// Example: unworn parts of style 2 and 0 plus worn part W gives W, style 0, style 2.
	/// </summary>
	List<PartsSlotInfo> SelectData(E_MENUSTATE state)
	{
		List<PartsSlotInfo> list = new List<PartsSlotInfo> ();
		List<PartsSlotInfo> allList = GameManager.Instance.Userinfo.partsitems.GetPartItems;
		
		int idx = -1;
		for(int i=0; i<allList.Count; i++)
		{
			if(ConvertItemType(menuState) == allList[i].itemtype)
			{
				if(allList[i].isPutOn)
					idx = i;
				else
					list.Add(allList[i]);
			}
		}

		if (list.Count > 0) {
			list.Sort(CompareItem);

			if(idx > -1)
				list.Insert (0, allList [idx]);
		}
		else
		{
			if(idx > -1)
			{
				if(ConvertItemType(menuState) == allList[idx].itemtype)
				{
					if(allList [idx].isPutOn)
						list.Insert (0, allList [idx]);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Orders parts by style ascending, then by Idx ascending. Equal style and Idx return 0.
	/// </summary>
	int CompareItem(PartsSlotInfo x, PartsSlotInfo y)
	{
		if(x.Style.itemstyle < y.Style.itemstyle)	return -1;
		else if( x.Style.itemstyle > y.Style.itemstyle ) return 1;
		else
		{
			if(x.Idx < y.Idx) return -1;
			else if (x.Idx > y.Idx) return 1;
			else return 0;
		}
	}
	
	/// <summary>
	/// Maps each tab to its item type. _END keeps the HAIRACCESSORY default.
	/// </summary>
	ENUM_GROUP.ITEMTYPE ConvertItemType(E_MENUSTATE state)
	{
		ENUM_GROUP.ITEMTYPE tmp = ENUM_GROUP.ITEMTYPE.HAIRACCESSORY;
		switch( state )
		{
		case E_MENUSTATE._HAIR_ACC:		tmp = ENUM_GROUP.ITEMTYPE.HAIRACCESSORY;	break;
		case E_MENUSTATE._HAIR:			tmp = ENUM_GROUP.ITEMTYPE.HAIR;				break;
		case E_MENUSTATE._TOP:			tmp = ENUM_GROUP.ITEMTYPE.TOPS;				break;
		case E_MENUSTATE._BOTTOM:		tmp = ENUM_GROUP.ITEMTYPE.BOTTOM;			break;
		case E_MENUSTATE._LHAND_ACC:	tmp = ENUM_GROUP.ITEMTYPE.LEFT_HAND;		break;
		case E_MENUSTATE._RHAND_ACC:	tmp = ENUM_GROUP.ITEMTYPE.RIGHT_HAND;		break;
		}
		return tmp;
	}

	public void OnClickExtend()
	{
		Debug.logger.Log ("OnClickExtend");
		
		int userSlot = AManager.instance.basic.InvenMax;
		int limitSlot = AManager.invenLimit;
		
		// 확장 슬롯으로 체크
		int calcSlot = userSlot + 6;
		
		// The check adds 6 to the current capacity. For example, with InvenMax 30 and a limit of
		// 35, 36 is over and a notice showing the limit appears. A limit of 36 lets the purchase
		// go on.
		if( calcSlot > limitSlot )
		{
			Debug.logger.Log("compare : " + calcSlot + " / limit : " + limitSlot);
			
			string msg = AManager.instance.get_CommonText(249) + 
						 AManager.instance.get_CommonText(444) + " " + 
						 limitSlot.ToString();
			
			PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), msg, ENUM_GROUP.POPUPTYPE.OK);
			return;
		}
		
		// The popup is spawned from the pool only while its instance is inactive.
		// PopupItem.Instance must already exist, since its gameObject is read here.
		if(PopupItem.Instance.gameObject.activeInHierarchy == false)
		{
			Transform tr = poolList.Spawn ("PopupItem");
			tr.parent = GameManager.Instance.transform.FindChild ("Root").transform;
			tr.localPosition = Vector3.zero;
			tr.localRotation = Quaternion.identity;
			tr.localScale = Vector3.one;
		}
		
		// text
		string message = AManager.instance.get_CommonText(209);
		// Looks up the ETC item with Idx 7, the same index BuyInventory passes to ItemManager.Buy.
		ItemSlotInfo info = AManager.mapItemlist[ENUM_GROUP.ITEMTYPE.ETC].Find(delegate(ItemSlotInfo x) { return x.Idx == 7; });
		
		List<EventDelegate> eventDele = new List<EventDelegate> ();
		eventDele.Add( new EventDelegate( BuyInventory ) );

		PopupItem.Instance.Open (message, info, eventDele);
	}

	void BuyInventory()
	{
		ItemManager.Instance.Buy (7);
	}
	
	public IEnumerator Close()
	{
		// Parts and basic info are written to JSON before OnClickReset clears the worn parts and
		// reloads save data.
		AManager.JsonSerialize<UserInfomation_PartsItem> (AManager.GetManager ().Userinfo.partsitems, AManager.PARTSITEM_PATH);
		AManager.JsonSerialize<UserInfomation_BasicInfo> (AManager.GetManager ().Userinfo.basic, AManager.BASIC_PATH);
		
		if(Anim != null)Anim.MoveOut();
		if (Parent.TopInfo.topInfoAnim.isState)
			Parent.TopInfo.topInfoAnim.MoveOut ();

		StartCoroutine (AvatarMoving ());
		StartCoroutine (parent.Camera_Collider (1f));
		
		OnClickReset ();

		// With other panels queued and no story mode among them, release happens at once. If story
		// mode is queued, the avatar is hidden and storyOpen is awaited first. With an empty
		// queue, catsleOpen is awaited first.
		if (AManager.GetManager ().SceneStack.Peek ().queuePanel.Count > 0) {
			if (!AManager.GetManager ().SceneStack.Peek ().queuePanel.Contains(ENUM_GROUP.SUBMENU.STORYMODE)) {
				Release ();
			} else {
				Live2d_Manager.instance.Live2dAvatar.SetActive (false);
				yield return StartCoroutine(Parent.storyOpen ());
				Release ();
			} 
		}
		else
		{
			yield return StartCoroutine (Parent.catsleOpen (string.Empty));
			Release();
		}
	}
	
	/// <summary>
	/// Tweens the avatar over 0.3 s to x = -10, against x = -220 in Open. The coroutine finishes on
	/// its first step.
	/// </summary>
	IEnumerator AvatarMoving()
	{
		TweenPosition.Begin(Live2d_Manager.instance.Live2dAvatar, 0.3f, VVector3.GetVector3(-10,67,0));

		yield break;
	}
	
	public void OnClickClose()
	{		
		AManager.instance.cameraColliderDelay(0.25f);
		AManager.GetManager ().SubMenuPop (ENUM_GROUP.SUBMENU.UNKNOW);
	}
	
	public void Recived_ItemMenuBtn(PartsLink.PARTS links)
	{
		Debug.logger.Log (JalratoDebug.FUNC, "Recived_ItemMenuBtn : " + links);
		Debug.logger.Log (JalratoDebug.VALUE, Item_Manager.instance.ModeState);
			
		Item_Manager.instance.Call_TabList(links, Item_Manager.instance.ModeState);
	}

	/// <summary>
	/// Clears the worn-parts dictionary, then reloads saved data into the model. The view is
	/// cleared with false before load_SaveData and with true after it. The StatInfomation null
	/// check lets this run before stats exist.
	/// </summary>
	public void OnClickReset()
	{
		Debug.logger.Log (JalratoDebug.FUNC, "OnClickReset");

		AManager.instance.cameraColliderDelay(0.5f);
		if(Avata_Manager.instance.StatInfomation!=null)Avata_Manager.instance.StatInfomation.SetStats ();
		AManager.GetManager ().Userinfo.partsitems.GetPutOnParts.Clear ();
		Live2d_Manager.instance.MODEL.VIEW.Clear (false);
		Live2d_Manager.instance.load_SaveData ();
		Live2d_Manager.instance.MODEL.VIEW.Clear (true);
	}

	public void OnClickHelp()
	{
		AManager.instance.cameraColliderDelay (0.2f);
		((GamePlay_Base)AManager.GetManager ().baseUI).Open_Help (ENUM_GROUP.SUBMENU.MYROOM);
	}

	/// <summary>
	/// Commits worn parts to user info and sends the put-on request. It then rebuilds the rows from
	/// the updated data and replays the save effect from frame 0.
	/// </summary>
	public void OnClickSave()
	{
		Debug.logger.Log (JalratoDebug.FUNC, "OnClickSave");
		AManager.instance.cameraColliderDelay (1f);
		
		AManager.GetManager ().Userinfo.Save_PutOnParts ();

		savePutOn_Event.request_Puton();

		StartCoroutine (CreateItem ());
		
		AF_Ani.gameObject.SetActive(true);
		AF_Ani.SetFrame(0);
		AF_Ani.m_isAutoUpdate = true;
		AF_Ani.m_isPause = false;
	}
	
	/// <summary>
	/// Releases the helper and the save sprite, clears Instance, then releases and drops each event
	/// handler before destroying the component and its object.
	/// </summary>
	public void Release()
	{
		if(MyRoom_UseNormal.inst != null)
		{
			MyRoom_UseNormal.inst.Release ();
		}
		
		if (AF_Ani != null)
		{
			Destroy(AF_Ani.gameObject);
			AF_Ani = null;
		}
		
		Instance = null;
		
		this.Normal_Event.Release ();
		this.Normal_Event = null;
		
		this.Parts_Event.Release ();
		this.Parts_Event = null;
		
		savePutOn_Event.Release ();
		savePutOn_Event = null;
		
		parent = null;
		Destroy (this);
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Sell_Price must parse as an int. It is added to Coins, and the top menu receives its
	/// absolute value. The new gold is sent after Normal_Event is registered with Net_ST.
	/// </summary>
	public void Done_SellPartsItem(PartsSlotInfo obj)
	{
		AManager.GetManager ().Userinfo.basic.Coins += int.Parse (obj.Sell_Price);
		
		((GamePlay_Base)AManager.GetManager ().baseUI).top_Menu.SetCoin (System.Math.Abs (int.Parse (obj.Sell_Price)));
		
		Net_ST.I.Register (this.Normal_Event);
		Net_ST.I.Call_PrivateValSet ("gold", AManager.GetManager ().Userinfo.basic.Coins.ToString ());
		
		AManager.GetManager ().Userinfo.partsitems.Remove_PartsItem (obj);
		
		AManager.GetManager ().SubMenuPop (ENUM_GROUP.SUBMENU.UNKNOW);

		// 아이템, 착장 정보 업데이트
		if (Item_Manager.instance.activeParts != null) {
			// If the active part was worn, PutOnParts is called with the sold part. If it was only
			// toggled on, the backup part for its type is equipped, and a failed lookup is caught
			// and logged.
			if (Item_Manager.instance.activeParts.infodata.isPutOn) {
				Item_Manager.instance.PutOnParts(ref obj);
			}
			else {
				if (Item_Manager.instance.activeParts.toggle.value) {
					Debug.Log("토글상태가 켜져 있는 상태.");
					// 토글o, 착장state - 무조건 기본 착장을 입혀야 한다.(무조건 기본 착장으로 인벤 갱신 필요!!)
					try {
						
						Avata_Manager.instance.setEquip(AManager.GetManager ().Userinfo.partsitems.BackUpParts[Item_Manager.instance.activeParts.infodata.itemtype],
						                                ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts,
						                                ENUM_GROUP.Mode.INVEN);
						
					} catch (System.Exception) {
						Debug.LogError("아이템스타일이 존재하지 않습니다.");
					}
				}
			}
		}
		// PartsItemList, PuttedOnParts list 갱신 저장
		Net_ST.I.Call_PrivateValSet( "all_parts", AManager.instance.ListToString( AManager.GetManager().Userinfo.partsitems.MyAllParts ) );
		Net_ST.I.Call_PrivateValSet( "puton_parts", AManager.instance.ListToString( AManager.GetManager().Userinfo.partsitems.MyPutOnParts ) );
		
		// Refreshes the owned/max label only while the room is open, through the delegate bound in
		// Open.
		if (((GamePlay_Base)AManager.GetManager ().baseUI).MyRoom != null)	((GamePlay_Base)AManager.GetManager ().baseUI).MyRoom.CallSlotCount.Invoke ();

		// Clears the selection and rebuilds the parts grid. The model is shown again after
		// OnClickSell hid it.
		if (Item_Manager.instance.activeParts != null)
			Item_Manager.instance.activeParts.toggle.Set (false);
		Item_Manager.instance.activeParts = null;
		Item_Manager.instance.partsGrid.Reset (ref Item_Manager.instance.sortPartList);
		Live2d_Manager.instance.MODEL.ObjectView (true);
	}
}
