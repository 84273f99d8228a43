/*
 * Drives the shop screen. Opening it slides the panel and the avatar in, closes the top menu and
 * pushes the shop onto the current scene stack entry, then selects the first tab. Each tab change
 * returns the pooled grid entries and refills the grid: the item tab gets two fixed draw entries
 * followed by chosen normal items, and every other tab gets the shop-open parts of its item type,
 * with the equipped part first. Currency counts, per-style owned counts and slot usage are read
 * from the shared managers on start and again in Reseting. Close puts the avatar back in its saved
 * parts, waits for the next screen to open, and then calls Release to destroy the shop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System;
using Newtonsoft.Json;
using PathologicalGames;

public class Shop : MonoBehaviour
{
	/// <summary>
	/// 싱글톤 선언
	/// </summary>
	public static Shop Instance = null;

	#region Delegate ------------------------------------------------------------------------------------------
	// ? 슬롯 갯수 카운트하는 딜리게이트
	public delegate void delegateSetSlotCount();
	#endregion ------------------------------------------------------------------------------------------

	#region NGUI Anim ------------------------------------------------------------------------------------------

	private int valueCount;
	[SerializeField]
	public NguiAnim Anim;

	#endregion ------------------------------------------------------------------------------------------

	// 월드 좌표를 scene 좌표로 변경하기 위해 UI root 오브젝트를 가져옴
	private UnityEngine.Transform root;

	private GamePlay_Base parent;
	/// <summary>
	/// Looked up from the manager on first access and cached. Release nulls the field so a later
	/// access looks it up again. Some methods read the field directly, so they rely on this getter
	/// having run first.
	/// </summary>
	public GamePlay_Base Parent
	{
		get
		{
			if (parent == null)
			{
				parent = AManager.GetManager().GetComponent<GamePlay_Base>();
			}
			return parent;
		}
	}

	#region Menu ------------------------------------------------------------------------------------------
	// slot count 갱신 되어야 할때 마다 사용됨 
	public delegateSetSlotCount CallSlotCount;

	public IDictionary<PartsLink.PARTS, UIAtlas> partsAtlas;

	/// <summary>
	/// Set from the index of the toggled tab in OnClickTab; CreateParts and SelectPartsData read it
	/// to choose the item type.
	/// </summary>
	public E_MENUSTATE menuState;

	/// <summary>
	/// Values are cast from tab positions, so this order must match tabObjList: tab 0 becomes
	/// _HAIR_ACC and tab 6 becomes _ITEM.
	/// </summary>
	public enum E_MENUSTATE
	{
		_HAIR_ACC,
		_HAIR,
		_TOP,
		_BOTTOM,
		_LHAND_ACC,
		_RHAND_ACC,
		_ITEM,
		_END,
	}
	#endregion ------------------------------------------------------------------------------------------


	/// <summary>
	/// One pool serves the grid entries and the PopupItem and PopupDraw popups.
	/// </summary>
	public SpawnPool poolList;

	public GameObject grid;
	public GameObject scrollView;

	public List<GameObject> tabObjList;

	[SerializeField]
	public NGUILink gui;
	[System.Serializable]
	public class NGUILink
	{
		public UILabel buttonReset;
		public UILabel buttonSave;
		public UILabel buttonHelp;

		public UILabel count;
		/// <summary>
		/// One label per parts style, indexed by the style's integer value; its length also sizes
		/// the counting array in SetStyleCount.
		/// </summary>
		public UILabel[] style;

		public UILabel penCount;
		public UILabel hintCount;
		public UILabel bookmarkCount;
	}











	/// <summary>
	/// Registers the singleton and caches the UI root before any Start runs.
	/// </summary>
	void Awake()
	{
		Shop.Instance = this;

		((GamePlay_Base)GameManager.Instance.baseUI).setSceneName("SHOP");

		// 월드 좌표를 scene 좌표로 변경하기 위해 UI root 오브젝트를 가져옴
		root = GameObject.Find("UI Root").transform;
	}



	void Start()
	{
		Debug.logger.Log(JalratoDebug.START, name);

		this.SetLabel();
		this.SetStyleCount();
	}



	/// <summary>
	/// Fills the button captions from common text ids, plus the pen count and the counts of normal
	/// items 3 and 12; those dictionary lookups throw if a key is missing.
	/// </summary>
	private void SetLabel()
	{
		this.gui.buttonReset.text = AManager.instance.get_CommonText(8);
		this.gui.buttonSave.text = AManager.instance.get_CommonText(258);
		this.gui.buttonHelp.text = AManager.instance.get_CommonText(373);

		this.gui.penCount.text = GameManager.Instance.Userinfo.basic.Pen.ToString();
		this.gui.hintCount.text =  AManager.instance.normalitem.GetNormalItems[3].Count.ToString();
		this.gui.bookmarkCount.text = AManager.GetManager().Userinfo.normalitems.GetNormalItems[12].Count.ToString();
	}



	/// <summary>
	/// Counts owned parts per style, then writes each style label as its text plus the count, in
	/// the style's color. Example: three labels and owned parts with styles 0, 2, 2 give counts {1,
	/// 0, 2}. A part whose style index is not below the label count throws on the increment. Label
	/// i uses common text id 32 + i.
	/// </summary>
	private void SetStyleCount()
	{
		List<PartsSlotInfo> items = AManager.GetManager().Userinfo.partsitems.GetPartItems;
		int[] count = new int[this.gui.style.Length];

		for (int i = 0; i < items.Count; i++)
		{
			++count[(int)items[i].Style.itemstyle];
		}

		for (int i = 0; i < this.gui.style.Length; i++)
		{
			this.gui.style[i].color = AManager.instance.GetStyleColor((ENUM_GROUP.PARTS_STYLE)i);
			
			string styleText = AManager.instance.get_CommonText(32 + i);
			this.gui.style[i].text = styleText + " " + count[i];
		}
	}



	/// <summary>
	/// Shows used versus maximum inventory; 27 parts with a maximum of 40 gives "27 / 40".
	/// </summary>
	public void SetSlotCount()
	{
		int partsCount = AManager.instance.partsitem.MyAllParts.Count;
		int maxInventory = AManager.instance.basic.InvenMax;

		this.gui.count.text = partsCount.ToString() + " / " + maxInventory.ToString();
	}

	/// <summary>
	/// Returns false once owned parts reach or pass the maximum, e.g. 40 of 40; true means at least
	/// one slot is free.
	/// </summary>
	public bool get_CandoBuy()
	{
		if( AManager.instance.basic.InvenMax <= AManager.instance.partsitem.MyAllParts.Count)
		{
			// 카운트를 다 땜
			return false;
		}

		return true;
	}



	/// <summary>
	/// The argument is not read; the top info panel opens in every case. The method reads the
	/// cached field, which OpenTopMenu fills by reading Parent first.
	/// </summary>
	public void set_TopInfo(bool stat)
	{
		parent.TopInfo.Open();
	}



	/// <summary>
	/// Order matters: OpenTopMenu runs synchronously up to its first wait and reads Parent, which
	/// fills the parent field that the top info animation call below uses directly.
	/// </summary>
	public void Open()
	{
		if( Anim != null )
		{
			Anim.MoveIn();
		}
		
		StartCoroutine(OpenTopMenu());
		Avata_Manager.instance.Infomation_Open();

		// 말의 위치 고정
		TweenPosition.Begin( Live2d_Manager.instance.Live2dAvatar.gameObject, 0.3f, VVector3.GetVector3( -220f, 67f, 0f ));

		// UI 슬롯의 갯수 관리
		CallSlotCount = this.SetSlotCount;
		// Assigning before calling lets other code refresh the slot label through CallSlotCount
		// while the shop is open.
		CallSlotCount();

		AManager.GetManager().SceneStack.Peek().Push( ENUM_GROUP.SUBMENU.SHOP );

		// 오픈
		parent.TopInfo.topInfoAnim.MoveIn();


		// Every tab is switched off with notification before tab 0 is switched on, so listeners
		// see tab 0 turn on even if it was already selected.
		for (int i = 0; i < this.tabObjList.Count; i++)
		{
			this.tabObjList[i].GetComponent<UIToggle>().Set( false, true );
		}

		this.tabObjList[0].GetComponent<UIToggle>().Set( true, true );
		
	}

	/// <summary>
	/// Delays the camera colliders briefly, refreshes every label and shows the Live2D model again.
	/// </summary>
	public void Reseting()
	{
		AManager.instance.cameraColliderDelay( 0.5f );
		this.SetLabel();
		this.SetStyleCount();
		this.SetSlotCount();
		
		Live2d_Manager.instance.MODEL.ObjectView( true );
	}

	/// <summary>
	/// Closes the top menu, waits 0.2 s, then opens the top info panel.
	/// </summary>
	private IEnumerator OpenTopMenu ()
	{
		Parent.top_Menu.StartCoroutine(Parent.top_Menu.Close());
		yield return new WaitForSeconds( 0.2f );
		set_TopInfo( false );
	}






	// 탭 버튼 클릭 
	public void OnClickTab( GameObject obj )
	{
		// Toggles report both on and off changes; only the tab that turns on rebuilds the grid.
		bool stat = obj.GetComponent<UIToggle>().value;

		if( stat )
		{
			// The clicked object's position in tabObjList becomes the menu state; an object that
			// is not in the list yields -1.
			this.menuState = (E_MENUSTATE)this.tabObjList.FindIndex( x => x.gameObject.Equals(obj));
			UnityEngine.Debug.logger.Log("OnClickTab : " + this.menuState + " / " + obj.name);

			if( this.menuState == E_MENUSTATE._ITEM )
			{
				StartCoroutine( this.CreateItem() );
			}
			else
			{
				StartCoroutine( this.CreateParts() );
			}
		}
	}


	// 아이템 생성
	private IEnumerator CreateItem()
	{
		// Shows the loading icon and returns every spawned entry to the pool before refilling, so
		// the previous tab's entries never stay in the grid.
		ScreenManager.Instance.StartLoading( E_LOADING._ICON );
		poolList.DespawnAll();

		// The two draw entries are built here rather than from data: index 0 is priced in CASH and
		// index 1 in MONEY.
		for (int i = 0; i < 2; i++)
		{
			Transform t = poolList.Spawn( "ShopDrawItem" );
			t.parent = grid.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;

			ShopDrawItem draw = t.GetComponent<ShopDrawItem>();
			draw.infoItem = new ItemSlotInfo();

			if( i == 0 )
			{
				draw.infoItem.Name = "GachaGem";
				draw.infoItem.PriceType = ENUM_GROUP.PRICETYPE.CASH;
				draw.infoItem.Price = "30";
				draw.infoItem.IconName = "gacha_icon";
			}
			else if( i == 1 )
			{
				draw.infoItem.Name = "GachaCoin";
				draw.infoItem.PriceType = ENUM_GROUP.PRICETYPE.MONEY;
				draw.infoItem.Price = "500";
				draw.infoItem.IconName = "gacha_coin_icon";
			}

			draw.Setting();
		}



		List<ItemSlotInfo> selectList = this.SelectItemData();

		for (int i = 0; i < selectList.Count; i++)
		{
			Transform t = poolList.Spawn( "ShopNormalItem" );
			t.parent = grid.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;

			ShopNormalItem item = t.GetComponent<ShopNormalItem>();
			item.infoItem = selectList[i];
			item.Setting();
		}



		// Grid layout and scroll position are reset after all spawns, and the loading icon is
		// dismissed one frame later.
		this.grid.GetComponent<UIGrid>().Reposition();
		this.scrollView.GetComponent<UIScrollView>().ResetPosition();
		yield return null;
		ScreenManager.Instance.EndLoading();
		yield break;

	}


	// 파츠 생성
	private IEnumerator CreateParts()
	{
		ScreenManager.Instance.StartLoading( E_LOADING._ICON );
		poolList.DespawnAll();
		// The item type comes from menuState, as OnClickTab set it.
		List<PartsSlotInfo> selectList = this.SelectPartsData(menuState);
		
		for (int i = 0; i < selectList.Count; i++)
		{
			Transform t = poolList.Spawn( "ShopItem" );
			t.parent = grid.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;

			ShopItem item = t.GetComponent<ShopItem>();
			item.infoParts = selectList[i];
			item.Setting();
		}



		this.grid.GetComponent<UIGrid>().Reposition();
		this.scrollView.GetComponent<UIScrollView>().ResetPosition();
		yield return null;
		ScreenManager.Instance.EndLoading();
		yield break;

	}



	/// <summary>
	/// Returns normal items in the fixed key order 1, 2, 3, 12, 5, 6; a missing key throws
	/// KeyNotFoundException.
	/// </summary>
	private List<ItemSlotInfo> SelectItemData()
	{
		// 탭 메뉴 버튼 클릭했을때 선택된 파츠 리스트 탭으로 작업

		List<ItemSlotInfo> list = new List<ItemSlotInfo>();
		IDictionary<int, ItemSlotInfo> map = AManager.instance.normalitem.GetNormalItems;

		int[] indices = new int[] { 1, 2, 3, 12 , 5 , 6 };
		for (int i = 0; i < indices.Length; i++)
		{


			list.Add ( map[ indices[i] ] );
		}
		
		return list;	
	}




	/// <summary>
	/// Collects the shop-open parts of the current tab's item type, sorts them by style and then by
	/// Idx, and puts the equipped part, if any, back at index 0 with isPutOn set.
	/// </summary>
	private List<PartsSlotInfo> SelectPartsData(E_MENUSTATE state)
	{
		// 탭 메뉴 버튼 클릭했을때 선택된 파츠 리스트 탭으로 작업

		List<PartsSlotInfo> list = new List<PartsSlotInfo>();
		// -1 means no equipped part was found; if several are equipped, the last one visited wins.
		int firstIndex = -1;

		ENUM_GROUP.ITEMTYPE itemtype = this.ConvertItemType( this.menuState );

		// Throws if the map has no entry for this item type.
		IDictionary<ENUM_GROUP.PARTS_STYLE, List<PartsSlotInfo>> stylemap = AManager.mapPartsSort[ itemtype ];
		foreach( KeyValuePair<ENUM_GROUP.PARTS_STYLE, List<PartsSlotInfo>> style in stylemap )
		{
			foreach( PartsSlotInfo parts in style.Value  )
			{
				// The equipped part skips the isShopOpen check, so it is listed even when its shop
				// flag is off.
				if( GameManager.Instance.Userinfo.partsitems.MyPutOnParts.Contains( parts.Idx ) )
				{
					firstIndex = parts.Idx;
				}
				else
				{
					if( parts.isShopOpen == true )
					{
						list.Add( parts );
					}
				}
			}
		}

		if( list.Count > 0 )
		{
			list.Sort( CompareItem );
		}

		if( firstIndex > -1 )
		{
			// Looked up in the owned parts list, so the inserted object comes from that list and
			// not from the sorted map; if the lookup finds nothing, info is null and the next line
			// throws.
			PartsSlotInfo info =  GameManager.Instance.Userinfo.partsitems.GetPartItems.Find( x => x.Idx == firstIndex );
			info.isPutOn = true;
			list.Insert( 0, info);
		}



		return list;	
	}



	/// <summary>
	/// Orders by style ascending and then by Idx ascending. Example: (style 0, Idx 9) comes before
	/// (style 1, Idx 2), and (style 1, Idx 2) comes before (style 1, Idx 5).
	/// </summary>
	private int CompareItem( PartsSlotInfo x, PartsSlotInfo y )
	{
		if( x.Style.itemstyle < y.Style.itemstyle )
		{
			return -1;
		}
		else if( x.Style.itemstyle > y.Style.itemstyle )
		{
			return 1;
		}
		else
		{
			if( x.Idx < y.Idx )
			{
				return -1;
			}
			else if( x.Idx > y.Idx )
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
	}





	
	// 상점에서 아이템을 선택했을때 어느 리스트를 가져와야할지 변경
	private ENUM_GROUP.ITEMTYPE ConvertItemType(E_MENUSTATE state )
	{
		// _ITEM and _END keep this HAIRACCESSORY default.
		ENUM_GROUP.ITEMTYPE type = ENUM_GROUP.ITEMTYPE.HAIRACCESSORY;

		switch( state )
		{
		case E_MENUSTATE._HAIR_ACC: 
			type = ENUM_GROUP.ITEMTYPE.HAIRACCESSORY;
			break;
		case E_MENUSTATE._HAIR:
			type = ENUM_GROUP.ITEMTYPE.HAIR;
			break;
		case E_MENUSTATE._TOP:
			type = ENUM_GROUP.ITEMTYPE.TOPS;
			break;
		case E_MENUSTATE._BOTTOM:
			type = ENUM_GROUP.ITEMTYPE.BOTTOM;
			break;
		case E_MENUSTATE._LHAND_ACC:
			type = ENUM_GROUP.ITEMTYPE.LEFT_HAND;
			break;
		case E_MENUSTATE._RHAND_ACC:
			type = ENUM_GROUP.ITEMTYPE.RIGHT_HAND;
			break;
		}

		return type;
	}





	/// <summary>
	/// Rejects the extension when the maximum plus 6 would pass the limit: with a maximum of 40 and
	/// a limit of 45, 46 &gt; 45 shows an OK popup with the limit. Otherwise it opens the item
	/// popup for the ETC item with Idx 7, with a buy callback.
	/// </summary>
	public void OnClickExtend()
	{
		Debug.logger.Log("OnClickExtend");
		int count = AManager.instance.basic.InvenMax;
		int limit = AManager.invenLimit;
		int compare = count + 6;

		if( compare > limit )
		{
			Debug.logger.Log("compare : " + compare + " / limit : " + limit);

			// 받지 못하는 ㅈㄴ 이유
			string ment = AManager.instance.get_CommonText(249)
										+ AManager.instance.get_CommonText(444)
										+ " " +limit.ToString();
			PopupManager.instance.AddPopup( AManager.instance.get_CommonText(223), ment, ENUM_GROUP.POPUPTYPE.OK, null, null );
			return;
		}


		// The popup is spawned only when its singleton is inactive, so repeated clicks reuse the
		// open one; PopupItem.Instance must already exist for this check.
		if( ! PopupItem.Instance.gameObject.activeInHierarchy )
		{
			Transform t = poolList.Spawn( "PopupItem" );
			t.parent = GameManager.Instance.transform.FindChild("Root").transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}


		string text = AManager.instance.get_CommonText(209);
		// Find returns null if no ETC item has Idx 7.
		ItemSlotInfo info = AManager.mapItemlist[ENUM_GROUP.ITEMTYPE.ETC].Find(x=>x.Idx==7);
		List<EventDelegate> list = new List<EventDelegate>();
		// idx 7 번이 인벤확장입니다 
		list.Add(new EventDelegate(BuyInventory));

		PopupItem.Instance.Open( text, info, list );

	}


	private void BuyInventory()
	{
		// 인벤토리 구입 
		ItemManager.Instance.Buy(7, null );
	}



	/// <summary>
	/// Spawns the draw popup the same way as the item popup, then opens it for the given entry.
	/// </summary>
	public void OpenDraw( ItemSlotInfo info )
	{
		if( ! PopupDraw.Instance.gameObject.activeInHierarchy )
		{
			Transform t = poolList.Spawn( "PopupDraw" );
			t.parent = GameManager.Instance.transform.FindChild("Root").transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}

		PopupDraw.Instance.Open( info );
	}




	/// <summary>
	/// Slides the panel and the top info out, moves the avatar back and restores the saved outfit,
	/// then waits for the next screen to open before Release destroys the shop.
	/// </summary>
	public IEnumerator Close()
	{
		if( Anim != null )
		{
			Anim.MoveOut();
		}

		if(Parent.TopInfo.topInfoAnim.isState )
		{
			Parent.TopInfo.topInfoAnim.MoveOut();
		}
		StartCoroutine(AvatarMoving());

		// Reads the cached field; Parent was read just above, so it is filled.
		StartCoroutine( parent.Camera_Collider( 1f ) );
		// Resetting drops any try-on parts, so the avatar leaves the shop in its saved parts.
		OnClickReset();

		// With queued panels, only STORYMODE leads anywhere; other queued panels skip the castle
		// opening and only Release.
		if( AManager.GetManager().SceneStack.Peek().queuePanel.Count > 0 )
		{
			if( AManager.GetManager().SceneStack.Peek().queuePanel.Contains( ENUM_GROUP.SUBMENU.STORYMODE ) )
			{
				yield return StartCoroutine( Parent.storyOpen( ) );
				Release();
				yield break;
			}
			Release();
		}
		else
		{
			// With no queued panels, the castle screen opens with an empty argument.
			yield return StartCoroutine( Parent.catsleOpen( string.Empty )); 
			Release();
		}
		
	}

	/// <summary>
	/// Starts a 0.3 s tween of the avatar to x -10; the coroutine ends at once.
	/// </summary>
	private IEnumerator AvatarMoving()
	{
		TweenPosition.Begin( Live2d_Manager.instance.Live2dAvatar, 0.3f, VVector3.GetVector3( -10f, 67f, 0f ));

		yield break;
	}




	public void OnClickClose()
	{
		AManager.instance.cameraColliderDelay( 0.25f );
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}



	/// <summary>
	/// Refreshes the stats panel if it exists, clears the equipped-parts map, then reloads saved
	/// data between the two view clears to rebuild the model view.
	/// </summary>
	public void OnClickReset()
	{
		Debug.logger.Log(JalratoDebug.FUNC, "OnClickReset");
		AManager.instance.cameraColliderDelay( 0.5f );

		if( Avata_Manager.instance.StatInfomation != null )
		{
			Avata_Manager.instance.StatInfomation.SetStats();	
		}
		
		AManager.GetManager().Userinfo.partsitems.GetPutOnParts.Clear();

		Live2d_Manager.instance.MODEL.VIEW.Clear( false );
		Live2d_Manager.instance.load_SaveData();
		Live2d_Manager.instance.MODEL.VIEW.Clear( true );
	}



	public void OnClickHelp()
	{
		AManager.instance.cameraColliderDelay( 0.2f );
		
		((GamePlay_Base)AManager.GetManager().baseUI).Open_Help( ENUM_GROUP.SUBMENU.SHOP );
	}



	/// <summary>
	/// Clears the singleton and the cached parent before destroying the component and its
	/// GameObject; code that reads Instance afterwards gets null.
	/// </summary>
	public void Release()
	{
		Instance = null;
		parent = null;

		Destroy( this );
		Destroy( gameObject );
	}
}
