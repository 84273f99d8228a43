/*
 * Drives the ranking screen's widgets. Three NguiAnim panels slide in on UIOpen and out on
 * UIClosed, four reward slots show the model's tiers, and a label shows the player's own rank.
 * Awake finds every widget by child path and wires the beauty-tab and back buttons, and Start
 * fills the captions from the common text table. The model calls set_Reward and set_myRank as its
 * replies arrive, and calls UIOpen once the rank list is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
public class Ranking_UI : MonoBehaviour 
{
	private Ranking_Model MODEL{
		get { return Ranking_Manager.instance.MODEL; }
	}
	public NguiAnim[] uiAnims;
	private UIButton beautyButton;
	private UIButton backButton;
	private Rnking_RewardUI[] rewardUI;
	private UILabel myrankLabel;

	[System.Serializable]
	public class NGUILink {
		public UILabel title;
		public UILabel beuty;
		public UILabel ment;
		public UILabel[] buttonBeuty;
	}
	public Ranking_UI.NGUILink gui;

	void Awake ()
	{
		// Reward panel, rank list panel and background; all three move in and out together.
		this.uiAnims = new NguiAnim[]{
			this.transform.FindChild("reward info/root").GetComponent<NguiAnim>(),
			this.transform.FindChild("rank list/root").GetComponent<NguiAnim>(),
			this.transform.FindChild("BG").GetComponent<NguiAnim>(),
		};
		this.beautyButton = this.transform.FindChild ("rank list/root/beauty Toggle").GetComponent<UIButton> ();
		// The handler is bound by method name as a string, so renaming onClicked_TabBeauty breaks
		// the binding without a compile error.
		this.beautyButton.onClick.Add(new EventDelegate( this, "onClicked_TabBeauty" ));
		this.backButton = this.transform.FindChild ("BG/Back Button").GetComponent<UIButton> ();
		this.backButton.onClick.Add (new EventDelegate (this, "onClicked_BackButton"));

		// Exactly four reward slots exist, matching the four children under the reward Grid.
		rewardUI = new Rnking_RewardUI[4];
		rewardUI [0] = this.transform.FindChild ("reward info/root/Grid/reward slot 1th").GetComponent<Rnking_RewardUI> ();
		rewardUI [1] = this.transform.FindChild ("reward info/root/Grid/reward slot 2th").GetComponent<Rnking_RewardUI> ();
		rewardUI [2] = this.transform.FindChild ("reward info/root/Grid/reward slot 3th").GetComponent<Rnking_RewardUI> ();
		rewardUI [3] = this.transform.FindChild ("reward info/root/Grid/reward slot 4th").GetComponent<Rnking_RewardUI> ();
		myrankLabel = this.transform.FindChild ("reward info/root/txt spr myranking/Label").GetComponent<UILabel> ();
		myrankLabel.text = string.Empty;
	}

	// Use this for initialization
	void Start () {
		SetLabel ();
	}
	void SetLabel()
	{
		gui.title.text = AManager.instance.get_CommonText (219);
		gui.beuty.text = AManager.instance.get_CommonText (50);
		gui.ment.text = AManager.instance.get_CommonText (473);
		// Every label in buttonBeuty gets the same common text entry.
		for (int i = 0; i < gui.buttonBeuty.Length; i++) {
			gui.buttonBeuty [i].text = AManager.instance.get_CommonText (50);
		}
	}

	public void UIOpen()
	{
		for(int i = 0; i<uiAnims.Length; i++)
		{
			this.uiAnims[i].MoveIn();
		}
	}
	public IEnumerator UIClosed()
	{
		for(int i = 0; i<uiAnims.Length; i++)
		{
			this.uiAnims[i].MoveOut();
		}
		// Waits half a second so the move-out animations can play before Ranking_Manager.Release
		// destroys the objects.
		yield return new WaitForSeconds (0.5f);
	}

	/// <summary>
	/// Slot i shows tier i. More than four tiers throws IndexOutOfRangeException, and fewer leave
	/// the remaining slots as they are in the prefab.
	/// </summary>
	public void set_Reward( ref List< Ranking_Model.RewardInfo> info)
	{
		for (int i = 0; i < info.Count; i++) {
			rewardUI[i].set_UI( info[i] );
		}
	}

	public void set_myRank( string myrnk )
	{
		myrankLabel.text = myrnk;
	}

	private void onClicked_TabTotal()
	{
		Debug.Log ("종합 능력 탭 클릭.");
		// The tab handlers only record the selected tab and return early if that tab is already
		// selected.
		if (Ranking_Manager.instance.thisTabType == Ranking_Manager.TabBtnType.Total) {
			return;
		}
		Ranking_Manager.instance.thisTabType = Ranking_Manager.TabBtnType.Total;
	}

	private void onClicked_TabBeauty()
	{
		Debug.Log ("예뻐요 탭 클릭.");
		if (Ranking_Manager.instance.thisTabType == Ranking_Manager.TabBtnType.Beauty) {
			return;
		}
		Ranking_Manager.instance.thisTabType = Ranking_Manager.TabBtnType.Beauty;
	}

	private void onClicked_BackButton()
	{
		Debug.Log ("뒤로가기 클릭");
		// Starts the base UI's coroutine "catsleOpen" by name with an empty string argument, so
		// renaming that coroutine breaks the back button silently.
		AManager.GetManager ().baseUI.StartCoroutine ("catsleOpen", string.Empty);
	}


	public void Release()
	{
		if( uiAnims != null )
		{
			for(int i = 0; i<uiAnims.Length; i++)
			{
				this.uiAnims[i] = null;
			}
		}
		this.uiAnims = null;
		// Only the beauty button's listeners are cleared here.
		beautyButton.onClick.Clear ();
		backButton = null;
		beautyButton = null;
		UnityEngine.GameObject.Destroy (this);
	}
}
