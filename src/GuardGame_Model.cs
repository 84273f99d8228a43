/*
 * Holds the minigame's flow steps, UI updates and server exchanges, and GuardGame_Control calls
 * into it through its MODEL field. Every server request follows one pattern: register this object
 * with Net_ST, store the next step in CallBack, then send a value; Event receives the reply and
 * invokes CallBack. Spending a heart leads to remove_heart and then the controller's Guard_Ready.
 * Saving results chains gold, current stats and totals before updating local user data. The rest
 * animates panels, hands out pooled enemies and hit effects, turns touches into attacks, and ends
 * or restarts rounds.
 */
using System;
using UnityEngine;
using System.Collections;

public class GuardGame_Model : MonoBehaviour_Event
{
    public delegate void            delegatecallback();
    /// <summary>
    /// Next step to run when a VALUE_ADD or VALUE_SET reply arrives; it is replaced before every
    /// request.
    /// </summary>
    public delegatecallback         CallBack;

    public GuardGame_UI UI;
    /// <summary>
    /// Hearts spent per round; sent to the server negated, as "-20".
    /// </summary>
    public readonly int             usehealth = 20;

    #region Network part

    /// <summary>
    /// Values staged here by other code and sent by the request_Coin chain, then copied into local
    /// user data in recived_Done.
    /// </summary>
    public int[] backupNstat 
    {
        get;
        set;
    }
    public int[] backupNtotal 
    {
        get;
        set;
    }
    public string nowstat
    {
        get;
        set;
    }
    public string totalstat
    {
        get;
        set;
    }
    public int backupcoin 
    {
        get; 
        set;
    }
    #endregion

    /// <summary>
    /// Server reply handler: the success types read the next token and run CallBack; any other type
    /// goes to the common error handler and the chain stops. Loading ends in every case, matching
    /// the StartLoading that each request makes.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string f = string.Empty;

        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_ADD:
                f = ((MSG_paser)_msg).NextTocken();
                if (CallBack != null) CallBack();
                Debug.Log("추가변수: " + f);
                break;

