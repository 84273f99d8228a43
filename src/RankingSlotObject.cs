/*
 * Fills one row of the ranking list from a Ranking_UserBeautyRank entry and lets the player visit
 * that user's room. Awake finds the row's child widgets by path and hooks the visit button, and
 * Start writes the two fixed captions from the common text table. Write then sets the nickname,
 * score and rank display and decides whether the row is the player's own. A visit click starts
 * RndFriendRoom with the nickname currently shown, which loads the friend-room panel under the
 * ranking manager's parent and asks its model for that user's info.
 */
using UnityEngine;
using System.Collections;
using System;

public class RankingSlotObject : MonoBehaviour_Event
{
	/// <summary>
	/// Caption labels assigned in the inspector; SetLabel writes into both, so an unassigned one
	/// makes Start throw a NullReferenceException.
	/// </summary>
	[Serializable]
	public class NGUILink { 
		public UILabel beuty;
		public UILabel buttonVisit;
	}
	private string uid;
	public UILabel nickNameLabel;
	public UISprite typeSprite;
	public UILabel beautyLabel;
	private UITexture snapshot{get;set;}
	public UIButton visitButton;
	public UILabel rnkLabel;
	public UISprite rnkSprite;
	public UISprite myRoundSprite;
	public GameObject VisitBtn;
	public GameObject MyBtn;

	public RankingSlotObject.NGUILink gui;
	
	void Awake ()
	{
		// Child paths are fixed; if a child is renamed, FindChild returns null and the
		// GetComponent call throws, so prefab hierarchy changes must be matched here.
		this.nickNameLabel = this.transform.FindChild("InputData/nick label").GetComponent<UILabel>();
		this.beautyLabel = this.transform.FindChild("InputData/Label_Value").GetComponent<UILabel>();
		this.visitButton = this.transform.FindChild ("Button/visit").GetComponent<UIButton> ();
		this.visitButton.onClick.Add(new EventDelegate( Clicked_Visitroom ));
		this.snapshot = this.transform.FindChild ("InputData/avatar pic").GetComponent<UITexture> ();
		// Clears any texture left on the prefab so a row never shows a stale avatar.
		this.snapshot.mainTexture = null;
		rnkLabel = this.transform.FindChild("InputData/rnk Label").GetComponent<UILabel>();
		rnkSprite = this.transform.FindChild("InputData/rnk Spr").GetComponent<UISprite>();
		myRoundSprite = this.transform.FindChild("Frame/my round").GetComponent<UISprite>();
		MyBtn = this.transform.FindChild("Button/my").gameObject;

	}

	// Use this for initialization
	void Start ()
	{
		if ( this.nickNameLabel == null ) {
			Debug.LogError("닉네임라벨 인스턴스가 널입니다.`");
		}
		SetLabel ();
	}
	void SetLabel()
	{
		gui.beuty.text = AManager.instance.get_CommonText (50);
		gui.buttonVisit.text = AManager.instance.get_CommonText (54);
	}
	public void Write( Ranking_UserBeautyRank info )
	{
		this.nickNameLabel.text = info.nickname;
		this.beautyLabel.text = info.beautypoint.ToString ();
		// Ranks below 4 show a sprite whose name is the rank number, so rank 2 uses sprite "2".
		// Rank 4 and above hide the sprite and show the number as text.
		if (info.rank < 4) {
			rnkSprite.gameObject.SetActive(true);
			rnkSprite.spriteName = info.rank.ToString();
			// Resizes the sprite to its native size, since each rank sprite may have a different
			// size.
			rnkSprite.MakePixelPerfect();
			rnkLabel.gameObject.SetActive(false);
		}else{
			rnkSprite.gameObject.SetActive(false);
			rnkLabel.text = info.rank.ToString();
			rnkLabel.gameObject.SetActive(true);
		}
		// The player's own row is found by comparing nicknames with AManager's basic Nickname,
		// using string.Equals, which is ordinal and case-sensitive.
		if (string.Equals (info.nickname, AManager.instance.basic.Nickname)) {
			nickNameLabel.color = Color.yellow;
		}
		// On the player's own row, the round frame and the "my" button show and the visit button
		// hides. Every other row does the reverse.
		myRoundSprite.gameObject.SetActive (string.Equals (info.nickname, AManager.instance.basic.Nickname));
		MyBtn.SetActive (string.Equals (info.nickname, AManager.instance.basic.Nickname));
		visitButton.gameObject.SetActive ( !string.Equals (info.nickname, AManager.instance.basic.Nickname));
		// An empty or null nickname disables the collider, so a blank row cannot be clicked.
		visitButton.GetComponent<Collider> ().enabled = !string.IsNullOrEmpty (info.nickname);
	}


	public void Clicked_Visitroom()
	{
		Debug.Log ("유저:" + uid + " 방문하기.");
		// Uses the label text, so the room visited is the nickname the last Write displayed.
		StartCoroutine (RndFriendRoom (nickNameLabel.text));
	}

	public IEnumerator RndFriendRoom( string _nick )
	{
		// Only creates the panel when no FriendRoom_Control instance exists. If a panel is already
		// open, the coroutine ends without requesting any info.
		if (FriendRoom_Control.instacne == null) {
			GameObject loadobj = Resources.Load ("Prefabs/Panel/FriendRoom Panel") as GameObject;
			NGUITools.AddChild (Ranking_Manager.instance.transform.parent.gameObject, loadobj);
			Resources.UnloadUnusedAssets ();
			// Waits until the end of the frame before reading FriendRoom_Control.instacne on the
			// newly added panel.
			yield return new WaitForEndOfFrame ();
			FriendRoom_Control.instacne.transform.localScale = Vector3.one;
			FriendRoom_Control.instacne.MODEL.get_FriendInfo (_nick);
		}
	}

	void OnDestroy()
	{
		// Drops widget references and clears the visit button's click listeners so the handler
		// cannot fire after the row is gone.
		this.nickNameLabel = null;
		this.typeSprite = null;
		this.beautyLabel = null;
		this.snapshot.mainTexture = null;
		this.snapshot = null;
		this.visitButton.onClick.Clear();
		this.visitButton = null;

		rnkLabel = null;
		rnkSprite = null;

		UnityEngine.GameObject.Destroy(this);
	}
}
