/*
 * Drives the friend-room screen. On Awake it finds its labels, slider, sprites and buttons by
 * fixed child paths, wires the buttons, and computes the local player's stats including equipped
 * parts. Start fills the static captions through AManager text lookups. Friend data is read
 * through MODEL and fInfo, which go to FriendRoom_Control.instacne on every access, so that
 * instance must exist whenever these methods run. set_UserInfo fills the stats, name, beauty count
 * and selected target, target arrows are forwarded to the model, and the beauty button checks the
 * player's own charm before asking the server.
 */
using UnityEngine;
using System.Collections;


public class FriendRoom_UI : MonoBehaviour {

    [System.Serializable]
    public class NGUILink
    {
        public UILabel nowStat;
        public UILabel[] nowStatNames;

        public UILabel totalStat;
        public UILabel[] totalStatNames;

        public UILabel targetTitle;
        public UILabel[] targetStats;

        public UILabel beuty;
        public UILabel buttonBeuty;


    }

    /// <summary>
    /// The local player's four stats as strings, in the same index order as the stat labels and the
    /// UserState values used by set_MyAddStat; part bonuses are added by parsing these strings and
    /// writing them back.
    /// </summary>
    private string[] myStat = new string[4];

	private UILabel[] nowStatLabels;
	private UILabel[] totalStatLabels;

	private UISlider friendSlider;
	private UILabel friendName;

	private UIButton target_leftButton;
	private UIButton target_rightButton;
	private UIButton beautyButton;
	private UIButton requestFriendButton;
    private UIButton closedButton;

	private UILabel beautyCntLabel;
	private UISprite[] endingHearts;

	private UISprite targetSprite;
    private UISprite targetHeart;
	private UILabel targetNameLabel;

	private FriendRoom_Model MODEL { get { return FriendRoom_Control.instacne.MODEL; } }
	private Friends_BasicInfo fInfo { get { return FriendRoom_Control.instacne.friendInfo; } }

	private int manidx;

    private NguiAnim uiAnim;

    private FriendRoom_Control Friend_inst { get { return FriendRoom_Control.instacne; } }
    public FriendRoom_UI.NGUILink gui;

    void Awake()
    {
        Init();
    }

