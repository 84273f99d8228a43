/*
 * Presents a speaking character in a cinema scene. It types dialogue into a label step by step,
 * plays voice clips, and shows the character either as flat textures or as an instantiated
 * SprLinked prefab. CreateNPC must bind the dialog objects from the scene root before setData is
 * used. setData starts the typewriter that Update advances. When typing ends, Update hands control
 * back to PlayManager, either through auto voicing or through reTouch after a short wait.
 * setTextureSwap and setTextureFade load into npcTexture2, fade it in, then swap the fields so
 * npcTexture1 names the visible texture.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Names of the face parts passed to SprLinked.setAfterSprs. Create fills all five at once.
/// </summary>
public struct FaceOff_Struct
{
	public string browname;
	public string eyesname;
	public string mousename;
	public string othername;
    public string eyesonoff;


	public void Create( string brow,string eyes,string mouse,string other,string _eyeonoff )
	{
		this.browname = brow;
		this.eyesname = eyes;
		this.mousename = mouse;
		this.othername = other;
        this.eyesonoff = _eyeonoff;
	}
}

public class NPC_Control : MonoBehaviour {
	
	private delegate void delegateAudioFinished( float _delay );
	public enum ImageType
	{
		TexbyTex,
		TexbySpr
	}
	public string Name;
	public UITexture npcTexture1;
	public UITexture npcTexture2;
    public UISprite faceSprite;
	public UISprite dialogNextSprite;
    public UILabel NameLabel;
    public GameObject nameFrameObj;
    public UILabel DialogLabel;
	public UIButton dialogButton;
	private AudioClip clip;
	public SprLinked sprLinked = null;
	public Queue<SprLinked> sprLinkQueue = new Queue<SprLinked>();
	public FaceOff_Struct faceoffData = new FaceOff_Struct();

	public AudioSource voiceAudio = null;
	private bool isVoice = false;

	private void Awake()
	{
		npcTexture1 = transform.FindChild("Texture1").GetComponent<UITexture>();
		npcTexture2 = transform.FindChild("Texture2").GetComponent<UITexture>();

        // Maps the speed option to seconds per typing step. 1 gives 0, which means two characters
        // every frame; 0 gives 0.01; 0.5 gives (1 - 0.5) * 0.01 = 0.005.
        if (AManager.GetManager().Userinfo.optionData.speedValue == 1)
        {
            steptime = 0;
        }
        else if (AManager.GetManager().Userinfo.optionData.speedValue == 0)
        {
            steptime = 0.01f;
        }
        else
        {
            steptime = (1- AManager.GetManager().Userinfo.optionData.speedValue)*0.01f;
        }

        voiceAudio = transform.GetComponent<AudioSource>();
	}


	/// <summary>
	/// Binds the name, dialog and next-indicator objects by fixed paths under _root. setData
	/// depends on every one of them.
	/// </summary>
	public void CreateNPC( ref Transform _root )
	{
		NameLabel = _root.FindChild("Player Panel/Dialog/Dialog Panel/Name frame/Name").GetComponent<UILabel>();
		DialogLabel = _root.FindChild("Player Panel/Dialog/Dialog Panel/Label").GetComponent<UILabel>();
		dialogNextSprite = DialogLabel.transform.FindChild("nextsprite").GetComponent<UISprite>();
        nameFrameObj = _root.FindChild("Player Panel/Dialog/Dialog Panel/Name frame").gameObject;
	}
	
    public void setFace(string faceid)
    {
        Debug.Log("Face ID : "+faceid);
        if (faceid == null)
        {
            faceSprite.gameObject.SetActive(false);
        }
        else
        {
            faceSprite.gameObject.SetActive(true);
            faceSprite.spriteName = faceid;
        }
    }

    /// <summary>
    /// Waits for SprLinked to fill its after panel, then swaps the after and before panel
    /// references so the next swap fills the other panel.
    /// </summary>
    public IEnumerator setFaceSwap(FaceOff_Struct _faceoff)
    {
        if (sprLinked == null)
        {
            yield break;
        }
        yield return StartCoroutine(sprLinked.setAfterSprs(_faceoff)); 

		float deley = 0.5f;

        UIPanel t = sprLinked.afterPanel;
        sprLinked.afterPanel = sprLinked.beforePanel;
        sprLinked.beforePanel = t;
        t = null;
    }

	public void setData( string _name,string _msg )
	{
		Name = _name;
		NameLabel.text = Name;

        // An empty or null name hides the whole name frame.
        if (string.IsNullOrEmpty(_name))
        {
            nameFrameObj.SetActive(false);
        }
        else
        {
            nameFrameObj.SetActive(true);
        }

        dialogNextSprite.gameObject.SetActive(false);
		// Typing starts from zero characters. The full line is added to the review list at once,
		// before it has finished typing.
		StepTalk(0, _msg);

        TextReviewInfo reviewInfo;
        reviewInfo.Name = _name;
        reviewInfo.Msg = _msg;
        Cinema_Manager.instance.TextReviewList.Add(reviewInfo);
        Cinema_Manager.instance.TextReviewGrid.AddItem();
	}


    /// <summary>
    /// steptime is set in Awake. timer adds up frame time toward it, msg holds the line, cnt counts
    /// the characters shown, and txtbulid holds the text being sliced.
    /// </summary>
    public float steptime = 0;
	private float timer = 0;
	string msg = string.Empty;
	int cnt = 0;
	StringBuilder txtbulid = new StringBuilder();
	private bool istalk = false;

	void Update()
	{
        if (istalk)
        {
            timer += Time.deltaTime;
            // timer is reset rather than reduced, so at most one step runs per frame. At 60 fps a
            // frame lasts about 0.0167 s, which is longer than both 0.01 and 0.005, so either
            // speed shows one character per frame.
            if (timer > steptime)
            {
                if (cnt <= msg.Length)
                {
                    PlayManager.instance.isplaying = true;
                    // While typing, the dialog button's collider stays off so a tap cannot act on
                    // the unfinished line.
                    PlayManager.instance.dialobButton.GetComponent<Collider>().enabled = false;

                    DialogLabel.text = txtbulid.ToString(0, cnt);
                    if (steptime == 0)
                    {
                        // With steptime 0, a 5-character line shows cnt values 0, 2 and 4. Then 6
                        // passes the length, and the next step shows the whole line.
                        cnt += 2;
                    }
                    else
                    {
                        cnt++;
                    }

                }
                else
                {
                    DialogLabel.text = msg;
                    istalk = false;
                    dialogNextSprite.gameObject.SetActive(true);

					// If the voice is still playing, auto mode takes over. Otherwise waitTouch
					// gives input back after 0.2 seconds.
					if( AManager.GetManager().soundManager.voiceAudio.isPlaying == true )
					{
						Cinema_Manager.instance.playManager.AutoMode_Voicing();
					}
					else
					{
						StartCoroutine( waitTouch() );
					}

                    cnt = 0;
                    // StepTalk appends to the builder, so without this clear the next line would
                    // be sliced from the old text.
                    txtbulid.Remove(0, txtbulid.Length);
                    PlayManager.instance.isplaying = false;
                }
                timer = 0;
            }
        }

		// isVoice is set by load_VoiceBundle. Once the voice stops, input is given back through
		// reTouch.
		if( isVoice == true )
		{
			if( AManager.GetManager().soundManager.voiceAudio.isPlaying == false )
			{
				isVoice = false;
				Cinema_Manager.instance.playManager.reTouch();
			}
		}
	}

	IEnumerator waitTouch()
	{
		yield return new WaitForSeconds( 0.2f );
		Cinema_Manager.instance.playManager.reTouch();
        PlayManager.instance.isplaying = false;
	}

	/// <summary>
	/// Expects txtbulid to be empty so that its contents equal _msg.
	/// </summary>
	void StepTalk(int _cnt,string _msg)
	{
		
		cnt = _cnt;
		msg = _msg;
		txtbulid.Append(_msg);
		
		istalk = true;
	}



	public void setVoice( string path )
	{
		StartCoroutine( load_VoiceBundle( path ) );
	}

	/// <summary>
	/// Registers voice_Stop as PlayManager's close callback and starts the clip. All of the work
	/// happens before the only yield.
	/// </summary>
	IEnumerator load_VoiceBundle( string files )
	{
		isVoice = true;

        PlayManager.instance.voice_closed = null;
		PlayManager.instance.voice_closed = new PlayManager.delegateCallBack( voice_Stop );
		AManager.GetManager().soundManager.PlayVoice( files );

		yield break;
	}

	/// <summary>
	/// Stops the voice and clears the callback that load_VoiceBundle registered.
	/// </summary>
	public void voice_Stop()
	{
		AManager.GetManager().soundManager.StopVoice();
        PlayManager.instance.voice_closed = null;
	}

	/// <summary>
	/// Loads a texture bundle from the documents folder without yielding. It shows the texture in
	/// npcTexture1 at rect's size and position and fades it in over 0.3 seconds. On a WWW error it
	/// returns before unloading unused assets.
	/// </summary>
	public void setTexture( ref string path,Rect rect )
	{
        string folder = "Character/";

        string fileName = AManager.getPathForDocumentsFile(folder + path + ".unity3d");
        Debug.logger.Log(fileName);
        using (WWW www = new WWW(fileName))
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
                return;
            }

            npcTexture1.mainTexture = www.assetBundle.mainAsset as Texture;
            // Convert.ToInt32 rounds to the nearest integer, with halves going to even: 100.5
            // becomes 100 and 101.5 becomes 102.
            npcTexture1.SetDimensions(Convert.ToInt32(rect.width), Convert.ToInt32(rect.height));
            npcTexture1.transform.localPosition = VVector3.GetVector3(rect.x, rect.y, 0);

            npcTexture1.alpha = 0;
            TweenAlpha.Begin(npcTexture1.gameObject, 0.3f, 1);

            // Unload(false) frees the bundle but keeps the texture just assigned.
            www.assetBundle.Unload(false);
        }
        Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// npcTexture2 sits above npcTexture1, takes its size and world position, and fades in over it.
	/// TEST runs at 0.32 s, just after the 0.3 s tween ends. On an error the method returns before
	/// Invoke, so no swap happens.
	/// </summary>
	public void setTextureSwap( ref string path )
	{
		npcTexture1.depth = 1;
		npcTexture2.depth = 2;

        string folder = "Character/";

        string fileName = AManager.getPathForDocumentsFile(folder + path + ".unity3d");
        Debug.logger.Log(fileName);
        using (WWW www = new WWW(fileName))
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
                return;
            }

            npcTexture2.mainTexture = www.assetBundle.mainAsset as Texture;
            npcTexture2.SetDimensions(npcTexture1.width, npcTexture1.height);
            npcTexture2.transform.position = npcTexture1.transform.position;
		
            npcTexture2.alpha = 0;
            TweenAlpha.Begin(npcTexture2.gameObject, 0.3f, 1);

            www.assetBundle.Unload(false);
        }
        Resources.UnloadUnusedAssets();

		Invoke( "TEST", 0.32f );

	}

	/// <summary>
	/// Hides the old texture and swaps the fields so npcTexture1 again names the visible one.
	/// Depths are not swapped here, but each swap or fade sets them again at its start.
	/// </summary>
	void TEST()
	{
		Debug.Log("copy");
		npcTexture1.alpha = 0;
		UITexture tex = npcTexture1;
		npcTexture1 = npcTexture2;
		npcTexture2 = tex;
	}

    /// <summary>
    /// Both textures share depth 1 and cross-fade together over 0.3 seconds: the old one goes to
    /// alpha 0 and the new one to 1. The same TEST swap follows.
    /// </summary>
    public void setTextureFade(ref string path)
    {
        npcTexture1.depth = 1;
        npcTexture2.depth = 1;

        string folder = "Character/";

        string fileName = AManager.getPathForDocumentsFile(folder + path + ".unity3d");
        Debug.logger.Log(fileName);
        using (WWW www = new WWW(fileName))
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
                return;
            }

            npcTexture2.mainTexture = www.assetBundle.mainAsset as Texture;
            npcTexture2.SetDimensions(npcTexture1.width, npcTexture1.height);
            npcTexture2.transform.position = npcTexture1.transform.position;

            npcTexture2.alpha = 0;

            TweenAlpha.Begin(npcTexture1.gameObject, 0.3f, 0);
            TweenAlpha.Begin(npcTexture2.gameObject, 0.3f, 1);

            www.assetBundle.Unload(false);
        }
        Resources.UnloadUnusedAssets();

        Invoke("TEST", 0.32f);
    }

	/// <summary>
	/// Instantiates the character prefab, then loads the body and head bundles one after another,
	/// yielding on each download. A failed download is only logged. Each texture is applied only if
	/// its bundle loaded.
	/// </summary>
	public IEnumerator LoadCharacter( string path,Vector3 pos,string _body,bool eyes = false, string head = "" )
	{
		Debug.logger.Log("LoadCharacter : "+path+"/"+pos+"/"+_body+"/"+eyes+"/"+head );

		string pathFolder = "Prefabs/Character/";

		sprLinked = null;
		
		GameObject obj = Resources.Load<GameObject> (pathFolder + path);
		obj = Instantiate(obj) as GameObject;
		
		sprLinked = obj.GetComponent<SprLinked>();
		sprLinked.thisPanel.alpha = 0;

		sprLinked.afterSprites[3].spriteName = string.Empty;

		TweenAlpha.Begin( sprLinked.gameObject, 0.25f, 1 );
		// The character stays inactive until its textures are applied and it has been placed under
		// this transform.
		sprLinked.gameObject.SetActive( false );
        Resources.UnloadUnusedAssets();

        string folder = "Character/";

        Texture bodytex = null;

        // body texture
        string fileName = AManager.getPathForDocumentsFile(folder + _body + ".unity3d");
        Debug.logger.Log(fileName);     
        using (WWW www = new WWW(fileName))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
            }

            if (www.assetBundle != null)
            {
                bodytex = www.assetBundle.mainAsset as Texture;

                www.assetBundle.Unload(false);
            }
        }

        Texture headtex = null;

		// head texture
		fileName = AManager.getPathForDocumentsFile(folder + head + ".unity3d");
		Debug.logger.Log(fileName);			
        using( WWW www = new WWW(fileName))
		{
			yield return www;
			if (string.IsNullOrEmpty(www.error) == false)
			{
				Debug.LogError("Error");		
			}			

            if (www.assetBundle != null)
            {
                headtex = www.assetBundle.mainAsset as Texture;

                www.assetBundle.Unload(false);
            }
		}


        if (bodytex != null)
        {
            sprLinked.set_Body(ref bodytex);
        }
        if (headtex != null)
        {
            sprLinked.set_Head(ref headtex);
        }
        Resources.UnloadUnusedAssets();

		transform.localPosition = Vector3.zero;
		sprLinked.transform.parent = transform;
        // Only x comes from pos. y keeps the prefab's own world y, and z is 0.
        Vector3 fixPos = new Vector3(pos.x, obj.transform.position.y, 0);
		sprLinked.transform.localPosition = fixPos;
		sprLinked.transform.localScale = VVector3.GetVector3( 1.5f, 1.5f, 0 );
		sprLinked.gameObject.SetActive( true );

		yield return new WaitForEndOfFrame();

		yield break;
	}

	/// <summary>
	/// Assumes sprLinked is set. The 0.25 s wait matches the tween, after which the object is
	/// destroyed.
	/// </summary>
	public IEnumerator FadeOut()
	{
		TweenAlpha.Begin( sprLinked.gameObject, 0.25f, 0 );
		yield return new WaitForSeconds( 0.25f );

		Destroy( sprLinked.gameObject );
		sprLinked = null;	
	}

	/// <summary>
	/// Fades the character over 0.2 s and npcTexture1 over 0.3 s. After 0.3 s it hides this object
	/// and destroys the character, with no further yield in between.
	/// </summary>
	public IEnumerator Out()
	{

		if( sprLinked != null )
		{
			TweenAlpha.Begin( sprLinked.gameObject, 0.2f, 0 );
		}
		TweenAlpha.Begin( npcTexture1.gameObject, 0.3f, 0 );
		yield return new WaitForSeconds( 0.3f );

		this.gameObject.SetActive( false );
		
        
        if (sprLinked != null)
        {
            Destroy( sprLinked.gameObject );
        }
        sprLinked = null;
	}

	/// <summary>
	/// Drops all references, releases the character, and destroys both this component and its
	/// object. Nothing on this instance may be used afterwards.
	/// </summary>
	public void Release()
	{
		Name = null;
		NameLabel = null;
		DialogLabel = null;
		dialogButton = null;
		npcTexture1 = null;
		clip = null;
        faceSprite = null;

		npcTexture2 = null;

        if (sprLinked != null)
        {
            sprLinked.Release();
        }
        sprLinked = null;

		sprLinkQueue.Clear();
		sprLinkQueue = null;

		dialogNextSprite = null;
		txtbulid = null;
		Destroy( this );
		Destroy( this.gameObject );
	}
}
