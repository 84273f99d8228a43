/*
 * Shows the style result: the character texture, a message, a reaction animation and a lovability
 * slider. Awake finds the child components and sets the slider to the current lovability. uiOpen
 * plays the entry in timed steps, switches to the loop animation through the model, and fills the
 * slider only when the gain is positive. The model fills this component through its setters before
 * uiOpen, and the manager calls Release after uiClosed.
 */
using UnityEngine;
using System.Collections;

public class StyleResult_UI : MonoBehaviour 
{
	#region UI and MODEL
	StyleResult_Model MODEL{ get { return StyleResult_Manager.instance.MODEL; } }
	#endregion
	
	#region VARIABLE
	private AF_SPRITE_ANI AF_Anim;
	private UITexture characterUITex;
	private UILabel msgLabel;
	private NguiAnim uiAnim, characterAnim, msgLabelAnim, sliderAnim;
	private UISlider slider;
	private UIButton closedButton;
	private UISprite slideSDIcon;
	private float addlovable;
	#endregion
	
	#region MONO
	void Awake () 
	{
		characterUITex = transform.FindChild ("Character Panel/Character").GetComponent <UITexture>();
		characterAnim = characterUITex.GetComponent<NguiAnim>();

		msgLabel = transform.FindChild ("Character Panel/Label").GetComponent <UILabel>();
		msgLabelAnim = msgLabel.GetComponent<NguiAnim>();
		uiAnim = transform.GetComponent <NguiAnim>();

		AF_Anim = transform.FindChild ("Animation Panel/AF_Animation").GetComponent <AF_SPRITE_ANI>();
		// Stays still until uiOpen re-enables it and turns auto update on.
		AF_Anim.m_isAutoUpdate = false;

		slider = transform.FindChild ("Animation Panel/lovable Slider").GetComponent<UISlider>();
		// The current lovability as a 0 to 1 fraction. sliderAnimation later resets the slider to
		// the backup value before filling it.
		slider.value = AManager.instance.targetLevel.lovly * 0.01f;
		sliderAnim = slider.GetComponent<NguiAnim> ();

		closedButton = transform.FindChild ("closed button").GetComponent<UIButton>();
		closedButton.onClick.Add (new EventDelegate (onClicked_Closed));

		slideSDIcon = slider.transform.FindChild ("target pic").GetComponent<UISprite> ();
	}

	#endregion

	#region FUNC
	#region OPEN
	public IEnumerator uiOpen()
	{
		uiAnim.MoveIn();
		yield return new WaitForSeconds (0.3f);
		characterAnim.MoveIn();
		msgLabelAnim.MoveIn ();
		yield return new WaitForSeconds (0.3f);
		AF_Anim.gameObject.SetActive(false);
		AF_Anim.gameObject.SetActive(true);
		AF_Anim.m_isAutoUpdate = true;
		// After 2.94 s of the intro, the model switches the animation to the loop id with looping
		// on.
		yield return new WaitForSeconds(2.94f);
		MODEL.set_LoopAni();
		// The slider appears only when the gain is positive, so rank C with a gain of 0 skips it.
		if(addlovable > 0)
		{
			sliderAnim.MoveIn();
			yield return new WaitForSeconds(0.2f);
			yield return StartCoroutine (sliderAnimation());

		}
	}

	public void set_lovable(float _value)
	{
		addlovable = _value;
	}
	
	public void set_MSGLabel(string _msg)
	{
		msgLabel.text = _msg;
	}
	public void set_character(ref Texture2D tex)
	{
		characterUITex.mainTexture = tex;
	}
	public void set_SDIcon()
	{
		slideSDIcon.spriteName = AManager.instance.basic.target.ToString ().ToLower () + "_sdicon";
	}

	IEnumerator sliderAnimation()
	{
		slider.value = MODEL.backuplovly * 0.01f;
		// Example: a backuplovly of 95 gives 0.95, and with a gain of 0.09 the target is min(1,
		// 1.04), which is 1.
		float _target = Mathf.Min(1f, (slider.value) + addlovable);
		// Steps of 0.005 every 0.01 s; a 0.15 gain needs about 30 steps. The loop can overshoot,
		// so the last line sets the exact target. The target is capped at 1.
		while(slider.value < _target)
		{
			slider.value += 0.005f;
			yield return new WaitForSeconds(0.01f);
		}
		slider.value = _target;
	}

	/// <summary>
	/// Every call unpauses the animation. The intro is set with loop false, and the loop animation
	/// with true.
	/// </summary>
	public void set_AFAnimation(int id,bool loop = false)
	{
		AF_Anim.m_visual_id = id;
		AF_Anim.m_isLoop = loop;
		AF_Anim.m_isPause = false;
	}
	#endregion
	#region CLOSED & RELEASE
	
	/// <summary>
	/// Does not release anything itself. The manager's Closed calls Release after this coroutine
	/// finishes.
	/// </summary>
	public IEnumerator uiClosed()
	{

		characterAnim.MoveOut();
		msgLabelAnim.MoveOut ();
		AF_Anim.gameObject.SetActive(false);
		yield return new WaitForSeconds (0.2f);
		uiAnim.MoveOut();
		yield return new WaitForSeconds (0.2f);

	}
	public void onClicked_Closed()
	{
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}
	/// <summary>
	/// Clears the close button's handlers before dropping the references. Destroy removes only this
	/// component.
	/// </summary>
	public void Release()
	{
		AF_Anim = null;
		msgLabelAnim = null;
		characterUITex = null;
		msgLabel = null;
		uiAnim = null;
		characterAnim = null;
		slider = null;
		sliderAnim = null;
		closedButton.onClick.Clear();
		closedButton = null;
		slideSDIcon = null;
		Destroy (this);
	}

		#endregion
		#endregion

}
