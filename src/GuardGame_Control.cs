/*
 * Runs one round of the guard minigame as a scene-wide singleton. Awake caches the camera, the
 * player, the center box and a shake-parameter table, and Start plays the intro through
 * GuardGame_Model. After a heart is spent, Guard_Ready counts down and sets isPlay. From then on,
 * Update advances a 30-second timer, spawns enemies at random intervals, refreshes the timer
 * display and routes touches to the player. Release tears the round down and hands control back to
 * the scene stack.
 */
using System;
using UnityEngine;
using System.Collections;

public class GuardGame_Control : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in Release; the model and other objects reach the controller
    /// through it.
    /// </summary>
    public static GuardGame_Control instance;

    /// <summary>
    /// Side an enemy starts from; the spawn code maps a random 0 or 1 directly onto these values.
    /// </summary>
    public enum StartPosition
    {
        Left                        = 0,
        Right                       = 1
    }
    public GuardGame_Model          MODEL;
    public PlayerObject             player;
    public EnemyObject[]            enemy;

    public Transform                LeftSpawn;
    public Transform                RightSpawn;
    float                           timer;
    BoxCollider                     collider;
    public GameObject               targetObj;
    Camera                          camera; 
    public readonly float           limitTime = 30.0f;
    public float                    minusHP = 0.07f;
    public float                    plusHP = 0.002f;
    /// <summary>
    /// Gates Update: while false, the timer, spawning and touch handling all stop.
    /// </summary>
    public bool                     isPlay = false;

    [HideInInspector]
    public Hashtable                ht;

    private void Awake()
    {
        instance            = this;
        camera              = GameObject.Find("Camera").GetComponent<Camera>();

        player              = transform.FindChild("UI/play panel/Character/Girl").GetComponent<PlayerObject>();
        targetObj           = transform.FindChild("UI/play panel/Character/Center Box").gameObject;
        targetObj.SetActive(false);

        // Shake parameters keyed x, y and time, reachable by other objects through the instance.
        ht = new Hashtable();
        ht.Add("x", 0.03f);
        ht.Add("y", 0.02f);
        ht.Add("time", 0.05f);
    }

    /// <summary>
    /// Intro sequence: each yield waits for the previous step, so the info window opens only after
    /// the background and a 0.3 s pause, with the story menu hidden in between.
    /// </summary>
    IEnumerator Start()
    {
        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_lobby", 0.35f));
        yield return StartCoroutine(MODEL.BgOpen());
        yield return new WaitForSeconds(0.3f);
        if (StoryMenu.instance != null) StoryMenu.instance.gameObject.SetActive(false);
        yield return StartCoroutine(MODEL.InfoWindowOpen());
    }
    /// <summary>
    /// Started by the model once the heart deduction succeeds; isPlay is set only after the ready
    /// and go animations finish, so the 30 s timer does not run during the countdown.
    /// </summary>
    public IEnumerator Guard_Ready()
    {
        yield return new WaitForSeconds(0.7f);
        StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_minigame", 0.35f));
        if (MODEL == null) yield break;

        timer = 0.0f;
        yield return StartCoroutine(MODEL.Ready());
        targetObj.SetActive(true);
        yield return null;
        yield return new WaitForSeconds(2.0f);
        yield return StartCoroutine(MODEL.Go());
        isPlay = true;
        Debug.Log("Guard_Ready");
    }
    /// <summary>
    /// Coroutine form of the spawning loop: spawns one enemy every 0.1 to 0.5 s until 28 s, two
    /// seconds before the limit.
    /// </summary>
    public IEnumerator Play()
    {
        float   i   = 0.0f;
        int     j = 0;
        timer       = 0.0f;
        yield return null;
        isPlay      = true;
        while (timer < limitTime - 2.0f)
        {
            i = UnityEngine.Random.Range(0.1f, 0.5f);
            yield return new WaitForSeconds(i);
            // Integer Random.Range excludes its maximum, so j is 0 (Left) or 1 (Right).
            j = UnityEngine.Random.Range(0, 2);

            StartPosition   pos     = (StartPosition)((j == 0) ? 0 : 1);
            Debug.Log("출발 : " + pos);
            int             type    = UnityEngine.Random.Range(0, 2);
            float           speed   = UnityEngine.Random.Range(1.2f, 2.0f);
            MODEL.getEnemy().Run(pos, type, speed);
            MODEL.UI.setCount();
        }
    }

    float spawntimer;
    int spawnpos;
    StartPosition pos;
    /// <summary>
    /// Delay before the next spawn: 0.2 s for the first, then redrawn after each spawn.
    /// </summary>
    float tf = 0.2f;
    /// <summary>
    /// Called each playing frame; it accumulates time and, once past tf, takes a free enemy from
    /// the model, starts it on a random side with type 0 or 1 and speed 1.2 to 2.0, and bumps the
    /// counter.
    /// </summary>
    void SpawnUpdate()
    {
        spawntimer += Time.smoothDeltaTime;
        if (spawntimer > tf)
        {
            spawnpos = UnityEngine.Random.Range(0, 2);
            pos = (StartPosition)((spawnpos == 0) ? 0 : 1);
            Debug.Log("출발 : " + pos);
            int type = UnityEngine.Random.Range(0, 2);
            float speed = UnityEngine.Random.Range(1.2f, 2.0f);
            MODEL.getEnemy().Run(pos, type, speed);
            MODEL.UI.setCount();

            tf = UnityEngine.Random.Range(0.1f, 0.5f);
            spawntimer = 0.0f;
        }
    }

    /// <summary>
    /// When timer passes 30 the round ends once, because isPlay goes false and TimeOut starts only
    /// in that frame. The display gets limitTime - timer, which may be slightly negative;
    /// set_LimitTimer clamps it to 00:00.
    /// </summary>
    void Update()
    {
        if (isPlay)
        {
            timer += Time.smoothDeltaTime;
            if (timer < limitTime) SpawnUpdate();
            else
            {
                isPlay = false;                
                StartCoroutine(MODEL.TimeOut());
            }
            MODEL.set_LimitTimer(limitTime - timer);
            MODEL.Update_RayCast_Device(ref camera);
        }
    }
    #region BUTTON_EVENT
    /// <summary>
    /// Requires MODEL.usehealth hearts; with fewer, a popup appears and nothing is charged,
    /// otherwise the model requests the deduction, whose reply starts Guard_Ready.
    /// </summary>
    private void onClicked_Start()
    {
        Debug.Log("게임 시작하기");
        AManager.instance.cameraColliderDelay(1.0f);

        if (AManager.instance.basic.Heart < MODEL.usehealth)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                                           AManager.instance.get_CommonText(179),
                                           ENUM_GROUP.POPUPTYPE.OK, null, null);

            return;
        }
        MODEL.request_HeartUse();
    }

    private void onClicked_Escape()
    {
        Debug.Log("게임 정보창 메뉴에서 게임 나가기");
        if (StoryMenu.instance != null) StoryMenu.instance.gameObject.SetActive(true);
        MODEL.UI.readyPanelAnim.MoveOut();
        // The delay gives the ready panel's move-out 0.3 s before teardown.
        Invoke("Release", 0.3f);
    }

    /// <summary>
    /// Clearing isPlay freezes the timer and spawning until something sets it again.
    /// </summary>
    public void GamePaused()
    {
        Debug.Log("게임 일시 정지시킴");
        isPlay = false;
        MODEL.onPausePanel();
    }
    
    #endregion
    /// <summary>
    /// Pops the scene stack, clears the singleton, the pooled objects and the table, then destroys
    /// the component and its GameObject; afterwards instance is null.
    /// </summary>
    public void Release()
    {
        AManager.GetManager().SceneStack.Peek().Pop();
        instance = null;

        LeftSpawn   = null;
        RightSpawn  = null;

        ObjectPooling.instance.Release();
        ht.Clear();
        ht = null;
        Destroy(this);
        Destroy(this.gameObject);
    }
}
