/*
 * Shows one reward tier: its rank range, item icon, item name and count. Awake caches the child
 * widgets by path. set_UI fills them from a RewardInfo and takes the icon atlas from
 * Ranking_Manager's model, so load_Atlas must have run first.
 */
using UnityEngine;

public class Rnking_RewardUI : MonoBehaviour {
	private UISprite iconSprite;
	private UILabel rnkLabel;
	private UILabel descLabel;
	private UILabel cntLabel;

	// Use this for initialization
	void Awake () {
		iconSprite = this.transform.FindChild ("icon/item icon").GetComponent<UISprite> ();
		rnkLabel = this.transform.FindChild ("no Label").GetComponent<UILabel> ();
		descLabel = this.transform.FindChild ("itemname Label").GetComponent<UILabel> ();
		cntLabel = this.transform.FindChild ("cnt Label").GetComponent<UILabel> ();
	}
	
	public void set_UI( Ranking_Model.RewardInfo rewardList)
	{
		// beginrnk 0 marks the first tier, which shows only its end rank, as in "1" plus the
		// caption. Later tiers show a range, as in "2 ~ 3" plus the caption.
		if( rewardList.beginrnk == 0 ){
			rnkLabel.text = rewardList.endrnk + " " + AManager.instance.get_CommonText(220);
		}else{
			rnkLabel.text = rewardList.beginrnk.ToString() + " ~ " + rewardList.endrnk.ToString() + " " + AManager.instance.get_CommonText(220);
		}
		// The description is set first, but both branches below replace it with the item's name.
		descLabel.text = rewardList.descript;
		// Indexes below 20 are looked up as normal items and drawn from the ETC atlas. Indexes of
		// 20 and above are looked up as parts and use the atlas for their item type.
		if( rewardList.itemidx < 20 )
		{
			ItemSlotInfo info = AManager.instance.get_NormalItem( rewardList.itemidx );
			iconSprite.atlas = Ranking_Manager.instance.MODEL.partsAtlas[ ENUM_GROUP.ITEMTYPE.ETC ];
			iconSprite.spriteName = info.IconName;
			descLabel.text = info.Name;
		}else{
			PartsSlotInfo info = AManager.instance.Get_Parts( rewardList.itemidx );
			iconSprite.atlas = Ranking_Manager.instance.MODEL.partsAtlas[ info.itemtype ];
			iconSprite.spriteName = info.iconName;
			descLabel.text = info.Name;
		}
		// An itemcount of 3 shows as "x3".
		cntLabel.text = "x" + rewardList.itemcount;
	}

	void OnDestroy()
	{
		iconSprite = null;
		rnkLabel = null;
		descLabel = null;
		cntLabel = null;
	}
}
