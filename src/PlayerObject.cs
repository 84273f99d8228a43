/*
 * Shows the heroine sprite and a box collider for one short strike. Left_Attack or Right_Attack
 * moves her to a side, mirrors her for the right, switches to the attack sprite and enables the
 * collider. TouchAction puts her back after 0.1 seconds and turns the collider off.
 */
using UnityEngine;
using System.Collections;

public class PlayerObject : MonoBehaviour {
	private UISprite sprite;
	
	/// <summary>
	/// The collider.
	/// </summary>
	private BoxCollider _collider;
	
	/// <summary>
	/// The center Pos.
	/// </summary>
	private Vector3 center = VVector3.GetVector3(65, -225, 0);
	
	/// <summary>
	/// The left Pos.
	/// </summary>
	private Vector3 left= VVector3.GetVector3(-60, -225, 0);
	
	/// <summary>
	/// The right Pos.
	/// </summary>
	private Vector3 right= VVector3.GetVector3(96, -225, 0);
	
	void Awake()
	{
		sprite = transform.FindChild("Sprite").GetComponent<UISprite>();
		_collider = transform.GetComponent<BoxCollider>();
		setCollider(false);
		sprite.spriteName = "heroine1";
		sprite.transform.parent.localScale = Vector3.one;
		sprite.transform.parent.localPosition = center;
	}
	
	public void setCollider(bool state)
	{
		_collider.enabled = state;
	}
	
	public void Left_Attack()
	{
		setCollider(true);
		// Stopping by name cancels a pending reset, so each new strike restarts the 0.1 second
		// window; this works because TouchAction is always started by its string name.
		StopCoroutine("TouchAction");
		sprite.transform.parent.localScale = VVector3.GetVector3(1, 1, 1);
		sprite.spriteName = "heroine2";
		sprite.MakePixelPerfect();
		sprite.transform.parent.localPosition = left;
		
		StartCoroutine("TouchAction");
	}
	
	public void Right_Attack()
	{
		setCollider(true);
		StopCoroutine("TouchAction");
		sprite.transform.parent.localScale = VVector3.GetVector3(-1, 1, 1);
		sprite.spriteName = "heroine2";
		sprite.MakePixelPerfect();
		sprite.transform.parent.localPosition = right;
		
		StartCoroutine("TouchAction");
	}
	
	private IEnumerator TouchAction()
	{
		yield return new WaitForSeconds(0.1f);
		// The reset x is 74, not the 65 of the center field used in Awake.
		sprite.transform.parent.localPosition = VVector3.GetVector3(74, -225, 0);
		sprite.transform.parent.localScale = VVector3.GetVector3(1, 1, 1);
		sprite.spriteName = "heroine1";
		sprite.MakePixelPerfect();
		setCollider(false);
	}
	
	void Destroy()
	{
		sprite = null;
		_collider = null;
		Destroy(this);
	}
}