            case MSG_TYPE.VALUE_SET:
                f = ((MSG_paser)_msg).NextTocken();
                if (CallBack != null) CallBack();
                break;

            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
        ScreenManager.Instance.EndLoading();
    }
    public void request_HeartUse()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON, null);
        Net_ST.I.Register(this);
        // Set before sending so that the reply runs remove_heart.
        CallBack = new delegatecallback(remove_heart);
        Net_ST.I.Call_PrivateValAdd("heart", (0 - usehealth).ToString());
    }

    /// <summary>
    /// A failure starting the deduction animation is only logged, so the BGM still stops and
    /// Guard_Ready still starts.
    /// </summary>
    void remove_heart()
    {
        try
        {
            StartCoroutine(UI.minusShow());
        } catch(Exception e)
        {
            Debug.Log(e.Message);
        }
        
        AManager.GetManager().soundManager.StopBGM();
        StartCoroutine(GuardGame_Control.instance.Guard_Ready());
    }

    public IEnumerator BgOpen()
    {
        UI.BgOpen();
        yield return new WaitForSeconds(0.2f);
    }

    public IEnumerator InfoWindowOpen()
    {
        UI.GameInfomationView();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The center box is turned off for one frame and on again, so its disable and enable handlers
    /// run afresh.
    /// </summary>
    public IEnumerator Ready()
    {
        UI.readyPanelAnim.MoveOut();
        yield return new WaitForSeconds(0.3f);
        UI.PlayGame();
        UI.onReady();
        GuardGame_Control.instance.targetObj.SetActive(false);
        yield return null;
        GuardGame_Control.instance.targetObj.SetActive(true);
        yield return null;
    }

    public IEnumerator Go()
    {
        UI.onGo();
        yield return new WaitForSeconds(0.5f);
        UI.ReadyGoDisable();
        yield return new WaitForSeconds(0.3f);
        UI.ReadyGoAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Both pool lookups return the first inactive element in array order, or null when every one
    /// is active; an object counts as free while it is inactive.
    /// </summary>
    public ParticleSystem getHitEffect()
    {
        for (int i = 0; i < UI.hiteffect.Length; i++)
        {
            if (!UI.hiteffect[i].gameObject.activeInHierarchy) return UI.hiteffect[i];
        }
        return null;
    }
    public EnemyObject getEnemy()
    {
        for(int i=0; i<GuardGame_Control.instance.enemy.Length; i++)
        {
            if(!GuardGame_Control.instance.enemy[i].gameObject.activeInHierarchy)
            {
                return GuardGame_Control.instance.enemy[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Only touches in their Began phase count, each casting its own ray, so two fingers landing in
    /// one frame can trigger two attacks. The hit collider's name picks the side.
    /// </summary>
    public void Update_RayCast_Device(ref Camera cam)
    {
        int iTouchCount = Input.touchCount;

        if (0 < iTouchCount)
        {
            RaycastHit hit;
            Ray ray;

            for(int i=0; i<iTouchCount; ++i)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase.Equals(TouchPhase.Began))
                {
                    ray = cam.ScreenPointToRay(t.position);
                    if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                    {
                        if (hit.transform.name.Equals("Right Touch"))
                        {
                            GuardGame_Control.instance.player.Right_Attack();
                        }
                        else if (hit.transform.name.Equals("Left Touch"))
                        {
                            GuardGame_Control.instance.player.Left_Attack();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks the mouse position without looking at any button, so it attacks on every call while
    /// the pointer is over a touch collider.
    /// </summary>
    public void Update_RayCast_Editor(ref Camera cam)
    {
        RaycastHit hit;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            if (hit.transform.name.Equals("Right Touch"))
            {
                GuardGame_Control.instance.player.Right_Attack();    
            }
            else if (hit.transform.name.Equals("Left Touch"))
            {
                GuardGame_Control.instance.player.Left_Attack();
            }
        }
    }
    /// <summary>
    /// TimeOut and GameOver differ only in the end panel and the music; both wait 1 s, move out the
    /// ready/go animation and show the result panel.
    /// </summary>
    public IEnumerator TimeOut()
    {
        set_LimitTimer(0.0f);
        UI.onTimeEnd();
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_story", 0.35f));
        UI.ReadyGoAnim.MoveOut();
        onRegameButton();
        yield return null;
    }
    public IEnumerator GameOver()
    {
        UI.onGameOver();
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_event", 0.35f));
        UI.ReadyGoAnim.MoveOut();
        onRegameButton();
        yield return null;
    }
    /// <summary>
    /// Splits the remaining time into whole seconds and hundredths. For example, 12.34 gives 1234 %
    /// 100 = 34, so the labels read 12 and 34. Negative input leaves a negative remainder, so both
    /// parts are clamped and show 00.
    /// </summary>
    public void set_LimitTimer(float timer)
    {
        float   fraction        = (timer * 100.0f) % 100.0f;
        if (fraction < 0.0f) fraction = 0.0f;
        if (timer < 0.0f) timer = 0.0f;

        string  str_sec         = string.Format("{0:00}", Mathf.FloorToInt(timer));
        string  str_fraction    = string.Format("{0:00}", fraction);

        UI.timerSecondLabel.text    = str_sec;
        UI.timerFractionLabel.text  = str_fraction;
    }
    /// <summary>
    /// Adds a signed change to the slider. For example, at 0.05, adding -0.07 reaches zero or
    /// below, which stops play and starts GameOver.
    /// </summary>
    public void set_SliderValue(float value)
    {
        UI.lovelySlider.value += value;
        if (UI.lovelySlider.value <= 0.0f)
        {
            Debug.LogWarning("=== 게임 종료 === ");
            GuardGame_Control.instance.isPlay = false;
            StartCoroutine(GameOver());
        }
    }

    /// <summary>
    /// Resets the slider, the count and all enemies, returning the enemies to getEnemy's pool,
    /// before charging a heart again; the reply then restarts the round through remove_heart.
    /// </summary>
    public void onClicked_ReGame()
    {
        if (AManager.instance.basic.Heart < usehealth)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                                           AManager.instance.get_CommonText(179),
                                           ENUM_GROUP.POPUPTYPE.OK, null, null);

            return;
        }

        AManager.instance.cameraColliderDelay(1.0f);
        StartCoroutine(UI.set_ResultObject(false));
        Debug.Log("onClicked_ReGame");
        UI.lovelySlider.value    = 1.0f;
        UI.countLabel.text       = "0";
        UI.cnt = 0;
        for (int i = 0; i < GuardGame_Control.instance.enemy.Length; i++) GuardGame_Control.instance.enemy[i].gameObject.SetActive(false);
        request_HeartUse();
    }

    public void onRegameButton()
    {
        StartCoroutine(UI.set_ResultObject(true));
    }

    public void onClicked_Closed()
    {
        StartCoroutine(escapeGame());
    }

    /// <summary>
    /// Waits 0.3 s for the result panel's move-out, then releases the UI and the controller.
    /// </summary>
    IEnumerator escapeGame()
    {
        if (StoryMenu.instance != null) StoryMenu.instance.gameObject.SetActive(true);
        UI.resultAnim.MoveOut();

        yield return new WaitForSeconds(0.3f);
        UI.Release();
        UI = null;
        GuardGame_Control.instance.Release();
        Destroy(this);
    }

    /// <summary>
    /// StopCoroutine with a string stops only coroutines started by that name, so the
    /// StartCoroutine below also uses a string. Cancelling a pending revert gives each hit a full
    /// 0.3 s. The sprite is reset from manName, then every sd becomes sd2.
    /// </summary>
    public void manObjectShake(ref Hashtable ht)
    {
        StopCoroutine("facechange");
        UI.manSprite.spriteName = UI.manName;
        string s = UI.manSprite.spriteName;
        UI.manSprite.spriteName = s.Replace("sd", "sd2");
        UI.manSprite.MakePixelPerfect();
        StartCoroutine("facechange");
    }
    /// <summary>
    /// Reverts the face after 0.3 s by turning sd2 back into sd.
    /// </summary>
    IEnumerator facechange()
    {
        yield return new WaitForSeconds(0.3f);
        string name = UI.manSprite.spriteName;
        UI.manSprite.spriteName = name.Replace("sd2", "sd");
        UI.manSprite.MakePixelPerfect();
    }
    public void onPausePanel()
    {
        UI.pauseAnim.gameObject.SetActive(true);
        UI.pauseAnim.MoveIn();
    }
    /// <summary>
    /// Moves out only the first open panel found, checking ready, then result, then pause, and
    /// releases the controller 0.2 s later.
    /// </summary>
    public IEnumerator Quit_MiniGame()
    {
        if(UI.readyPanelAnim.isState.Equals(true))
        {
            UI.readyPanelAnim.MoveOut();
        }
        else if(UI.resultAnim.isState.Equals(true))
        {
            UI.resultAnim.MoveOut();
        }
        else if (UI.pauseAnim.isState.Equals(true))
        {
            UI.pauseAnim.MoveOut();
        }
        yield return new WaitForSeconds(0.2f);
        if (StoryMenu.instance != null) StoryMenu.instance.gameObject.SetActive(true);
        GuardGame_Control.instance.Release();
    }
    #region Send_Data
    /// <summary>
    /// First of three chained writes: gold, then statvalue, then totalvalue. Each reply's CallBack
    /// sends the next, and recived_Done runs after the third; a non-success reply stops the chain.
    /// </summary>
    public void request_Coin()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON, null);
        CallBack = null;
        CallBack = new delegatecallback(request_Stat);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("gold", backupcoin.ToString());
    }

    public void request_Stat()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON, null);
        CallBack = null;
        CallBack = new delegatecallback(request_Total);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("statvalue", get_SaveNowStat(backupNstat));
    }

    public void request_Total()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON, null);
        CallBack = null;
        CallBack = new delegatecallback(recived_Done);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("totalvalue", get_SaveTotalStat(backupNtotal));
    }

    /// <summary>
    /// Local coins and stats change only here, after all three writes have replied.
    /// </summary>
    void recived_Done()
    {
        Debug.Log(" 모든 데이터 전송이 끝났습니다. ");
        AManager.GetManager().Userinfo.basic.Coins = backupcoin;
        AManager.GetManager().Userinfo.basic.set_Stat(backupNstat, backupNtotal);

        StartCoroutine(UI.Result_Animation());
    }

    /// <summary>
    /// Joins the values with commas and drops the trailing one: {3,5,7} gives "3,5,7," and then
    /// "3,5,7". It needs at least one element, because Remove is given Length - 1.
    /// </summary>
    public string get_SaveNowStat(int[] backup)
    {
        string retstr = string.Empty;
        for (int i = 0; i < backup.Length; i++)
        {
            retstr += backup[i].ToString() + ",";
        }
        retstr = retstr.Remove(retstr.Length - 1);
        Debug.Log(retstr);
        return retstr;
    }
    /// <summary>
    /// Same format as get_SaveNowStat.
    /// </summary>
    public string get_SaveTotalStat(int[] backup)
    {
        string retstr = string.Empty;
        for (int i = 0; i < backup.Length; i++)
        {
            retstr += backup[i].ToString() + ",";
        }
        retstr = retstr.Remove(retstr.Length - 1);
        Debug.Log(retstr);
        return retstr;
    }

    #endregion
}
