/*
 * Runs the flower-catch minigame: its server calls, scoring, spawn choice and UI sequencing.
 * Spending hearts goes request_HeartUse → server reply in Event → remove_heart → ReadyToStart,
 * which ends by setting isPlay. Saving results is a chain of three sets (gold, statvalue,
 * totalvalue). Each reply runs CallBack, which starts the next set, and after the last one
 * recived_Done copies the values into the local user info. The play state (targets, counts, speed,
 * warp points, score) lives on FlowerCatch_Control.instance and is changed by Reset, HitTarget,
 * getWarpPoint and wrapFlower. Init must run before Reset or getWarpPoint, because both read
 * wrapPoints.
 */
using esloader.resource;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlowerCatch_Model : MonoBehaviour_Event
{
    /// <summary>
    /// Type of the single pending step that Event runs when a server reply arrives.
    /// </summary>
    private delegate void delegatecallback();

    public FlowerCatch_UI UI;

    /// <summary>
    /// Stat arrays saved by request_Stat and request_Total as comma-joined text, then passed to
    /// set_Stat in recived_Done, so they must be set before request_Coin starts the chain.
    /// </summary>
    public int[] backupNstat { get; set; }
    public int[] backupNtotal { get; set; }
    public string nowstat { get; set; }
    public string totalstat { get; set; }
    /// <summary>
    /// Sent as "gold" by request_Coin and written to Userinfo Coins only after the whole chain
    /// replies.
    /// </summary>
    public int backupcoin { get; set; }

    /// <summary>
    /// Each request_ method replaces this before sending, so a reply runs whichever step was set
    /// last.
    /// </summary>
    private FlowerCatch_Model.delegatecallback CallBack;


    /// <summary>
    /// Negated before sending, so the heart value is changed by "-20".
    /// </summary>
    public readonly int usehealth = 20;    
    
    /// <summary>
    /// A VALUE_ADD or VALUE_SET reply reads one token and runs the pending CallBack. Any other type
    /// goes to Server_ErrorMsg and runs no CallBack, which stops the chain there.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string value = string.Empty;

        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_ADD:
                value = ((MSG_paser)_msg).NextTocken();

                if (CallBack != null)
                {
                    CallBack();
                }

                UnityEngine.Debug.Log("추가변수: " + value);
                break;
            case MSG_TYPE.VALUE_SET:
                value = ((MSG_paser)_msg).NextTocken();                

                if (CallBack != null)
                {
                    CallBack();
                }
                break;
            default:
                {
                    AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                }
                break;
        }
        // Reached for every message type, closing the loading icon opened by the request.
        ScreenManager.Instance.EndLoading();
    }
    /// <summary>
    /// Registers with Net_ST and sets CallBack before the call, so the reply reaches Event with
    /// remove_heart already in place.
    /// </summary>
    public void request_HeartUse()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);

        AManager.instance.cameraColliderDelay(1.0f);
        Net_ST.I.Register(this);      
        CallBack = new FlowerCatch_Model.delegatecallback(remove_heart);
        Net_ST.I.Call_PrivateValAdd("heart", (-usehealth).ToString());
    }
    /// <summary>
    /// Called from Event after the heart reply. The minus animation and ReadyToStart run as
    /// separate coroutines at the same time.
    /// </summary>
    private void remove_heart()
    {
        StartCoroutine(UI.minusShow());

        AManager.GetManager().soundManager.StopBGM();

        StartCoroutine(ReadyToStart());        
    }
    /// <summary>
    /// Delay before play: 0.8 s here, plus 1.0 s in gameReady (0.3+0.1+0.6) and 2.3 s in gameGo
    /// (2.0+0.3), so isPlay becomes true about 4.1 s after the reply.
    /// </summary>
    private IEnumerator ReadyToStart()
    {
        yield return new WaitForSeconds(0.8f);
        yield return StartCoroutine(gameReady());
        yield return StartCoroutine(gameGo());
        FlowerCatch_Control.instance.isPlay = true;
    }

    /// <summary>
    /// First step of the save chain: gold, then request_Stat, then request_Total, then
    /// recived_Done. Each step is started from Event by the previous reply.
    /// </summary>
    public void request_Coin()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);

        // Clearing before assigning gives the same result as the assignment alone.
        this.CallBack = null;
        this.CallBack = new FlowerCatch_Model.delegatecallback(request_Stat);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("gold", this.backupcoin.ToString());
    }
    public void request_Stat()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);

        this.CallBack = null;
        this.CallBack = new FlowerCatch_Model.delegatecallback(request_Total);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("statvalue", get_SaveNowStat(backupNstat));
    }
    public void request_Total()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);

        this.CallBack = null;
        this.CallBack = new FlowerCatch_Model.delegatecallback(recived_Done);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("totalvalue", get_SaveTotalStat(backupNtotal));
    }
    /// <summary>
    /// Local coins and stats change only here, after all three sets have replied.
    /// </summary>
    private void recived_Done()
    {
        Debug.Log(" 모든 데이터 전송이 끝났습니다. ");
        
        // 데이터 갱신
        AManager.GetManager().Userinfo.basic.Coins = backupcoin;
        AManager.GetManager().Userinfo.basic.set_Stat(backupNstat, backupNtotal);
        StartCoroutine(UI.Result_Animation());

    }	
   
    /// <summary>
    /// Joins the values with commas, e.g. {3,0,12} gives "3,0,12". An empty array leaves save
    /// empty, and Remove(-1) then throws ArgumentOutOfRangeException.
    /// </summary>
    public string get_SaveNowStat(int[] backup)
    {
        string save = string.Empty;

        for (int i = 0; i < backup.Length; i++)
        {
            save += backup[i].ToString() + ",";
        }
        save = save.Remove(save.Length - 1);

        Debug.Log(save);
        return save;
    }	
    /// <summary>
    /// Produces the same comma-joined format as get_SaveNowStat, with the same behaviour on an
    /// empty array.
    /// </summary>
    public string get_SaveTotalStat(int[] backup)
    {

        string save = string.Empty;

        for (int i = 0; i < backup.Length; i++)
        {
            save += backup[i].ToString() + ",";
        }
        save = save.Remove(save.Length - 1);

        Debug.Log(save);
        return save;      
    }
    
    // -------------------------------- Play --------------------------------
    public void Init()
    {
        // Reads the world positions of children "wrap point/point0" to "point4" under the object
        // named MODEL. A missing child returns null from FindChild and throws here.
        Transform flowerPoints = GameObject.Find("MODEL").transform;

        FlowerCatch_Control.instance.wrapPoints = new Vector3[5];

        for (int i = 0; i < FlowerCatch_Control.instance.wrapPoints.Length; i++)
        {
            FlowerCatch_Control.instance.wrapPoints[i] = flowerPoints.FindChild("wrap point/point" + i.ToString()).transform.position;
        }      
    }
    /// <summary>
    /// Restores the starting speed 2.4 and delay 0.34, picks a random warp index and target, then
    /// refreshes the icon, count, score and timer labels.
    /// </summary>
    public void Reset()
    {
        FlowerCatch_Control.instance.rightCount = 0;
        FlowerCatch_Control.instance.moveSpeed = 2.4f;
        FlowerCatch_Control.instance.delayTime = 0.34f;
        // Stored so the first getWarpPoint call picks a different point.
        FlowerCatch_Control.instance.wrapIndex = UnityEngine.Random.Range(0, FlowerCatch_Control.instance.wrapPoints.Length);
        FlowerCatch_Control.instance.thisTarget = FlowerCatch_Control.instance.type[UnityEngine.Random.Range(0, FlowerCatch_Control.instance.type.Length)];

        set_Icon(FlowerCatch_Control.instance.thisTarget);
        // The integer Range excludes its maximum, so the count is 2, 3 or 4.
        FlowerCatch_Control.instance.targetCount = UnityEngine.Random.Range(2, 5);
        set_Count(ref FlowerCatch_Control.instance.targetCount);

        // 포인트
        FlowerCatch_Control.instance.score = 0;
        set_Score(ref FlowerCatch_Control.instance.score);
        set_LimitTimer(FlowerCatch_Control.instance.LimitTime);
    }

    /// <summary>
    /// Rerolls until the index differs from the last one used, so two spawns in a row never share a
    /// point. This needs at least two points, and Init supplies five.
    /// </summary>
    public Vector3 getWarpPoint()
    {
        int idx = UnityEngine.Random.Range(0, FlowerCatch_Control.instance.wrapPoints.Length);
        while (idx == FlowerCatch_Control.instance.wrapIndex)
        {
            idx = UnityEngine.Random.Range(0, FlowerCatch_Control.instance.wrapPoints.Length);
        }


        FlowerCatch_Control.instance.wrapIndex = idx;

        return FlowerCatch_Control.instance.wrapPoints[FlowerCatch_Control.instance.wrapIndex];
    }
    /// <summary>
    /// Raycasts from the mouse position into the scene. A hit tagged "catch" whose object name
    /// differs from thisTarget plays miss_Touch; a matching name scores through HitTarget.
    /// </summary>
    public void Update_RayCast_Editor()
    {
        Ray ray = FlowerCatch_Control.instance.cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        string target = FlowerCatch_Control.instance.thisTarget;

        if (Physics.Raycast(ray, out hit, float.PositiveInfinity) && hit.transform.CompareTag("catch"))
        {
            FlowerObject fobj = hit.transform.GetComponent<FlowerObject>();

            if (!hit.transform.name.Equals(FlowerCatch_Control.instance.thisTarget))
            {
                fobj= hit.transform.GetComponent<FlowerObject>();
                StartCoroutine(fobj.miss_Touch());
                return ;
            }

            Debug.Log("hit : " + hit.transform.name);
            fobj = hit.transform.GetComponent<FlowerObject>();
            HitTarget(ref fobj);
        }
    }
    /// <summary>
    /// Checks only touches that began this frame. A wrong-flower touch returns, so later touches in
    /// the same frame are skipped.
    /// </summary>
    public void Update_RayCast_Device()
    {
        int Tcount = Input.touchCount;

        if (Tcount > 0)
        {
            for (int i = 0; i < Tcount; i++)
            {
                Touch tch = Input.GetTouch(i);
                if (tch.phase.Equals(TouchPhase.Began))
                {
                    Ray ray = FlowerCatch_Control.instance.cam.ScreenPointToRay(tch.position);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, float.PositiveInfinity) && hit.transform.CompareTag("catch"))
                    {
                        FlowerObject fobj = hit.transform.GetComponent<FlowerObject>();

                        if (!hit.transform.name.Equals(FlowerCatch_Control.instance.thisTarget))
                        {
                            fobj = hit.transform.GetComponent<FlowerObject>();
                            StartCoroutine(fobj.miss_Touch());
                            return;
                        }

                        Debug.Log("hit : " + hit.transform.name);
                        fobj = hit.transform.GetComponent<FlowerObject>();
                        HitTarget(ref fobj);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Each hit lowers the count, adds the flower's point value and pulses the icon. When the count
    /// reaches 0, a different type is chosen, moveSpeed drops by 0.09, delayTime by 0.005, and a
    /// new count of 2–4 is set. After three completed targets, speed is 2.4 → 2.13 and delay 0.34 →
    /// 0.325.
    /// </summary>
    private void HitTarget(ref FlowerObject fobj)
    {
        StartCoroutine(fobj.touch_Right());

        // 카운트 갱신
        FlowerCatch_Control.instance.targetCount--;
        set_Count(ref FlowerCatch_Control.instance.targetCount);

        // 점수 갱신
        FlowerCatch_Control.instance.score += fobj.point;
        set_Score(ref FlowerCatch_Control.instance.score);

        // 타깃 바꾸기
        iconAnimation();
        if (FlowerCatch_Control.instance.targetCount.Equals(0))
        {
            string newTarget = FlowerCatch_Control.instance.type[UnityEngine.Random.Range(0, FlowerCatch_Control.instance.type.Length)];
            // Needs at least two distinct entries in type to end.
            while (newTarget == FlowerCatch_Control.instance.thisTarget)
            {
                newTarget = FlowerCatch_Control.instance.type[UnityEngine.Random.Range(0, FlowerCatch_Control.instance.type.Length)];
            }

            FlowerCatch_Control.instance.moveSpeed -= 0.09f;
            FlowerCatch_Control.instance.delayTime -= 0.005f;

            FlowerCatch_Control.instance.thisTarget = newTarget;
            set_Icon(newTarget);

            FlowerCatch_Control.instance.targetCount = UnityEngine.Random.Range(2, 5);
            set_Count(ref FlowerCatch_Control.instance.targetCount);
        }
    }

    public void On_ReadyPanel()
    {
        UI.gameReadyAnim.gameObject.SetActive(true);
        UI.gameReadyAnim.MoveIn();
    }
    public IEnumerator gameGo()
    {
        // The "go" sprite appears 2.0 s after gameReady ends and slides out 0.3 s later.
        yield return new WaitForSeconds(2.0f);
        UI.set_CountDownSpr("go");
        UI.countdownSprite.GetComponent<NguiAnim>().MoveIn();

        yield return new WaitForSeconds(0.3f);
        UI.countdownSprite.GetComponent<NguiAnim>().MoveOut();
        Debug.Log("Go");
    }
    public IEnumerator gameReady()
    {
        Debug.Log("Ready");
        UI.gameReadyAnim.MoveOut();

        UI.playPanelAnim.gameObject.SetActive(true);
        UI.playPanelAnim.MoveIn();

        yield return new WaitForSeconds(0.3f);

        UI.gameReadyAnim.gameObject.SetActive(false);
        UI.topuiAnim.MoveIn();
        yield return new WaitForSeconds(0.1f);

        UI.countdownSprite.gameObject.SetActive(true);

        UI.set_CountDownSpr("ready");
        UI.countdownSprite.GetComponent<NguiAnim>().MoveIn();
        yield return new WaitForSeconds(0.6f);
    }
    /// <summary>
    /// Restarts the story BGM at volume 0.35, shows "timeout", and after 1 s hides the play UI and
    /// opens the result.
    /// </summary>
    public IEnumerator timeOut()
    {
        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_story", 0.35f));

        UI.set_CountDownSpr("timeout");
        UI.countdownSprite.GetComponent<NguiAnim>().MoveIn();
        yield return new WaitForSeconds(1.0f);


        UI.topuiAnim.MoveOut();
        UI.playPanelAnim.MoveOut();
        UI.countdownSprite.GetComponent<NguiAnim>().MoveOut();

        On_ResultObject();
    }

    /// <summary>
    /// Spawns a random type, but genFlowers counts non-target spawns since the last target. With
    /// backupFlowerCnt 3, spawns A, B, C fill the list, and the next spawn is forced to thisTarget
    /// and clears it. Any natural target spawn also clears the list.
    /// </summary>
    public void wrapFlower(Vector3 pos, float speed = 1.0f)
    {
        string target = FlowerCatch_Control.instance.type[UnityEngine.Random.Range(0, FlowerCatch_Control.instance.type.Length)];

        // 백업된 소환꽃 조사
        if(FlowerCatch_Control.instance.genFlowers.Count == FlowerCatch_Control.instance.backupFlowerCnt)
        {
            FlowerCatch_Control.instance.genFlowers.Clear();
            target = FlowerCatch_Control.instance.thisTarget;
        }
        else
        {
            FlowerCatch_Control.instance.genFlowers.Add(target);
            if (FlowerCatch_Control.instance.thisTarget == target)
            {
                FlowerCatch_Control.instance.genFlowers.Clear();
            }
        }
       
        // Takes an object from getFlowerObject, places it at pos and activates it before Play
        // starts it.
        GameObject flower = FlowerCatch_Control.instance.getFlowerObject().gameObject;
        flower.transform.position = pos;
        flower.SetActive(true);

        FlowerObject fobj = flower.GetComponent<FlowerObject>();
        fobj.Play(target, speed);
    }

    public void set_Score(ref int point)
    {
        UI.scoreLabel.text = point.ToString();
    }
    public void set_Icon(string iconspr)
    {
        iconAnimation();
        UI.flowerIcon.spriteName = iconspr;
    }
    public void set_Count(ref int cnt)
    {
        UI.countLabel.text = cnt.ToString();
    }
    /// <summary>
    /// Splits the timer into two-digit seconds and hundredths. 7.5 gives "07" and "50". The
    /// remainder keeps the dividend's sign, so negative values are clamped, and -0.3 shows "00"
    /// "00".
    /// </summary>
    public void set_LimitTimer(float timer)
    {
        float frac = (timer * 100) % 100;

        if(frac < 0)
        {
            frac = 0;
        }

        if(timer < 0)
        {
            timer = 0;
        }

        var timerText = string.Format("{0:00}", Mathf.Floor(timer));
        var timerText2 = string.Format("{0:00}", frac);

        UI.timerSecondLabel.text = timerText;
        UI.timerFractionLabel.text = timerText2;
    }
    public void iconAnimation()
    {
        UI.iconAnim.MoveIn();
    }
    public void On_ResultObject()
    {
        StartCoroutine(UI.set_ResultObject(true));
    }
    /// <summary>
    /// The result hide runs as a coroutine while Flower_Start is called at once.
    /// </summary>
    public void Clicked_reGame()
    {
        StartCoroutine(UI.set_ResultObject(false));
        FlowerCatch_Control.instance.Flower_Start();
    }

    /// <summary>
    /// True shows the panel at once. False slides it out and deactivates it 0.3 s later.
    /// </summary>
    public IEnumerator set_GameInfo(bool state)
    {
        if (state.Equals(true) )
        {
            UI.gameReadyAnim.gameObject.SetActive(state);
            UI.gameReadyAnim.MoveIn();      
        }
        else
        {
            UI.gameReadyAnim.MoveOut();
            yield return new WaitForSeconds(0.3f);
            UI.gameReadyAnim.gameObject.SetActive(false);
        }


    }

   public void bgAnims()
    {
        UI.BgAnim.MoveIn();
    }    
    public void onPausePanel()
    {
        UI.pauseAnim.gameObject.SetActive(true);
        UI.pauseAnim.MoveIn();
    }
    /// <summary>
    /// Slides out only the first open panel, checked in the order ready, result, pause. It then
    /// waits 0.2 s, reshows StoryMenu if present, and releases the control.
    /// </summary>
    public IEnumerator Quit_MiniGame()
    {
        if(UI.gameReadyAnim.isState.Equals(true))
        {
            UI.gameReadyAnim.MoveOut();
        }
        else if (UI.resultAnim.isState.Equals(true))
        {
            UI.resultAnim.MoveOut();
        }
        else if(UI.pauseAnim.isState.Equals(true))
        {
            UI.pauseAnim.MoveOut();
        }

        yield return new WaitForSeconds(0.2f);
        if (StoryMenu.instance != null) StoryMenu.instance.gameObject.SetActive(true);
        FlowerCatch_Control.instance.Release();
    }    
    /// <summary>
    /// Releases the UI and drops the reference, then releases the shared object pool.
    /// </summary>
    public  void Release()
    {
        if(this.UI != null)
        {
            this.UI.Release();
        }
        this.UI = null;

        ObjectPooling.instance.Release();
    }
}