	private void Init()
	{
		// Both arrays hold four value labels in the same order as myStat; FindChild returns null
		// for a missing path, so a renamed child makes the following GetComponent call throw.
		nowStatLabels = new UILabel[] 
		{
			transform.FindChild("Side Left/now Stat/Sprite_Frame/Grid/Sprite_Line/Label_Value").GetComponent<UILabel>(),
			transform.FindChild("Side Left/now Stat/Sprite_Frame/Grid/Sprite_Line (1)/Label_Value").GetComponent<UILabel>(),
			transform.FindChild("Side Left/now Stat/Sprite_Frame/Grid/Sprite_Line (2)/Label_Value").GetComponent<UILabel>(),
			transform.FindChild("Side Left/now Stat/Sprite_Frame/Grid/Sprite_Line (3)/Label_Value").GetComponent<UILabel>()
		};
		totalStatLabels = new UILabel[]
        {
            transform.FindChild("Side Left/total Stat/Sprite_Frame/Grid/Sprite_Line/Label_Value").GetComponent<UILabel>(),
			transform.FindChild("Side Left/total Stat/Sprite_Frame/Grid/Sprite_Line (1)/Label_Value").GetComponent<UILabel>(),
			transform.FindChild("Side Left/total Stat/Sprite_Frame/Grid/Sprite_Line (2)/Label_Value").GetComponent<UILabel>(),
			transform.FindChild("Side Left/total Stat/Sprite_Frame/Grid/Sprite_Line (3)/Label_Value").GetComponent<UILabel>()
        };

		friendName = transform.FindChild("Side Left/Name/Label").GetComponent<UILabel>();
		friendSlider = transform.FindChild("Side Left/lovable Slider").GetComponent<UISlider>();

		// Indexes 0, 1 and 2 are the bad, normal and happy heart sprites, and set_Target and
		// set_Ending rely on that order.
		endingHearts = new UISprite[]
		{
            transform.FindChild("Side Right/target window/ending/grid/bad/heart on").GetComponent<UISprite>(),
			transform.FindChild("Side Right/target window/ending/grid/normal/heart on").GetComponent<UISprite>(),
			transform.FindChild("Side Right/target window/ending/grid/happy/heart on").GetComponent<UISprite>()
		};
		targetSprite = transform.FindChild("Side Right/target window/picture/image").GetComponent<UISprite>();
		targetNameLabel = transform.FindChild("Side Right/target window/picture/name/Label").GetComponent<UILabel>();

		beautyCntLabel = transform.FindChild("Side Right/beauty window/layer/Label").GetComponent<UILabel>();

        targetHeart = transform.FindChild("Side Right/target window/picture/frame/heart").GetComponent<UISprite>();

		target_leftButton = transform.FindChild("Side Right/target window/picture/name/left Button").GetComponent<UIButton>();
		target_rightButton = transform.FindChild("Side Right/target window/picture/name/right Button").GetComponent<UIButton>();
		beautyButton = transform.FindChild("Side Right/beauty window/beauty Button").GetComponent<UIButton>();
		closedButton = transform.FindChild("Back Button").GetComponent<UIButton>();
		
		target_leftButton.onClick.Add(new EventDelegate(onClicked_targetLeft));
		target_rightButton.onClick.Add(new EventDelegate(onClicked_targetRight));
		beautyButton.onClick.Add(new EventDelegate(onClicked_beauty));
        closedButton.onClick.Add(new EventDelegate(onClicked_closed));

        uiAnim = transform.GetComponent<NguiAnim>();
        // Runs in Awake, so myStat reflects the player's stats and equipped parts at creation and
        // changes only if MySetStats is called again.
        MySetStats();
	}

	void Start() {

		Debug.logger.Log(JalratoDebug.START, name + "/FriendRoom_UI");
        SetLabel();

	}

    private void SetLabel()
    {
        gui.nowStat.text = AManager.instance.get_CommonText(47);
        gui.totalStat.text = AManager.instance.get_CommonText(204);

        // The loop length comes from nowStatNames, so totalStatNames must be at least as long;
        // both arrays get the same caption for each index.
        for (int i = 0; i < gui.nowStatNames.Length; i++)
        {
            gui.nowStatNames[i].text = AManager.instance.get_CommonText(19 + i);
            gui.totalStatNames[i].text = AManager.instance.get_CommonText(19+i);
        }
        
        gui.targetTitle.text = AManager.instance.get_CommonText(49);
        gui.targetStats[0].text = AManager.instance.get_CommonText(456);
        gui.targetStats[1].text = AManager.instance.get_CommonText(368);
        gui.targetStats[2].text = AManager.instance.get_CommonText(370);
        
        gui.beuty.text = AManager.instance.get_CommonText(50);
        gui.buttonBeuty.text = AManager.instance.get_CommonText(50);
    }

    public IEnumerator uiOpen()
    {
        uiAnim.MoveIn();
        // The wait is a fixed 0.24 s after MoveIn starts; the coroutine does not track the
        // animation itself.
        yield return new WaitForSeconds(0.24f);
    }

	public void set_UserInfo()
	{
		// SetStats must run first, because it resets the now-stat labels to their base values
		// before part bonuses are added back onto the label text.
		SetStats();

		// TotalValue must have no more entries than the four total labels.
		for(int i =0; i< fInfo.TotalValue.Length; i++)
		{
            totalStatLabels[i].text = fInfo.TotalValue[i].ToString();
		}

        friendName.text = fInfo.Nickname;
		beautyCntLabel.text = fInfo.BeautyValue.ToString();
        set_Target(fInfo.cinema.Level[fInfo.selectMans], fInfo.selectMans);
	}

