/*
 * Fetches the reward tiers and the beauty ranking from the server and hands them to Ranking_UI.
 * request_Reward points CallBack at the reward handler, registers with Net_ST and sends the
 * request. Event passes each RANK_MSG reply to whatever CallBack currently holds, so only one
 * reply handler is active at a time. The reward handler parses the tiers, fills the reward slots
 * and requests the rank list. The rank-list handler builds rankList, asks listView to create the
 * rows and opens the UI. load_Atlas must finish before the reward reply arrives, since the reward
 * slots read partsAtlas.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class Ranking_Model :MonoBehaviour_Event {

	/// <summary>
	/// Resolved through the manager singleton, so it works only while Ranking_Manager.instance is
	/// set.
	/// </summary>
	private Ranking_UI UI{
		get { return Ranking_Manager.instance.UI; }
	}

	public IDictionary<ENUM_GROUP.ITEMTYPE, UIAtlas> partsAtlas;
	public List<Ranking_UserBeautyRank> rankList;
	private List< RewardInfo > rewardList = new List<RewardInfo>();
	public RankingListView listView;

	/// <summary>
	/// One reward tier covering ranks beginrnk to endrnk. The first tier has beginrnk 0, which
	/// Rnking_RewardUI shows as a single rank.
	/// </summary>
	public struct RewardInfo{
		public int beginrnk;
		public int endrnk;
		public int itemidx;
		public int itemcount;
		public string descript;
		public override string ToString ()
		{
			return string.Format ("랭킹: {0} , 아이템:{1} , 아이템수:{2} , 설명:{3}", endrnk, itemidx, itemcount, descript);
		}
	}
	delegate void delegatecallback( object obj );
	delegatecallback CallBack;
	/// <summary>
	/// Number of rank rows requested from the server, parsed from the reply and passed to
	/// listView.Create.
	/// </summary>
	int rankcount = 20;

	/// <summary>
	/// Any message type other than RANK_MSG goes to AManager's server error handler.
	/// </summary>
	public override void Event (MSG_TYPE _msg_type, object _msg)
	{
		string error = string.Empty;

		switch (_msg_type) {
		case MSG_TYPE.RANK_MSG:
			if( CallBack!=null)
				CallBack( _msg );
			break;
		default:
			AManager.instance.Server_ErrorMsg( _msg_type , _msg );
			break;
		}
	}





	/// <summary>
	/// Requests the reward.
	/// </summary>
	/// <param name="_type">Type.</param>
	public void request_Reward( string _type )
	{
		// Swaps the active handler, so a rank-list reply that arrives later is routed to
		// recived_Rnklist only after request_RnkList runs.
		CallBack = null;
		CallBack = recived_RewardInfo;
		Net_ST.I.Register (this);
		Net_ST.I.Call_RankInfo (_type);
	}
	/// <summary>
	/// Requests the rnK list.
	/// </summary>
	private void request_RnkList()
	{
		CallBack = null;
		CallBack = recived_Rnklist;
		Net_ST.I.Register (this);
		Net_ST.I.Call_RankInfo ("beauty" ,rankcount.ToString());
	}
	/// <summary>
	/// Open this instance.
	/// </summary>
	public void Open()
	{
		UI.UIOpen ();
	}

	/// <summary>
	/// Recived the reward info.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void recived_RewardInfo( object obj )
	{
		// The reply starts with a count, followed by four tokens per tier: a rank token that is
		// skipped, the tier's end rank, "itemidx:itemcount", and a colon-separated token whose
		// second part becomes the description.
		string scount = (obj as MSG_paser).NextTocken ();
		int count = int.Parse (scount);
		int beginrnk = 0;
		for (int i = 0; i < count;i++ ) {
			RewardInfo one = new RewardInfo ();
			string sendrnk = (obj as MSG_paser).NextTocken (); //int	id	순위	
			string stopname = (obj as MSG_paser).NextTocken (); //string	id	상위이름
			string sitemcount = (obj as MSG_paser).NextTocken ();//string	id	아이템번호, 갯수
			string[] items = sitemcount.Split(':');
			string descript = (obj as MSG_paser).NextTocken ().Split (':') [1]; //string	id	설명
			one.itemidx = int.Parse( items[0] );
			one.itemcount = int.Parse( items[1] );
			one.descript = descript;

			// Tiers are contiguous. With end ranks 1, 3 and 10, the tiers become 0–1, 2–3 and
			// 4–10.
			if( i ==0 ) {
				one.beginrnk = 0;
				one.endrnk = int.Parse( stopname );
				beginrnk = one.endrnk;
			}else {
				one.beginrnk = beginrnk+1;
				one.endrnk = int.Parse( stopname );
				beginrnk = one.endrnk;
			}
			// rewardList is cleared only in Release, so each reward reply appends to the earlier
			// tiers.
			rewardList.Add ( one );
			Debug.Log( one.ToString() );
		}
		UI.set_Reward (ref rewardList);
		// The rank list is requested only after the rewards are shown, which fixes the order as
		// rewards, then list, then open.
		request_RnkList ();
	}
	/// <summary>
	/// Receives the rank list.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void recived_Rnklist( object obj )
	{
		// Clears CallBack so any further RANK_MSG replies are ignored.
		CallBack = null;
		Debug.Log ("랭킹 리스트.");
		Debug.Log ((obj as MSG_paser).GetText ());
		rankList = new List<Ranking_UserBeautyRank>();
		// The reply holds my rank, a count token read into mycnt, and then nickname/point pairs.
		// Exactly rankcount pairs are read, and each rank is set from its position as i+1.
		string myrank = (obj as MSG_paser).NextTocken();
		UI.set_myRank (myrank);
		int mycnt = int.Parse ((obj as MSG_paser).NextTocken());


		for (int i = 0; i < rankcount;i++ ) {
			Ranking_UserBeautyRank one = new Ranking_UserBeautyRank();
			one.nickname = (obj as MSG_paser).NextTocken ();
			one.beautypoint =(obj as MSG_paser).NextTocken ();
			one.rank = i+1;
			rankList.Add( one );
		}
		Debug.Log ("랭킹 리스트를 읽었습니다.");
		listView.Create (ref rankcount);
		Open ();
	}



	public IEnumerator load_Atlas()
	{
		// Each call builds a new dictionary with one atlas per ITEMTYPE. A path that fails to load
		// leaves a null value, because Resources.Load returns null.
		partsAtlas = new Dictionary<ENUM_GROUP.ITEMTYPE , UIAtlas> ();
		string atlasPath = "Atlas/Parts Icon/Avatar Icon ";
		UIAtlas loadedAtlas = Resources.Load< UIAtlas >(atlasPath+"Bottoms Atlas");
		this.partsAtlas.Add( ENUM_GROUP.ITEMTYPE.BOTTOM , 		loadedAtlas );
		loadedAtlas = null;
		loadedAtlas = Resources.Load< UIAtlas >(atlasPath+"Hairs Atlas");
		this.partsAtlas.Add( ENUM_GROUP.ITEMTYPE.HAIR , 	loadedAtlas );
		loadedAtlas = null;
		loadedAtlas = Resources.Load< UIAtlas >(atlasPath+"Hair Acc Atlas");
		this.partsAtlas.Add( ENUM_GROUP.ITEMTYPE.HAIRACCESSORY , 		loadedAtlas );
		loadedAtlas = null;
		loadedAtlas = Resources.Load< UIAtlas >(atlasPath+"Left Arm Atlas");
		this.partsAtlas.Add( ENUM_GROUP.ITEMTYPE.LEFT_HAND , 		loadedAtlas );
		loadedAtlas = null;
		loadedAtlas = Resources.Load< UIAtlas >(atlasPath+"right Arm Atlas");
		this.partsAtlas.Add( ENUM_GROUP.ITEMTYPE.RIGHT_HAND , 		loadedAtlas );
		loadedAtlas = null;
		loadedAtlas = Resources.Load< UIAtlas >(atlasPath+"Tops Atlas");
		this.partsAtlas.Add( ENUM_GROUP.ITEMTYPE.TOPS , 		loadedAtlas );
		loadedAtlas = null;
		
		loadedAtlas = Resources.Load<UIAtlas>("Atlas/Item Icon/Normal Item Icon Atlas");
		this.partsAtlas.Add (ENUM_GROUP.ITEMTYPE.ETC, loadedAtlas);
		loadedAtlas = null;
		// The atlases stay loaded because the dictionary still references them.
		Resources.UnloadUnusedAssets();
		yield return new WaitForEndOfFrame();
	}



	public IEnumerator Closed()
	{
		yield return StartCoroutine(UI.UIClosed ());
	}


	/// <summary>
	/// Clearing CallBack first keeps a late server reply from reaching the released UI.
	/// </summary>
	public void Release()
	{
		CallBack = null;
		this.rewardList.Clear ();
		this.rewardList = null;
		this.partsAtlas.Clear ();
		this.partsAtlas = null;
		if (this.rankList != null)
			this.rankList.Clear ();
		this.rankList = null;

		GameObject.Destroy (this);
	}
}
