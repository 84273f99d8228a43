/*
 * Runs the story-mode menu screen. Awake finds buttons, labels, the slider and the animations by
 * fixed child paths and wires the click handlers. Start fills the localized captions, and each
 * OnEnable redraws hearts and stats and asks the model for the charge time. checkTime starts a
 * countdown that runs once per second and adds one heart each time it reaches zero. The date,
 * gacha and collection buttons start coroutines on StoryMenu_Model, reached through the StoryMenu
 * singleton, and uiOpen and uiClosed play the shared animation list in or out.
 */
using UnityEngine;
using System.Collections;


public class StoryMenu_UI : MonoBehaviour 
{
	private UIButton dateButton;
	private UIButton collectionButton;
	private UIButton gachaButton;
	private UIButton backButton;
	private UIButton penPlusButton;
    private UIButton heartPlusButton;
	private UILabel[] nowStatLabels;
	private UISlider lovableSlider;
	private UISprite TargetSprite;
	private UILabel nickLabel;
	private UILabel penCountLabel;
    private UILabel healthLabel;
    private UILabel chargeTimeLabel;
    private NguiAnim chargetimeAnim;
    private NguiAnim healthplusAnim;
	private NguiAnim minusLabelAnim;

	/// <summary>
	/// Caption labels assigned in the Inspector. SetLabel writes to every field without null
	/// checks, so all of them must be assigned before Start runs.
	/// </summary>
	public NGUILink gui;
	[System.Serializable] public class NGUILink{
		public UILabel nowStat; //<현재스텟
		public UILabel[] nowStatNames;
		public UILabel feeling; 
		public UILabel penMent; 
		public UILabel rootSelect;
		public UILabel lovelyValue; //호감도

		public UILabel buttonDate; //데이트
		public UILabel buttonDraw; //뽑기
		public UILabel buttonCollection; //컬렉션
		public UILabel buttonHelp; //도움말
	}
	
	/// <summary>
	/// Holds the stat window, heart, ticket and button animations found in Awake. uiOpen, uiClosed
	/// and Release loop over it, and Release sets it to null.
	/// </summary>
	public NguiAnim[] allAnims { get; set; }
	
	/// <summary>
	/// Looks the model up through StoryMenu.instance on every access, so that singleton must exist
	/// whenever OnEnable or a click handler runs.
	/// </summary>
	private StoryMenu_Model MODEL{
		get{
			return StoryMenu.instance.MODEL;
		}
	}
	
