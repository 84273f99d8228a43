/*
 * Runs the style-check panel. Awake finds the child animations, sprites and buttons and attaches
 * the click handlers. The owner then calls uiOpen, set_Style, set_Icons and set_Rating to fill the
 * panel, and getRightParts counts the worn parts that match the target style. uiClosed ends with
 * Release, which destroys this component. Awake must run before set_Icons, because each parts slot
 * is built on the transforms Awake collects into iconAnims.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StyleCheck_UI : MonoBehaviour
{
	#region UI , MODEL , INFO , ETC
	/// <summary>
	/// Resolves through the StyleCheck_Manager singleton on every access, so that instance must be
	/// set whenever the model is used.
	/// </summary>
	private StyleCheck_Model MODEL { get { return StyleCheck_Manager.instance.MODEL; } }

	[System.Serializable]
	public class NGUILink
	{
		public UILabel title;
		public UILabel buttonCheck;
		public UILabel buttonDress;
	}
	public NGUILink gui;
	#endregion

	#region VARIABLE
	private NguiAnim bookAnim;
	private NguiAnim[] iconAnims;
	private UISprite Sprite_HairAcc, Sprite_Top, Sprite_Bottom, Sprite_Right, Sprite_Left;
	private UIButton myroomButton, checkButton, backButton;
	private AF_SPRITE_ANI rating_Ani;
	#endregion

	#region MY VARIABLE
	public string rank{ get; set; }
	/// <summary>
	/// Binds one icon slot: its sprite, its child label and the "check" child animation, which
	/// starts paused and hidden until checkPlay runs.
	/// </summary>
	private class PartsView
	{
		private bool checking = false;
		public UILabel type;
		private UISprite iconSprite;
		private UISpriteAnimation checkAnim;
		/// <summary>
		/// PartsView 초기화
		/// </summary>
		/// <param name="trs">Trs.</param>
		/// <param name="_iconname">Iconname.</param>
		/// <param name="_typename">Typename.</param>
		public PartsView(Transform trs, 
						string _iconname = "", 
						string _typename = "",
						string _style = "")
		{
			iconSprite = trs.GetComponent<UISprite>();
			type = trs.GetComponentInChildren<UILabel>();
			checkAnim = trs.FindChild("check").GetComponent<UISpriteAnimation>();
			checkAnim.Pause();
			checkAnim.gameObject.SetActive(false);
			// An empty icon name marks an unfilled slot. The icon sprite sits on the slot's own
			// object, so hiding it also hides the slot's label and check child.
			if(_iconname.Equals(string.Empty))
			{
				iconSprite.gameObject.SetActive(false);
				return;
			}
			type.text = _typename;
			// Enum.Parse throws when _style is empty or names no PARTS_STYLE member, so a slot
			// with an icon needs a valid style string.
			ENUM_GROUP.PARTS_STYLE style = (ENUM_GROUP.PARTS_STYLE)System.Enum.Parse(typeof(ENUM_GROUP.PARTS_STYLE), _style);
			type.color = AManager.instance.GetStyleColor(style);
			iconSprite.spriteName = _iconname;

		}
		public void checkPlay()
		{
			checkAnim.gameObject.SetActive(true);
			checkAnim.Play();
		}
		public void Release()
		{
			type = null;
			iconSprite=  null;
			checkAnim = null;
		}
	}
	private PartsView[] partsViews = null;
	
	private static Dictionary<string,int> ss = new Dictionary<string, int>
	{
		{"S",3},{"A",2},{"B",1},{"C",0}
		
	};
	#endregion
	
	#region MONO
	//=================================================
	private void Awake ()
	{
		bookAnim = transform.GetComponent<NguiAnim>();
		// This order fixes slot indices 0 to 4 as hair accessory, top, bottom, left and right, and
		// set_Icons indexes its arrays the same way.
		iconAnims = new NguiAnim[]
		{
			transform.FindChild("Icons/Hair Acc").GetComponent<NguiAnim>(),
			transform.FindChild("Icons/Top").GetComponent<NguiAnim>(),
			transform.FindChild("Icons/Bottom").GetComponent<NguiAnim>(),
			transform.FindChild("Icons/Left").GetComponent<NguiAnim>(),
			transform.FindChild("Icons/Right").GetComponent<NguiAnim>(),
		};
		Sprite_HairAcc = iconAnims[0].GetComponent<UISprite>();
		Sprite_Top = iconAnims[1].GetComponent<UISprite>();
		Sprite_Bottom = iconAnims[2].GetComponent<UISprite>();
		Sprite_Right = iconAnims[3].GetComponent<UISprite>();
		Sprite_Left = iconAnims[4].GetComponent<UISprite>();
		myroomButton = transform.FindChild("Buttons/myroom Button").GetComponent<UIButton>();
		checkButton = transform.FindChild("Buttons/check Button").GetComponent<UIButton>();
		backButton = transform.FindChild("Buttons/back Button").GetComponent<UIButton>();
		// The handlers are added to the buttons' onClick lists, so each button calls into this
		// component until Release clears the references.
		myroomButton.onClick.Add(new EventDelegate(onClicked_myRoom));
		checkButton.onClick.Add(new EventDelegate(onClicked_check));
		backButton.onClick.Add(new EventDelegate(onClicked_closed));
		rating_Ani = transform.FindChild("Ani Panel/Rating Ani").GetComponent<AF_SPRITE_ANI>();

	}
	void Start () 
	{
		Debug.logger.Log(JalratoDebug.START, name + "/StyleCheck_UI");
		SetLabel();
	}
	private void SetLabel()
	{
		gui.buttonCheck.text = AManager.instance.get_CommonText(436);
		gui.buttonDress.text = AManager.instance.get_CommonText(328);
	}
	//=================================================

	#endregion

	#region FUNC
	#region OPEN & CLOSED
	public IEnumerator uiOpen()
	{
		// The book slides in first, and after 0.3 s all five icons slide in together.
		bookAnim.MoveIn ();
		yield return new WaitForSeconds (0.3f);
		for(int i =0; i<iconAnims.Length;i++)
			iconAnims[i].MoveIn();
	}
	#endregion
	/// <summary>
	/// The title text id depends on the style, from normal 32 to sexy 36. A style outside these
	/// five leaves the title empty but still applies its colour. The ref argument is only read.
	/// </summary>
	public void set_Style(ref ENUM_GROUP.PARTS_STYLE style)
	{
		string _text = string.Empty;
		switch(style)
		{
		case ENUM_GROUP.PARTS_STYLE.normal:
			_text = AManager.instance.get_CommonText(32);
			break;
		case ENUM_GROUP.PARTS_STYLE.casual:
			_text = AManager.instance.get_CommonText(33);
			break;
		case ENUM_GROUP.PARTS_STYLE.feminine:
			_text = AManager.instance.get_CommonText(34);
			break;
		case ENUM_GROUP.PARTS_STYLE.classic:
			_text = AManager.instance.get_CommonText(35);
			break;
		case ENUM_GROUP.PARTS_STYLE.sexy:
			_text = AManager.instance.get_CommonText(36);
			break;
		}
		
		gui.title.text = _text;
		gui.title.color = AManager.instance.GetStyleColor(style);
	}

	public void set_Icons(ref string[] arrays,ref string[] typearrays, string[] styles)
	{
		//string icon, string type
		//hairAcc, top, Bottom , left, right
		partsViews = new PartsView[5];
		// Each of the three arrays needs at least five entries in the slot order from Awake,
		// otherwise indexing throws.
		for(int i =0; i<partsViews.Length; i++)
		{
			partsViews[i] = new PartsView(
				iconAnims[i].transform, 
				arrays[i], 
				typearrays[i],
				styles[i] 
				);
		}
	}

	/// <summary>
	/// Waits 0.6 s, stores the rank and chooses the rating animation: S 40001, A 40002, B 40003, C
	/// 40004. Any other string keeps the previous visual id but still replays the animation.
	/// </summary>
	public IEnumerator set_Rating(string rating)
	{
		yield return new WaitForSeconds(0.6f);
		rank = rating;
		switch(rating)
		{
		case "S":
			rating_Ani.m_visual_id = 40001;
			break;
		case "A":
			rating_Ani.m_visual_id = 40002;
			break;
		case "B":
			rating_Ani.m_visual_id = 40003;
			break;
		case "C":
			rating_Ani.m_visual_id = 40004;
			break;
		}
		// Turning the object off and on re-enables it with the new id already set, before auto
		// update is switched on.
		rating_Ani.gameObject.SetActive(false);
		rating_Ani.gameObject.SetActive(true);
		rating_Ani.m_isAutoUpdate = true;
	}

	#region CLICK
	private void onClicked_myRoom()
	{

		Debug.Log ("=======================마이룸 이동======================");
		// Starts QuickMyRoom by name on the story menu's model, then runs the manager's
		// QuickClosed as a coroutine on this component.
		StoryMenu.instance.MODEL.StartCoroutine ("QuickMyRoom");
		StartCoroutine(StyleCheck_Manager.instance.QuickClosed());
	}
	private void onClicked_check()
	{
		Debug.Log ("=======================스타일 체크======================");
		// cameraColliderDelay(3f) is called before the style request goes out through the model.
		AManager.instance.cameraColliderDelay(3f);
		MODEL.rqeust_Style();
	}

	private void onClicked_closed()
	{
		Debug.Log ("=======================체크패널 닫기======================");

		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

	}
	#endregion
	#endregion

	#region 일치하는 파츠 수 체크해서 리턴
	/// <summary>
	/// Counts worn parts whose item style equals the current check's target style, skipping hair.
	/// Example: the top and bottom match and the others don't, so the result is 2.
	/// </summary>
	public int getRightParts()
	{
		int _rightCnt = 0;
		string _currentStyle = StyleCheck_Manager.instance.thisStyle.ToString();
		Debug.Log (StyleCheck_Manager.instance.thisStyle.styletype);
		foreach(KeyValuePair<ENUM_GROUP.ITEMTYPE,PartsSlotInfo> pair in AManager.instance.partsitem.GetPutOnParts)
		{

			if(pair.Value.itemtype == ENUM_GROUP.ITEMTYPE.HAIR)
				continue;

			PartsSlotInfo info = pair.Value;
			if(info.Style.itemstyle == StyleCheck_Manager.instance.thisStyle.styletype)
			{
				_rightCnt++;
			}
		}
		Debug.Log("일치하는 타입");
		return _rightCnt;
	}
	#endregion
	#region CLOSED & RELEASE
	/// <summary>
	/// Hides the book and the rating, waits 0.2 s, then releases, so nothing may call into this
	/// component after the coroutine ends.
	/// </summary>
	public IEnumerator uiClosed()
	{
		bookAnim.MoveOut();
		rating_Ani.gameObject.SetActive(false);
		yield return new WaitForSeconds (0.2f);
		Release();

	}
	
	/// <summary>
	/// partsViews stays null when set_Icons never ran, and that case is skipped. Destroy(this)
	/// removes only this component and leaves its GameObject and children in place.
	/// </summary>
	public void Release()
	{
		if(iconAnims != null)
		{
			for(int i =0;i< iconAnims.Length;i++)
			{
				iconAnims[i] = null;
			}
		}

		iconAnims = null;
		Sprite_HairAcc = Sprite_Bottom = Sprite_Top = Sprite_Left = Sprite_Right = null;
		myroomButton = checkButton = backButton = null;
		if(partsViews != null)
		{
			for(int i =0; i< partsViews.Length; i++)
			{
				partsViews[i].Release();
				partsViews[i] = null;
			}
			partsViews = null;
		}
		rating_Ani = null;
		Destroy (this);

	}
	#endregion
}
