/*
 * Runs scenario commands for a cinema-style story player. Each handler reads the fields of one
 * command row from PlayManager.instance.commandData through GetCommand, and dialogue rows from
 * scenarioData through GetData. It then drives the NPCs kept in PlayManager.instance.npcMap, the
 * backgrounds through stageSwitch, sound through soundManager, and the choice bars in ifBarList.
 * Playback advances by changing PlayManager.instance.id and starting commandLineCheck, and the
 * dialog button's collider gates tap input. Scene and chapter ends save progress to the server
 * through playEvent, whose CallBack is set to the next step, such as the pen-cost popup that leads
 * to set_nextScene.
 */
using UnityEngine;
using System.Collections;
using ENUM_GROUP;

public class PlayManager_Model : MonoBehaviour
{
	/// <summary>
	/// One event object is reused for every server request in this class. Its CallBack is cleared
	/// before a request and then set to the handler for that reply, so the last assignment decides
	/// which step runs.
	/// </summary>
	private PlayManager_Event playEvent;
	public int penCost;
	
	private void Awake()
	{
		// Created in Awake so that playEvent exists before any end-of-scene or pen method assigns
		// its CallBack.
		playEvent = new PlayManager_Event();
	}

	private void Start()
	{
		Debug.logger.Log(JalratoDebug.START, name + "/PlayManager_Model");
	}
	
	/// <summary>
	/// Slides the first cinema animation and the auto button out and hides the NPC name frame. It
	/// waits 0.25 s before clearing the text, so the text stays visible while the panel moves;
	/// _line is only logged.
	/// </summary>
	public IEnumerator DialogBox_Out(int _line)
	{
		Debug.logger.Log(JalratoDebug.FUNC, "DialogBox_Out : " + _line);
		Cinema_Manager.instance.AllAnims[0].MoveOut();
		Cinema_Manager.instance.autoBtnSprite.GetComponent<NguiAnim>().MoveOut();
		AManager.GetManager().GetComponent<PlayManager>()._npc.nameFrameObj.SetActive(false);
		yield return new WaitForSeconds(0.25f);
		Cinema_Manager.instance.dialogLabel.text = string.Empty;
	}
	
	public IEnumerator Delay_Next(int _line)
	{
		// param1 of command row _line is the delay in seconds, stored in
		// PlayManager.instance.delaytime before waiting; an empty param1 makes float.Parse throw
		// FormatException.
		PlayManager.instance.delaytime = float.Parse(GetCommand(_line.ToString(),"param1"));
		Debug.Log("딜레이 호출");
		yield return new WaitForSeconds(PlayManager.instance.delaytime);
	}
	
	public void LabelNull()
	{
		Cinema_Manager.instance.dialogLabel.text = string.Empty;
	}
	private int getTalkLine(ref int _line)
	{
		// param2 of the row is returned as an integer; a non-numeric value throws.
		var targetStr = GetCommand(_line.ToString(),"param2");
		return int.Parse(targetStr);
	}

	public void getScreenShake()
	{
		Hashtable hash = new Hashtable();
		hash.Add("x", 0.1f);
		hash.Add("y", 0.1f);
		hash.Add("time", 0.3f);
	}

    //_id : 현재 라인(실제 스크립트 라인이 아닌) / _index : if문 라인. ( 행 )
	public void setCASE(ref int _id , int _index )
	{
		Debug.logger.Log( "setCASE : " + _id.ToString()+ "/" + _index );
		// param1 is a scenario row id, and the content field of that row is the text shown on the
		// choice bar.
		var text_set = GetCommand(_id.ToString(),"param1");
		var text_str = GetData(text_set.ToString(),"content");
		Debug.logger.Log("content : " + text_str);
		// param2 and param3 are parsed as integers and handed to setBar unchanged; an empty field
		// makes int.Parse throw.
		var main_story = int.Parse(GetCommand(_id.ToString(),"param2"));
		var num = int.Parse(GetCommand(_id.ToString(),"param3"));
		// _index is 1-based, so choice row 1 uses ifBarList[0]. The bar is moved under the grid,
		// named after its index and shown, then Reposition lays out the grid again with it
		// included.
		PlayManager.instance.ifBarList[ _index-1].setBar(_id,_index,text_str, main_story,num);
		PlayManager.instance.ifBarList[ _index-1].transform.parent = PlayManager.instance.grid.transform;
		PlayManager.instance.ifBarList[ _index-1].transform.name = _index.ToString();
		PlayManager.instance.ifBarList[ _index-1].gameObject.SetActive(true);
		PlayManager.instance.grid.Reposition();
		
		//이전 선택 스토리 보기가 활성화 되어있다면.
		if( AManager.instance.targetLevel.choiceif != null)
		{
			// choiceif maps a chapter id to the command id picked earlier. When this chapter has
			// an entry, the hint item is turned off, the bar whose _id matches is marked chosen
			// and every other bar is marked not chosen.
			if( AManager.instance.targetLevel.choiceif.ContainsKey(AManager.GetManager().chapterid))
			{
				Cinema_Manager.instance.set_HintItem( false );
		
				if( AManager.instance.targetLevel.choiceif[AManager.GetManager().chapterid] == _id)
				{
					PlayManager.instance.ifBarList[ _index-1].setChoice();
				}
				else
				{
					PlayManager.instance.ifBarList[ _index-1].setNotChoice();
				}
			}
		}
	}
	