	private void Awake()
	{
		// The paths must match the prefab hierarchy exactly. If FindChild returns null,
		// GetComponent is called on null and Awake stops with an exception, which leaves later
		// fields unset.
		allAnims = new NguiAnim[]{
			transform.FindChild("Stat window").GetComponent<NguiAnim>(),
			transform.FindChild("Top Panel/Heart Root/Heart").GetComponent<NguiAnim>(),
			transform.FindChild("Top Panel/Ticket Root/Ticket").GetComponent<NguiAnim>(),
			transform.FindChild("Buttons/DateMenu Button").GetComponent<NguiAnim>(),
			transform.FindChild("Buttons/Gacha Button").GetComponent<NguiAnim>(),
			transform.FindChild("Buttons/Collection Button").GetComponent<NguiAnim>(),
			transform.FindChild("Buttons/Back Button").GetComponent<NguiAnim>(),
		    transform.FindChild("Buttons/Help Button").GetComponent<NguiAnim>(),
		};
		
		dateButton = transform.FindChild("Buttons/DateMenu Button").GetComponent<UIButton>();
		collectionButton = transform.FindChild("Buttons/Collection Button").GetComponent<UIButton>();
		gachaButton = transform.FindChild("Buttons/Gacha Button").GetComponent<UIButton>();// 뽑기버튼
		backButton = transform.FindChild("Buttons/Back Button").GetComponent<UIButton>();
		TargetSprite = transform.FindChild("Stat window/lovable Slider/target pic").GetComponent<UISprite>();
		
		// Clearing first means each handler is registered exactly once, even if the prefab already
		// carried onClick entries.
		dateButton.onClick.Clear();
		dateButton.onClick.Add(new EventDelegate(onClicked_dateButton));
		collectionButton.onClick.Clear();
		collectionButton.onClick.Add(new EventDelegate(onClicked_collectionButton));
		gachaButton.onClick.Clear();
		gachaButton.onClick.Add(new EventDelegate(onClicked_gachaButton));
		backButton.onClick.Clear();
		backButton.onClick.Add(new EventDelegate(onClicked_escButton));
		
		// The row order is charm, stately, intelligence, loveliness, as SetStats writes them.
		// set_AddStat indexes this array by the numeric USERSTATE value, so the enum values must
		// follow the same order.
		nowStatLabels = new UILabel[]
		{
			transform.FindChild("Stat window/Grid/Sprite_Line/Label_Value").GetComponent<UILabel>(),
			transform.FindChild("Stat window/Grid/Sprite_Line (1)/Label_Value").GetComponent<UILabel>(),
			transform.FindChild("Stat window/Grid/Sprite_Line (2)/Label_Value").GetComponent<UILabel>(),
			transform.FindChild("Stat window/Grid/Sprite_Line (3)/Label_Value").GetComponent<UILabel>()
		};
		
        lovableSlider = transform.FindChild("Stat window/lovable Slider").GetComponent<UISlider>();
		
		
		penCountLabel = transform.FindChild("Top Panel/Ticket Root/Ticket/Label").GetComponent<UILabel>();
		// Shown once here; minus_usePenAnim redraws the count later.
		penCountLabel.text = AManager.instance.basic.Pen.ToString();
		minusLabelAnim = transform.FindChild("Top Panel/Ticket Root/Ticket/Minus Label").GetComponent<NguiAnim>();
		healthLabel = transform.FindChild("Top Panel/Heart Root/Heart/Label").GetComponent<UILabel>();
		penPlusButton = transform.FindChild("Top Panel/Ticket Root/Ticket/plus btn").GetComponent<UIButton>();
		heartPlusButton = transform.FindChild("Top Panel/Heart Root/Heart/plus btn").GetComponent<UIButton>();
	    // Both plus buttons share one handler. These lists are appended to without clearing, so
	    // any entries already set on the prefab stay.
	    penPlusButton.onClick.Add(new EventDelegate(onClicked_HeartPenPlus));
	    heartPlusButton.onClick.Add(new EventDelegate(onClicked_HeartPenPlus));

		
		nickLabel = transform.FindChild("Stat window/Nick Label").GetComponent<UILabel>();
		nickLabel.text = AManager.instance.basic.Nickname;

        chargeTimeLabel = transform.FindChild("Top Panel/Heart Root/Heart/charge Label").GetComponent<UILabel>();

        chargetimeAnim = chargeTimeLabel.GetComponent<NguiAnim>();
        healthplusAnim = transform.FindChild("Top Panel/Heart Root/Heart/plus Label").GetComponent<NguiAnim>();
	}

	private void Start()
	{
		Debug.logger.Log(JalratoDebug.START, transform.gameObject.name + "/StoryMenu_UI");
		SetLabel();
	}
	/// <summary>
	/// Stat names take consecutive text ids starting at 19, so nowStatNames[2] gets id 21. The
	/// affection label shows targetLevel.lovly with a percent sign appended.
	/// </summary>
	private void SetLabel()
	{
	    gui.nowStat.text = AManager.instance.get_CommonText(47);
		for (int i = 0; i < gui.nowStatNames.Length; i++)
		{
            gui.nowStatNames[i].text = AManager.instance.get_CommonText(19 + i);
		}
        gui.feeling.text = AManager.instance.get_CommonText(292);
        gui.penMent.text = AManager.instance.get_CommonText(309);
        gui.rootSelect.text = AManager.instance.get_CommonText(316);
        gui.buttonDate.text = AManager.instance.get_CommonText(9);
        gui.buttonDraw.text = AManager.instance.get_CommonText(10);
        gui.buttonCollection.text = AManager.instance.get_CommonText(291);
        gui.buttonHelp.text = AManager.instance.get_CommonText(373);
		
		gui.lovelyValue.text = AManager.instance.targetLevel.lovly + "%";
	}
	/// <summary>
	/// Unity calls Awake before the first OnEnable, so healthLabel and nowStatLabels are already
	/// found here. This runs again each time the menu is shown, so hearts and stats are redrawn
	/// from the current user data.
	/// </summary>
	private void OnEnable()
	{
		Debug.Log("하트 요청.");
        healthLabel.text = AManager.instance.basic.Heart.ToString();
        SetStats();
        MODEL.Get_ChargeTime();
		
		
	
	}

