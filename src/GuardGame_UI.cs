/*
 * Drives the screens of a mini-game. Awake finds the child panels, labels and buttons by hierarchy
 * path and hides most of them. Public methods then show the background, the ready panel with its
 * heart cost, a banner sprite for ready, go, time end and game over, the play panel and finally
 * the result panel. On a result it grades the slider value, draws random coin and stat rewards and
 * stores the new totals on MODEL before MODEL.request_Coin; later it counts the labels up frame by
 * frame. It shares state with GuardGame_Model (usehealth, limit timer, backup values) and
 * GuardGame_Control.instance (button handlers, limitTime, isPlay), and Release drops the
 * references and removes the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

public class GuardGame_UI : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before Awake, which reads usehealth and calls set_LimitTimer on it.
	/// </summary>
	public GuardGame_Model MODEL;
	
	public ParticleSystem[] hiteffect;
	
	[HideInInspector] public UISlider lovelySlider;				//럽리수치 슬라이더
	public UILabel countLabel;
	/// <summary>
	/// Running count shown in countLabel; setCount adds one per call and nothing here resets it.
	/// </summary>
	public int cnt;
	[HideInInspector]  public UILabel timerSecondLabel;				//남은시간 레이블
	[HideInInspector] public UILabel timerFractionLabel;

	public GameObject manObject;
	[HideInInspector] public UISprite manSprite;					//나오는 남자 스프라이트
	[HideInInspector] public string manName;
	
	[HideInInspector] public NguiAnim resultAnim;
	
	[HideInInspector] public NguiAnim readyPanelAnim;
	[HideInInspector] public NguiAnim playPanelAnim;
	[HideInInspector] public NguiAnim ReadyGoAnim;
	
	[HideInInspector] public NguiAnim BgAnim;
	
	[HideInInspector] public UIButton startButton;		// 시작 버튼
	[HideInInspector] public UIButton escapeButton;		// 나가기 버튼
	/// <summary>
	/// Filled in Awake with the top bar, then the right and left touch areas; PlayGame moves them
	/// in and set_ResultObject moves them out.
	/// </summary>
	[HideInInspector] public NguiAnim[] playUIAnims;	// 게임 시작 후 나오는 UI 모음
	
	private UISprite resultclass;				// 결과창의 등급 객체
	[HideInInspector] public NguiAnim pauseAnim;		//일시정지 팝업
	private UIButton pauseOKButton;						//일시정지 종료버튼
	private UIButton pauseCancelButton;					//일시정지 취소버튼
	
	private UILabel needhealthLabel;					//필요 체력
	private UILabel nowhealthLabel;						//현재 체력
	private UILabel minusLabel;							//준비 체력 감소 레이블
	private NguiAnim minusAnim;							//준비 체력 레이블 모션
	
	private UILabel rewardCoinLabel;							// 코인 상승량
	private UILabel rewardStat1Label;							// 스탯1 상승량
	private UILabel rewardStat2Label;							// 스탯2 상승량

	private UILabel resultCoinLabel;							// 최종 코인
	private UILabel resultStat1Label;							// 최종 스탯1
	private UILabel resultStat2Label;							// 최종 스탯2
	
	/// <summary>
	/// Rewards drawn by set_ResultObject(true) and read later by Result_Animation, so the result
	/// must be set before the count-up starts.
	/// </summary>
	private int rewardcoin;
	private int rewardadd1;
	private int rewardadd2;

	/// <summary>
	/// Labels wired in the inspector; SetLabel writes each one from common text by index, so every
	/// field and entries 0 and 1 of both arrays must be assigned.
	/// </summary>
	[Serializable]
	public class NGUILink
	{
		public UILabel	title;				// 타이틀
		public UILabel	ment;				// 메세지
		public UILabel	left;				// 버튼Left 설명
		public UILabel	right;				// 버튼Right 설명
		public UILabel	nowHeart;			// 현재 하트
		public UILabel	useHeart;			// 사용 하트
		public UILabel	clear;				// 클리어	
		public UILabel[]	addStatName;		// 증감 스탯
		public UILabel	popTitle;			// 팝업 타이틀
		public UILabel	popMsg;				// 팝업 메세지
		public UILabel	feel;				// 아이템을 확인하세요
		public UILabel	resultTitle;		// 결과 타이틀
		public UILabel	resultRank;			// 등급
		public UILabel[]	resultStatName;	// 결과창 스탯 텍스트
		
		public UILabel	buttonLeft;			// 왼쪽 조작 버튼
		public UILabel	buttonRight;		// 오른쪽 조작 버튼
		public UILabel	buttonStart;		// 게임 시작 버튼
		public UILabel	buttonExit;			// 게임 나가기 버튼
		public UILabel	buttonOk;			// 확인 버튼
		public UILabel	buttonCancel;		// 취소 버튼
		public UILabel	buttonReStart;		// 다시하기 버튼
		public UILabel	buttonBack;			// 로비로 버튼
	}
	
	public NGUILink gui;
	
	void Awake()
	{
		// Every FindChild path must match the prefab hierarchy; a renamed child gives null here
		// and GetComponent then throws, ending Awake early.
		resultAnim = transform.FindChild("Result").GetComponent<NguiAnim>();
		resultAnim.gameObject.SetActive(false);
		
		readyPanelAnim = transform.FindChild("ready panel").GetComponent<NguiAnim>();
	   	playPanelAnim = transform.FindChild("play panel").GetComponent<NguiAnim>();
	   	ReadyGoAnim = transform.FindChild("play panel/ready spr/ready spr").GetComponent<NguiAnim>();
		
	   	BgAnim = transform.FindChild("BackGround").GetComponent<NguiAnim>();
		
	   	lovelySlider = transform.FindChild("play panel/Top/root/Slider").GetComponent<UISlider>();
		ReadyGoAnim.transform.GetComponent<UISprite>().spriteName = "ready_txt";
		// Panels start hidden; BgOpen, GameInfomationView, onReady and PlayGame each reactivate
		// their object before calling MoveIn.
		readyPanelAnim.gameObject.SetActive(false);
		BgAnim.gameObject.SetActive(false);
		ReadyGoAnim.gameObject.SetActive(false);
		playPanelAnim.gameObject.SetActive(false);
		startButton = transform.FindChild("ready panel/button/start").GetComponent<UIButton>();
	  	escapeButton = transform.FindChild("ready panel/button/escape").GetComponent<UIButton>();
		// Clearing first leaves exactly one handler on each button; the handler is found by its
		// string name on GuardGame_Control.instance, so those method names must not change.
		startButton.onClick.Clear();
		startButton.onClick.Add(new EventDelegate(GuardGame_Control.instance, "onClicked_Start"));
		escapeButton.onClick.Clear();
		escapeButton.onClick.Add(new EventDelegate(GuardGame_Control.instance, "onClicked_Escape"));
		
		playUIAnims = new NguiAnim[] 
		{
			transform.FindChild("play panel/Top/root").GetComponent<NguiAnim>(),
			transform.FindChild("play panel/Right Button/Right Touch").GetComponent<NguiAnim>(),
			transform.FindChild("play panel/Left Button/Left Touch").GetComponent<NguiAnim>()
		};
		
		timerSecondLabel = transform.FindChild("play panel/Top/root/Timer Second Label").GetComponent<UILabel>();
		timerFractionLabel = transform.FindChild("play panel/Top/root/Timer Fraction Label").GetComponent<UILabel>();
		
		pauseAnim = transform.FindChild("pause Panel").GetComponent<NguiAnim>();
		pauseOKButton = pauseAnim.transform.FindChild("UI/Yes Button").GetComponent<UIButton>();
		// Bound by method name string, so onClicked_pauseOK and onClicked_pauseCancel must keep
		// these names even though they are private.
		pauseOKButton.onClick.Add(new EventDelegate(this, "onClicked_pauseOK"));
		pauseCancelButton = pauseAnim.transform.FindChild("UI/No Button").GetComponent<UIButton>();
		pauseCancelButton.onClick.Add(new EventDelegate(this, "onClicked_pauseCancel"));
		
		manSprite = manObject.transform.FindChild("Texture").GetComponent<UISprite>();

		nowhealthLabel = transform.FindChild("ready panel/UI/nowhealth").GetComponent<UILabel>();
		needhealthLabel = transform.FindChild("ready panel/UI/needhealth").GetComponent<UILabel>();
		nowhealthLabel.text = AManager.instance.basic.Heart.ToString();
		// The cost is shown negated, so a usehealth of 5 reads "-5".
		needhealthLabel.text = (-MODEL.usehealth).ToString();
		minusLabel = nowhealthLabel.transform.FindChild("minus").GetComponent<UILabel>();
		minusAnim = minusLabel.GetComponent<NguiAnim>();
		
		rewardCoinLabel = transform.FindChild("Result/UI/data/add coin Label").GetComponent<UILabel>();
		rewardStat1Label = transform.FindChild("Result/UI/data/add bonus1 Label").GetComponent<UILabel>();
		rewardStat2Label = transform.FindChild("Result/UI/data/add bonus2 Label").GetComponent<UILabel>();
		resultCoinLabel = transform.FindChild("Result/UI/data/coin Label").GetComponent<UILabel>();
		resultStat1Label = transform.FindChild("Result/UI/data/bonus1 Label").GetComponent<UILabel>();
		resultStat2Label = transform.FindChild("Result/UI/data/bonus2 Label").GetComponent<UILabel>();
		resultclass = transform.FindChild("Result/UI/data/class").GetComponent<UISprite>();

		// Any other target leaves manName unchanged before it is applied to the sprite.
		switch(AManager.instance.basic.target)
		{
			case ENUM_GROUP.TargetsName.Im:
				manName = "im_sd";
				break;
			case ENUM_GROUP.TargetsName.Ban:
				manName = "ban_sd";
				break;
			case ENUM_GROUP.TargetsName.Jang:
				manName = "jang_sd";
				break;
			case ENUM_GROUP.TargetsName.Phil:
				manName = "phil_sd";
				break;
		}
		manSprite.spriteName = manName;
		manSprite.MakePixelPerfect();
		MODEL.set_LimitTimer(GuardGame_Control.instance.limitTime);
	}
	// Use this for initialization
	void Start () 
	{
		Debug.logger.Log(JalratoDebug.START, name + "/GuardGame_UI");
		SetLabel();
	}

	/// <summary>
	/// Left and right hints share their text with the two control buttons, and both stat name
	/// arrays use the same two entries, 19 and 22.
	/// </summary>
	private void SetLabel()
	{
		//게임설명창
		gui.title.text		= AManager.instance.get_CommonText(295);
		gui.ment.text		= AManager.instance.get_CommonText(298);
		gui.left.text		= AManager.instance.get_CommonText(420);
		gui.buttonLeft.text		= AManager.instance.get_CommonText(420);
		gui.right.text		= AManager.instance.get_CommonText(421);
		gui.buttonRight.text		= AManager.instance.get_CommonText(421);
		gui.nowHeart.text	= AManager.instance.get_CommonText(300);
		gui.useHeart.text	= AManager.instance.get_CommonText(301);
		gui.clear.text		= AManager.instance.get_CommonText(302);
		
		gui.addStatName[0].text	= AManager.instance.get_CommonText(19);
		gui.addStatName[1].text	= AManager.instance.get_CommonText(22);
		
		gui.popTitle.text	= AManager.instance.get_CommonText(461);
		gui.popMsg.text		= AManager.instance.get_CommonText(462);
		gui.feel.text		= AManager.instance.get_CommonText(305);
		
		//결과창
		gui.resultTitle.text = AManager.instance.get_CommonText(306);
		gui.resultRank.text = AManager.instance.get_CommonText(463);
		
		gui.resultStatName[0].text = AManager.instance.get_CommonText(19);
		gui.resultStatName[1].text = AManager.instance.get_CommonText(22);
		
		//버튼
		gui.buttonStart.text		= AManager.instance.get_CommonText(303);
		gui.buttonExit.text		= AManager.instance.get_CommonText(304);
		gui.buttonOk.text		= AManager.instance.get_CommonText(13);
		gui.buttonCancel.text		= AManager.instance.get_CommonText(14);
		gui.buttonReStart.text		= AManager.instance.get_CommonText(307);
		gui.buttonBack.text		= AManager.instance.get_CommonText(308);
	}
	
	/// <summary>
	/// 백그라운드를 오픈한다.
	/// </summary>
	public void BgOpen()
	{
		BgAnim.gameObject.SetActive(true);
		BgAnim.MoveIn();
	}
	
	/// <summary>
	/// 게임 정보창을 연다.
	/// </summary>
	public void GameInfomationView()
	{
		readyPanelAnim.gameObject.SetActive(true);
		readyPanelAnim.MoveIn();
	}
	
	/// <summary>
	/// 준비중 애니를 활성화 시킨다.
	/// </summary>
	public void onReady()
	{
		// Resetting the limit here makes each ready sequence begin with the full limitTime.
		MODEL.set_LimitTimer(GuardGame_Control.instance.limitTime);
		ReadyGoAnim.gameObject.SetActive(true);
		ReadyGoAnim.transform.GetComponent<UISprite>().spriteName = "ready_txt";
		ReadyGoAnim.MoveIn();
	}
	
	public void onGo()
	{
		readyPanelAnim.gameObject.SetActive(false);
		// Only swaps the sprite; it neither reactivates the banner nor calls MoveIn, so it relies
		// on onReady having shown it.
		ReadyGoAnim.transform.GetComponent<UISprite>().spriteName = "go_txt";
	}
	
	public void onTimeEnd()
	{
		ReadyGoAnim.gameObject.SetActive(true);
		ReadyGoAnim.transform.GetComponent<UISprite>().spriteName = "time_end_txt";
		ReadyGoAnim.MoveIn();
	}
	
	public void onGameOver()
	{
		ReadyGoAnim.gameObject.SetActive(true);
		ReadyGoAnim.transform.GetComponent<UISprite>().spriteName = "game_over_txt";
		ReadyGoAnim.MoveIn();
	}
	
	/// <summary>
	/// 체력이 줄어드는 연출
	/// </summary>
	public IEnumerator minusShow()
	{
		minusAnim.MoveIn();
		// The cost is taken off the player's hearts at once and the label refreshed; for example
		// 20 hearts and a usehealth of 5 show "-5" and then 15.
		minusLabel.text = (-MODEL.usehealth).ToString();
		AManager.GetManager().Userinfo.basic.Heart -= MODEL.usehealth;
		nowhealthLabel.text = AManager.GetManager().Userinfo.basic.Heart.ToString();
		// The label floats to y 50 over 0.4 seconds while MoveOut plays; the 0.5 second yield lets
		// a caller that yields on this coroutine wait until the tween is done.
		TweenPosition.Begin(minusLabel.gameObject, 0.4f, VVector3.GetVector3(minusLabel.transform.localPosition.x, 50, 0));
		minusAnim.MoveOut();
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// 준비완료 애니를 끈다.
	/// </summary>
	public void ReadyGoDisable()
	{
		// Only moves the banner out; its object stays active.
		ReadyGoAnim.MoveOut();
	}
	
	/// <summary>
	/// 게임을 시작하도록 UI를 변경한다.
	/// </summary>
	public void PlayGame()
	{
		if (playUIAnims == null)
		{
			Debug.LogError("is Null");
		}
		
		// The play panel is reactivated before MoveIn, then each of the three play UI parts
		// animates in.
		playPanelAnim.gameObject.SetActive(true);
		playPanelAnim.MoveIn();
		for (int i=0; i<playUIAnims.Length; i++)
		{
			playUIAnims[i].MoveIn();
		}
	}
	
	/// <summary>
	/// 호감도를 카운팅 시킨다.
	/// </summary>
	public void setCount()
	{
		cnt+= 1;
		countLabel.text = cnt.ToString();
	}
	
	/// <summary>
	/// 유저의 기본 정보를 입력받는다.
	/// </summary>
	private void set_UserBasic()
	{
		// Starts each label from the saved base value, then adds the addValue of every equipped
		// part whose state is Charm or Loveliness; both addValue and the label text go through
		// int.Parse. Example: charm 40 with parts adding 5 and 3 shows 48.
		resultCoinLabel.text = AManager.instance.basic.Coins.ToString();
		resultStat1Label.text = AManager.instance.basic.CharmValue.ToString();
		resultStat2Label.text = AManager.instance.basic.LovelinessValue.ToString();
		
		// A null list skips the part bonuses; parts with any other state change neither label.
		if(AManager.instance.partsitem.MyPutOnParts != null) 
		{
			PartsSlotInfo MyPartsInfo;
			for(int i = 0; i < AManager.instance.partsitem.MyPutOnParts.Count; ++i) 
			{
				MyPartsInfo = AManager.instance.Get_Parts(AManager.instance.partsitem.MyPutOnParts[i]);
				
				if(MyPartsInfo.AddValue.UserState == ENUM_GROUP.USERSTATE.Charm)
				{
					int chaValue = int.Parse(resultStat1Label.text) + int.Parse(MyPartsInfo.AddValue.addValue);
					resultStat1Label.text = chaValue.ToString();
				}
				else  if(MyPartsInfo.AddValue.UserState == ENUM_GROUP.USERSTATE.Loveliness)
				{
					int chaValue = int.Parse(resultStat2Label.text) + int.Parse(MyPartsInfo.AddValue.addValue);
					resultStat2Label.text = chaValue.ToString();
				}
			}
		}
	}
	
	/// <summary>
	/// 결과창을 모션한다.
	/// </summary>
	public IEnumerator set_ResultObject(bool state)
	{
		if(state)
		{
			// Labels are filled first so the counters in Result_Animation start from base plus
			// part bonuses.
			set_UserBasic();
			// Grades come from slider value: C is 0.3 or below, B is above 0.3 and below 0.81, and
			// A is 0.81 or above.
			if(lovelySlider.value <= 0.3f)
			{
				resultclass.spriteName = "result_C";
				resultclass.MakePixelPerfect();
				// Integer Random.Range excludes its maximum, so grade C gives 10 to 29 coins and 5
				// to 14 per stat, B gives 31 to 79 and 16 to 29, and A gives 81 to 99 and 31 to
				// 34.
				rewardcoin = UnityEngine.Random.Range(10,30);
				rewardadd1 = UnityEngine.Random.Range(5,15);
				rewardadd2 = UnityEngine.Random.Range(5,15);
			}
			else if(lovelySlider.value < 0.81f)
			{
				resultclass.spriteName = "result_B";
				resultclass.MakePixelPerfect();
				rewardcoin = UnityEngine.Random.Range(31,80);
				rewardadd1 = UnityEngine.Random.Range(16,30);
				rewardadd2 = UnityEngine.Random.Range(16,30);
			}
			else
			{
				resultclass.spriteName = "result_A";
				resultclass.MakePixelPerfect();
				rewardcoin = UnityEngine.Random.Range(81,100);
				rewardadd1 = UnityEngine.Random.Range(31,35);
				rewardadd2 = UnityEngine.Random.Range(31,35);
			}
			
			rewardCoinLabel.text = rewardcoin.ToString();
			rewardStat1Label.text = rewardadd1.ToString();
			rewardStat2Label.text = rewardadd2.ToString();		
			
			// Activated now but moved in only after the 0.7 second pause below.
			resultAnim.gameObject.SetActive(true);

			// New totals are stored on MODEL before request_Coin runs. The arrays follow the order
			// charm, stately, intelligence, loveliness, and only the first and last get rewards;
			// for example 500 coins and a reward of 25 store 525.
			MODEL.backupcoin = AManager.instance.basic.Coins + rewardcoin;
			MODEL.backupNstat = null;
			
			MODEL.backupNstat = new int[]{AManager.instance.basic.CharmValue + rewardadd1 
									,AManager.instance.basic.StatelyValue
									,AManager.instance.basic.IntelligenceValue
									,AManager.instance.basic.LovelinessValue + rewardadd2};
			MODEL.backupNtotal = null;
			
			MODEL.backupNtotal = new int[]{AManager.instance.basic.totalCharmValue + rewardadd1 
									,AManager.instance.basic.totalStatelyValue
									,AManager.instance.basic.totalIntelligenceValue
									,AManager.instance.basic.totalLovelinessValue + rewardadd2};
			
			// After this pause the play UI leaves, the result slides in and the coin request is
			// made.
			yield return new WaitForSeconds(0.7f);
			
			for (int i=0; i<playUIAnims.Length; i++)
			{
				playUIAnims[i].MoveOut();
			}
			
			playPanelAnim.MoveOut();
			resultAnim.MoveIn();
			MODEL.request_Coin();			
		}
		else
		{
			// MoveOut plays first and the object is deactivated only after 0.3 seconds, so the
			// exit can be seen.
			resultAnim.MoveOut();
			yield return new WaitForSeconds(0.3f);
			resultAnim.gameObject.SetActive(false);
		}		
	}
	
	/// <summary>
	/// 결과에 대한 카운트 에니매이션
	/// </summary>
	public IEnumerator Result_Animation()
	{
		// Waits one second, then starts the three counters side by side; they read the reward
		// fields, so set_ResultObject(true) must have run.
		AManager.instance.cameraColliderDelay(2.0f);
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(coinAdd_Animation(rewardcoin));
		StartCoroutine(stat1Add_Animation(rewardadd1));
		StartCoroutine(stat2Add_Animation(rewardadd2));		
		
	}
	
	// 코인에 대한 카운팅 애니.
	private IEnumerator coinAdd_Animation(int _coin)
	{
		// Moves one unit per frame from the reward label to the total; a total of 500 and a reward
		// of 25 take 25 frames to end at 525 and 0. A reward of zero or less changes nothing.
		int _nowcoin = int.Parse(resultCoinLabel.text);
		while (_coin > 0)
		{
			_nowcoin += 1;
			_coin -= 1;
			resultCoinLabel.text = _nowcoin.ToString();
			rewardCoinLabel.text = _coin.ToString();
			yield return new WaitForEndOfFrame();
		}
	}
	
	// 스탯1에 대한 카운팅 애니.
	private IEnumerator stat1Add_Animation(int _stat1)
	{
		// Same per-frame transfer as the coin counter, for the first stat labels.
		int _nowstat = int.Parse(resultStat1Label.text);
		while (_stat1 > 0)
		{
			_nowstat += 1;
			_stat1 -= 1;
			resultStat1Label.text = _nowstat.ToString();
			rewardStat1Label.text = _stat1.ToString();
			yield return new WaitForEndOfFrame();
		}
	}
	
	// 스탯2에 대한 카운팅 애니.
	private IEnumerator stat2Add_Animation(int _stat2)
	{
		// Same per-frame transfer as the coin counter, for the second stat labels.
		int _nowstat = int.Parse(resultStat2Label.text);
		while (_stat2 > 0)
		{
			_nowstat += 1;
			_stat2 -= 1;
			resultStat2Label.text = _nowstat.ToString();
			rewardStat2Label.text = _stat2.ToString();
			yield return new WaitForEndOfFrame();
		}
	}
	
	//종료 버튼 이벤트
	private void onClicked_pauseOK()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		pauseAnim.MoveOut();
		// The quit coroutine runs on this component, so it stops if this component is destroyed
		// first.
		StartCoroutine(MODEL.Quit_MiniGame());
	}
	
	//취소 버튼 이벤트
	private void onClicked_pauseCancel()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		pauseAnim.MoveOut();
		// Play resumes one second after the popup leaves; Invoke finds pauseReStart by name, so
		// renaming it breaks resuming.
		Invoke("pauseReStart", 1.0f);
	}
	
	private void pauseReStart()
	{
		GuardGame_Control.instance.isPlay = true;
	}

	public void Release()
	{
		// Clears the button delegates and drops references, then removes only this component;
		// later calls that touch these fields throw.
		MODEL = null;
		lovelySlider = null;
		
		if (playUIAnims != null)
		{
			for (int i=0; i<playUIAnims.Length; i++)
			{
				playUIAnims[i] = null;
			}
		}
		playUIAnims = null;		
		startButton.onClick.Clear();
		startButton = null;
		escapeButton.onClick.Clear();
		escapeButton = null;
		
		timerSecondLabel = null;
		timerFractionLabel = null;
		pauseAnim = null;
		pauseOKButton.onClick.Clear();
		pauseOKButton = null;
		pauseCancelButton.onClick.Clear();
		pauseCancelButton = null;
		manSprite = null;
		
		nowhealthLabel = null;
		needhealthLabel = null;
		resultAnim = null;
		playPanelAnim = readyPanelAnim = ReadyGoAnim = BgAnim = null;
		
		rewardStat2Label = rewardStat1Label = rewardCoinLabel = null;
		Destroy(this);
	}
}