	public void setGOTO(ref int _id)
	{
		// The jump target in param1 becomes the current command id, so the next advance continues
		// from that row; it must be numeric or int.Parse throws.
		var goto_id = GetCommand(_id.ToString(),"param1");
		PlayManager.instance.id = int.Parse(goto_id);
	}

    /// <summary>
    /// npc 캐릭터를 기본 pool이미지를 통해 출력.
    /// </summary>
    /// <param name="_id"></param>
	public void setNPC_IN(ref int _id)
	{
		Debug.logger.Log(_id);
		var key = GetCommand(_id.ToString(),"param1");
		if( key != null)
		{
			// The first time a key is seen, a pooled object is taken, named after the key and
			// stored in npcMap; later calls reuse the stored NPC_Control.
			if(PlayManager.instance.npcMap.ContainsKey(key) == false )
			{
				var temp = ObjectPooling.instance.GetPooledObject();
				temp.name = key;
				PlayManager.instance.npcMap.Add(key ,temp.GetComponent<NPC_Control>() );
			}
            PlayManager.instance.npcMap[key].gameObject.SetActive(true);
		}
		var path = GetCommand(_id.ToString(),"param2");
		var xyzWzh_buff = GetCommand(_id.ToString(),"param3");
		// param3 holds x, y, width and height separated by commas. For example "0,0,512,1024"
		// gives Rect(0, 0, 512, 1024), and fewer than four parts throws IndexOutOfRangeException.
		var xyzWzh = xyzWzh_buff.Split(',',',',',');
		Rect temp_rect = new Rect(float.Parse(xyzWzh[0]),float.Parse(xyzWzh[1]),float.Parse(xyzWzh[2]),float.Parse(xyzWzh[3]));
		if( path != null)
			PlayManager.instance.npcMap[key].setTexture(ref path,temp_rect);
	}

    /// <summary>
    /// 프리팹만 들어있으는 오브젝트에 각각의 캐릭터 이미지를 덮어씌우기 중복 방지로 패치에 들어가면구조 체크.
    /// </summary>
    /// <param name="_id"></param>
    public void setNPC_IN_PREFABS(ref int _id)
    {
        var key = GetCommand(_id.ToString(), "param1");

        // NPCCheck returns false for a null key or for an NPC that already has sprLinked, and then
        // nothing is loaded; an unknown key is added from the pool first.
        if (NPCCheck(key) == false)
        {
            return;
        }

        PlayManager.instance.npcMap[key].gameObject.SetActive(true);

		var image_path = GetCommand(_id.ToString(),"param2");
		var xyzWzh_buff = GetCommand(_id.ToString(),"param3");
		// Only the first two parts of param3 are used, as x and y, with z fixed at 0.
		var xyzWzh = xyzWzh_buff.Split(',');

        var prefabs_path = GetCommand(_id.ToString(), "param4");
        var eyesState = GetCommand(_id.ToString(), "param5");
        var axis = GetCommand(_id.ToString(), "param6");

        bool eyeson = false;

        // eyeson becomes true only for the exact text "eyeson"; an empty or any other value leaves
        // it false.
        if (eyesState != string.Empty)
        {
            eyeson = (eyesState == "eyeson") ? true : false;
        }

        // LoadCharacter runs as a coroutine on this component, so this method returns before the
        // character has finished loading.
        StartCoroutine(PlayManager.instance.npcMap[key].LoadCharacter(image_path, VVector3.GetVector3(float.Parse(xyzWzh[0]), float.Parse(xyzWzh[1]), 0), prefabs_path, eyeson, axis));
    }
	public void setNPC_OUT(ref int _id)
	{
		var key = GetCommand(_id.ToString(),"param1");
		if(key ==null)
			return;
		
		// Out runs as a coroutine while the key is removed from npcMap at once, so a later command
		// with the same key takes a fresh pooled object.
		if(PlayManager.instance.npcMap.ContainsKey(key.ToString()))
		{
		    StartCoroutine(PlayManager.instance.npcMap[key.ToString()].Out());
			PlayManager.instance.npcMap.Remove(key.ToString());
		}
		else
		{
			Debug.LogError(" 키를 찾지 못했습니다." + key.ToString());	
		}
	}

    /// <summary>
    /// 캐릭터 표정변화
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
	public IEnumerator setNPC_SPR_FADE(int _id)
	{
		var key = GetCommand(_id.ToString(),"param1");
        // NPCCheck makes sure the key is in npcMap, adding a pooled object if needed; its return
        // value is not used here.
        NPCCheck(key);

        // The current sprLinked is captured before LoadCharacter can replace it. It fades to alpha
        // 0 over 0.3 s and is destroyed after loading plus a further 0.3 s wait, so the old and
        // new faces cross-fade.
        var _sprlink = PlayManager.instance.npcMap[key].sprLinked;

        TweenAlpha.Begin(_sprlink.gameObject, 0.3f,0);
		var path = GetCommand(_id.ToString(),"param2");
        var faceId = GetCommand(_id.ToString(), "param3");

        yield return StartCoroutine(PlayManager.instance.npcMap[key].LoadCharacter(path,Vector3.zero, faceId,false,string.Empty));

        yield return new WaitForSeconds(0.3f);

        Destroy(_sprlink.gameObject);
        _sprlink = null;
	}

