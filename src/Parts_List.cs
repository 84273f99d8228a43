/*
 * Shows and hides a list panel: Open activates the panel and moves every parts and other animation
 * in, while Close moves them out and deactivates the object after a short wait.
 */
using System.Collections;
using UnityEngine;
public class Parts_List : NguiAnimBase
{
	public NguiAnim[] partsAnims;
	public NguiAnim[] otherAnims;
	public UIPanel panel;

	public float Deley = 1f;
	void Awake () { }
	void Start () { }

	public override void Open ()
	{
		panel.gameObject.SetActive(true);
		panel.depth = 2;
		for(int i = 0; i < partsAnims.Length; i++)	partsAnims[i].MoveIn();
		for(int i = 0; i < otherAnims.Length; i++)	otherAnims[i].MoveIn();
	}

	public override IEnumerator Close ()
	{
		panel.depth = 2;
		for(int i = 0; i < partsAnims.Length; i++)	partsAnims[i].MoveOut();
		for(int i = 0; i < otherAnims.Length; i++)	otherAnims[i].MoveOut();

		// Close is a coroutine, so callers must run it with StartCoroutine; the half-second wait
		// lets the MoveOut animations play before deactivation.
		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
	}

	public void Release ()
	{
		for(int i = 0; i < partsAnims.Length; i++) partsAnims[i] = null;
		partsAnims = null;
		for(int i = 0; i < otherAnims.Length; i++) otherAnims[i] = null;
		otherAnims = null;
	}

	public enum Parts
	{
		Other = 0,
		Head,
		Body,
		Shoes,
		Bag,
		Accessary,
		Hair,
		Top
	}
}
