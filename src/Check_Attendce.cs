/*
 * Builds the attendance-reward board and plays its reveal. Start waits, then creates one
 * CheckDay_Data per cell from AManager.checkattendane and spreads up to fifteen cells over three
 * tables. A cell whose day equals day_cnt hooks its check animation onto checkPlaying. After a
 * second wait the popup animation plays, the panel appears and checkPlaying fires the hooked cell.
 * After 1.3 seconds more, isTouch lets Release fade out and destroy the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CheckDay_Data : MonoBehaviour
{
	private Check_Attendce parentClass;
	
	private Check_Animation checkanimation;
	
	private Animation ani;

	/// <summary>
	/// Fills the day label, reward sprite and count, and resets the button to Normal. _checkstate 0
	/// hides the check mark and 1 shows it. 2 leaves the mark as it is and subscribes Check_Play to
	/// the parent's delegate, so the mark animates when checkPlaying fires.
	/// </summary>
	public CheckDay_Data(Check_Attendce _parentClass, Transform _root, string _day, string _icon, string _count, int _checkstate)
	{
		parentClass = _parentClass;

		_root.FindChild("Item").GetComponent<UIButton>().state = UIButtonColor.State.Normal;
		_root.FindChild("day").GetComponent<UILabel>().text = _day+"일";
		_root.FindChild("Item/sprite").GetComponent<UISprite>().spriteName = _icon;
		_root.FindChild("Item/sprite").GetComponent<UISprite>().MakePixelPerfect();
		_root.FindChild("Item/Label").GetComponent<UILabel>().text = _count;

		switch(_checkstate){
		case 0: 
			_root.FindChild("check").GetComponent<UISprite>().enabled = false;
			break;
		case 1: 
			_root.FindChild("check").GetComponent<UISprite>().enabled = true;
			break;
		case 2: 
			ani = _root.FindChild("check").GetComponent<Animation>();
			parentClass.checkPlaying+=Check_Play;
			break;
		}
	}
	void Check_Play(){
		ani.Play();
	}

}

public class Check_Attendce : MonoBehaviour
{
	/// <summary>
	/// Multicast: each state-2 cell adds its Check_Play, and one invocation plays them all.
	/// </summary>
	public delegate void delegae_checkPlay();
	public delegae_checkPlay checkPlaying;

	private List<CheckDay_Data> dayList;

	public UIPanel touchPanel;

	private UIPanel thisPanel;
	private bool isTouch;

	public Check_Attendce()
	{
	}


	/// <summary>
	/// Both panels start disabled so nothing shows before Start has filled the cells.
	/// </summary>
	void Awake(){

		thisPanel = transform.GetComponent<UIPanel>();
		thisPanel.enabled = false;
		touchPanel = transform.FindChild("Touch Panel").GetComponent<UIPanel>();
		touchPanel.enabled = false;
	}

	IEnumerator Start(){
		yield return new WaitForSeconds(0.5f);
		dayList = new List<CheckDay_Data>();
		
		Transform table1 = GameObject.Find("Table 1").transform;
		Transform table2 = GameObject.Find("Table 2").transform;
		Transform table3 = GameObject.Find("Table 3").transform;
		Transform thistable = null;

		if (AManager.checkattendane.rewards != null)
		{
			if (AManager.checkattendane.rewards.Count > 0)
			{
				int i = 1;
				string cntlabel = string.Empty;
				// Shows reward entries from 0 until login_cnt reaches 16, then from 15; i is the
				// 1-based cell number and is capped at 15. Example: login_cnt 20 starts j at 15,
				// so cell 1 shows rewards[15].
				for(int j = AManager.checkattendane.login_cnt < 16 ? 0 : 15 ; j < AManager.checkattendane.rewards.Count;j++)
				{		
					if(i > 15)
					{
						break;
					}

					int state = 0;
					
					// Example: day_cnt 3 gives cells 1 and 2 state 1, cell 3 state 2, and later
					// cells state 0.
					if (AManager.checkattendane.day_cnt > i)
					{
						state = 1;
					}
					else if (AManager.checkattendane.day_cnt == i)
					{
						state = 2;
					}
					else if (AManager.checkattendane.day_cnt < i)
					{
						state = 0;
					}
					// Five cells per table (1-5, 6-10, 11-15); each table needs children named by
					// cell number.
					if (i <= 5 && i >= 0) {
						thistable = table1;
					}
					else if (i > 5 && i <= 10) {
						thistable = table2;
					}
					else if (i > 10 && i <= 15) {
						thistable = table3;
					}

					// Kind 1 shows the count as it is; every other kind gets the 개 suffix.
					if (AManager.checkattendane.rewards[j].kind != 1) {
						cntlabel = AManager.checkattendane.rewards[j].cnt + "개";
					}
					else {
						cntlabel = AManager.checkattendane.rewards[j].cnt;
					}

					dayList.Add(new CheckDay_Data(this,thistable.FindChild(i.ToString()), i.ToString() , AManager.checkattendane.rewards[j].img, cntlabel, state));
					i++;
				}
			}
		}
		else {
			Release();
			yield break;
		}
		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		yield return new WaitForSeconds(0.5f);
		GetComponent<Animation>().Play();
		thisPanel.enabled = true;
		touchPanel.enabled = false;
		// When no cell is in state 2, no handler is attached and the delegate is null, so no
		// animation is played.
		if (checkPlaying != null) checkPlaying();
		yield return new WaitForSeconds(1.3f);
		// Release does nothing until this point.
		isTouch = true;
	}

	public void Release(){
		if(isTouch){
			TweenAlpha.Begin(gameObject,0.24f,0.0f);
			Invoke("destroy",0.24f);
		}
	}

	/// <summary>
	/// Invoked by name from Release after the 0.24 s fade, so the object is destroyed once
	/// transparent.
	/// </summary>
	void destroy(){

		dayList.Clear();
		Resources.UnloadUnusedAssets();
		
		Destroy(gameObject);
	}

	public void touchView()
	{
		touchPanel.enabled = true;
	}


}