    public void checkTime(int heart , int time)
    {
        // Shows the charge label and redraws the heart count from AManager.
        chargetimeAnim.MoveIn();
        
        healthLabel.text = AManager.instance.basic.Heart.ToString();
        // The countdown only starts while the stored heart count is below 100. At 100 or more, the
        // timer text keeps its previous value.
        if(AManager.instance.basic.Heart < 100)
        {
            StartCoroutine(chargeTime(time));
        }
        
    }

    /// <summary>
    /// If time starts at zero or below, the loop never runs and nothing changes.
    /// </summary>
    public IEnumerator chargeTime(int time)
    {
		while (time > 0)
		{
			// Shows minutes and seconds without zero padding. For example, time 125 shows "2:5"
			// and time 60 shows "1:0".
			chargeTimeLabel.text = ((time / 60)).ToString() + ":" + ((time % 60)).ToString();

			time--;
			yield return new WaitForSeconds(1.0f);
			// When the count reaches zero, it restarts from MAX_CHARGETIME and one heart is added.
			// If MAX_CHARGETIME is zero or less, the while test then fails, so the coroutine ends
			// after that single heart.
			if (time <= 0)
			{
				time = AManager.instance.basic.MAX_CHARGETIME;
				healthplusAnim.MoveIn();
				healthplusAnim.MoveOut();
				AManager.GetManager().Userinfo.basic.Heart += 1;
				healthLabel.text = AManager.instance.basic.Heart.ToString();
				Vector3 pos = healthplusAnim.transform.localPosition;
			    // Floats the plus label up over one second. Because from and to are overwritten
			    // after Begin, a label at (0,0,0) moves from (-20,0,0) to (-20,40,0).
			    TweenPosition twpos = TweenPosition.Begin(healthplusAnim.gameObject, 1.0f,VVector3.GetVector3( pos.x,pos.y +40.0f,pos.z ) );
				twpos.from = pos- VVector3.GetVector3(20.0f,0,0);
				twpos.to = VVector3.GetVector3( pos.x- 20.0f,pos.y +40.0f,pos.z);
				twpos.duration = 1.0f;
                twpos.Play();
            }
		}
		yield return new WaitForEndOfFrame();
    }

	/// <summary>
	/// Base values must be written before the part bonuses, because set_AddStat reads each number
	/// back from the label text. Running set_AddStat again without first rewriting the base values
	/// would add a bonus twice.
	/// </summary>
	public void SetStats()
	{
		nowStatLabels[0].text = AManager.instance.basic.CharmValue.ToString();//현재매력
		nowStatLabels[1].text = AManager.instance.basic.StatelyValue.ToString();//현재품격
		nowStatLabels[2].text = AManager.instance.basic.IntelligenceValue.ToString();//현재 지성
		nowStatLabels[3].text = AManager.instance.basic.LovelinessValue.ToString();//현재 민낯
		if (null != AManager.instance.partsitem.MyPutOnParts)
		{
			for (int i = 0; i < AManager.instance.partsitem.MyPutOnParts.Count; i++)
			{
				PartsSlotInfo info = AManager.instance.Get_Parts(AManager.instance.partsitem.MyPutOnParts[i]);
                set_AddStat(ref info);
            }
		}
	}
    
