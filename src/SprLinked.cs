/*
 * Animates a character face made of head and body textures plus four expression sprites, in the
 * order brow, eyes, mouse, glasses, found under the after and before children. setAfterSprs copies
 * the current expression into the before set, applies the new one to the after set and cross-fades
 * them, then after 0.5 seconds lets Update start blinking. A blink swaps the after eyes to
 * closedeyes for 0.1 seconds; an Invoke of Reset then restores them and picks the next delay. The
 * call flag keeps a blink from starting while one is pending or a change is running.
 */
using UnityEngine;
using System.Collections;
using ENUM_GROUP;

/// <summary>
/// Spr linked.
/// </summary>
public class SprLinked : MonoBehaviour 
{
	/// <summary>
	/// Gets or sets the after sprites.
	/// </summary>
	/// <value>The after sprites.</value>
	public UISprite [] afterSprites{ get; set; }
	
	/// <summary>
	/// Gets or sets the before sprites.
	/// </summary>
	/// <value>The before sprites.</value>
	public UISprite [] beforeSprites{ get; set; }
	
	/// <summary>
	/// The this panel.
	/// </summary>
	public UIPanel thisPanel, afterPanel, beforePanel;
	/// <summary>
	/// The closedeyes.
	/// </summary>
	public string closedeyes;
	string backupeyes;
	private UITexture HeadTexture;
	private UITexture BodyTexture;

	public NguiAnim beforeAnim;
	public NguiAnim afterAnim;

	private float timer;
	private float rndTimer;

	/// <summary>
	/// Starts true, so no blink happens before the first setAfterSprs completes.
	/// </summary>
	private bool call = true;

	private bool EyesOnOff = true;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		HeadTexture = this.transform.FindChild("head").GetComponent<UITexture>();
		BodyTexture = this.transform.FindChild("body").GetComponent<UITexture>();
		
		afterSprites = new UISprite[]
		{
			this.transform.FindChild("after/brow").GetComponent<UISprite>(),
			this.transform.FindChild("after/eyes").GetComponent<UISprite>(),
			this.transform.FindChild("after/mouse").GetComponent<UISprite>(),
			this.transform.FindChild("after/glasses").GetComponent<UISprite>()
		};
		
		beforeSprites = new UISprite[]
		{
			this.transform.FindChild("before/brow").GetComponent<UISprite>(),
			this.transform.FindChild("before/eyes").GetComponent<UISprite>(),
			this.transform.FindChild("before/mouse").GetComponent<UISprite>(),
			this.transform.FindChild("before/glasses").GetComponent<UISprite>()			
		};
	}
	
	/// <summary>
	/// Sets the after sprs.
	/// </summary>
	/// <returns>The after sprs.</returns>
	/// <param name="_faceoff">Face off.</param>
	public IEnumerator setAfterSprs(FaceOff_Struct _faceoff)
	{
		// Only the exact value "eyesoff" disables blinking; any other value enables it.
		this.EyesOnOff = _faceoff.eyesonoff == "eyesoff" ? false : true;

		call = true;

		if(beforeSprites[0] != null){ beforeSprites[0].spriteName = afterSprites[0].spriteName; }
		if(beforeSprites[1] != null){ beforeSprites[1].spriteName = afterSprites[1].spriteName; }
		if(beforeSprites[2] != null){ beforeSprites[2].spriteName = afterSprites[2].spriteName; }
		if(beforeSprites[3] != null)
		{
			beforeSprites[3].spriteName = afterSprites[3].spriteName;
			// An empty glasses name hides that sprite instead of drawing an empty one.
			if(beforeSprites[3].spriteName == string.Empty)
			{
				beforeSprites[3].enabled = false;
			}
			else
			{
				beforeSprites[3].enabled = true;
				beforeSprites[3].MakePixelPerfect();
			}
		}
		
		if(afterSprites[0] != null){ afterSprites[0].spriteName = _faceoff.browname; }
		if(afterSprites[1] != null){ afterSprites[1].spriteName = _faceoff.eyesname; }
		if(afterSprites[2] != null){ afterSprites[2].spriteName = _faceoff.mousename; }
		if(afterSprites[3] != null)
		{
			if(_faceoff.othername == string.Empty)
			{
				afterSprites[3].enabled = false;
			}
			else
			{
				afterSprites[3].enabled = true;
				afterSprites[3].spriteName = _faceoff.othername;
				afterSprites[3].MakePixelPerfect();
			}
		}
		
		beforeAnim.MoveOut();
		afterAnim.MoveIn();
		
		yield return new WaitForSeconds(0.5f);
		
		// rndTimer is still 0 at the first change, so the first blink comes on the next frame
		// after this.
		timer = 0f;

		call = false;
	}
	
	/// <summary>
	/// Sets the body.
	/// </summary>
	/// <param name="tex">Tex.</param>
	public void set_Body(ref Texture tex)
	{
		BodyTexture.mainTexture = tex;
	}
	
	/// <summary>
	/// Sets the head.
	/// </summary>
	/// <param name="tex">Tex.</param>
	public void set_Head(ref Texture tex)
	{
		HeadTexture.mainTexture = tex;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if(EyesOnOff == true)
		{
			// Time accumulates only while blinking is enabled; with eyes off, the timer keeps its
			// value.
			timer += Time.deltaTime;
			
			if(timer > rndTimer && call == false)
			{
				// The open eyes are saved so Reset can put them back.
				backupeyes = afterSprites[1].spriteName;
				afterSprites[1].spriteName = closedeyes;
				
				call = true;
				
				afterSprites[1].MakePixelPerfect();
				
				Invoke("Reset", 0.1f);
			}
		}

	}
	
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		afterSprites[1].spriteName = backupeyes;
		afterSprites[1].MakePixelPerfect();
		
		// The int overload excludes the maximum, so the next blink waits 1, 2 or 3 seconds.
		rndTimer = Random.Range(1, 4);
		timer = 0f;
		
		call = false;
	}

	/// <summary>
	/// Release this instance.
	/// </summary>
	public void Release()
	{
		// Both arrays are emptied and dropped before the component and its object are destroyed.
		for(int i=0; i < afterSprites.Length; i++)
		{
			afterSprites[i] = null;
		}

		for(int i=0; i < beforeSprites.Length; i++)
		{
			beforeSprites[i] = null;
		}

		beforeSprites = null;
		afterSprites = null;

		beforePanel = afterPanel = null;
		beforeAnim = afterAnim = null;

		thisPanel = null;
		Destroy(this);
		Destroy(this.gameObject);
	}
}
