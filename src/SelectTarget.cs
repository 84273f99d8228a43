/// <summary>
/// Select target Script.
/// </summary>
/// Date : 2015-10-22
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Linq;

/// <summary>
/// Drives the target selection screen, which has three stacked panels (select, profile and
/// collection) cross-faded by TweenAlpha. It loads the encrypted profile text, plays the profile
/// voice clips and sends the chosen or reset target to the server. The request's reply comes back
/// through Event and runs the pending CallBack.
/// </summary>
public class SelectTarget : MonoBehaviour_Event
{

    /// <summary>
    /// Set in Awake and cleared in Release. SelectTarget_Album reads selectTarget through it.
    /// </summary>
    public static SelectTarget Instance;

    private NguiAnim selectanim;

    /// <summary>
    /// The enum name of the last profile opened, set in WriteProfile. choice_Success and
    /// target_Reset parse it back into TargetName.
    /// </summary>
    private string selectman;

    /// <summary>
    /// Built once by SetVoice. Each target maps to three clip names, which OnClickVoice cycles
    /// through.
    /// </summary>
    private Dictionary<ENUM_GROUP.TargetsName, string[]> voiceDictionary;
    private AudioSource voiceAudio;

    /// <summary>
    /// Set only by choice_Success, when the player picks a target for the first time. When the _END
    /// fade finishes, it decides whether check_Attendance runs.
    /// </summary>
    private bool isFirst = false;
    /// <summary>
    /// Each value is used as an index into panelObjList, so the panels must be ordered select (0),
    /// profile (1), collection (2). _END has no panel; it fades out the whole screen and releases
    /// it.
    /// </summary>
    public enum E_MENUSTATE
    {
        _SELECT = 0, 
        _PROFILE, 
        _COLLECITION, 
        _END
    }

    public E_MENUSTATE menuState;

    public enum E_TARGETSTATE
    {
        _BAD = 0,
        _NORMAL,
        _HAPPY,
        _END
    }

    private delegate void delegatecallback(string msg);
    /// <summary>
    /// Parsed from selectman just before a request is sent. recived_setData stores it with
    /// WriteChangeTarget once the reply arrives.
    /// </summary>
    private ENUM_GROUP.TargetsName TargetName;

    /// <summary>
    /// Inspector-wired widgets. tartgetName holds four captions filled by SetLabel. targetState
    /// holds three ending icons that WriteProfile switches against chapters 9, 11 and 13.
    /// </summary>
    [System.Serializable]
    public class NGUILink
    {

        public UILabel title;
        public UILabel[] tartgetName;
        public UILabel nameTitle;

        public UILabel baseTitle;
        public UILabel baseInfo;

        public UILabel mentTitle;
        public UILabel mentInfo;

        public UILabel characterTitle;
        public UILabel characterInfo;

        public UILabel relationTitle;
        public UILabel relationInfo;

        public UILabel buttonVoice;
        public UILabel buttonCollection;

        public UITexture targetCloseup;
        public UISprite[] targetState;

    }

    public GameObject buttonClose;
    public GameObject buttonBack;
   
    /// <summary>
    /// JSON decrypted by SetText and keyed by the lowercase target name. WriteProfile reads the
    /// msg, top, middle and bottom fields for each target.
    /// </summary>
    public JObject ProfileParser;

    /// <summary>
    /// Invoked by Event when a VALUE_SET message arrives. The target requests set it to
    /// recived_setData, and Mission_Init clears it so the mission reply is only logged.
    /// </summary>
    delegatecallback CallBack;

