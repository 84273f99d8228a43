/*
 * Runs the screens of a flower-catching mini game: a ready panel with start and exit buttons, the
 * in-play top bar, a pause dialog and a result panel. Awake finds every widget by its path under
 * this transform and binds the button handlers by method name. Start then fills the texts from
 * AManager's common text table. Start and replay check the user's Heart against MODEL.usehealth
 * before handing control to FlowerCatch_Control.Flower_Start. At the end of a round,
 * set_ResultObject grades the score, draws random rewards, stores the new totals in MODEL and
 * calls MODEL.request_Coin, while Result_Animation counts the rewards into the shown totals.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using P31RestKit;

public class FlowerCatch_UI : MonoBehaviour
{
    /// <summary>
    /// Labels assigned in the Inspector and filled with localized text by SetLabel.
    /// </summary>
    [Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel ment;
        public UILabel nowHeart;
        public UILabel useHeart;
        public UILabel clear;
        public UILabel[] addStatName;
        public UILabel popTitle;
        public UILabel popMsg;
        public UILabel resultTitle;
        public UILabel resultRank;
        public UILabel[] resultStatName;
        public UILabel buttonStart;
        public UILabel buttonExit;
        public UILabel buttonOk;
        public UILabel buttonCancel;
        public UILabel buttonReStart;
        public UILabel buttonBack;
    }
    public FlowerCatch_Model MODEL;

    /// <summary>
    /// This field and the other hidden widget fields are assigned in Awake from the child
    /// hierarchy, so values set in the Inspector are replaced.
    /// </summary>
    [HideInInspector]
    public UISprite flowerIcon;
    [HideInInspector]
    public UISprite countdownSprite;

    [HideInInspector]
    public UILabel scoreLabel;

    [HideInInspector]
    public UILabel timerSecondLabel;

    [HideInInspector]
    public UILabel timerFractionLabel;

    [HideInInspector]
    public UILabel countLabel;

    public FlowerObject[] flowerObject;
    /// <summary>
    /// Labels that show the points for a catch. PointInit hides all of them in Awake and before
    /// each replay.
    /// </summary>
    public UILabel[] pointLabels;
    
    [HideInInspector]
    public NguiAnim resultAnim;

    [HideInInspector]
    public NguiAnim iconAnim;
    [HideInInspector]
    public NguiAnim reGameAnim;
    [HideInInspector]
    public NguiAnim BgAnim;
    [HideInInspector]
    public NguiAnim playPanelAnim;
    [HideInInspector]
    public NguiAnim gameReadyAnim;
    [HideInInspector]
    public NguiAnim topuiAnim;

    //게임 본 버튼
    [HideInInspector]
    public UIButton againButton;
    [HideInInspector]
    public UIButton escapeButton;

    //게임 시작 화면
    [HideInInspector]
    public UIButton startButton;
    
    [HideInInspector]
    public UIButton quitButton;

    //일시 정지 화면
    [HideInInspector]
    public NguiAnim pauseAnim;
    [HideInInspector]
    public UIButton pausedOkButton;
    [HideInInspector]
    public UIButton pausedCancelButton;

    //시작 전 라벨 
    private UILabel needhealthLabel;
    private UILabel nowhealthLabel;
    private UILabel minusLabel;
    private NguiAnim minusAnim;

    //획득 라벨 관련

    private UILabel rewardCoinLabel;
    private UILabel rewardStat1Label;
    private UILabel rewardStat2Label;

    private UILabel resultCoinLabel;
    private UILabel resultStat1Label;
    private UILabel resultStat2Label;
    private UISprite resultclass;

    /// <summary>
    /// The rewards are drawn in set_ResultObject and kept in fields so that the later
    /// Result_Animation counts the same values.
    /// </summary>
    private int rewardcoin;
    private int rewardadd1;
    private int rewardadd2;


    public NGUILink gui;
    

    void Awake()
    {

        // Each path must match the prefab hierarchy exactly. If a child is missing, FindChild
        // returns null and GetComponent throws.
        flowerIcon = transform.FindChild("play panel/Top/root/select icon").GetComponent<UISprite>();
        scoreLabel = transform.FindChild("play panel/Top/root/Score Label").GetComponent<UILabel>();
        timerSecondLabel = transform.FindChild("play panel/Top/root/Timer Second Label").GetComponent<UILabel>();
        timerFractionLabel = transform.FindChild("play panel/Top/root/Timer Fraction Label").GetComponent<UILabel>();
        countLabel = transform.FindChild("play panel/Top/root/Count Label").GetComponent<UILabel>();

        BgAnim = transform.FindChild("Background").GetComponent<NguiAnim>();

        resultAnim = transform.FindChild("Result").GetComponent<NguiAnim>();
        againButton = resultAnim.transform.FindChild("Regame Button").GetComponent<UIButton>();
        // Clearing first makes this the only handler on the button. The handler is looked up by
        // its method name, so renaming onClicked_AgainButton breaks the button without a compile
        // error.
        againButton.onClick.Clear();
        againButton.onClick.Add(new EventDelegate(this, "onClicked_AgainButton"));

        escapeButton = resultAnim.transform.FindChild("Quit Button").GetComponent<UIButton>();
        escapeButton.onClick.Clear();
        escapeButton.onClick.Add(new EventDelegate(this, "onClicked_EscapeButton"));
        
        // The play, result, ready and pause panels all start inactive. Their GameObjects are
        // switched on and off, and NguiAnim MoveIn and MoveOut animate them.
        playPanelAnim = transform.FindChild("play panel").GetComponent<NguiAnim>();
        playPanelAnim.gameObject.SetActive(false);
        topuiAnim = playPanelAnim.transform.FindChild("Top/root").GetComponent<NguiAnim>();

        resultAnim.gameObject.SetActive(false);

        gameReadyAnim = transform.FindChild("ready panel").GetComponent<NguiAnim>();
        gameReadyAnim.gameObject.SetActive(false);
        countdownSprite = transform.FindChild("play panel/ready spr/ready spr").GetComponent<UISprite>();

        startButton = transform.FindChild("ready panel/button/start").GetComponent<UIButton>();
        startButton.onClick.Clear();
        startButton.onClick.Add(new EventDelegate(this, "onClicked_startButton"));
      
        quitButton = transform.FindChild("ready panel/button/escape").GetComponent<UIButton>();
        quitButton.onClick.Clear();
        quitButton.onClick.Add(new EventDelegate(this, "onClicked_quitButton"));

        pauseAnim = transform.FindChild("pause Panel").GetComponent<NguiAnim>();
        pausedOkButton = pauseAnim.transform.FindChild("UI/Yes Button").GetComponent<UIButton>();
        pausedCancelButton = pauseAnim.transform.FindChild("UI/No Button").GetComponent<UIButton>();

        // These lists are not cleared first, so any listeners already on the pause buttons stay
        // and run as well.
        pausedOkButton.onClick.Add(new EventDelegate(this, "onClicked_pauseOK"));
        pausedCancelButton.onClick.Add(new EventDelegate(this, "onClicked_pauseCancel"));
        pauseAnim.gameObject.SetActive(false);

        // Flowers and point labels start hidden and are shown only during play.
        FlowerInit();
        PointInit();

        nowhealthLabel = transform.FindChild("ready panel/UI/nowhealth").GetComponent<UILabel>();
        needhealthLabel = transform.FindChild("ready panel/UI/needhealth").GetComponent<UILabel>();
        nowhealthLabel.text = AManager.instance.basic.Heart.ToString();
        // The cost is shown negated; for example, a usehealth of 5 is displayed as -5.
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
        
        
    }

	// Use this for initialization
	void Start ()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/GuardGame_UI");
        SetLabel();
        iconAnim = flowerIcon.GetComponent<NguiAnim>();
    }

    void SetLabel()
    {
        // Each label takes its text by numeric id from AManager's common text table.
        gui.title.text = AManager.instance.get_CommonText(296);// 캐치캐치
        gui.ment.text = AManager.instance.get_CommonText(299); //규칙 멘트
        gui.nowHeart.text = AManager.instance.get_CommonText(300); // 보유 마음
        gui.useHeart.text = AManager.instance.get_CommonText(301); //사용 마음
        gui.clear.text = AManager.instance.get_CommonText(302); //보유 마음이 사용 하트보다 작을 시
        // Entries [0] and [1] of addStatName and resultStatName get ids 20 and 21, so both arrays
        // need at least two elements.
        gui.addStatName[0].text = AManager.instance.get_CommonText(20);//지혜
        gui.addStatName[1].text = AManager.instance.get_CommonText(21);//힘
        gui.popTitle.text = AManager.instance.get_CommonText(461);//일시 정지
        gui.popMsg.text = AManager.instance.get_CommonText(462);//정지
        gui.resultTitle.text = AManager.instance.get_CommonText(306);//획득
        gui.resultRank.text = AManager.instance.get_CommonText(463);//등급
        gui.resultStatName[0].text = AManager.instance.get_CommonText(20);//지혜
        gui.resultStatName[1].text = AManager.instance.get_CommonText(21);//힘
        gui.buttonStart.text = AManager.instance.get_CommonText(303);// 시작
        gui.buttonExit.text = AManager.instance.get_CommonText(304);// 나가기
        gui.buttonOk.text = AManager.instance.get_CommonText(13);// 확인
        gui.buttonCancel.text = AManager.instance.get_CommonText(14);// 취소
        gui.buttonReStart.text = AManager.instance.get_CommonText(307);//다시하기
        gui.buttonBack.text = AManager.instance.get_CommonText(308);//돌아가기 텍스트
    }

    void FlowerInit()
    {
        for (int i = 0; i < flowerObject.Length; i++)
        {
            flowerObject[i].gameObject.SetActive(false);
        }
    }

    void PointInit()
    {
        for (int i = 0; i < pointLabels.Length; i++)
        {
            pointLabels[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Subtracts the cost from the stored Heart and shows the new balance. The minus label tweens
    /// to y 50 over 0.6 s while MoveOut starts at once, and the coroutine ends after one frame
    /// without waiting for either animation.
    /// </summary>
    public IEnumerator minusShow()
    {
        minusAnim.MoveIn();
        minusLabel.text = (-MODEL.usehealth).ToString();

        AManager.GetManager().Userinfo.basic.Heart -= MODEL.usehealth;
        nowhealthLabel.text = AManager.GetManager().Userinfo.basic.Heart.ToString();
       
		TweenPosition.Begin(minusLabel.gameObject, 0.6f, VVector3.GetVector3(minusLabel.transform.localPosition.x,50,0));
        minusAnim.MoveOut();
        yield return null;
    }

    public IEnumerator Result_Animation()
    {
        AManager.instance.cameraColliderDelay(2f);
        // After the one second wait, the three counters start together and each advances one step
        // per frame.
        yield return new WaitForSeconds(1f);
        StartCoroutine(coinAdd_Animation(rewardcoin));
        StartCoroutine(stat1Add_Animation(rewardadd1));
        StartCoroutine(stat2Add_Animation(rewardadd2));
    }

    IEnumerator coinAdd_Animation(int _coin)
    {
        // The label must hold an integer, which set_UserBasic writes before the panel shows.
        // Example: a label of 120 and _coin of 25 take 25 frames, ending at 145 with the reward
        // label at 0.
        int _nowcoin = int.Parse(resultCoinLabel.text);
        // A reward of zero or less leaves both labels unchanged.
        while (_coin > 0)
        {   
            _nowcoin++;
            _coin--;
            resultCoinLabel.text = _nowcoin.ToString();
            rewardCoinLabel.text = _coin.ToString();
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator stat1Add_Animation(int _stat1)
    {
        // Same count-up as coinAdd_Animation, applied to the first stat pair of labels.
        int _nowstat = int.Parse(resultStat1Label.text);
        while (_stat1 > 0)
        {
            _nowstat++;
            _stat1--;
            resultStat1Label.text = _nowstat.ToString();
            rewardStat1Label.text = _stat1.ToString();
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator stat2Add_Animation(int _stat2)
    {
        // Same count-up as coinAdd_Animation, applied to the second stat pair of labels.
        int _nowstat = int.Parse(resultStat2Label.text);
        while (_stat2 > 0)
        {
            _nowstat++;
            _stat2--;
            resultStat2Label.text = _nowstat.ToString();
            rewardStat2Label.text = _stat2.ToString();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// With true, fills and shows the result and sends the rewards. With false, plays MoveOut and
    /// deactivates the panel after 0.3 s.
    /// </summary>
    public IEnumerator set_ResultObject(bool state)
    {
        if (state)
        {
            // This must run first, because the counters later parse the values it writes.
            set_UserBasic();

            // A score up to 200 gives grade C, 201 to 449 gives B, and 450 or more gives A.
            // Integer Random.Range excludes its maximum, so C draws 10–30 coins and 5–14 per stat,
            // B draws 31–80 and 16–29, and A draws 81–100 and 31–34.
            if (FlowerCatch_Control.instance.score <= 200)
            {
                resultclass.spriteName = "result_C";
                resultclass.MakePixelPerfect();
                rewardcoin = UnityEngine.Random.Range(10, 31);
                rewardadd1 = UnityEngine.Random.Range(5, 15);
                rewardadd2 = UnityEngine.Random.Range(5, 15);
            }
            else if (FlowerCatch_Control.instance.score > 200 && FlowerCatch_Control.instance.score <= 449)
            {
                resultclass.spriteName = "result_B";
                resultclass.MakePixelPerfect();
                rewardcoin = UnityEngine.Random.Range(31, 81);
                rewardadd1 = UnityEngine.Random.Range(16, 30);
                rewardadd2 = UnityEngine.Random.Range(16, 30);
            }
            else if (FlowerCatch_Control.instance.score >= 450)
            {
                resultclass.spriteName = "result_A";
                resultclass.MakePixelPerfect();
                rewardcoin = UnityEngine.Random.Range(81, 101);
                rewardadd1 = UnityEngine.Random.Range(31, 35);
                rewardadd2 = UnityEngine.Random.Range(31, 35);
            }
            rewardCoinLabel.text = rewardcoin.ToString();
            rewardStat1Label.text = rewardadd1.ToString();
            rewardStat2Label.text = rewardadd2.ToString();
         
            resultAnim.gameObject.SetActive(true);

            // MODEL receives the coin total with the reward already added; for example, 500 coins
            // and a reward of 40 store 540.
            MODEL.backupcoin = AManager.instance.basic.Coins + rewardcoin;

            MODEL.backupNstat = null;
            // The order is charm, stately, intelligence, loveliness. rewardadd1 is added to
            // stately and rewardadd2 to intelligence, matching the two stat labels.
            MODEL.backupNstat = new int[]{
											AManager.instance.basic.CharmValue,
												(AManager.instance.basic.StatelyValue + rewardadd1),
												(AManager.instance.basic.IntelligenceValue + rewardadd2),
												AManager.instance.basic.LovelinessValue
											};
            
			MODEL.backupNtotal = null;
            MODEL.backupNtotal = new int[]{
											AManager.instance.basic.totalCharmValue,
												AManager.instance.basic.totalStatelyValue + rewardadd1,
												AManager.instance.basic.totalIntelligenceValue + rewardadd2,
												AManager.instance.basic.totalLovelinessValue
											};

            resultAnim.gameObject.SetActive(true);

            // The panel is active for 0.7 s before MoveIn, and request_Coin runs only after that
            // wait.
            yield return new WaitForSeconds(0.7f);
            resultAnim.MoveIn();

            MODEL.request_Coin();
        }
        else
        {
            resultAnim.MoveOut();
            yield return new WaitForSeconds(0.3f);
            resultAnim.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the current coins and two stats, then adds each equipped part's bonus to the stat it
    /// targets. The bonus is a string parsed as an int; for example, Stately 40 plus a Stately part
    /// with addValue "3" shows 43.
    /// </summary>
    void set_UserBasic()
    {
        resultCoinLabel.text = AManager.instance.basic.Coins.ToString();
        resultStat1Label.text = AManager.instance.basic.StatelyValue.ToString();
        resultStat2Label.text = AManager.instance.basic.IntelligenceValue.ToString();
        if (AManager.instance.partsitem.MyPutOnParts != null)
            for (int i = 0; i < AManager.instance.partsitem.MyPutOnParts.Count; i++)
            {
                PartsSlotInfo pPartsInfo = AManager.instance.Get_Parts(AManager.instance.partsitem.MyPutOnParts[i]);
                if (pPartsInfo.AddValue.UserState == ENUM_GROUP.USERSTATE.Stately)
                {
                    int temp = int.Parse(resultStat1Label.text) + int.Parse(pPartsInfo.AddValue.addValue);
                    resultStat1Label.text = temp.ToString();
                }
                else if (pPartsInfo.AddValue.UserState == ENUM_GROUP.USERSTATE.Intelligence)
                {
                    int temp = int.Parse(resultStat2Label.text) + int.Parse(pPartsInfo.AddValue.addValue);
                    resultStat2Label.text = temp.ToString();
                }
            }

    }
    /// <summary>
    /// Any name other than ready, go or timeout leaves the sprite unchanged.
    /// </summary>
    public void set_CountDownSpr(string name)
    {
        switch (name)
        {
            case "ready":
                countdownSprite.spriteName = "ready_txt";
                break;
            case "go":
                countdownSprite.spriteName = "go_txt";
                break;
            case "timeout":
                countdownSprite.spriteName = "time_end_txt";
                break;
        }
    }

    void onClicked_AgainButton()
    {
        Debug.Log("다시하기 버튼 클릭요.");
        

        // A replay needs Heart of at least usehealth, and an equal amount is enough. Otherwise
        // only a popup appears and nothing else happens.
        if (AManager.instance.basic.Heart < MODEL.usehealth)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(179), ENUM_GROUP.POPUPTYPE.OK, null, null);
            return;
        }
        AManager.instance.cameraColliderDelay(1f);
        // Hides flowers and point labels left over from the previous round before the new one
        // starts.
        FlowerInit();
        PointInit();
        resultAnim.MoveOut();
        FlowerCatch_Control.instance.Flower_Start();
    }

    void onClicked_EscapeButton()
    {
        Debug.Log("돌아가기 버튼 클릭요");
        // Exiting from the result, ready or pause screen always runs MODEL.Quit_MiniGame as a
        // coroutine on this component.
        StartCoroutine(MODEL.Quit_MiniGame());
    }

    void onClicked_startButton()
    {
        Debug.Log("시작하기 버튼 클릭요.");
        if (AManager.instance.basic.Heart < MODEL.usehealth)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(179), ENUM_GROUP.POPUPTYPE.OK, null, null);
            return;
        }
        FlowerCatch_Control.instance.Flower_Start();
    }

    void onClicked_quitButton()
    {
        Debug.Log("나가기 버튼 클릭요.");
        StartCoroutine(MODEL.Quit_MiniGame());
    }

    void onClicked_pauseOK()
    {
        Debug.Log("일시정지 확인 버튼 클릭요.");
        StartCoroutine(MODEL.Quit_MiniGame());
    }

    void onClicked_pauseCancel()
    {
        Debug.Log("일시정지 취소 버튼 클릭요.");
        if (pauseAnim.isState)
            pauseAnim.MoveOut();

        // Play resumes 1 s later, which gives the pause panel time to animate out. pauseReStart is
        // found by its name.
        Invoke("pauseReStart", 1f);
    }

    void pauseReStart()
    {
        FlowerCatch_Control.instance.isPlay = true;
    }

    /// <summary>
    /// Clears the button listeners, drops the references and then destroys only this component,
    /// leaving the GameObject and widgets in place. The button fields are null afterwards, so it
    /// must be called at most once.
    /// </summary>
    public void Release()
    {
        MODEL = null;
        flowerIcon = null;
        scoreLabel = null;
        countLabel = null;
        flowerObject = null;
        timerFractionLabel = timerFractionLabel = null;
        countdownSprite = null;
        BgAnim = playPanelAnim = resultAnim = iconAnim = gameReadyAnim = topuiAnim = playPanelAnim = reGameAnim = null;

        againButton.onClick.Clear();
        againButton = null;
        escapeButton.onClick.Clear();
        escapeButton = null;
        startButton.onClick.Clear();
        startButton = null;
        quitButton.onClick.Clear();
        quitButton = null;
        pauseAnim = null;

        pausedOkButton.onClick.Clear();
        pausedOkButton = null;
        pausedCancelButton.onClick.Clear();
        pausedCancelButton = null;

        pointLabels = null;
        flowerObject = null;
        Destroy(this);
    }
}
