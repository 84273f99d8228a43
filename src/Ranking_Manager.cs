/*
 * Runs the ranking screen as a singleton that owns a Ranking_Model and a Ranking_UI, found on the
 * child objects "Model" and "UI". Open pushes the ranking submenu onto the current scene stack,
 * waits for the model to load its icon atlases, and then starts the reward request. The model
 * chains that request into the rank-list request and finally the UI opening. Closed waits for the
 * UI's move-out and then Release tears down the model, the UI and this object. The model and UI
 * reach each other through the static instance, so it must be set in Awake before either is used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
public class Ranking_Manager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake and cleared in Release; Ranking_Model.UI and Ranking_UI.MODEL both resolve
	/// through it.
	/// </summary>
	public static Ranking_Manager instance;

	public FriendRoom_Control friendPanel{get;set;}

	/// <summary>
	/// Records which tab is selected; the shown tab handlers only change this value.
	/// </summary>
	public enum TabBtnType{
		Total=0,
		Beauty=1,
	}

	public TabBtnType thisTabType;

	public RankingSlotObject[] BeautySlotObjects;

	public Ranking_Model MODEL { get; set; }
	public Ranking_UI UI { get; set; }

	void Awake()
	{
		instance = this;
		MODEL = this.transform.FindChild ("Model").GetComponent<Ranking_Model>();
		UI = this.transform.FindChild ("UI").GetComponent<Ranking_UI> ();
		(GameManager.Instance.baseUI as GamePlay_Base).setSceneName( AManager.instance.get_CommonText(376) );
	}

	public IEnumerator Open()
	{
		AManager.instance.cameraColliderDelay (1);
		Debug.Log (" rnak open");
		AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.RANKING);
		// The atlases must be loaded before the reward request, because the reward slots read
		// partsAtlas when the reply fills them.
		yield return StartCoroutine(MODEL.load_Atlas ());
		MODEL.request_Reward ("beauty");

		yield return null;
	}

	public IEnumerator Closed()
	{ 
		yield return StartCoroutine(MODEL.Closed ()); 
		Release();
	}

	/// <summary>
	/// The first click instantiates the friend-room panel under the scene root, at local scale
	/// (1,0,1) and local position (0,0,-100). It also builds a UserInfomation_ManInfo with four
	/// entries whose flags come from Rnd_Bool, with Jang selected. Every click then pushes the
	/// visit-room submenu.
	/// </summary>
	public void Clicked_Visitroom()
	{
		Debug.Log ("랜덤방문 클릭");
		if (this.friendPanel == null) {
			GameObject loadObj = Resources.Load ("Prefabs/Panel/FriendRoom Panel") as GameObject;
			this.friendPanel = ((GameObject)GameObject.Instantiate( loadObj, Vector3.zero, loadObj.transform.rotation )).GetComponent<FriendRoom_Control>();
			this.friendPanel.transform.parent = this.transform.root;
			// Strips the "(Clone)" suffix so the object's name matches the prefab's name.
			this.friendPanel.name = this.friendPanel.name.Replace("(Clone)", string.Empty);
			this.friendPanel.transform.localScale = VVector3.GetVector3 (1, 0, 1);
			this.friendPanel.transform.localPosition = VVector3.GetVector3 (0, 0, -100);

			UserInfomation_ManInfo tmpinfo = new UserInfomation_ManInfo ();
			tmpinfo.mansList.Add(ENUM_GROUP.TargetsName.Jang, new UserInfomation_ManInfo.ManInfo(0, ENUM_GROUP.TargetsName.Jang, Rnd_Bool(),Rnd_Bool(),Rnd_Bool(),Rnd_Bool()));
			tmpinfo.mansList.Add(ENUM_GROUP.TargetsName.Phil, new UserInfomation_ManInfo.ManInfo(0, ENUM_GROUP.TargetsName.Phil, Rnd_Bool(), Rnd_Bool(), Rnd_Bool(), Rnd_Bool()));
			tmpinfo.mansList.Add(ENUM_GROUP.TargetsName.Im, new UserInfomation_ManInfo.ManInfo(0, ENUM_GROUP.TargetsName.Im, Rnd_Bool(), Rnd_Bool(), Rnd_Bool(), Rnd_Bool()));
			tmpinfo.mansList.Add(ENUM_GROUP.TargetsName.Ban, new UserInfomation_ManInfo.ManInfo(0, ENUM_GROUP.TargetsName.Ban, Rnd_Bool(), Rnd_Bool(), Rnd_Bool(), Rnd_Bool()));
			tmpinfo.selectMans = tmpinfo.mansList [ENUM_GROUP.TargetsName.Jang];

			Resources.UnloadUnusedAssets();
		}
		AManager.GetManager ().SceneStack.Peek ().Push (ENUM_GROUP.SUBMENU.VISITROOM);

	}

	private bool Rnd_Bool()
	{
		// Random.Range with int arguments excludes the upper bound, so rnd is 0 or 1 and each flag
		// is true half the time.
		int rnd = Random.Range (0, 2);
		return (rnd > 0 ? true : false);
	}
	private int Rnd_Value(int min = 0, int max= 100 )
	{
		return Random.Range (min, max);
	}


	/// <summary>
	/// Clears the singleton first; after this call, any sibling lookup from Ranking_Model or
	/// Ranking_UI through instance throws.
	/// </summary>
	public void Release()
	{
		Ranking_Manager.instance = null;
		for (int i = 0; i < BeautySlotObjects.Length;i++ ) {
			BeautySlotObjects[i] = null;
		}
		BeautySlotObjects = null;
		UI.Release ();
		UI = null;
		MODEL.Release();
		MODEL = null;

		GameObject.Destroy (this);
		GameObject.Destroy (this.gameObject);
	}


}
