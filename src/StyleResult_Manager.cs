/*
 * Sets up and runs the style result screen. Awake registers the singleton and adds a model and a
 * UI component to the "Model" and "UI" children. set_Rank turns a rank letter into an animation
 * pair and a lovability gain, loads the character and fills the screen through set_Data, then
 * plays Open. Closed plays the close animation and then Release tears down all three components
 * and this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StyleResult_Manager : MonoBehaviour 
{
	public static StyleResult_Manager instance;

	public StyleResult_Model MODEL{get;set;}
	public StyleResult_UI UI{get;set;}
	#region STATIC
	private static Dictionary<string, int> st = new Dictionary<string,int>
	{
		{"S",3},{"A",2},{"B",1},{"C",0}
		
	};
	#endregion
	#region MONO
	void Awake ()
	{
		instance = this;
		MODEL = transform.FindChild ("Model").gameObject.AddComponent<StyleResult_Model> ();
		UI = transform.FindChild ("UI").gameObject.AddComponent<StyleResult_UI> ();
	}
	void Start () 
	{
		transform.localPosition = VVector3.GetVector3 (0, 0, -100);
		// Pushes the result submenu onto the scene at the top of the scene stack, but only when a
		// manager exists.
		if(AManager.GetManager() != null) {AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.STYLECHECK_RESULT);}
	}
	#endregion
	#region FUNC
	/// <summary>
	/// The rank picks an intro animation, a loop animation and a gain: S 0.15, A 0.09, B 0.04, C 0.
	/// Any other rank keeps the bad animations and a gain of 0, so no slider animation plays. The
	/// backup value becomes the slider's starting point.
	/// </summary>
	public IEnumerator set_Rank(string rnk, int _backuplovly)
	{
		GOOD_FEELING firstFeeling= GOOD_FEELING.GOOD_FEELING__ANI_BAD_0;
		GOOD_FEELING loopFeeling = GOOD_FEELING.GOOD_FEELING__ANI_BAD_1;
		float _value = 0;

		string msg = string.Empty;
		switch(rnk)
		{
		case "S":
			firstFeeling = GOOD_FEELING.GOOD_FEELING__ANI_PERFECT_0;
			loopFeeling = GOOD_FEELING.GOOD_FEELING__ANI_PERFECT_1;
			_value = 0.15f;

			break;
		case "A":
			firstFeeling = GOOD_FEELING.GOOD_FEELING__ANI_GREAT_0;
			loopFeeling = GOOD_FEELING.GOOD_FEELING__ANI_GREAT_1;
			_value = 0.09f;
			break;
		case "B":
			firstFeeling = GOOD_FEELING.GOOD_FEELING__ANI_GOOD_0;
			loopFeeling = GOOD_FEELING.GOOD_FEELING__ANI_GOOD_1;
			_value = 0.04f;
			break;
		case "C":
			firstFeeling = GOOD_FEELING.GOOD_FEELING__ANI_BAD_0;
			loopFeeling = GOOD_FEELING.GOOD_FEELING__ANI_BAD_1;
			_value = 0f;
			break;
		}
		msg = MODEL.get_ResultMessage(rnk);
		MODEL.backuplovly = _backuplovly;
		yield return StartCoroutine (set_Data (
			AManager.instance.basic.target,  
			msg, firstFeeling, loopFeeling, _value));
		yield return StartCoroutine (Open ());
	}
	
	public IEnumerator set_Data(ENUM_GROUP.TargetsName _name, string _msg, GOOD_FEELING startid, GOOD_FEELING loopid, float _value)
	{
		// The character texture finishes loading before the animation, message and gain are set,
		// and the story menu's set_lovable runs last.
		yield return StartCoroutine (MODEL.set_loadCharacter(_name));
		MODEL.set_AFAni (startid, loopid);
		MODEL.set_MsgLabel (_msg);
		MODEL.set_Lovable (_value);
		StoryMenu.instance.MODEL.set_lovable();
	}
	
	public IEnumerator Open()
	{
		yield return StartCoroutine (MODEL.Open ());
		yield return new WaitForEndOfFrame();
	}
	
	public IEnumerator Closed()
	{
		yield return StartCoroutine (MODEL.Closed ());
		yield return new WaitForEndOfFrame();
		// Runs after the close animation and one end of frame. It clears the singleton and
		// destroys the model, the UI, this component and its GameObject.
		Release();
	}
	#endregion
	#region RELEASE
	public void Release()
	{
		instance = null;
		MODEL.Release ();
		MODEL = null;
		UI.Release ();
		UI = null;
		Destroy (this);
		Destroy (gameObject);
	}
	#endregion
}