    /// <summary>
    /// Only the panel whose index equals menuState (_SELECT, index 0) starts active.
    /// </summary>
    private void Awake()
    {
        Instance = this;


        menuState = E_MENUSTATE._SELECT;

        for (int n = 0; n < panelObjList.Count; n++)
        {
            if (n == (int)menuState)
                panelObjList[n].SetActive(true);
            else
                panelObjList[n].SetActive(false);

            // PanelChange fetches these tweens with GetComponent, so each panel needs one attached
            // before any transition runs.
            panelObjList[n].AddComponent<TweenAlpha>();
        }
        for (int i = 0; i < targetObjList.Count; i++)
        {
            // Clears every toggle so that Open can switch on only the current target's toggle.
            targetObjList[i].GetComponent<UIToggle>().Set(false, true);
        }
    }
    // Use this for initialization
    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, this.name);
        
        // SetText must run before any profile is opened, because WriteProfile reads ProfileParser.
        SetLabel();
        SetText();
        SetVoice();

        // With no saved target, Jang's card is drawn in front.
        if (AManager.instance.basic.target == ENUM_GROUP.TargetsName.None)
            SortTarget(ENUM_GROUP.TargetsName.Jang);
        else
            SortTarget(AManager.instance.basic.target);

        Open(E_MENUSTATE._SELECT);
    }

    /// <summary>
    /// Sets the label.
    /// </summary>
    private void SetLabel() {
        // tartgetName slots 0 to 3 get the same text IDs that WriteProfile uses for Jang, Phil, Im
        // and Ban, in that order.
        gui.title.text = AManager.instance.get_CommonText(206);
        gui.tartgetName[0].text = AManager.instance.get_CommonText(268);
        gui.tartgetName[1].text = AManager.instance.get_CommonText(271);
        gui.tartgetName[2].text = AManager.instance.get_CommonText(270);
        gui.tartgetName[3].text = AManager.instance.get_CommonText(269);
        gui.baseTitle.text = AManager.instance.get_CommonText(365); 
        gui.mentTitle.text = "[commonText]";
        gui.characterTitle.text = AManager.instance.get_CommonText(366);
        gui.relationTitle.text = AManager.instance.get_CommonText(367);
        gui.buttonVoice.text = AManager.instance.get_CommonText(364);
        gui.buttonCollection.text = AManager.instance.get_CommonText(291);
    }
    private void SetVoice()
    {
        // The AudioSource must sit on the same GameObject as this component.
        voiceAudio = this.GetComponent<AudioSource>();

        // Han and Kang get no entries; OnClickTarget never makes them selectTarget, so
        // OnClickVoice does not look them up.
        if (voiceDictionary == null)
        {
            voiceDictionary = new Dictionary<ENUM_GROUP.TargetsName, string[]>();
            voiceDictionary.Add(ENUM_GROUP.TargetsName.Jang, new string[] { "jang-profile-01", "jang-profile-02", "jang-profile-03" });
            voiceDictionary.Add(ENUM_GROUP.TargetsName.Phil, new string[] { "phil-profile-01", "phil-profile-02", "phil-profile-03" });
            voiceDictionary.Add(ENUM_GROUP.TargetsName.Im, new string[] { "im-profile-01", "im-profile-02", "im-profile-03" });
            voiceDictionary.Add(ENUM_GROUP.TargetsName.Ban, new string[] { "ban-profile-01", "ban-profile-02", "ban-profile-03" });
        }
    }
    private void SetText()
    {
        string path = "Text/";
        string fileName = string.Empty;

        // The language picks the bundle: Korean loads Profile_korean, Chinese loads
        // Profile_chinese.
        switch (GameManager.Instance.selectLang)
        {
            case SystemLanguage.Korean:
                fileName = "Profile_korean";
                break;
            case SystemLanguage.Chinese:
                fileName = "Profile_chinese";
                break;
        }

        path = AManager.getPathForDocumentsFile(path + fileName + ".unity3d");
        Debug.logger.Log(path);

        // The bundle is read from the documents path. Its main TextAsset is decrypted with the
        // game's key and the result is parsed as JSON.
        using (WWW bundle = new WWW(path))
        {
            if (!string.IsNullOrEmpty(bundle.error)) {
                Debug.LogError("Error");
            }

            TextAsset textAsset = bundle.assetBundle.mainAsset as TextAsset;

            byte[] byteAsset = textAsset.bytes;
            string key = GameManager.Instance.GetCryptoKey();
            string assetString = esLibs.esCrypto.decrypt(textAsset.bytes, key);
            ProfileParser = JObject.Parse(assetString);

            // Unload(false) frees the bundle but keeps the loaded TextAsset. The parsed JObject no
            // longer needs it anyway.
            bundle.assetBundle.Unload(false);
        }
    }
    
    /// <summary>
    /// Sets the panel.
    /// </summary>
    /// <param name="state">State.</param>
    private void SetPanel(E_MENUSTATE state)
    {
        // menuState is stored first because PanelChange and SetButton both branch on it.
        // PanelChange has no yield before its end, so its tweens are fully configured inside
        // StartCoroutine, before SetButton runs.
        menuState = state;
        StartCoroutine(PanelChange());
        SetButton();
        
    }

    /// <summary>
    /// Every transition resets the three panel tweens to 0.3 s and then sets new from/to values.
    /// Behind the profile, the select panel is dimmed to 0.2 rather than hidden. For example, going
    /// from select to profile fades select 1 to 0.2, profile 0 to 1 and collection 1 to 0. The
    /// finish callback on ta_s then deactivates the collection panel.
    /// </summary>
    IEnumerator PanelChange() {
        float duration = 0.3f;
        TweenAlpha ta_s, ta_p, ta_c;
        
        ta_s  = panelObjList[(int)E_MENUSTATE._SELECT].GetComponent<TweenAlpha>();
        ta_p  = panelObjList[(int)E_MENUSTATE._PROFILE].GetComponent<TweenAlpha>();
        ta_c  = panelObjList[(int)E_MENUSTATE._COLLECITION].GetComponent<TweenAlpha>();

        ta_s.duration = ta_p.duration = ta_c.duration = duration;

        ta_s.ResetToBeginning();
        ta_p.ResetToBeginning();
        ta_c.ResetToBeginning();

        switch (menuState)
        {
            case E_MENUSTATE._SELECT:
                        
                ta_s.from = 0;
                ta_s.to = 1f;
                ta_s.Play();

                // The profile panel is faded out only if it is showing; otherwise it keeps its
                // reset value.
                if (panelObjList[(int)E_MENUSTATE._PROFILE].activeInHierarchy)
                {
                    
                    ta_p.from = 1f;
                    ta_p.to = 0;
                    ta_p.Play();
                }
                break;
            case E_MENUSTATE._PROFILE:
                // When returning from the collection, the select panel was deactivated at alpha 0,
                // so the fade starts from 0 instead of 1.
                if (panelObjList[(int)E_MENUSTATE._SELECT].activeInHierarchy)
                {                   
                    ta_s.from = 1f;
                    ta_s.to = 0.2f;
                }
                else
                {
                    ta_s.from = 0f;
                    ta_s.to = 0.2f;
                }
                // Both panels are reactivated here because finishing the collection transition
                // deactivated them.
                panelObjList[(int)E_MENUSTATE._SELECT].SetActive(true);
                ta_s.Play();

                panelObjList[(int)E_MENUSTATE._PROFILE].SetActive(true);
                ta_p.from = 0;
                ta_p.to = 1;
                ta_p.Play();

                ta_c.from = 1f;
                ta_c.to = 0f;
                ta_c.Play();
                break;
            case E_MENUSTATE._COLLECITION:

                // 0.2 is the dim level the select panel holds under the profile.
                ta_s.from = 0.2f;
                ta_s.to = 0f;
                ta_s.Play();

                ta_p.from = 1f;
                ta_p.to = 0f;
                ta_p.Play();

                panelObjList[(int)E_MENUSTATE._COLLECITION].SetActive(true);
                ta_c.from = 0f;
                ta_c.to = 1f;
				ta_c.Play();
                break;
            case E_MENUSTATE._END:
				// The loading icon started here is ended in OnFinishPanelChange.
				ScreenManager.Instance.StartLoading (E_LOADING._ICON, null);
                // ta_s is replaced by a new 0.2 s fade on the child named "Panel". The finish
                // callback below therefore follows this whole-screen fade and ends in Release.
                ta_s = this.transform.FindChild("Panel").gameObject.AddComponent<TweenAlpha>();
                ta_s.from = 1f;
                ta_s.to = 0;
                ta_s.duration = 0.2f;
                ta_s.Play();

                break;
        }

        // The callback is hooked to ta_s because the select tween (or its _END replacement) is
        // played in every state.
        EventDelegate ev = new EventDelegate(OnFinishPanelChange);
        ta_s.SetOnFinished(ev);  
        yield break;
    }
    /// <summary>
    /// Deactivates the panels that have just faded to zero. For _END, it shows attendance only
    /// after a first pick, then ends the loading icon and destroys the screen.
    /// </summary>
    private void OnFinishPanelChange()
    {
        Debug.logger.Log("Finish : " + menuState);
        switch (menuState)
        {
            case E_MENUSTATE._SELECT:
                panelObjList[(int)E_MENUSTATE._PROFILE].SetActive(false);
                break;
            case E_MENUSTATE._PROFILE:
                panelObjList[(int)E_MENUSTATE._COLLECITION].SetActive(false);
                break;
            case E_MENUSTATE._COLLECITION:
                panelObjList[(int)E_MENUSTATE._SELECT].SetActive(false);
                panelObjList[(int)E_MENUSTATE._PROFILE].SetActive(false);
                break;
            case E_MENUSTATE._END:
                if (isFirst)//튜토리얼 진행후 처음 플레이하기 단계인경우 출석체크 나오도록
                {
                    Catsle_Control.instance.MODEL.check_Attendance();

                }
				ScreenManager.Instance.EndLoading();
                Release();
                break;
        }
    }

    private void SetButton()
    {
        Debug.logger.Log(menuState);
        switch (menuState)
        {
            case E_MENUSTATE._SELECT:

                // The close button is hidden until a target exists, so a first-time player has to
                // choose one.
                if (AManager.instance.basic.target == ENUM_GROUP.TargetsName.None)
                {
                    buttonClose.SetActive(false);
                }
                else
                {
                    buttonClose.SetActive(true);
                }
                buttonBack.SetActive(false);

                break;
            default:
                buttonClose.SetActive(false);
                buttonBack.SetActive(true);
                break;
        }
    }

    #region override
    /// <summary>
    /// When a VALUE_SET arrives, the pending CallBack runs and one submenu is popped. Without a
    /// CallBack, only the next token is logged. Every other message type goes to Server_ErrorMsg.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        Debug.logger.Log(JalratoDebug.SERVER, _msg_type + "/" + _msg);

        string msg = string.Empty;
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_SET:
                msg = ((MSG_paser)_msg).GetText();
                if (CallBack != null)
                {
                    CallBack(msg);
                    // This pop still happens after recived_setData nulls CallBack through
                    // Mission_Init. A successful target change therefore pops three submenus in
                    // total: two inside recived_setData and this one.
                    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
                }
                else
                {
                    msg = ((MSG_paser)_msg).NextTocken();
                    Debug.Log(msg);
                }
                break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }
    #endregion

    #region publicFunction
    
    //Data Setting.
    public void Open(E_MENUSTATE state) {

        try{
            // The cast assumes baseUI is a GamePlay_Base. A failed cast or null is caught and
            // logged, so opening carries on.
            StartCoroutine(((GamePlay_Base)AManager.GetManager().baseUI).Camera_Collider(0.6f));

        }catch(Exception e)
        {
            Debug.Log(e.ToString());
        }
        // The enum value is used directly as a targetObjList index. A missing target (None) falls
        // back to entry 0.
        ENUM_GROUP.TargetsName n = AManager.instance.basic.target;
        Debug.logger.Log(n);
        if ( n ==  ENUM_GROUP.TargetsName.None)
        {
            targetObjList[0].GetComponent<UIToggle>().Set(true, true);
        }
        else
        {
            targetObjList[(int)n].GetComponent<UIToggle>().Set(true, true);
        }


        SetPanel(state);
        // Every Open pushes TARGETSELECT. A profile open comes through WriteProfile, which first
        // pushes PROFILE, so it adds two entries.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.TARGETSELECT);
        
    }
    
    /// <summary>
    /// Raises the on click escape event.
    /// 선택창 끄기
    /// </summary>
    public void OnClickClose() {
        // Goes back one level: collection to profile, profile to select, and on select the submenu
        // is popped. The voice is stopped in every case.
        StopVoice();
        switch (menuState)
        {
            case E_MENUSTATE._SELECT:
                    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
                break;
            case E_MENUSTATE._PROFILE:

                SetPanel(E_MENUSTATE._SELECT);
                break;
            case E_MENUSTATE._COLLECITION:
                SetPanel(E_MENUSTATE._PROFILE);
                break;
        }
    }

    /// <summary>
    /// Starts the _END fade; its finish callback destroys this screen.
    /// </summary>
    public void End() {
        SetPanel(E_MENUSTATE._END);
    }
    
    /// <summary>
    /// Raises the on click ok cancel event.
    /// 타겟 변경 하시겠습니까? 확인 취소 누름
    /// 
    /// </summary>
    public void OnClickChoice()
    {
        Debug.Log("캐릭터 선택 :" + selectman);
        // Han and Kang are refused with a notice before any other check.
        AManager.instance.cameraColliderDelay(1f);
        if (selectman.Equals(ENUM_GROUP.TargetsName.Han.ToString()) || selectman.Equals(ENUM_GROUP.TargetsName.Kang.ToString()))
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(479), ENUM_GROUP.POPUPTYPE.OK, null, null);
            return;
        }




        // Three outcomes. With no target yet, confirming runs choice_Success. With a target and at
        // least one entry in normal item slot 12, confirming runs target_Reset. Otherwise an
        // OK-only notice appears and nothing changes.
        if (AManager.instance.basic.target == ENUM_GROUP.TargetsName.None)
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(142), AManager.instance.get_CommonText(143), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(choice_Success), null);
        else if(AManager.GetManager().Userinfo.normalitems.GetNormalItems[12].Count>0)//초기화권이 있는경우
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(142), AManager.instance.get_CommonText(152), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(target_Reset), null);
        }
        else
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(142), AManager.instance.get_CommonText(153), ENUM_GROUP.POPUPTYPE.OK, null, null);
        }
    }
    /// <summary>
    /// Sends the first target choice. CallBack is set right after, so the VALUE_SET reply runs
    /// recived_setData.
    /// </summary>
    private void choice_Success()
    {
        //튜토리얼 진행후 처음 플레이하기 단계인경우 출석체크 나오도록
        isFirst = true;

        TargetName = (ENUM_GROUP.TargetsName)Enum.Parse(typeof(ENUM_GROUP.TargetsName), selectman);

        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("target|" + ((int)TargetName).ToString());
        CallBack = recived_setData;
    }
    /// <summary>
    /// 캐릭터 초기화권 사용하기
    /// </summary>
    private void target_Reset()
    {
        //기존 타겟 데이터 초기화
        UserInfomation_CinemaLevel.Cinmelevel targetLevel = AManager.instance.targetLevel;
        // When endingChap holds four entries, clearChap is refilled with 0 through 19. Otherwise
        // it becomes just {0}. Both branches zero the play position, startid, lovly and
        // clearScene, and empty choiceif.
        if (targetLevel.endingChap.Count == 4)
        {//엔딩본 캐릭터일경우
            targetLevel.clearChap.Clear();
            for (int i = 0; i < 20; i++)
            {
                targetLevel.clearChap.Add(i);
            }
            targetLevel.playChap = 0;
            targetLevel.playScene = 0;
            if (targetLevel.choiceif != null)
                targetLevel.choiceif.Clear();
            else
                targetLevel.choiceif = new Dictionary<int, int>();
            targetLevel.startid = 0;
            targetLevel.lovly = 0;
            targetLevel.clearScene = 0;
        }
        else
        {//엔딩안본 캐릭터일경우
            List<int> chaplen = new List<int>();
            chaplen.Add(0);
            targetLevel.clearChap = chaplen;
            targetLevel.playChap = 0;
            targetLevel.playScene = 0;
            if (targetLevel.choiceif != null)
                targetLevel.choiceif.Clear();
            else
                targetLevel.choiceif = new Dictionary<int, int>();
            targetLevel.startid = 0;
            targetLevel.lovly = 0;
            targetLevel.clearScene = 0;

        }
        // The reset level is written under the current basic.target, the target being left, not
        // under the new selection.
        AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = targetLevel;

        string CinemaChange = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);

        TargetName = (ENUM_GROUP.TargetsName)Enum.Parse(typeof(ENUM_GROUP.TargetsName), selectman);

        AManager.GetManager().Userinfo.basic.CharmValue = 0;
        AManager.GetManager().Userinfo.basic.StatelyValue = 0;
        AManager.GetManager().Userinfo.basic.IntelligenceValue = 0;
        AManager.GetManager().Userinfo.basic.LovelinessValue = 0;
        // The stat arrays become four zeros, so get_SaveNowStat yields "0,0,0,0".
        AManager.GetManager().Userinfo.basic.StatValue = new int[4] ;
        AManager.GetManager().Userinfo.basic.backupNowStat = new int[4] ;
        string saveNowStat = get_SaveNowStat(AManager.GetManager().Userinfo.basic.StatValue);

        // Removes one item from slot 12, the same slot OnClickChoice checked.
        int removeIndex = 12;
        AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref removeIndex, 1);
        string nitem = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();

        Net_ST.I.Register(this);
        // The payload is a pipe-separated list of key and value pairs, for example
        // target|2|cinema|{json}|statvalue|0,0,0,0|normal_items|{items}.
        Net_ST.I.Call_PrivateValSet("target|" + ((int)TargetName).ToString()
            + "|cinema|" + CinemaChange
            + "|statvalue|" + saveNowStat
            + "|normal_items|" + nitem);
        CallBack = recived_setData;
    }

    /// <summary>
    /// Joins the values with commas and trims the final comma. For example, {3,0,5,1} becomes
    /// "3,0,5,1". The only caller here passes a four-element array.
    /// </summary>
    public string get_SaveNowStat(int[] backup)
    {
        string temp = string.Empty;
        for (int i = 0; i < backup.Length; i++)
        {
            temp += backup[i].ToString() + ",";
        }
        temp = temp.Remove(temp.Length - 1);

        return temp;
    }

    /// <summary>
    /// Runs on the server reply. It refreshes stats if the stat view exists, records TargetName,
    /// refreshes TargetView, resets the missions, and pops two submenus, with Event popping a
    /// third.
    /// </summary>
    private void recived_setData(string msg)
    {
        if (Avata_Manager.instance.StatInfomation != null)
        {
            Avata_Manager.instance.StatInfomation.SetStats();
        }
        Debug.logger.Log(msg);
        Debug.logger.Log(TargetName);
        AManager.GetManager().Userinfo.WriteChangeTarget(TargetName);
        if (TargetView.instacne != null)
        {
            TargetView.instacne.ChangeTarget();
        }
        Mission_Init();

        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    #endregion

    #region Variable
    /// <summary>
    /// Set by OnClickTarget. The voice methods and SelectTarget_Album read it.
    /// </summary>
    public ENUM_GROUP.TargetsName selectTarget;

    /// <summary>
    /// An entry's index equals the TargetsName value it represents. SortTarget layers all but the
    /// last two entries.
    /// </summary>
    public List<GameObject> targetObjList;
    public List<GameObject> panelObjList;

    public GameObject selectEffectObj;

    public NGUILink gui;
    #endregion


    #region Voice
    /// <summary>
    /// Shared across targets and not reset when the target changes. Every list has three names, so
    /// the index stays in range: 0, 1, 2, 0.
    /// </summary>
    int voiceNum;
    public void OnClickVoice()
    {
        // The current clip name is taken first; then the index advances and wraps back to 0 past
        // the last entry.
        string file = voiceDictionary[selectTarget][voiceNum];
        voiceNum += 1;
        if (voiceNum > voiceDictionary[selectTarget].Length -1)
        {
            voiceNum = 0;
        }
        PlayVoice(file);
    }

    public void PlayVoice(string voiceFile)
    {
        AudioClip clip = Resources.Load<AudioClip>("Audio/Voice/" + voiceFile);
        string path = string.Empty;
        string fileName = string.Empty;
        if (clip == null)
        {
            path = "Voice/" + selectTarget.ToString() + "/";
            fileName = AManager.getPathForDocumentsFile_2( path + voiceFile + ".unity3d");
            Debug.logger.Log(fileName);

            if (System.IO.File.Exists(fileName))
            {
                // The bundle is read synchronously from the same file-system path.
                AssetBundle bundle = AssetBundle.LoadFromFile(fileName);
                clip = bundle.mainAsset as AudioClip;
                // Unload(false) keeps the loaded clip playable after the bundle is freed.
                bundle.Unload(false);
            }
            else
            {
                Debug.logger.Log("file not found");
            }
        }

        voiceAudio.clip = clip;
        voiceAudio.Play();
    }

    public void StopVoice()
    {
        // Acts only when a clip is set. Clearing the clip makes a repeated call do nothing.
        if (voiceAudio.clip != null)
        {
            voiceAudio.Stop();
            voiceAudio.clip = null;
        }
    }

    
    #endregion

    /// <summary>
    /// 데일리미션 초기화하기 타겟정보가 바뀌었다면.
    /// </summary>
    void Mission_Init()
    {
        // SetMission prepares DataManager.sendMsg. CallBack is cleared so that a later VALUE_SET
        // is only logged.
        DataManager.Instance.SetMission();
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("mission", DataManager.Instance.sendMsg);
        CallBack = null;
    }

    #region target event
    public void OnClickTarget(GameObject obj)
    {
        // The clicked card's position in targetObjList becomes the target value.
        ENUM_GROUP.TargetsName target = (ENUM_GROUP.TargetsName)targetObjList.FindIndex(x => x.Equals(obj));
        if (target == ENUM_GROUP.TargetsName.Han || target == ENUM_GROUP.TargetsName.Kang)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(479), ENUM_GROUP.POPUPTYPE.OK, null, null);
            return;
        }

        // Order matters: the cards are re-layered first, then the profile is filled in and opened.
        selectTarget = target;
        SortTarget(selectTarget);
        WriteProfile(ref ProfileParser, selectTarget);
    }
    private void WriteProfile(ref JObject parser, ENUM_GROUP.TargetsName _tname)
    {
        AManager.instance.cameraColliderDelay(0.5f);
		selectman = _tname.ToString();
        string temp = _tname.ToString().ToLower();

        string path = "Character/";
        // The closeup image comes from Character/<lowercase name>_default.unity3d.
        string result = AManager.getPathForDocumentsFile(path + temp + "_default.unity3d");
        Debug.logger.Log(result);
        using (WWW bundle = new WWW(result))
        {
            if (!string.IsNullOrEmpty(bundle.error))
            {
                Debug.LogError("Error");
            }

            gui.targetCloseup.mainTexture = bundle.assetBundle.mainAsset as Texture ;

            bundle.assetBundle.Unload(false);
        }
        // Frees assets nothing references any more, such as the closeup that was just replaced.
        Resources.UnloadUnusedAssets();

        //엔딩본거 체크하여 해당 아이콘 활성화
        if (  AManager.instance.cinemaLevel.Level[_tname].endingChap != null)
        {
            // targetState slots 0, 1 and 2 follow chapters 9, 11 and 13. If endingChap is null,
            // the icons keep their previous state.
            int[] endingchap = new int[] { 9, 11, 13 };
            for (int i = 0; i < 3; i++) {
                int chap = endingchap[i];
              
                if (AManager.instance.cinemaLevel.Level[_tname].endingChap.Contains(chap))
                {
                    gui.targetState[i].gameObject.SetActive(true);
                }
                else
                {
                    gui.targetState[i].gameObject.SetActive(false);
                }
            }
        }

        string name = string.Empty;
        switch (_tname)
        { 
            case ENUM_GROUP.TargetsName.Jang:
                name = AManager.instance.get_CommonText(268);
                break;
            case ENUM_GROUP.TargetsName.Phil:
                name = AManager.instance.get_CommonText(271);
                break;
            case ENUM_GROUP.TargetsName.Im:
                name = AManager.instance.get_CommonText(270);
                break;
            case ENUM_GROUP.TargetsName.Ban:
                name = AManager.instance.get_CommonText(269);
                break;
        }
        gui.nameTitle.text = name;

        string msg = parser[temp]["msg"].ToString();
        // Removes literal backslash-n pairs from the JSON text.
        gui.mentInfo.text = msg.Replace("\\n", string.Empty);
        msg = parser[temp]["top"].ToString();
        gui.baseInfo.text = msg.Replace("\\n", string.Empty);
        msg = parser[temp]["middle"].ToString();
        gui.characterInfo.text = msg.Replace("\\n", string.Empty);
        msg = parser[temp]["bottom"].ToString();
        gui.relationInfo.text = msg.Replace("\\n", string.Empty);

        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.PROFILE);
        Open(E_MENUSTATE._PROFILE);
    }

    /// <summary>
    /// Each of the first Count-2 cards has two UITextures. Even cards sit at depths 6/5 and odd
    /// cards at 5/4; the selected card is raised to 8/7 and the highlight moves to its x with y and
    /// z set to 0. For example, target 1 gives card 0 6/5, card 1 8/7, card 2 6/5 and card 3 5/4.
    /// </summary>
    private void SortTarget(ENUM_GROUP.TargetsName target)
    { 
        int cnt = targetObjList.Count-2;
        for (int i = 0; i < cnt; i++)
        {
            UITexture[] objList = targetObjList[i].GetComponentsInChildren<UITexture>(true);
            int defaultDepth = 6;
            if (i % 2 == 0)//짝수 배경이 왼쪽
            {

                objList[0].depth = defaultDepth;
                objList[1].depth = objList[0].depth - 1;
            }
            else//홀수
            {
                objList[0].depth = defaultDepth - 1;
                objList[1].depth = objList[0].depth - 1;
            }

            if (i == (int)target)
            {
                objList[0].depth = defaultDepth + 2;
                objList[1].depth = objList[0].depth - 1;
                Vector3 pos = targetObjList[i].transform.position;
                float posX = pos.x;
                selectEffectObj.transform.position = new Vector3(posX, 0, 0);
            }


        }
    }
    #endregion

    public void OnClickCollection()
    {
        SetPanel(E_MENUSTATE._COLLECITION);
    }


    /// <summary>
    /// Reached only from the end of the _END fade. It clears the static Instance and references,
    /// then destroys both the component and its GameObject.
    /// </summary>
    private void Release()
    {

        Instance = null;
        if (targetObjList != null)
        {
            targetObjList.Clear();
            targetObjList = null;
        }
        gui = null;

        GameObject.Destroy(this);
        GameObject.Destroy(this.gameObject);
    }
}
