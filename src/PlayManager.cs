/*
 * Plays a scripted scene one command line at a time. Awake and Start build the UI hooks, the
 * pooled NPC and four IfBar objects, then load_dataFile decrypts two JSON tables: commandData,
 * keyed by line id with a "cmd" field, and scenarioData for dialogue. commandLineCheck runs the
 * line at id, hands the work to PlayManager_Model, then calls itself for the next line until an
 * END, SC_END or CH_END line stops the chain. The chain then resumes from DialogClicked, AutoPlay,
 * the prologue-skip handler or Update. apiQueue acts as a set of pending-state flags that these
 * entry points check before advancing or re-enabling the dialog collider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using esLibs;
using DocsPin;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class PlayManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in Release; PlayManager_Event reaches the live instance and its
    /// MODEL through this.
    /// </summary>
    public static PlayManager instance;

    /// <summary>
    /// Starts empty in Awake; Release calls Release on every value, then clears and nulls the map.
    /// </summary>
    public IDictionary<string, NPC_Control> npcMap;
    public StageSwitch stageSwitch;
    public List<IfBar> ifBarList;
    public DocsData docReview;
    public AudioSource noiseAudio;
    public Transform root;
    public UIButton dialobButton;
    public UIGrid grid;
    /// <summary>
    /// Holds SWITCH, SC_END or CH_END while that state is pending; callers only test Contains, so
    /// order and duplicates do not matter, and reTouch or AutoMode_Voicing clear it.
    /// </summary>
    public Queue<COMMAND_API> apiQueue;
    /// <summary>
    /// Invoked by DialogClicked before it advances, if a handler is assigned.
    /// </summary>
    public delegateCallBack voice_closed;

    #region 시나리오 재생

    public NPC_Control _npc;
    public IfBar bar;
    public JObject commandData;
    public JObject scenarioData;
    public PlayManager_Model MODEL;
    /// <summary>
    /// Number of the next command line to run; every advance passes id++, so the current value runs
    /// and the field moves one ahead.
    /// </summary>
    public int id = 1;
    public bool isplaying = false;
    /// <summary>
    /// Set by ILLUST_IN; Update then advances on the next mouse-button release and clears it.
    /// </summary>
    private bool isEnding = false;
    public float delaytime = 0.5f;
    /// <summary>
    /// Seconds AutoPlay waits before advancing; the prologue-skip OK handler sets it to 0.
    /// </summary>
    public float waittime = 0.82f;
    #endregion

    /// <summary>
    /// Command names read from each line's "cmd" field; the text is upper-cased, so it must match a
    /// member name case-insensitively or Enum.Parse throws.
    /// </summary>
    public enum COMMAND_API
    {
        NONE,
        NPC_IN,
        NPC_OUT,
        NPC_IN_PREFABS,
        NPC_TEX_SWAP,
        NPC_TEX_FADE,
        NPC_SPR_FADE,
        NPC_MOVE,
        NPC_SHAKE,
        NPC_SURPRISE,
        NPC_BODY_SWAP,
        CUT_IN,
        CUT_OUT,
        SKIP,
        FACE_OFF,
        BGM_ON,
        BGM_OFF,
        BGM_CHANGE,
        NOISE_ONE,
        NOISE_LOOP,
        NOISE_OFF,
        BACKGROUND,
        BACKGROUND_OUT,
        ILLUST_IN,
        ILLUST_OUT,
        HIDE,
        SCREEN_SHAKE,
        TALK_CALL,
        SWITCH,
        CASE1,
        CASE2,
        CASE3,
        CASE4,
        GOTO,
        DELAY_NEXT,
        DIALOGBOX_OUT,
        SC_END,
        CH_END,
        END,
    }

    public delegate void delegateCallBack();

    private void Awake()
    {
        
        instance = this;

        docReview = DocsRoot.findData("TextReview");
        apiQueue = new Queue<COMMAND_API>();
        
        root = GameObject.Find("UI Root").transform;
        // Forces the UI root back to unit scale before child lookups and NPC creation below rely
        // on it.
        root.transform.localScale = VVector3.GetVector3(1, 1, 1);

        npcMap = new Dictionary<string, NPC_Control>();

        grid = root.FindChild("If Panel/Grid").GetComponent<UIGrid>();
        dialobButton = root.FindChild("Player Panel/Dialog/Dialog Panel/dialog button").GetComponent<UIButton>();
        // Wires the dialog button to DialogClicked by method name; this is the main manual way to
        // advance past an END line.
        dialobButton.onClick.Add(new EventDelegate(this, "DialogClicked"));

        _npc = Resources.Load<NPC_Control>("Prefabs/npc");
        // Gives the NPC prefab the UI root before ten copies are pooled, so pooled copies are set
        // up with the same root.
        _npc.CreateNPC(ref root);
        ObjectPooling.instance.setPooling(_npc.gameObject, 10);

        Resources.UnloadUnusedAssets();

        noiseAudio = GameObject.Find("Room Panel").GetComponent<AudioSource>();
        stageSwitch = gameObject.AddComponent<StageSwitch>();
        
        Cinema_Manager.instance.playManager = this;
        // With a null list SetTextReview adds no rows and only builds the review grid.
        SetTextReview(1, 1, null);
        MODEL = gameObject.AddComponent<PlayManager_Model>();
        
    }

    IEnumerator Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/PlayManager");

        ifBarList = new List<IfBar>();

        // IfBar.cs를 통한 객체 생성
        bar = Resources.Load<IfBar>("Prefabs/IfBar");
        // Creates the four IfBar choice bars, each parented beside the grid and registered one
        // frame after creation; SetIfBar later toggles exactly these.
        for (var i = 0; i < 4; i++)
        {
            var o = Instantiate(bar.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
            o.transform.parent = grid.transform.parent;
            yield return new WaitForEndOfFrame();
            ifBarList.Add(o.GetComponent<IfBar>());
        }
        id = AManager.GetManager().startid;
        // The data must finish loading before the first command is read; the first call runs
        // startid and leaves id one higher.
        yield return StartCoroutine(load_dataFile());
        StartCoroutine(commandLineCheck(id++));
    }

    /// <summary>
    /// Loads the command bundle, then the dialogue bundle, from the documents folder, decrypts each
    /// TextAsset with the game crypto key and parses it as JSON. Both tables are nulled first, so
    /// readers see null until the load completes. A download error is only logged and the method
    /// carries on to read the bundle.
    /// </summary>
    public IEnumerator load_dataFile()
    {
        commandData = null;
        scenarioData = null;
        string fileName = AManager.GetManager().scenarioCommand;
        string folder = "Text/";
        TextAsset txt = null;

        fileName = AManager.getPathForDocumentsFile(folder + fileName + ".unity3d");

        Debug.logger.Log(fileName);
        using (var www = new WWW(fileName))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
            }

            txt = www.assetBundle.mainAsset as TextAsset;
            // Unload(false) frees the bundle but keeps the already-extracted TextAsset usable for
            // the decryption below.
            www.assetBundle.Unload(false);
        }

        var bytes = txt.bytes;
        var cryptoKey = GameManager.Instance.GetCryptoKey();
        var dectrypted = esCrypto.decrypt(bytes, cryptoKey);
        commandData = JObject.Parse(dectrypted);


        fileName = AManager.GetManager().scenarioDialogue;

        fileName = AManager.getPathForDocumentsFile(folder + fileName + ".unity3d");


        Debug.logger.Log(fileName);
        using (var www = new WWW(fileName))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
            }

            txt = www.assetBundle.mainAsset as TextAsset;
            www.assetBundle.Unload(false);
        }

        bytes = txt.bytes;
        dectrypted = esCrypto.decrypt(bytes, cryptoKey);
        Debug.logger.Log(JalratoDebug.FILE, dectrypted);
        scenarioData = JObject.Parse(dectrypted);

        if (scenarioData == null)
        {
            Debug.LogError("시나리오 데이터가 널입니다.");
        }

        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();
    }

    // 한줄씩 검증 및 수행

    /// <summary>
    /// 다음 커맨드 라인 처리. 연출 커맨드는 내부에 개별적으로 Next(한줄씩 진행) 카운트 처리
    /// </summary>
    /// <param name="_line"></param>
    /// <returns></returns>
    public IEnumerator commandLineCheck(int _line)
    {
        // The collider is turned off while a line runs so a tap cannot start a second, overlapping
        // chain; END turns it back on.
        isplaying = true;
        dialobButton.GetComponent<Collider>().enabled = false;
        string strapi = this.GetCommand(_line.ToString(), "cmd");


        if (strapi == null)
        {
            Debug.LogError("더이상 커맨드가 없습니다.");
            yield break;
        }

        strapi = strapi.ToUpper();
        if (strapi == null)
        {
            Debug.LogError("커맨드가 입력되지 않았습니다.");
            yield break;
        }

        // Upper-casing lets "npc_in" match NPC_IN; a name that is not a member makes Enum.Parse
        // throw.
        var api = (COMMAND_API) Enum.Parse(typeof(COMMAND_API), strapi);

        switch (api)
        {
            case COMMAND_API.NPC_IN:
                // Model setters take the line by ref, but the next line run is always taken from
                // the field id, not from _line.
                MODEL.setNPC_IN(ref _line); 
                break;
            case COMMAND_API.NPC_OUT:
                MODEL.setNPC_OUT(ref _line);
                break;
            case COMMAND_API.NPC_IN_PREFABS:
                MODEL.setNPC_IN_PREFABS(ref _line);
                break;
            case COMMAND_API.NPC_MOVE:
                MODEL.setNPC_MOVE(ref _line);
                break;
            case COMMAND_API.NPC_SHAKE:
                MODEL.setNPC_SHAKE(ref _line);
                break;
            case COMMAND_API.SCREEN_SHAKE:
                MODEL.getScreenShake();
                break;
            case COMMAND_API.NPC_SURPRISE:
                MODEL.setNPC_SURPRISE(ref _line);
                break;
            case COMMAND_API.NPC_SPR_FADE:
                StartCoroutine(MODEL.setNPC_SPR_FADE(_line));
                break;
            case COMMAND_API.NPC_TEX_FADE:
                MODEL.setNPC_TEX_SWAP(ref _line, COMMAND_API.NPC_TEX_FADE);
                break;
            case COMMAND_API.NPC_TEX_SWAP:
                MODEL.setNPC_TEX_SWAP(ref _line, COMMAND_API.NPC_TEX_SWAP);
                break;
            case COMMAND_API.NPC_BODY_SWAP:
                StartCoroutine(MODEL.setNPC_Body_Swap(_line));
                break;
            case COMMAND_API.TALK_CALL:
                // If the dialog panel animation is not already shown, it and the auto button are
                // slid in first, and the line waits 0.34 s so the text appears after the panel
                // arrives.
                if (Cinema_Manager.instance.AllAnims[0].isState.Equals(false))
                {
                    Cinema_Manager.instance.AllAnims[0].MoveIn();
                    if (!Cinema_Manager.instance.autoBtnSprite.transform.transform.GetComponent<NguiAnim>().isState)
                    {
                        Cinema_Manager.instance.autoBtnSprite.transform.transform.GetComponent<NguiAnim>().MoveIn();
                    }
                    yield return new WaitForSeconds(0.34f);
                    MODEL.setTALK_CALL(ref _line);
                }
                else
                {
                    MODEL.setTALK_CALL(ref _line);
                }
                
                break;
            case COMMAND_API.SKIP:
                break;
            case COMMAND_API.BGM_ON:
                MODEL.setBGM_ON(ref _line);
                break;
            case COMMAND_API.BGM_OFF:
                MODEL.setBGM_OFF();
                break;
            case COMMAND_API.BGM_CHANGE:
                break;
            case COMMAND_API.FACE_OFF:
                MODEL.setFaceOff(ref _line);
                break;
            case COMMAND_API.NOISE_ONE:
                MODEL.setNoise_One(ref _line);
                break;
            case COMMAND_API.NOISE_LOOP:
                MODEL.setNoise_Loop(ref _line);
                break;
            case COMMAND_API.NOISE_OFF:
                MODEL.setNoise_Off();
                break;
            case COMMAND_API.BACKGROUND:
                MODEL.setBackGround(ref _line);
                break;
            case COMMAND_API.BACKGROUND_OUT:
                MODEL.setBackGround_Out();
                break;
            case COMMAND_API.ILLUST_IN:
                MODEL.setIllrust_In(ref _line);
                isEnding = true;
                break;
            case COMMAND_API.ILLUST_OUT:
                MODEL.setIllrust_Out(ref _line);
                break;
            case COMMAND_API.HIDE:
                MODEL.setHide(ref _line);
                break;
            case COMMAND_API.SWITCH:
                // A branch point: a wall object is shown, the auto button is disabled, and auto
                // play is switched off through whichever control is active. SWITCH is then queued
                // so END and reTouch keep the dialog collider off while the choice is pending.
                Cinema_Manager.instance.wallObj.SetActive(true);
                Cinema_Manager.instance.SetAutoButton(false);
                if (Cinema_Manager.instance.autoMode == Cinema_Manager.AutoMode.On)
                {
                    if (Cinema_Manager.instance.btnSpeedBoost.activeInHierarchy)
                    {
                        Cinema_Manager.instance.OnclickSpeedBoost();
                    }
                    else
                    {
                        Cinema_Manager.instance.Clicked_AutoBtn();
                    }
                }
                yield return null;
                MODEL.setTALK_CALL(ref _line);
			    apiQueue.Enqueue(COMMAND_API.SWITCH);
                
			    Cinema_Manager.instance.set_HintItem(true);
                break;
            case COMMAND_API.CASE1:
                MODEL.setCASE(ref _line, 1);
                break;
            case COMMAND_API.CASE2:
                MODEL.setCASE(ref _line, 2);
                break;
            case COMMAND_API.CASE3:
                MODEL.setCASE(ref _line, 3);
                break;
            case COMMAND_API.CASE4:
                MODEL.setCASE(ref _line, 4);
                break;
            case COMMAND_API.GOTO:
                MODEL.setGOTO(ref _line);
                break;
            case COMMAND_API.DELAY_NEXT:
                // Only DELAY_NEXT is awaited here, so the chain pauses for the delay; the other
                // coroutine-based commands run alongside the chain.
                yield return StartCoroutine(MODEL.Delay_Next(_line));
                break;
            case COMMAND_API.DIALOGBOX_OUT:
                StartCoroutine(MODEL.DialogBox_Out(_line));
                break;
            case COMMAND_API.CUT_IN:
                MODEL.setCut_In(ref _line);
                break;
            case COMMAND_API.CUT_OUT:
                MODEL.setCut_Out(ref _line);
                break;
            case COMMAND_API.SC_END:
                apiQueue.Enqueue(COMMAND_API.SC_END);
                setCollider(false);
                StartCoroutine(MODEL.set_SceneEnd(_line));
                id++;
                break;
            case COMMAND_API.CH_END:
                apiQueue.Enqueue(COMMAND_API.CH_END);
                setCollider(false);
                StartCoroutine(MODEL.set_ChapterEnd(_line));
                break;
            case COMMAND_API.END:
                // Stops the chain and waits for input; the collider is re-enabled only if no
                // SWITCH, SC_END or CH_END is pending, otherwise a choice or end flow must resume
                // play.
                delaytime = 0;
                if (AManager.isEscButton)
                {
                    StopCoroutine("AutoPlay");
                }
                isplaying = false;
                if (apiQueue.Contains(COMMAND_API.SWITCH))
                {
                    setCollider(false);
                }
                else if (apiQueue.Contains(COMMAND_API.SC_END))
                {
                    setCollider(false);
                }
                else if (apiQueue.Contains(COMMAND_API.CH_END))
                {
                    setCollider(false);
                }
                else
                {
                    setCollider(true);
                }
                
                break;
        }
        yield return new WaitForEndOfFrame();
        // Any command other than the three end types chains straight into the next line after one
        // frame, so consecutive staging lines run without a tap.
        switch (api)
        {
            case COMMAND_API.SC_END:
            case COMMAND_API.CH_END:
            case COMMAND_API.END:

                break;
            default:
                yield return StartCoroutine(commandLineCheck(id++));
                break;
        }
    }


    /// <summary>
    /// Builds review entries for rows sid through eid of the TextReview sheet, using name and
    /// content columns suffixed with the lower-cased system language. A row whose switch is "begin"
    /// jumps to the row number taken in turn from strlist; "end-N" jumps to row N. Each jump
    /// subtracts 1 because the loop increments, so "end-40" sets i to 39 and row 40 runs next. The
    /// current row is added before the jump takes effect.
    /// </summary>
    private void SetTextReview(int sid, int eid, string[] strlist)
    {
        int idx = 0;
        if (strlist == null)
        {
            Cinema_Manager.instance.TextReviewGrid.Create();
            return;
        }

        for (int i = sid; i <= eid; i++)
        {

            TextReviewInfo info = new TextReviewInfo();
            info.Name = docReview.get<string>(i.ToString(), "name_" + Application.systemLanguage.ToString().ToLower());
            info.Msg = docReview.get<string>(i.ToString(), "content_" + Application.systemLanguage.ToString().ToLower());

            Debug.Log("Name : " + info.Name + "   info.Msg :" + info.Msg);

            string switchstr = docReview.get<string>(i.ToString(), "switch");
            if (switchstr != null)
            {
                if (switchstr == "begin")
                {
                    i = int.Parse(strlist[idx]) - 1;
                    idx++;
                }

                if (switchstr.Contains("end"))
                {
                    string[] strsplit = switchstr.Split('-');
                    i = int.Parse(strsplit[1]) - 1;
                }
            }
            Cinema_Manager.instance.TextReviewList.Add(info);
        }
        Cinema_Manager.instance.TextReviewGrid.Create();
    }

    /// <summary>
    /// Returns the dialogue field for a line, or an empty string if the field is absent, with every
    /// "%u" replaced by the player's character name.
    /// </summary>
    private string GetData(string id, string type)
    {
        if (scenarioData[id][type] == null)
        {
            return string.Empty;
        }
        string str = scenarioData[id][type].ToString();

        if (str.Contains("%u"))
        {
            str = str.Replace("%u", AManager.GetManager().Userinfo.basic.Charactername);
        }
        return str;
    }

    private string GetCommand(string id, string type)
    {


        Debug.Log("command id : " + id + "  Type : " + type);
        if (commandData == null)
        {
            Debug.Log("널입니다.");
        }
        // A missing field yields an empty string rather than null.
        if (commandData[id][type] == null)
        {
            return string.Empty;
        }

        string str = commandData[id][type].ToString();

        return str;
    }

    /// <summary>
    /// Ignored while a scene or chapter end is pending. Otherwise it closes the voice, locks the
    /// collider against a double tap, runs the line at id and cancels any pending AutoPlay.
    /// </summary>
    public void DialogClicked()
    {
        if (apiQueue.Contains(COMMAND_API.SC_END))
        {
            return;
        }
        if (apiQueue.Contains(COMMAND_API.CH_END))
        {
            return;
        }
        if (voice_closed != null)
        {
            voice_closed();
        }
        setCollider(false);
        StartCoroutine(commandLineCheck(id++));
        // Stopping by name works because AutoPlay is always started with its string name.
        StopCoroutine("AutoPlay");
    }

    /// <summary>
    /// Side work only cancels auto play. While a scene or chapter end is pending nothing changes.
    /// Otherwise the flags are cleared, and the collider is re-enabled only when no SWITCH choice
    /// was pending; then auto play restarts if auto mode is on.
    /// </summary>
    public void reTouch()
    {
        if (Cinema_Manager.instance.isSideWork)
        {
            StopCoroutine("AutoPlay");
            return;
        }
        if (apiQueue.Contains(COMMAND_API.SC_END))
        {
            return;
        }
        if (apiQueue.Contains(COMMAND_API.CH_END))
        {
            return;
        }

        if (apiQueue.Contains(COMMAND_API.SWITCH))
        {
            apiQueue.Clear();
            
        }
        else
        {
            setCollider(true);
            apiQueue.Clear();
        }

        
        if (Cinema_Manager.instance.autoMode == Cinema_Manager.AutoMode.On)
        {
            StartCoroutine("AutoPlay");
        }
    }
    /// <summary>
    /// Same flag handling as reTouch, without the side-work check or the auto-play restart.
    /// </summary>
    public void AutoMode_Voicing()
    {
        if (apiQueue.Contains(COMMAND_API.SC_END))
        {
            return;
        }
        if (apiQueue.Contains(COMMAND_API.CH_END))
        {
            return;
        }
        
        if (apiQueue.Contains(COMMAND_API.SWITCH))
        {
            apiQueue.Clear();
        }
        else
        {
            setCollider(true);
            apiQueue.Clear();
        }
    }

    /// <summary>
    /// Does nothing while a popup is open. After waittime it advances only if the dialog collider
    /// is still enabled, which after END means no choice or end state is pending, and escape and
    /// side work are inactive.
    /// </summary>
    public IEnumerator AutoPlay()
    {
        if (PopupManager.instance.popup != null)
        {
            yield break;
        }
        yield return new WaitForSeconds(waittime);

        if (dialobButton.GetComponent<Collider>().enabled == true && !AManager.isEscButton &&
            !Cinema_Manager.instance.isSideWork)
        {
            yield return StartCoroutine("commandLineCheck", id++);
        }
    }

    public void setCollider(bool state)
    {
        dialobButton.GetComponent<Collider>().enabled = state;
    }

    /// <summary>
    /// With auto mode on, play resumes through AutoPlay with no delay after clearing the flags and
    /// unlocking the collider; otherwise the next line runs at once.
    /// </summary>
    private void onClicked_prologueSkip_OK()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

        if (Cinema_Manager.instance.autoMode == Cinema_Manager.AutoMode.On)
        {
            waittime = 0f;
            setCollider(true);
            apiQueue.Clear();
            StartCoroutine("AutoPlay");
        }
        else
        {
            waittime = 0f;
            StartCoroutine(commandLineCheck(id++));
        }
    }
    /// <summary>
    /// A failure popping the submenu is logged so that Escape still runs.
    /// </summary>
    private void onClicked_prologueSkil_Cancel()
    {
        try
        {
            AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        AManager.GetManager().Escape();


    }

    void Update()
    {
        if (isEnding && Input.GetMouseButtonUp(0))
        {
            isEnding = false;
            DialogClicked();
        }
    }

    /// <summary>
    /// Tears the scene down in one pass and leaves npcMap, apiQueue, MODEL and the static instance
    /// null, so it is meant to run once at the end of this object's life.
    /// </summary>
    public void Release()
    {
        if (Cinema_Manager.instance != null)
        {
            Cinema_Manager.instance.Release();
        }
        foreach (KeyValuePair<string, NPC_Control> kvp in npcMap)
        {
            kvp.Value.Release();
        }
        npcMap.Clear();
        npcMap = null;
        dialobButton = null;

        // 이프바
        if (ifBarList != null)
        {
            for (var i = 0; i < ifBarList.Count; i++)
            {
                Destroy(ifBarList[i].gameObject);
                ifBarList[i] = null;
            }
            ifBarList.Clear();
        }
        ifBarList = null;
        noiseAudio = null;
        grid = null;
        apiQueue.Clear();
        apiQueue = null;
        if (stageSwitch != null)
        {
            stageSwitch.Release();
        }
        Destroy(stageSwitch);
        stageSwitch = null;
        if (bar != null)
        {
            bar.Release();
        }
        bar = null;
        _npc = null;
        // The pool instance is released and its static reference cleared together, so pooled NPCs
        // do not outlive this scene.
        ObjectPooling.instance.Release();
        ObjectPooling.instance = null;
        instance = null;
        MODEL.Release();
        MODEL = null;
        Destroy(this);
    }

    /// <summary>
    /// Turns input on or off for all four choice bars at once.
    /// </summary>
    public void SetIfBar(bool onoff)       
    {
        for (var i = 0; i < ifBarList.Count; i++)
        {
            ifBarList[i].GetComponent<Collider>().enabled = onoff;
        }
    }
}
