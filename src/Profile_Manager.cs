/*
 * Drives a character selection screen and its profile panel for each character, and sends a first
 * or reset target choice to the server. Start fills the labels, starts a coroutine that loads one
 * default texture per selection slot and then calls Open, and decrypts a text bundle for the
 * chosen language into ProfileParser. When a character is tapped, OnClickTarget and WriteProfile
 * show that character's profile and store its name in selectman. clicked_Choiced, the popup
 * callbacks and clicked_Voiced later parse selectman back into a TargetsName. choice_Success and
 * target_Reset register with Net_ST, send a pipe-joined key/value string and set CallBack, so
 * Event passes the VALUE_SET reply to recived_setData; Release runs last and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DocsPin;
using esLibrary;
using Newtonsoft.Json.Linq;


public class Profile_Manager : MonoBehaviour_Event {
    /// <summary>
    /// Set in Awake so other code can reach the live screen; Release sets it back to null before
    /// the object is destroyed.
    /// </summary>
    public static Profile_Manager instace;
    #region NGUI
    [System.Serializable]
    public class NGUILink
    {
        //Label
        public UILabel title;
        public UILabel[] tartgetName;

        public UILabel baseInfo;
        public UILabel character;
        public UILabel relation;

        public UILabel[] targetState;
        public UILabel buttonChoice;
        public UILabel buttonVoice;
        public UITexture[] selectTexture;
    }

    public NGUILink gui;

    public UISprite badSprite;
    public UISprite normalSprite;
    public UISprite happySprit;
    public UISprite trueSprite;

    public UILabel TopLabel;
	public UILabel MiddleLabel;
	public UILabel BottomLabel;
	public UILabel MsgLabel;
	public UILabel NameLabel;
	#endregion NGUI
	
	private NguiAnim selectanim;
    /// <summary>
    /// The first read finds the NguiAnim on the child named Character List and caches it; assigning
    /// null makes the next read search for it again.
    /// </summary>
    public NguiAnim SelectAnim {
		set {
			selectanim = value;
		}
		get {
            if (selectanim == null) {
				selectanim = this.transform.FindChild("Character List").GetComponent<NguiAnim>();
			}
			return selectanim;
        }
	}
    /// <summary>
    /// Holds the enum name of the character last shown by WriteProfile; the choice, reset and voice
    /// handlers all run Enum.Parse on it, so a character must have been tapped before they run.
    /// </summary>
    private string selectman;

    private Dictionary<ENUM_GROUP.TargetsName, string[]> voiceDictionary; //캐릭터 보이스 데이터딕셔너리
    private AudioSource voiceAudio;
    /// <summary>
    /// Set only in choice_Success, so Release runs the attendance check only after a first-time
    /// target choice.
    /// </summary>
    private bool isFirst;

    private NguiAnim profileanim;
    public NguiAnim ProfilePanelAnim {
		set {
			profileanim = value;
		}
		get {
            if (profileanim == null) {
				profileanim = this.transform.FindChild("Profile Panel").GetComponent<NguiAnim>();
			}
			return profileanim;
        }
    }
	#region Toggle
	public UIToggle[] toggles;
	#endregion

	public UITexture TargetTexture;

    private ENUM_GROUP.TargetsName TargetName;
	
	public NguiAnim[] ProfileAnims;
	public UIButton closeBtn;

	
	public JObject ProfileParser;

    /// <summary>
    /// Handler for the next VALUE_SET reply; while it is null, Event only logs the next token of
    /// the reply.
    /// </summary>
    private delegatecallback CallBack;

    void Awake()
    {
        instace = this;

        voiceDictionary = new Dictionary<ENUM_GROUP.TargetsName, string[]>();
        // Only these four targets have entries, and each holds three clip names that
        // clicked_Voiced plays in turn; any other selected target has no entry here.
        voiceDictionary.Add(ENUM_GROUP.TargetsName.Jang, new string[] { "jang-profile-01", "jang-profile-02", "jang-profile-03" });
        voiceDictionary.Add(ENUM_GROUP.TargetsName.Phil, new string[] { "phil-profile-01", "phil-profile-02", "phil-profile-03" });
        voiceDictionary.Add(ENUM_GROUP.TargetsName.Im, new string[] { "im-profile-01", "im-profile-02", "im-profile-03" });
        voiceDictionary.Add(ENUM_GROUP.TargetsName.Ban, new string[] { "ban-profile-01", "ban-profile-02", "ban-profile-03" });
    }

    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/Profile_Manager");

        SetLabel();
        SetImage();

        voiceAudio = this.transform.FindChild("Profile Panel").GetComponent<AudioSource>();

        // With no current target the close button is hidden, so the player cannot leave the screen
        // through that button before choosing.
        if (AManager.instance.basic.target == ENUM_GROUP.TargetsName.None)
        {
            closeBtn.gameObject.SetActive(false);
        }
		
		string folder = "Text/";
		string fileName = string.Empty;

		// Only Korean and Chinese set a file name; any other language leaves fileName empty, which
		// gives the path Text/.unity3d.
		switch (GameManager.Instance.selectLang) {
		case SystemLanguage.Korean:
			fileName = "Profile_korean";
			break;
		case SystemLanguage.Chinese:
			fileName = "Profile_chinese";
			break;
		}
		
		fileName = AManager.getPathForDocumentsFile(folder + fileName + ".unity3d");
		Debug.logger.Log(fileName);
		using (WWW www = new WWW(fileName)) {
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("Error");
			}
			
			// The main asset of the bundle holds encrypted bytes; they are decrypted with the key
			// from GameManager, and the text must be JSON keyed by lowercase target name, since
			// WriteProfile reads it that way.
			TextAsset ta = www.assetBundle.mainAsset as TextAsset;
			byte[] bytes = ta.bytes;
			string aesKey = GameManager.Instance.GetCryptoKey();
			string plainText = esLibs.esCrypto.decrypt(ta.bytes, aesKey);
			
			ProfileParser = JObject.Parse(plainText);
			
			// Unload(false) frees the bundle but keeps the assets already loaded from it; by this
			// point ProfileParser already holds the parsed text.
			www.assetBundle.Unload(false); 
		}
		Resources.UnloadUnusedAssets();

	}

    void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(0206);
        gui.tartgetName[0].text = AManager.instance.get_CommonText(0268);
        gui.tartgetName[1].text = AManager.instance.get_CommonText(0271);
        gui.tartgetName[2].text = AManager.instance.get_CommonText(0270);
        gui.tartgetName[3].text = AManager.instance.get_CommonText(0269);

        gui.baseInfo.text = AManager.instance.get_CommonText(0365);
        gui.character.text = AManager.instance.get_CommonText(0366);
        gui.relation.text = AManager.instance.get_CommonText(0367);

        gui.targetState[0].text = AManager.instance.get_CommonText(0456);
        gui.targetState[1].text = AManager.instance.get_CommonText(0368);
        gui.targetState[2].text = AManager.instance.get_CommonText(0370);

        gui.buttonChoice.text = AManager.instance.get_CommonText(0317);
        gui.buttonVoice.text = AManager.instance.get_CommonText(0364);
    }

    void SetImage()
    {
		StartCoroutine(SetImaging());
	}
	
	/// <summary>
	/// Slot i shows the texture for TargetsName value i, so the order of gui.selectTexture must
	/// follow the enum; for example, slot 0 loads Character/ plus the lowercase name of value 0
	/// plus _default.unity3d.
	/// </summary>
	IEnumerator SetImaging() {
        for (int i = 0; i < gui.selectTexture.Length; i++)
        {
            gui.selectTexture[i].mainTexture = null;
            string targetName = ((ENUM_GROUP.TargetsName)i).ToString().ToLower();
            
            
            string folder = "Character/";
            
            string fileName = AManager.getPathForDocumentsFile(folder + targetName + "_default.unity3d");
            Debug.logger.Log(fileName);
            using (WWW www = new WWW(fileName)) {
                // Each bundle is awaited before the next one starts, so Open runs only after every
                // slot has been loaded.
                yield return www;


                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("Error");
                }

                gui.selectTexture[i].mainTexture = www.assetBundle.mainAsset as Texture;
                www.assetBundle.Unload(false);
            }
        }
        Open();
    }

    #region 네트워킹
    /// <summary>
    /// For VALUE_SET with a pending CallBack, the reply text goes to the handler and then one
    /// submenu is popped; recived_setData pops two more itself, so three pops follow a successful
    /// target change. Every other message type goes to Server_ErrorMsg.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg) {
        Debug.logger.Log(JalratoDebug.SERVER, _msg_type + "/" + _msg);

        string msg = string.Empty;
        MSG_TYPE type = _msg_type;
        switch (type)
        {
            case MSG_TYPE.VALUE_SET:
                msg = ((MSG_paser)_msg).GetText();
                if (CallBack != null)
                {
                    CallBack.Invoke(msg);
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

    //---------------------------------------------------------
	#region UI Manager
	//캐릭터 선택 오픈
	public void Open() {
        try {
            // The cast with as yields null when baseUI is not a GamePlay_Base; the exception that
            // follows is caught and logged, so the rest of Open still runs.
            StartCoroutine((AManager.GetManager().baseUI as GamePlay_Base).Camera_Collider(0.6f));
        } catch (Exception e) {
            Debug.Log(e.ToString());
        }

        ENUM_GROUP.TargetsName target = AManager.instance.basic.target;
        // Turns on the toggle of the current target; when the target is None, no case matches and
        // every toggle keeps its state.
        switch (target)
        {
            case ENUM_GROUP.TargetsName.Jang:
                toggles[0].Set(true, true);
                break;
            case ENUM_GROUP.TargetsName.Phil:
                toggles[1].Set(true, true);
                break;
            case ENUM_GROUP.TargetsName.Im:
                toggles[2].Set(true, true);
                break;
            case ENUM_GROUP.TargetsName.Ban:
                toggles[3].Set(true, true);
                break;
        }

        // MoveIn is called only when isState is false, so calling Open again does not replay the
        // animation.
        if (!SelectAnim.isState) {
            SelectAnim.MoveIn();
        }

        // Records TARGETSELECT on the submenu stack of the current scene, which later SubMenuPop
        // calls unwind.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.TARGETSELECT);
    }

	//프로필창 닫음
	public void Profile_Closed() {
        // Stops any voice clip that is playing before the panel and its parts animate out.
        voiceAudio.Stop();
		for (var i = 0; i < ProfileAnims.Length; i++) {
			ProfileAnims[i].MoveOut();
        }

		ProfilePanelAnim.MoveOut();
	}

	//캐릭터 창 닫음
	public void clicked_Closed() {
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}
	
	//캐릭터 실제 선택
	public void clicked_Choiced() {
        Debug.Log("캐릭터 선택 :" + selectman);

        AManager.instance.cameraColliderDelay(1f);
        // There are three outcomes. With no current target, the player confirms a first choice.
        // With a target and at least one item in normal item slot 12, target_Reset is offered.
        // Otherwise only an OK notice is shown.
        if (AManager.instance.basic.target == ENUM_GROUP.TargetsName.None)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(0142), AManager.instance.get_CommonText(0143), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(choice_Success));
        }
        else if (AManager.GetManager().Userinfo.normalitems.GetNormalItems[12].Count > 0)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(0142), AManager.instance.get_CommonText(0152), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(target_Reset));
        }
        else
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(0142), AManager.instance.get_CommonText(0153), ENUM_GROUP.POPUPTYPE.OK, null); //수정2016-09-22
        }
    }

    void choice_Success()
    {
        // Runs when the first-choice popup is confirmed; for example, a selectman of "Phil" parses
        // to TargetsName.Phil below.
        isFirst = true;

        TargetName = (ENUM_GROUP.TargetsName)(int)Enum.Parse(typeof(ENUM_GROUP.TargetsName), selectman);

        Net_ST.I.Register(this);
        // Mission_Init runs while this string is being built; it rewrites the checklist of
        // AManager.instance.basic.target before serializing it into the mission field.
        Net_ST.I.Call_PrivateValSet("target|" + ((int)(TargetName)).ToString() + "|mission|" + Mission_Init());
        CallBack = new delegatecallback(recived_setData);
    }

    void target_Reset() //타겟 초기화
    {
        UserInfomation_CinemaLevel.Cinmelevel tmpCinmelevel = AManager.instance.targetLevel;

        // Exactly four endingChap entries reset clearChap to chapters 0 through 19, and any other
        // count resets it to chapter 0 alone. Both branches then zero the play position, choices
        // and lovly, zero the stats, remove one slot-12 item and send the same fields.
        if (tmpCinmelevel.endingChap.Count == 4)
        {
            tmpCinmelevel.clearChap.Clear();
            for (int i = 0; i < 20; i++)
            {
                tmpCinmelevel.clearChap.Add(i);
            }
            tmpCinmelevel.playChap = 0;
            tmpCinmelevel.playScene = 0;
            if (tmpCinmelevel.choiceif != null)
            {
                tmpCinmelevel.choiceif.Clear();
            }
            else
            {
                tmpCinmelevel.choiceif = new Dictionary<int, int>();
            }
            tmpCinmelevel.startid = 0;
            tmpCinmelevel.lovly = 0;
            tmpCinmelevel.clearScene = 0;
            // The edited level is stored under the key of the current target, not the newly
            // selected one, before the whole cinemalevel is serialized.
            AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = tmpCinmelevel;

            string cinemaStr = AManager.JsonSerialize(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);

            TargetName = (ENUM_GROUP.TargetsName)(int)Enum.Parse(typeof(ENUM_GROUP.TargetsName), selectman);
            AManager.GetManager().Userinfo.basic.CharmValue = 0; //매력
            AManager.GetManager().Userinfo.basic.StatelyValue = 0; //지적
            AManager.GetManager().Userinfo.basic.IntelligenceValue = 0; //교양
            AManager.GetManager().Userinfo.basic.LovelinessValue = 0; //사랑스러움
            AManager.GetManager().Userinfo.basic.StatValue = new int[4];
            AManager.GetManager().Userinfo.basic.backupNowStat = new int[4];

            string statvalue = get_SaveNowStat(AManager.GetManager().Userinfo.basic.StatValue);

            int remove_index = 12; // 환급권
            AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref remove_index, 1);

            string normal_items = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();

            Net_ST.I.Register(this);
            // Keys and values alternate between pipes: target|enum int|cinema|cinema
            // JSON|statvalue|0,0,0,0|normal_items|item string|mission|mission JSON.
            Net_ST.I.Call_PrivateValSet("target|" + ((int)(TargetName)).ToString() + "|cinema|" + cinemaStr + "|statvalue|" + statvalue + "|normal_items|" + normal_items + "|mission|" + Mission_Init());
            CallBack = new delegatecallback(recived_setData);
        }
        else
        {
            List<int> temp = new List<int>();
            temp.Add(0);
            tmpCinmelevel.clearChap = temp;
            tmpCinmelevel.playChap = 0;
            tmpCinmelevel.playScene = 0;
            if (tmpCinmelevel.choiceif != null)
            {
                tmpCinmelevel.choiceif.Clear();
            }
            else
            {
                tmpCinmelevel.choiceif = new Dictionary<int, int>();
            }
            tmpCinmelevel.startid = 0;
            tmpCinmelevel.lovly = 0;
            tmpCinmelevel.clearScene = 0;
            AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = tmpCinmelevel;

            string cinemaStr = AManager.JsonSerialize(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);

            TargetName = (ENUM_GROUP.TargetsName)(int)Enum.Parse(typeof(ENUM_GROUP.TargetsName), selectman);
            AManager.GetManager().Userinfo.basic.CharmValue = 0; //매력
            AManager.GetManager().Userinfo.basic.StatelyValue = 0; //지적
            AManager.GetManager().Userinfo.basic.IntelligenceValue = 0; //교양
            AManager.GetManager().Userinfo.basic.LovelinessValue = 0; //사랑스러움
            AManager.GetManager().Userinfo.basic.StatValue = new int[4];
            AManager.GetManager().Userinfo.basic.backupNowStat = new int[4];

            string statvalue = get_SaveNowStat(AManager.GetManager().Userinfo.basic.StatValue);

            int remove_index = 12; // 환급권
            AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref remove_index, 1);

            string normal_items = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();

            Net_ST.I.Register(this);
            Net_ST.I.Call_PrivateValSet("target|" + ((int)(TargetName)).ToString() + "|cinema|" + cinemaStr + "|statvalue|" + statvalue + "|normal_items|" + normal_items + "|mission|" + Mission_Init());
            CallBack = new delegatecallback(recived_setData);
        }
    }
    //스텟 정보를 pRevCdrStr로 만든다.
    public string get_SaveNowStat(int[] backup)
    {
        // Each value is appended with a trailing comma and the last comma is then dropped, so a
        // fresh int[4] gives "0,0,0,0". The array needs at least one element, because an empty one
        // passes index -1 to Remove.
        string strStat = string.Empty;

        for (int i = 0; i < backup.Length; i++)
        {
            strStat = strStat + backup[i].ToString() + ",";
        }

        strStat = strStat.Remove(strStat.Length - 1);

        return strStat;
    }
    delegate void delegatecallback(string msg);
    /// <summary>
    /// Runs through CallBack once the server has accepted the value set. It refreshes the avatar
    /// stats if that view exists, writes TargetName into Userinfo, tells TargetView about the
    /// change and pops two submenus.
    /// </summary>
    void recived_setData(string msg)
    {
        if (AManager.GetManager().Userinfo.basic.target == ENUM_GROUP.TargetsName.None)
        {
        }

		if (Avata_Manager.instance.StatInfomation != null) {
			
			Avata_Manager.instance.StatInfomation.SetStats();
        }

        Debug.logger.Log(msg);
        Debug.logger.Log(TargetName);

        AManager.GetManager().Userinfo.WriteChangeTarget(TargetName);

		if (TargetView.instacne != null) {
            TargetView.instacne.ChangeTarget();
		}

		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    /// <summary>
    /// Index of the next clip to play; a single counter is shared by all targets.
    /// </summary>
    private int voiceNum = 0;

    public void clicked_Voiced() {
        var voiceName = (ENUM_GROUP.TargetsName)(int)Enum.Parse(typeof(ENUM_GROUP.TargetsName), selectman);

        //1. 로컬에서 읽기
        AudioClip audioClip = Resources.Load<AudioClip>("Audio/Voice/" + voiceDictionary[voiceName][voiceNum]);

        string folder = string.Empty;
        string fileName = string.Empty;

        if (audioClip == null)
        {
            folder = "Voice/";

            int length = 6;


            // Checks TargetsName values 0 to 5 and takes the first one whose lowercase name
            // appears in the clip name, appending that name in the enum's own case. For example,
            // phil-profile-02 gives Voice/Phil/ when Phil is the first match; with no match the
            // folder stays Voice/.
            for (int i = 0; i < length; i++)
            {
                string targetName = ((ENUM_GROUP.TargetsName)i).ToString().ToLower();
                if (voiceDictionary[voiceName][voiceNum].Contains(targetName))
                {
                    folder = folder + ((ENUM_GROUP.TargetsName)i).ToString() + "/";
                    break;
                }
            }

            fileName = AManager.getPathForDocumentsFile_2(folder + voiceDictionary[voiceName][voiceNum] + ".unity3d");
            Debug.logger.Log(fileName);

            // Existence is checked and the bundle is read synchronously with the same
            // getPathForDocumentsFile_2 path.
            if (System.IO.File.Exists(fileName))
            {
                AssetBundle bundle = AssetBundle.LoadFromFile(fileName);
                audioClip = bundle.mainAsset as AudioClip;
                bundle.Unload(false);
            }
            else
            {
                Debug.logger.Log("file not found");
            }
        }

        // When neither source has the clip, null is assigned and played, and voiceNum still
        // advances.
        voiceAudio.clip = audioClip;
        voiceAudio.Play();

        voiceNum++;

        // For three-clip entries the index cycles 0, 1, 2 and then returns to 0.
        if (voiceNum > voiceDictionary[voiceName].Length - 1)
            voiceNum = 0;
    }

    #endregion

    public string Mission_Init()
    {
        // Both branches leave CheckList[current target] equal to a fresh Get_TargetMission result.
        // The whole mission object is then serialized with MISSION_PATH and returned for a server
        // message.
        ENUM_GROUP.TargetsName t_target = AManager.instance.basic.target;

        Debug.logger.Log(t_target);

        if (!AManager.GetManager().Userinfo.mission.CheckList.ContainsKey(t_target))
        {
            AManager.GetManager().Userinfo.mission.CheckList.Add(t_target, AManager.GetManager().Userinfo.mission.Get_TargetMission(t_target));
        }
        else
        {
            UserInfomation_Mission.CheckMission tmp = AManager.GetManager().Userinfo.mission.CheckList[t_target];
            tmp = AManager.GetManager().Userinfo.mission.Get_TargetMission(t_target);
            AManager.GetManager().Userinfo.mission.CheckList[t_target] = tmp; //수정2016-09-13
        }
        string t_str = AManager.JsonSerialize(AManager.GetManager().Userinfo.mission, AManager.MISSION_PATH);

        return t_str;
    }

    /// <summary>
    /// List order must match TargetsName values, because OnClickTarget casts a list index to the
    /// enum.
    /// </summary>
    public List<GameObject> targetObjList;

    //캐릭터 터치하면 START
	public void OnClickTarget(GameObject obj) {
        // FindIndex returns -1 for an object that is not in the list, and -1 casts to a
        // TargetsName value with no name.
        ENUM_GROUP.TargetsName targetIndex = (ENUM_GROUP.TargetsName)targetObjList.FindIndex(x => x.Equals(obj));
        WriteProfile(ref ProfileParser, targetIndex);
	}
	
	//타겟 태그를 선택시 호출
	void WriteProfile(ref JObject parser, ENUM_GROUP.TargetsName _tname) {
        // Loads the default illustration of the tapped character, sets the ending badges, the name
        // and four text labels, then shows the panel and pushes PROFILE onto the submenu stack.
        AManager.instance.cameraColliderDelay(0.5f);

        selectman = _tname.ToString();

        //캐릭터 일러스트 로딩
        string targetName = _tname.ToString().ToLower();

        string folder = "Character/";
        string fileName = targetName + "_default";

        fileName = AManager.getPathForDocumentsFile(folder + fileName + ".unity3d");
        Debug.logger.Log(fileName);
        using (WWW www = new WWW(fileName))
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
            }

            TargetTexture.mainTexture = www.assetBundle.mainAsset as Texture;
            www.assetBundle.Unload(false);
        }
        Resources.UnloadUnusedAssets();

        // Each badge shows whether endingChap holds one number: 9 enables badSprite, 11
        // normalSprite and 13 happySprit. A null list leaves the badges as they were.
        if (AManager.instance.cinemaLevel.Level[_tname].endingChap != null)
        {
            badSprite.enabled = (AManager.instance.cinemaLevel.Level[_tname].endingChap.Contains(9)) ? true : false;
            normalSprite.enabled = (AManager.instance.cinemaLevel.Level[_tname].endingChap.Contains(11)) ? true : false;
            happySprit.enabled = (AManager.instance.cinemaLevel.Level[_tname].endingChap.Contains(13)) ? true : false;
        }

        string name = string.Empty;
        // Uses the same text ids as the matching tartgetName labels in SetLabel; for example, Phil
        // uses 271, as tartgetName[1] does.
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
        NameLabel.text = name;

        // Each field is read from ProfileParser[lowercase target][key], and every backslash
        // followed by n is removed, so stored text a\nb is shown as ab.
        string str = ProfileParser[_tname.ToString().ToLower()]["msg"].ToString();
        Debug.logger.Log(str);
        
        MsgLabel.text = str.Replace("\\n", string.Empty);
        
        str = ProfileParser[_tname.ToString().ToLower()]["top"].ToString();
        
        TopLabel.text = str.Replace("\\n", string.Empty);
        
        str = ProfileParser[_tname.ToString().ToLower()]["middle"].ToString();
        
        MiddleLabel.text = str.Replace("\\n", string.Empty);
        
        str = ProfileParser[_tname.ToString().ToLower()]["bottom"].ToString();
        

        BottomLabel.text = str.Replace("\\n", string.Empty);
        
		ProfilePanelAnim.gameObject.SetActive(true);
		ProfilePanelAnim.MoveIn();

		if (ProfileAnims != null) {
			for (int i = 0; i < ProfileAnims.Length; i++) {
				ProfileAnims[i].MoveIn();
			}
		}
		
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.PROFILE);
    }
	//타겟 태그를 선택시 호출  END
	
	
	#region release
    public IEnumerator Release() {
        // isFirst triggers the attendance check only after a first-time choice. The 0.2 second
        // wait lets the select MoveOut start before references are cleared and the component and
        // GameObject are destroyed.
        if (isFirst)
        {
            Catsle_Control.instance.MODEL.check_Attendance();
        }

        SelectAnim.MoveOut();
        yield return new WaitForSeconds(0.2f);

        instace = null;
        ProfilePanelAnim = null;
		if (ProfileAnims != null) {
			for (int i = 0; i < ProfileAnims.Length; i++) {
				ProfileAnims[i] = null;
			}
		}
		ProfileAnims = null;
		SelectAnim = null;

		trueSprite = normalSprite = happySprit = null;
		MsgLabel = TopLabel = MiddleLabel = BottomLabel = null;
		
		if (toggles != null) {
			for (int i = 0; i < toggles.Length; i++) {
				toggles[i] = null;
			}
		}
		toggles = null;
		
		Destroy(this);
    	Destroy(gameObject);
    }
	#endregion
}