    /// <summary>
    /// Results: a null key gives false; an unknown key gets a new pooled NPC and true; a known NPC
    /// without sprLinked gives true; a known NPC with sprLinked gives false.
    /// </summary>
    public bool NPCCheck(string key)
    {
        if (key == null)
        {
            Debug.LogError("키 값이 설정되지 않았습니다.");
            return false;
        }
	
        if( PlayManager.instance.npcMap.ContainsKey(key) == false )
        {
	        var temp = ObjectPooling.instance.GetPooledObject();
	        temp.name = key;
            PlayManager.instance.npcMap.Add(key ,temp.GetComponent<NPC_Control>() );
            return true;
        }
        else if( PlayManager.instance.npcMap.ContainsKey(key) && PlayManager.instance.npcMap[key].sprLinked == null )
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 프리팹에 이미 설정되어 있는 캐릭터 몸통이미지를 변경
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public IEnumerator setNPC_Body_Swap(int _id)
    {
        var key = GetCommand(_id.ToString(), "param1");
        // getBodynHeadPath picks the character folder from the file name in param2, or
        // string.Empty when no name matches.
        var path = getBodynHeadPath(GetCommand(_id.ToString(), "param2"));
        Debug.Log("path : " + path);
        Texture tex = null;
        string folder = "Character/";

        // Example: param2 "jang_body01" gives the path "Character/Scenario Texture/jang/", which
        // already starts with "Character/", so the file is "Character/Scenario
        // Texture/jang/jang_body01.unity3d". A name with no match gives "Character/" + param2 +
        // ".unity3d".
        string fileName = AManager.getPathForDocumentsFile((path.StartsWith(folder) ? string.Empty : folder) + path + GetCommand(_id.ToString(), "param2") + ".unity3d");
        Debug.logger.Log(fileName);
        using (WWW www = new WWW(fileName))
        {
            yield return www;
            // On a download error the coroutine logs and stops without touching the NPC.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
                yield break;
            }
            // The main asset is taken before Unload(false), which frees the bundle but keeps the
            // loaded texture alive for set_Body.
            tex = www.assetBundle.mainAsset as Texture;
		    www.assetBundle.Unload(false);

        }

        if (tex != null)
        {
            // The key must already be in npcMap with sprLinked set, because no NPCCheck is done in
            // this method.
            PlayManager.instance.npcMap[key].sprLinked.set_Body(ref tex);
        }
        if (tex == null)
            Debug.LogError("======================  텍스쳐가 없습니다. =====================");

        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// npc캐릭터 이미지 교체 페이드 아웃의 경우 새로만든 임시 오브젝트를 삭제 이스워프의 경우 그냥 덮어씌움
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_api"></param>
	public void setNPC_TEX_SWAP(ref int _id,PlayManager.COMMAND_API _api)
	{
		var key = GetCommand(_id.ToString(),"param1");
        NPCCheck(key);
		PlayManager.instance.npcMap[key].gameObject.SetActive(true);
		var path = GetCommand(_id.ToString(),"param2");
		// Only NPC_TEX_SWAP and NPC_TEX_FADE change the texture; any other api value just
		// activates the NPC.
		if( _api == PlayManager.COMMAND_API.NPC_TEX_SWAP){
			if( path != null)
				PlayManager.instance.npcMap[key].setTextureSwap(ref path);
		}else if( _api == PlayManager.COMMAND_API.NPC_TEX_FADE){
			if( path != null)
				PlayManager.instance.npcMap[key].setTextureFade(ref path);
		}
	}
	
    /// <summary>
    /// 캐릭터 흔들기 (np)
    /// </summary>
    /// <param name="_id"></param>
	public void setNPC_SHAKE(ref int _id)
	{
		var key = GetCommand(_id.ToString(),"param1");
        NPCCheck(key);

		Hashtable hash = new Hashtable();
		
		float time = float.Parse(GetCommand(_id.ToString(),"param2"));
	}
	
	public void setNPC_SURPRISE(ref int _id)
	{
		var key = GetCommand(_id.ToString(),"param1");
        // Unlike setNPC_IN, an unknown key is ignored here rather than created, so the NPC must
        // already be on stage.
        if (PlayManager.instance.npcMap.ContainsKey(key) == false)
            return;

        NPCCheck(key);
		PlayManager.instance.npcMap[key].gameObject.SetActive(true);
        var vec_set = VVector3.GetVector3(1f, 1.2f, 1f);
        TweenScale.Begin(PlayManager.instance.npcMap[key].gameObject, 0.3f, vec_set);
        // The tween that ends up configured scales from (1, 1.2, 1) back to (1, 1, 1) over 0.3 s,
        // starting after a 0.35 s delay.
        var sca = TweenScale.Begin(PlayManager.instance.npcMap[key].gameObject, 0.3f, VVector3.GetVector3(1f, 1f, 1f));
        sca.from = vec_set;
        sca.to = Vector3.one;
        sca.delay = 0.35f;
	}
	
    /// <summary>
    /// 캐릭터 이동 x,y축으로만
    /// </summary>
    /// <param name="_id"></param>
	public void setNPC_MOVE(ref int _id)
	{
		var key = GetCommand(_id.ToString(),"param1");
        // Like setNPC_SURPRISE, this acts only on an NPC already in npcMap.
        if (PlayManager.instance.npcMap.ContainsKey(key) == false)
            return;

        NPCCheck(key);
		PlayManager.instance.npcMap[key].gameObject.SetActive(true);
		var path = GetCommand(_id.ToString(),"param2");
		// param2 holds "x,y". For example "-200,50" tweens to (-200, 50, 0) in 0.3 s, and a value
		// without a comma throws IndexOutOfRangeException.
		string[] targeXYZ = path.Split(',');
        TweenPosition.Begin(PlayManager.instance.npcMap[key].gameObject, 0.3f, VVector3.GetVector3(float.Parse(targeXYZ[0]), float.Parse(targeXYZ[1]), 0));
	}
	
    /// <summary>
    /// 배경 ON. 비활성 텍스쳐에 올라가 있는지 확인후 처리
    /// </summary>
    /// <param name="_id"></param>
	public void setBackGround(ref int _id)
	{
		var path = GetCommand(_id.ToString(),"param1");
        // If bg1 or bg2 already shows a texture named param1, that layer is slid in only when its
        // isState is false and no stage switch happens; otherwise SwitchStage loads the new
        // texture.
        if (PlayManager.instance.stageSwitch.bg1.mainTexture != null && PlayManager.instance.stageSwitch.bg1.mainTexture.name == path)
        {
            if( PlayManager.instance.stageSwitch.bg1Anim.isState.Equals(false))
                PlayManager.instance.stageSwitch.bg1Anim.MoveIn();
            return;
        }

        if (PlayManager.instance.stageSwitch.bg2.mainTexture != null && PlayManager.instance.stageSwitch.bg2.mainTexture.name == path)
        {
            if( PlayManager.instance.stageSwitch.bg2Anim.isState.Equals(false))
			    PlayManager.instance.stageSwitch.bg2Anim.MoveIn();
            return;
        }

		StartCoroutine(PlayManager.instance.stageSwitch.SwitchStage(path));
	}
	
	public void setIllrust_In(ref int _id)
	{
		var path = GetCommand(_id.ToString(),"param1");
		// Unlike setBackGround, there is no check for a texture already shown: the stage always
		// switches and the ending menu is hidden.
		StartCoroutine(PlayManager.instance.stageSwitch.SwitchStage(path));
		Cinema_Manager.instance.Ending_MenuHide();
	}

    public void setIllrust_Out(ref int _id)
    {
        // _id is not read; both background textures are closed, the same as setBackGround_Out.
        PlayManager.instance.stageSwitch.closedBackTexture();
    }
    //컷 번호 일러스트 처리후 맨앞으로 리턴
	public void setHide(ref int _id)
	{
		Cinema_Manager.instance.Clicked_HideMenu();
		Cinema_Manager.instance.hideobject.gameObject.SetActive(false);
        PlayManager.instance.reTouch();
	}
    //배경 모두 Off
	public void setBackGround_Out()
	{
		PlayManager.instance.stageSwitch.closedBackTexture();
	}

    public void setBGM_ON(ref int _id)
    {
        var path = GetCommand(_id.ToString(), "param1");

        // When the clip with this name is already loaded, the method returns, so a repeated BGM_ON
        // does not restart the track.
        if (AManager.GetManager().soundManager.BGMAudio.clip != null && AManager.GetManager().soundManager.BGMAudio.clip.name == path)
            return;

        // param2 is the volume; it is parsed before the path check, so an empty value throws.
        var vol = float.Parse(GetCommand(_id.ToString(), "param2"));

        if (path != null)
            StartCoroutine(AManager.GetManager().soundManager.playBGM(path, vol));

    }

	public void setBGM_OFF()
	{
		StartCoroutine(AManager.GetManager().soundManager.StopBGM());
	}
	
	public void setNoise_One(ref int _id)
	{
		var path = GetCommand(_id.ToString(),"param1");
		if (path == null)
        {
            PlayManager.instance.noiseAudio.Stop();
        }
        // The last PlayNoise argument is false here and true in setNoise_Loop; that is the only
        // difference between the two.
        AManager.GetManager().soundManager.PlayNoise(true, path, false);
	}
	
	public void setNoise_Loop(ref int _id)
	{
		var path = GetCommand(_id.ToString(),"param1");
		if (path == null)
        {
            PlayManager.instance.noiseAudio.Stop();
        }
        AManager.GetManager().soundManager.PlayNoise(true, path, true);
	}

	public void setNoise_Off()
	{
		AManager.GetManager().soundManager.PlayNoise(false, null, false);
	}

	public void set_Skip(ref int _id)
	{
	}

	public void setTALK_CALL(ref int _id)
	{
		var key = GetCommand(_id.ToString(), "param1");
        // TALK_CALL is enqueued at most once by this method; reTouch clears the queue again.
        if (PlayManager.instance.apiQueue.Contains(PlayManager.COMMAND_API.TALK_CALL) == false)
        {
            PlayManager.instance.apiQueue.Enqueue(PlayManager.COMMAND_API.TALK_CALL);
        }
		// A "%u" speaker uses the NPC slot "user", four listed names keep their own slot, and
		// every other speaker shares the "common" slot. Because of this, the npcMap key used below
		// can differ from param1.
		if( key.Equals("%u"))
		{
			key = "user";
		    if(PlayManager.instance.npcMap.ContainsKey(key) == false )
			{
                var temp = ObjectPooling.instance.GetPooledObject();
                temp.name = key;
                PlayManager.instance.npcMap.Add(key, temp.GetComponent<NPC_Control>());
				PlayManager.instance.npcMap[key].gameObject.SetActive(true);				
			}
		}
		else if( key.Equals("장우원") || key.Equals("필립") ||key.Equals("임석주") ||key.Equals("반하라") )
		{
		    if(PlayManager.instance.npcMap.ContainsKey(key) == false )
			{
				var temp = ObjectPooling.instance.GetPooledObject();
				temp.name = key;
				PlayManager.instance.npcMap.Add(key ,temp.GetComponent<NPC_Control>() );
				PlayManager.instance.npcMap[key].gameObject.SetActive(true);
			}
		}
		else
		{
			 key = "common";
			 if(PlayManager.instance.npcMap.ContainsKey(key) == false )
			 {
				var temp = ObjectPooling.instance.GetPooledObject();
				temp.name = key;
				PlayManager.instance.npcMap.Add(key ,temp.GetComponent<NPC_Control>() );
				PlayManager.instance.npcMap[key].gameObject.SetActive(true);
			 }
		}

		// param2 is the scenario row id of the line; its name and content fields go to the NPC,
		// with "%u" already replaced by GetData.
		var targetLine= GetCommand(_id.ToString(),"param2");
		var _targetData = GetData(targetLine, "content");
		PlayManager.instance.npcMap[key].setData( GetData(targetLine, "name") ,  _targetData);
        // waittime is the auto-play delay: text under 20 characters waits 0.82 s, and longer text
        // waits 0.04 s per character, so 20 characters wait 0.8 s and 50 wait 2.0 s.
        if (_targetData.Length < 20)
        {
            PlayManager.instance.waittime = 0.82f;
        }
        else
        {
            PlayManager.instance.waittime = _targetData.Length * 0.04f;
        }

        // param2 must be numeric here, since the voice lookup takes the row id as an int.
        setVoice(int.Parse(targetLine), key);
	}
    //각각의 캐릭 보이스 파일명 전달
    public void setVoice(int _id, string key)
    {
		// GetData returns string.Empty both for a missing row and for a null voice field, so
		// either case hides the replay-voice button below.
		var voice = GetData( _id.ToString(),"voice");

        if (PlayManager.instance.npcMap.ContainsKey(key) == false)
            return;

		if( voice != string.Empty)
		{
			// The row id and speaker key are kept on Cinema_Manager, and the replay-voice
			// animation slides in only when it is not already shown.
			Cinema_Manager.instance.voiceId = _id;
			Cinema_Manager.instance.voiceKey = key;
			if(Cinema_Manager.instance.reVoiceAnim.isState == false)
				Cinema_Manager.instance.reVoiceAnim.MoveIn();

			PlayManager.instance.npcMap[key].setVoice(voice);
		}
		else
		{
			if(Cinema_Manager.instance.reVoiceAnim.isState)
				Cinema_Manager.instance.reVoiceAnim.MoveOut();
		}
    }
	
	public void setFaceOff(ref int _id)
	{
		var key = GetCommand(_id.ToString(),"param1");
		var baseFacePath = GetCommand(_id.ToString(),"param2");
		var baseFaceId = GetCommand(_id.ToString(),"param3");
		var targetFacePath = GetCommand(_id.ToString(),"param4");
		var targetFaceId = GetCommand(_id.ToString(),"param5");
		var time = GetCommand(_id.ToString(),"param6");	

        // An unknown key returns before anything is built; all five face and time values are
        // passed to FaceOff_Struct.Create as strings.
        if (PlayManager.instance.npcMap.ContainsKey(key) == false)
            return;

	    FaceOff_Struct faceStruct = new FaceOff_Struct();
		faceStruct.Create(baseFacePath,baseFaceId,targetFacePath,targetFaceId,time);
		if(targetFaceId != null && PlayManager.instance.npcMap.ContainsKey(key))
		{
			StartCoroutine(PlayManager.instance.npcMap[key].setFaceSwap(faceStruct));
		}
	}
	
	public void ifBarlistClear()
	{

		for( int i=0;i<PlayManager.instance.ifBarList.Count;++i)
		{
			PlayManager.instance.ifBarList[i].gameObject.SetActive(false);
			// Hidden bars are moved from the grid to the grid's parent, so a later Reposition
			// skips them; setCASE moves a bar back when it is reused.
			PlayManager.instance.ifBarList[i].transform.parent = PlayManager.instance.grid.transform.parent;
		}
	}

    public IEnumerator set_SceneEnd(int _id)
    {
        //로딩 대기 딜레이
        setCollider( false );
        AManager.instance.cameraColliderDelay(1.0f);
		// The progress checks below wait until ReConnect has finished.
		yield return StartCoroutine(AManager.instance.ReConnect());

        // A chapter already in clearChap or endingChap is not saved again. sceneid advances, the
        // chapter title is shown, the queue is cleared, and playback continues from the next
        // command.
        if (AManager.instance.targetLevel.clearChap.Contains(AManager.GetManager().chapterid) ||
				AManager.instance.targetLevel.endingChap.Contains(AManager.GetManager().chapterid))
        {
            AManager.GetManager().sceneid++;
            Cinema_Manager.instance.set_ChaterTile(AManager.GetManager().chapterid, AManager.GetManager().sceneid);
            PlayManager.instance.apiQueue.Clear();
            PlayManager.instance.reTouch();
            StartCoroutine(PlayManager.instance.commandLineCheck( PlayManager.instance.id++));
			yield break;
		}
        // Save path: the scene end is recorded on cinemalevel, serialized and sent as the "cinema"
        // value, with recived_CinemaSaveDone set to handle the reply; the pen animation slides in.
        playEvent.CallBack = null;
        AManager.GetManager().Userinfo.cinemalevel.set_SceneEnd(AManager.instance.basic.target, AManager.GetManager().sceneid);
        var cinema = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
        playEvent.CallBack = new PlayManager_Event.delegateNextCall(recived_CinemaSaveDone);
        Net_ST.I.Register(playEvent);
        Net_ST.I.Call_PrivateValSet("cinema", cinema);
        Cinema_Manager.instance.penAnim.MoveIn();

        yield return new WaitForSeconds(0.5f);
    }

    public void recived_CinemaSaveDone()
    {
        playEvent.CallBack = null;

        int _chap = GameManager.Instance.chapterid;
        // The cost is looked up for sceneid + 1, the scene the popup offers, which set_nextScene
        // charges as well.
        int _scene = GameManager.Instance.sceneid+1;
        int _pen = DataManager.Instance.target.GetPenCost(_chap,_scene);

        Debug.logger.Log(JalratoDebug.VALUE,"Popup/ chapter : " + _chap + " / scene : " + _scene + " / pen : " + _pen);
        string[] contents_str = {AManager.instance.get_CommonText(147),AManager.instance.get_CommonText(494) };
        
        // Every lowercase "n" in the second text is replaced with the pen cost, and the result is
        // joined under the first text with a newline.
        string penStr = contents_str[0] + "\n" + contents_str[1].Replace("n",_pen.ToString());
		// Confirming the popup calls set_nextScene; cancelling calls onPopup_cancel.
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), penStr, POPUPTYPE.USE_CANCEL, new EventDelegate(new EventDelegate.Callback(set_nextScene)), new EventDelegate(new EventDelegate.Callback(onPopup_cancel)));
    }

    public IEnumerator set_ChapterEnd(int _id)
    {
        AManager.instance.cameraColliderDelay(1.0f);

		yield return StartCoroutine(AManager.instance.ReConnect());

		var chapID = AManager.GetManager().chapterid;

        // Checks run in order: no target, or a chapter already cleared, or chapter 9, 11 or 13
        // already in endingChap, each shows a popup whose OK leads to gotoMyRoom, and nothing is
        // saved.
        if (AManager.instance.basic.target == TargetsName.None)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(399), POPUPTYPE.OK, new EventDelegate(new EventDelegate.Callback(gotoMyRoom)), null);
            yield break;
        }
		if( AManager.instance.targetLevel.clearChap.Contains(chapID))
		{
			PopupManager.instance.AddPopup(AManager.instance.get_CommonText(467),AManager.instance.get_CommonText(468),POPUPTYPE.OK,new EventDelegate(gotoMyRoom),null);
			yield break;
		}

		if( chapID == 9 || chapID == 11 || chapID == 13)
		{
			if( AManager.instance.targetLevel.endingChap != null)
			{
				if( AManager.instance.targetLevel.endingChap.Contains(chapID))
				{
					PopupManager.instance.AddPopup(AManager.instance.get_CommonText(467),AManager.instance.get_CommonText(468),POPUPTYPE.OK,new EventDelegate(gotoMyRoom),null);
					yield break;
				}
			}
		}

        Debug.LogWarning("=============시네마 진행 정보를 서버로 저장=================");
        // The reply handler depends on the chapter: 9, 11 and 13 use set_RecivedEnding, 7 uses
        // set_RouteSelect, and all others use set_RecivedChater. Chapter 5 also sends a mail and
        // waits 0.2 s before its save.
        if ( chapID == 9 || chapID == 11 || chapID == 13 )
        {
            playEvent.CallBack = null;
            AManager.GetManager().Userinfo.cinemalevel.set_ChapterEnd(AManager.instance.basic.target, chapID);
            var cinema = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
            Net_ST.I.Register(playEvent);
			playEvent.CallBack = new PlayManager_Event.delegateNextCall(playEvent.set_RecivedEnding);
            Net_ST.I.Call_PrivateValSet("cinema", cinema);
        }
        else
        {
            playEvent.CallBack = null;
            AManager.GetManager().Userinfo.cinemalevel.set_ChapterEnd(AManager.instance.basic.target, AManager.GetManager().chapterid);
            var cinema = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
			
			if( chapID == 7 )
			{
				playEvent.CallBack = new PlayManager_Event.delegateNextCall(playEvent.set_RouteSelect);
			}
			else
			{
		        if (chapID == 5)
		        {
        		   Net_ST.I.Call_MailSand_Nick( AManager.instance.basic.Nickname,string.Empty, "i:5 " + AManager.instance.get_CommonText(474), string.Empty, "13:3000");
				   yield return new WaitForSeconds(0.20f);
		        }
				playEvent.CallBack = new PlayManager_Event.delegateNextCall(playEvent.set_RecivedChater);
			}
			
            Net_ST.I.Register(playEvent);
            Net_ST.I.Call_PrivateValSet("cinema", cinema);

        }
    }
    public void set_nextChapter()
    {

        playEvent.CallBack = null;
        AManager.instance.cameraColliderDelay(1.0f);

        // Unlike set_nextScene, the cost here is looked up for the current sceneid.
        int _scene = GameManager.Instance.sceneid;
        int _chap = GameManager.Instance.chapterid;
        int _pen = DataManager.Instance.target.GetPenCost(_chap,_scene);

        Debug.logger.Log(JalratoDebug.VALUE,"NextChapter/ scene : " + _scene + " / chapter : " + _chap + " / pen : " + _pen);

        // A balance equal to the cost is enough. For example, Pen 10 and cost 3 sends "7", and
        // Recived_UsePen_Chapter handles the reply. Otherwise the open popup is destroyed at once
        // and replaced by one whose OK leads to gotoMyRoom.
        if (AManager.instance.basic.Pen >= _pen)
        {
            var normalJson = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();
            playEvent.CallBack = new PlayManager_Event.delegateNextCall(playEvent.Recived_UsePen_Chapter);

            Net_ST.I.Register(playEvent);
            Net_ST.I.Call_PrivateValSet("pen", (AManager.instance.basic.Pen - _pen).ToString() );
        }
        else
        {
            Debug.Log("스토리 펜이 부족합니다.");
            DestroyImmediate(PopupManager.instance.popup);
            PopupManager.instance.popup = null;

            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(419), AManager.instance.get_CommonText(146), POPUPTYPE.OK, new EventDelegate(new EventDelegate.Callback(gotoMyRoom)), null);
        }
    }
	public void set_nextScene()
    {
		Debug.Log("다음 씬이요.");
        AManager.instance.cameraColliderDelay(1.0f);
        playEvent.CallBack = null;

        // The cost is for the next scene (sceneid + 1), the same value shown by
        // recived_CinemaSaveDone.
        int _scene = GameManager.Instance.sceneid+1;
        int _chap = GameManager.Instance.chapterid;
        int _pen = DataManager.Instance.target.GetPenCost(_chap,_scene);

        Debug.logger.Log(JalratoDebug.VALUE,"NextScene/ scene : " + _scene + " / chapter : " + _chap + " / pen : " + _pen);

        if (AManager.instance.basic.Pen >= _pen)
        {
            var normalJson = AManager.instance.normalitem.get_ItemSerialize();

            // As in set_nextChapter, the reduced pen balance is sent as a string, and
            // Recived_UsePen_Scene runs on the reply.
            playEvent.CallBack = new PlayManager_Event.delegateNextCall(playEvent.Recived_UsePen_Scene);
            Net_ST.I.Register(playEvent);
            Net_ST.I.Call_PrivateValSet("pen", (AManager.instance.basic.Pen - _pen).ToString() );
        }
        else
        {
            Debug.Log("스토리 펜이 부족합니다.");
            DestroyImmediate(PopupManager.instance.popup);
            PopupManager.instance.popup = null;

            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(419), AManager.instance.get_CommonText(146), POPUPTYPE.OK, new EventDelegate(new EventDelegate.Callback(gotoMyRoom)), null);
        }
    }

	//스토리 팝업 캔슬 이벤트
	public void onPopup_cancel()
	{
		AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);
		AManager.GetManager().Escape();
	}

	public void onClicked_SceneContinue()
	{
		Debug.Log("계속 진행.");
		playEvent.CallBack = null;
		// Any exception in the block is logged and swallowed, so the steps after a failing one are
		// skipped.
		try{
			Cinema_Manager.instance.set_ChaterTile(AManager.GetManager().chapterid,AManager.GetManager().sceneid);
			PlayManager.instance.apiQueue.Clear();
			setCollider( true );
			// The post-increment passes the current id to commandLineCheck and leaves
			// PlayManager.instance.id one higher.
			StartCoroutine(PlayManager.instance.commandLineCheck( PlayManager.instance.id++));
			// A sub menu is popped only while the top scene's queuePanel still holds POPUP.
			if( AManager.GetManager().SceneStack.Peek().queuePanel.Contains(SUBMENU.POPUP))
			{
				AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);
			}
		}catch(System.Exception ie)
		{
			Debug.Log(ie.ToString());
		}
	}

    public void setCut_In(ref int _id)
    {
        var num = GetCommand(_id.ToString(), "param1");
        // ".spb" is appended to param1, so "12" loads "12.spb".
        StartCoroutine(Cinema_Manager.instance.CutImage_In(num+".spb"));
    }

    public void setCut_Out(ref int _id)
    {
        StartCoroutine(Cinema_Manager.instance.CutImage_Out());
    }
	
    #region Data
	public string GetData(string id , string type)
	{
		Debug.logger.Log(JalratoDebug.FUNC,"Story id : " + id + " type : " + type );
        // If the lookup throws, for example on an unknown row id, or the field is null,
        // string.Empty is returned, which callers such as setVoice treat as missing.
        try
        {
            if (PlayManager.instance.scenarioData[id][type] == null)
            {
                return string.Empty;
            }
        }
        catch (System.Exception)
        {
            return string.Empty;
        }
		var buff = PlayManager.instance.scenarioData[id][type].ToString();
		// "%u" is replaced by the player's character name, so "%u, hello" becomes that name
		// followed by ", hello".
		if(buff.Contains("%u") )
		{
			buff = buff.Replace("%u", AManager.GetManager().Userinfo.basic.Charactername);
		}
		
		return buff;
	}
	
	public string GetCommand(string id, string type)
	{
		
		// A null field gives string.Empty; otherwise the stored value's ToString is returned for
		// callers to parse.
		if(PlayManager.instance.commandData[id][type] == null)
		{
			return string.Empty;
		}
		else
		{
			var temp = PlayManager.instance.commandData[id][type].ToString();
			return temp;
		}
	}

    #endregion

    #region Touch
	public void DialogClicked()
	{

        // Taps are ignored while a popup is on the current scene's stack.
        if( AManager.GetManager().SceneStack.Peek().isStackCheck(SUBMENU.POPUP))
      		return;
  
		// The collider is disabled so further taps do nothing until reTouch re-enables it. The id
		// is pre-incremented, so commandLineCheck gets the new id. The named AutoPlay started by
		// reTouch is stopped so it does not advance a second time.
		setCollider( false );
		StartCoroutine(PlayManager.instance.commandLineCheck( PlayManager.instance.id+=1));
		StopCoroutine("AutoPlay");
	}

    public void reTouch()
    {
        // While a SWITCH is queued the collider is left as it is; otherwise it is re-enabled. The
        // queue is cleared in both cases.
        if (PlayManager.instance.apiQueue.Contains(PlayManager.COMMAND_API.SWITCH))
        {
            PlayManager.instance.apiQueue.Clear();
        }
        else
        {
            setCollider( true );
            PlayManager.instance.apiQueue.Clear();
        }

        // Auto mode restarts AutoPlay by name, so that DialogClicked can stop it with
        // StopCoroutine("AutoPlay").
        if (Cinema_Manager.instance.autoMode == Cinema_Manager.AutoMode.On && AManager.GetManager().SceneStack.Peek().isStackCheck(SUBMENU.POPUP) == false)
        {
            StartCoroutine("AutoPlay");
        }
    }

	public IEnumerator AutoPlay()
	{
		// After waittime, set by setTALK_CALL, playback advances only if the dialog collider is
		// still enabled and escape has not been pressed.
		yield return new WaitForSeconds(PlayManager.instance.waittime);
		if( PlayManager.instance.dialobButton.GetComponent<Collider>().enabled && AManager.isEscButton == false)
		{
			yield return StartCoroutine(PlayManager.instance.commandLineCheck( PlayManager.instance.id++));
		}
	}
	
	public void setCollider(bool state)
	{
		// This collider on dialobButton is the single gate for tap-to-advance and auto-play.
		PlayManager.instance.dialobButton.GetComponent<Collider>().enabled = state;
	}

    #endregion

	/// <summary>
    /// 파일이름을 이용하여 경로를 찾아냅니다.
	/// 파일명에 들어있는 이름으로 path값을 반환함.
    /// </summary>
    /// <param name="file"></param>
	/// <returns></returns>
	string getBodynHeadPath(string file)
	{
		Debug.Log(file);
		var path = "Character/Scenario Texture/";

		// Names are tested in the order jang, phil, im, ban, and the first substring match wins;
		// no match returns string.Empty.
		if( file.Contains("jang")){
			return path + "jang/";
		}else if( file.Contains("phil"))
		{	
			return path + "phil/";
		}else if( file.Contains("im"))
		{
	 		return path + "im/";
		}else if( file.Contains("ban"))
		{
	 		return path + "ban/";
		}
		
		return string.Empty;
    }
    /// <summary>
    /// Does the same as onPopup_cancel: pops the sub menu and escapes.
    /// </summary>
    public void gotoMyRoom()
    {
        Debug.Log("마이룸으로 이동.");
        AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);
        AManager.GetManager().Escape();
    }
	//처음 배경과 bgm을 비활성화
	public void ChapterClear()
	{
        // Stops the BGM and closes both background textures.
        setBGM_OFF();
        setBackGround_Out();
	}

    public void Release()
    {
        // Destroys only this component, not its GameObject.
        Destroy(this);
    }
}