	public void SetStats()
	{
		for (int i = 0; i < fInfo.StatValue.Length; i++) 
		{
			nowStatLabels[i].text = fInfo.StatValue[i].ToString();
		}
		// Each part id is resolved through AManager and its bonus is added to the label it
		// targets. For example, a base of 30 in slot 0 plus a part with UserState 0 and addValue
		// "5" shows 35. A null partslist leaves the base values.
		if(fInfo.partslist !=null)
		{
			for (int i = 0; i < fInfo.partslist.Length; i++) 
			{
                PartsSlotInfo parts = AManager.instance.Get_Parts(fInfo.partslist[i]);
				set_AddStat(ref parts);
			}
		}
	}

	public void set_AddStat(ref PartsSlotInfo info)
	{
		int _stat = 0;
		// The label text is the running total, so applying the same part twice adds its bonus
		// twice; int.Parse throws if either the label or addValue is not an integer.
		_stat = int.Parse(nowStatLabels[(int)info.AddValue.UserState].text) + int.Parse(info.AddValue.addValue);
		nowStatLabels[(int)info.AddValue.UserState].text = _stat.ToString();
	}

    public void set_Target(UserInfomation_CinemaLevel.Cinmelevel level, ENUM_GROUP.TargetsName _Name)
	{
        targetSprite.spriteName = _Name.ToString().ToLower()+"_default_icon02";
		targetSprite.MakePixelPerfect();
        targetHeart.enabled = MODEL.getTargetEqual(_Name);
		var name =string.Empty;
		// Targets outside the four listed cases get an empty name label.
		switch (_Name) {
		case ENUM_GROUP.TargetsName.Jang:
			name = AManager.instance.get_CommonText(274);
			break;
		case ENUM_GROUP.TargetsName.Phil:
			name = AManager.instance.get_CommonText(277);
			break;
		case ENUM_GROUP.TargetsName.Im:
			name = AManager.instance.get_CommonText(276);
			break;
		case ENUM_GROUP.TargetsName.Ban:
			name = AManager.instance.get_CommonText(275);
			break;
		default:
			break;
		}
		targetNameLabel.text = name;
		// 해당 엔딩에 대한 판별.
		for(int i =0; i<endingHearts.Length; i++)
		{
			// All hearts are cleared first, so hearts from a target shown earlier do not stay lit.
			endingHearts[i].enabled = false;
		}
		// Ending chapter 9 lights the bad heart, 11 the normal heart and 13 the happy heart; a
		// null list leaves all three off.
		if(level.endingChap != null)
		{
			if(level.endingChap.Contains(9))
			{
				endingHearts[0].enabled = true;
			}
			if(level.endingChap.Contains(11))
			{
				endingHearts[1].enabled = true;
			}
			if(level.endingChap.Contains(13))
			{
				endingHearts[2].enabled = true;
			}
		}
	}

	public void set_LeftInfo(ref Friends_BasicInfo info)
	{
		// 친구 이름
		set_FriendName(info.Nickname);
		//  친구 슬라이더.
		set_Slider(info.lovable);
	}

    /// <summary>
    /// Alternative path that uses a ManInfo whose Endings array must hold at least three flags, one
    /// per heart.
    /// </summary>
    public void set_RightInfo(Friends_BasicInfo.ManInfo info)
	{
        set_Target(info.Name, info.LanguageName);
        set_Ending(info.Endings);
	}

	private void set_FriendName(string tname)
	{
		friendName.text = tname;
	}

    /// <summary>
    /// Unlike the public overload, this takes an already translated name and does not touch the
    /// ending hearts.
    /// </summary>
    private void set_Target(ENUM_GROUP.TargetsName tname, string langname)
	{
		targetSprite.spriteName = tname.ToString().ToLower()+"_default_icon02";
		targetSprite.MakePixelPerfect();
        targetHeart.enabled = MODEL.getTargetEqual(tname);
        targetNameLabel.text = langname;
	}

