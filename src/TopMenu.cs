/*
 * Runs the top bar that shows coins, cash, hearts and the heart recharge countdown. The Set
 * methods reread the values from Userinfo and replay the label tweens. GetHeart asks TopMenu_Model
 * for the server's heart data, and the reply comes back through checkTime. checkTime starts the
 * countdown that Update ticks, adding a heart each time it reaches zero until there are 100. The
 * charge buttons load panels from Resources under the manager's Root object.
 */
using System;
using System.Collections;
using UnityEngine;

public class TopMenu : NguiAnimBase
{
    #region service_code
    /// <summary>
    /// Matches the signature of SetCoin, SetCash and SetHeart. Start wraps each of them in one of
    /// the fields below.
    /// </summary>
    private delegate void DelegateSetCoin(int _value);
    #endregion

    /// <summary>
    /// Set in Awake. TopMenu_Model reaches this menu through it.
    /// </summary>
    public static TopMenu Instance;

    public NguiAnim[] topmenuAnim;
    public NguiAnim ScreenNameAnim;

    public UILabel CoinLabel;
    public UILabel CashLabel;

    public UILabel HeartValue;
    public UILabel HeartChargeTime;

    DelegateSetCoin EventCoin;
    DelegateSetCoin EventCash;
    DelegateSetCoin EventHeart;
    /// <summary>
    /// Read by Finished. The Set methods use local variables of the same name instead.
    /// </summary>
    TweenScale s;

    public TopMenu_Model MODEL;

    /// <summary>
    /// chargeTime holds the seconds left until the next heart. start holds the last
    /// DateTime.Now.Second seen, which is used to detect when a second has passed.
    /// </summary>
    int chargeTime = 0;
    int start = 0;

    void Awake()
    {
        Instance = this;
        // The countdown text stays empty until checkTime supplies a time.
        HeartChargeTime.text = string.Empty;
    }

    // Use this for initialization
    void Start()
    {
        EventCoin = new DelegateSetCoin(SetCoin);
        EventCash = new DelegateSetCoin(SetCash);
        EventHeart = new DelegateSetCoin(SetHeart);
    }

    void OnEnable()
    {
        // The counters are reread from AManager each time the menu is enabled.
        CoinLabel.text = AManager.instance.basic.Coins.ToString();
        CashLabel.text = AManager.instance.basic.Cash.ToString();
        HeartValue.text = AManager.instance.basic.Heart.ToString();
    }

    void Update()
    {
        // The timer only runs while the countdown label is active, and checkTime is what activates
        // it.
        if (HeartChargeTime.gameObject.activeInHierarchy)
        {
            if (chargeTime > 0 &&
               AManager.instance.basic.Heart < 100)
            {
                // Shows minutes and seconds with two digits each, so 125 seconds gives "02:05".
                HeartChargeTime.text = (chargeTime / 60).ToString("D2") + ":" + (chargeTime % 60).ToString("D2");

                // Counts one tick whenever the second field changes. If a frame gap jumps from
                // second 10 to second 12, only one second is subtracted.
                if (DateTime.Now.Second != start)
                {
                    chargeTime -= 1;
                    start = DateTime.Now.Second;
                }

                // On reaching zero in the same frame, the timer restarts at MAX_CHARGETIME and one
                // heart is added.
                if (chargeTime <= 0)
                {
                    chargeTime = AManager.instance.basic.MAX_CHARGETIME;
                    AManager.GetManager().Userinfo.basic.Heart += 1;
                    HeartValue.text = AManager.instance.basic.Heart.ToString();
                }
            }
            else
            {
                // Runs once hearts reach 100 or no time is set: it hides the label and resets the
                // timer.
                HeartChargeTime.gameObject.SetActive(false);
                chargeTime = 0;
                start = 0;
            }
        }
    }

    //처음 셋팅할때 부터.. 
    //이벤트가 지금 거의 완전 종료직전에 들어와 있다. 셋팅은 거의 다 끝낸 상태
    public void SetCoin(int _value = 0)
    {
        // The label is reread from Userinfo. Any TweenScale or TweenPosition on it is rewound and
        // replayed.
        CoinLabel.text = AManager.GetManager().Userinfo.basic.Coins.ToString();
        TweenScale s = CoinLabel.GetComponent<TweenScale>();
        if (s != null)
        {
            s.ResetToBeginning();
            s.enabled = true;
            s.Play();
        }

        TweenPosition tp = CoinLabel.GetComponent<TweenPosition>();
        if (tp != null)
        {
            tp.ResetToBeginning();
            tp.enabled = true;
            tp.Play();
        }
    }

    void Finished()
    {
        // Plays the TweenScale field backwards. Finish calls this after 0.04 seconds.
        s.PlayReverse();
    }

    IEnumerator Finish(int _value)
    {
        yield return new WaitForSeconds(0.04f);
        Finished();
    }

    //처음 셋팅할때 부터 삽입.

    public void SetCash(int _value = 0)
    {
        CashLabel.text = AManager.GetManager().Userinfo.basic.Cash.ToString();
        TweenScale s = CashLabel.GetComponent<TweenScale>();
        if (s != null)
        {
            s.ResetToBeginning();
            s.enabled = true;
            s.Play();
        }
        TweenPosition tp = CashLabel.GetComponent<TweenPosition>();
        if (tp != null)
        {
            tp.ResetToBeginning();
            tp.enabled = true;
            tp.Play();
        }
    }
    //처음 셋팅할때 부터.. 
    public void GetHeart()
    {
        // Sends a server request through the model. The reply reaches checkTime.
        MODEL.Get_ChargeTime();
    }