    public void set_AddStat(ref PartsSlotInfo info)
    {
        int value = 0;
        // Adds the part's bonus to the value on its row. For example, a label showing 10 plus an
        // addValue of "5" becomes 15. Both the label text and addValue must parse as integers.
        value = (int.Parse(nowStatLabels[(int)info.AddValue.UserState].text) + int.Parse(info.AddValue.addValue));
        nowStatLabels[(int)info.AddValue.UserState].text = value.ToString();
    }
	
	
	public IEnumerator uiOpen()
    {
		// Starts every MoveIn at once. A caller that yields on this coroutine then waits 0.3 s for
		// them.
		if (null != allAnims)
		{
			for (int i = 0; i < allAnims.Length; i++)
			{
				allAnims[i].MoveIn();
			}
		}
			
		
		
		yield return new WaitForSeconds(0.3f);
    }
	
	
	
	public void set_targetIcon(string path)
	{
		TargetSprite.spriteName = path;
		// Resizes the sprite to the native size of the newly chosen sprite.
		TargetSprite.MakePixelPerfect();
	}
	
	//슬라이더 호감도
	public void set_lovalbeSlider(float _value)
	{
		lovableSlider.value = _value;
	}
	
	private void onClicked_dateButton()
	{
		Debug.Log("=============데이트 버튼 클릭=============");
		StartCoroutine(MODEL.Open_DateMenu());
	}
	
	private void onClicked_gachaButton()
	{
		Debug.Log("=============뽑기 버튼 클릭=============");
		StartCoroutine(MODEL.Open_Gacha());
	}
	
	private void onClicked_collectionButton()
	{
		Debug.Log("=============컬렉션 버튼 클릭=============");
        StartCoroutine(MODEL.Open_Collection());
	}
	
	private void onClicked_escButton()
	{
		Debug.Log("=============스토리모드 닫기 클릭=============");
		// Closes story mode by popping the current submenu through AManager.
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}
	
	private void onClicked_HeartPenPlus()
	{
		Debug.Log("=============마이룸으로 이동 여부??.=============");
		// Opens an OK/cancel popup. Only the confirm callback, ShopGo, leaves the menu.
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(293), AManager.instance.get_CommonText(492), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(ShopGo));
	}
    public void onClicked_Help()
    {
        ((GamePlay_Base)AManager.GetManager().baseUI).Open_Help(ENUM_GROUP.SUBMENU.STORYMODE);
    }

    private void MyRoomGo()
    {
        Debug.Log("=============마이룸으로 이동 =============");
        StartCoroutine(MODEL.QuickMyRoom());
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }
	private void ShopGo()
	{
		Debug.Log("=============상점으로 이동 =============");
		// Starts the model's shop transition on this component and then pops the story submenu.
		StartCoroutine(MODEL.QuickShop());
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}
	
	public IEnumerator uiClosed()
    {
		if (null != allAnims)
		{
			for (int i = 0; i < allAnims.Length; i++)
			{
				allAnims[i].MoveOut();
			}
		}
		// The close wait is 0.25 s, shorter than the 0.3 s open wait.
		yield return new WaitForSeconds(0.25f);
    }

    public void minus_usePenAnim(int penCost = 1)
    {
        // Shows the cost as a negative number; for example, penCost 2 shows "-2".
        minusLabelAnim.GetComponent<UILabel>().text = (-penCost).ToString();
        minusLabelAnim.MoveIn();
        TweenPosition.Begin(minusLabelAnim.gameObject, 0.7f, VVector3.GetVector3(minusLabelAnim.transform.localPosition.x ,40.0f ,0));
        // The pen count is only redrawn here, not changed. set_PenUse must run before this call
        // for the label to show the new count.
        penCountLabel.text = (AManager.instance.basic.Pen).ToString();
    }
    
    /// <summary>
    /// Drops the cached references and destroys only this component; the game object stays.
    /// </summary>
    public void Release()
    {
        if (null != allAnims)
        {
            for (int i = 0; i < allAnims.Length; i++)
            {
                allAnims[i] = null;
            }
        }
        allAnims = null;
        dateButton = collectionButton = backButton = gachaButton = null;
        if (null != nowStatLabels)
        {
            for (int i = 0; i < nowStatLabels.Length; i++)
            {
				nowStatLabels[i] = null;
            }
        }
        nowStatLabels = null;
        lovableSlider = null;
		TargetSprite = null;
		minusLabelAnim = null;
		penCountLabel = null;
        penPlusButton = null;
        heartPlusButton = null;
        Destroy(this);
    }
}