	private void set_Slider(float _value)
	{
        friendSlider.value = _value;
	}

	private void set_NowStat(int[] stat)
	{
		for (int i = 0; i < nowStatLabels.Length; i++) 
		{
			nowStatLabels[i].text = stat[i].ToString();
		}
	}

	private void set_TotalStat(int[] stat)
	{
		for (int i = 0; i < totalStatLabels.Length; i++) 
		{
			totalStatLabels[i].text = stat[i].ToString();
		}
	}

	private void set_Ending(bool[] info)
	{
		for (int i = 0; i < endingHearts.Length; i++) 
		{
			endingHearts[i].enabled =info[i];
		}
	}

	private void onClicked_targetLeft()
	{
		Debug.Log ("타겟 변경 왼쪽");
		 MODEL.onClicked_Left ();
	}

	private void onClicked_targetRight()
	{
		Debug.Log ("타겟 변경 오른쪽.");
		MODEL.onClicked_Right ();
	}

	/// <summary>
	/// Rebuilds myStat from the player's base values on each call, so running it again does not
	/// stack part bonuses.
	/// </summary>
	public void MySetStats()
	{
		myStat[0] = AManager.instance.basic.CharmValue.ToString();
		myStat[1] = AManager.instance.basic.StatelyValue.ToString();
		myStat[2] = AManager.instance.basic.IntelligenceValue.ToString();
		myStat[3] = AManager.instance.basic.LovelinessValue.ToString();

		if(AManager.instance.partsitem.MyPutOnParts !=null)
		{
			for (int i = 0; i < AManager.instance.partsitem.MyPutOnParts.Count; i++) 
			{
                PartsSlotInfo parts = AManager.instance.Get_Parts(AManager.instance.partsitem.MyPutOnParts[i]);
				set_MyAddStat(ref parts);
			}
		}
	}

	public void set_MyAddStat(ref PartsSlotInfo info)
	{
		int _stat = 0;
        _stat = int.Parse(myStat[(int)info.AddValue.UserState]) + int.Parse(info.AddValue.addValue);
        myStat[(int)info.AddValue.UserState] = _stat.ToString();
	}

	private void onClicked_beauty()
	{
		Debug.Log ("예뻐요 클릭.");
        // The action needs the player's charm including equipped parts (myStat[0]) to be at least
        // 50. For example, a value of 48 shows the blocking popup and returns.
        if (int.Parse(myStat[0]) < 50)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(188), ENUM_GROUP.POPUPTYPE.OK, null, null);
            return;
        }

        // If the friend's nickname is already in Beauty_List, only an informational popup appears;
        // otherwise, pressing OK on the confirm popup calls send_Beauty.
        if (!AManager.GetManager().Userinfo.basic.Beauty_List.Contains(Friend_inst.friendInfo.Nickname))
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(50), friendName.text + AManager.instance.get_CommonText(93), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(send_Beauty), null);
        }
        else
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(50), friendName.text + AManager.instance.get_CommonText(94), ENUM_GROUP.POPUPTYPE.OK, null, null);
        }
	}

    private void onClicked_closed()
    {
        Debug.Log("닫기 클릭.");
        AManager.instance.cameraColliderDelay(0.5f);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    private void send_Beauty()
    {
        Debug.Log("칭찬하였습니다.");
        // 예뻐요를 주었을 때 서버에 요청.
        try
        {

            // The list is checked again on confirmation, so the request is skipped if the nickname
            // is in Beauty_List by the time OK is pressed.
            if (!AManager.instance.basic.Beauty_List.Contains(Friend_inst.friendInfo.Nickname))
            {
                this.MODEL.request_BeautyCall();
            }

        }
        catch(System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public IEnumerator uiClosed()
    {
        uiAnim.MoveOut();
        yield return new WaitForSeconds(0.25f);
    }

	public void Release()
	{
		// Destroys only this component; the GameObject and its children remain.
		Destroy (this);
	}
}