    //처음 셋팅할때 부터 삽입.
    public void SetHeart(int _value = 0)
    {
        // Caps hearts at 100 and clears the timer so Update hides the countdown. For example, 105
        // becomes 100.
        if (AManager.GetManager().Userinfo.basic.Heart > 100)
        {
            AManager.GetManager().Userinfo.basic.Heart = 100;
            chargeTime = 0;
            start = 0;
        }

        HeartValue.text = AManager.GetManager().Userinfo.basic.Heart.ToString();

        TweenScale s = HeartValue.GetComponent<TweenScale>();
        if (s != null)
        {
            s.ResetToBeginning();
            s.enabled = true;
            s.Play();
        }

        TweenPosition tp = HeartValue.GetComponent<TweenPosition>();
        if (tp != null)
        {
            tp.ResetToBeginning();
            tp.enabled = true;
            tp.Play();
        }
    }

    // TopMenu가 열리기.
    public override void Open()
    {
        // The object is activated first so the slide-in animations can run. Close only moves the
        // topmenuAnim entries out, not ScreenNameAnim.
        gameObject.SetActive(true);

        for (int i = 0; i < topmenuAnim.Length; ++i)
        {
            topmenuAnim[i].MoveIn();
        }
        ScreenNameAnim.MoveIn();
    }

    // 캐쉬 충전버튼 클릭.
    public void clicked_ChargeCash()
    {
        Debug.Log("---- 캐쉬 충전 모드 ----");
        load_ChargeMode(ENUM_GROUP.CHARGE_MODE.CASH);
    }

    // 코인 충전버튼 클릭.
    public void clicked_ChargeCoin()
    {
        Debug.Log("---- 골드 충전 모드 ----");
        load_ChargeCoin();
    }

    /// <summary>
    /// Creates the charge panel under Root at z 400 with unit scale and removes "(Clone)" from its
    /// name. It then opens Charge_Manager.instance, which the panel is expected to provide.
    /// </summary>
    void load_ChargeMode(ENUM_GROUP.CHARGE_MODE _mode)
    {
        GameObject o = Resources.Load<GameObject>("Prefabs/Panel/Charge Panel");
        o = NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, o);
        o.transform.localScale = Vector3.one;
        o.transform.localPosition = VVector3.GetVector3(0f, 0f, 400f);
        o.name = o.name.Replace("(Clone)", string.Empty);
        Resources.UnloadUnusedAssets();

        Charge_Manager.instance.Open();
    }

    void load_ChargeCoin()
    {
        GameObject o = Resources.Load<GameObject>("Prefabs/Panel/Charge Coin Panel");
        o = NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, o);
        o.transform.localScale = Vector3.one;
        o.transform.localPosition = VVector3.GetVector3(0f, 0f, 400f);
        o.name = o.name.Replace("(Clone)", string.Empty);
        Resources.UnloadUnusedAssets();
        Charge_Manager.instance.Open();
    }

    //하트충전시간 새로 시작.
    public void checkTime(int heart, int time)
    {
        HeartValue.text = AManager.instance.basic.Heart.ToString();
        if (AManager.instance.basic.Heart < 100)
        {
            HeartChargeTime.gameObject.SetActive(true);
            chargeTime = time;
            start = DateTime.Now.Second;
        }
        else
        {
            HeartChargeTime.gameObject.SetActive(false);
        }
    }

    //하트충전 시간.
    public IEnumerator ChargeTime(int time)
    {
        Debug.logger.Log(time);
        HeartChargeTime.text = (time / 60).ToString() + ":" + (time % 60).ToString();

        int start = DateTime.Now.Second;

        while (time > 0 && AManager.instance.basic.Heart < 100)
        {
            if (DateTime.Now.Second != start)
            {
                time -= 1;
                start = DateTime.Now.Second;
            }

            HeartChargeTime.text = (time / 60).ToString("D2") + ":" + (time % 60).ToString("D2");

            if (time <= 0)
            {
                time = AManager.instance.basic.MAX_CHARGETIME;
                AManager.GetManager().Userinfo.basic.Heart += 1;
                HeartValue.text = AManager.instance.basic.Heart.ToString();
            }
            yield return null;
        }

        HeartChargeTime.gameObject.SetActive(false);
    }

    // TopMenu 닫히기.
    public override IEnumerator Close()
    {
        for (int i = 0; i < topmenuAnim.Length; ++i)
        {
            topmenuAnim[i].MoveOut();
        }
        // Waits one second so callers resume after the slide-out.
        yield return new WaitForSeconds(1f);

    }

    public void OnClickMiniGame()
    {
        Debug.logger.Log("OnClickMiniGame");

        // Creates the date menu only when none exists. The prefab's instance must be set while
        // AddChild creates it, because it is used on the next lines.
        if (Date_MenuTest.instance == null)
        {
            GameObject o = Resources.Load("Prefabs/Panel/Date Menu Panel") as GameObject;
            NGUITools.AddChild(this.transform.parent.gameObject, o);
            Date_MenuTest.instance.transform.localScale = Vector3.one;
            Date_MenuTest.instance.transform.localPosition = VVector3.GetVector3(0f, 0f, -80f);

            Resources.UnloadUnusedAssets();
        }
    }

    void OnDestroy()
    {
        // Releasing on destroy clears the references even when Release was not called directly.
        Release();
    }

    /// <summary>
    /// Clears the animation slots, labels and coin and cash delegates.
    /// </summary>
    public void Release()
    {
        if (topmenuAnim != null)
        {
            for (int i = 0; i < topmenuAnim.Length; ++i)
            {
                topmenuAnim[i] = null;
            }
        }
        topmenuAnim = null;
        ScreenNameAnim = null;
        CoinLabel = null;
        CashLabel = null;
        s = null;
        this.EventCash = null;
        this.EventCoin = null;
    }
}
