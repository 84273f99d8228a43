/*
 * Shows one parts entry in the shop grid. Setting fills the stat and price labels, loads the icon
 * atlas for the part's item type, colors the style icon, resets the toggle visuals, picks the buy
 * or owned button and marks the part if it is equipped. Clicking the entry equips it on the avatar
 * in inventory mode unless that same part already fills its slot. The buy button opens the shop's
 * item popup and attaches a purchase callback only for parts that are not owned.
 */
using UnityEngine;
using System.Collections.Generic;

internal class ShopItem : MonoBehaviour
{
	[SerializeField]
	public NGUILink gui;
	[System.Serializable]
	public class NGUILink
	{
		public UILabel have;
		public UILabel stat;
		public UILabel statValue;
		public UILabel buyPrice;
		
		public UISprite icon;
		public UISprite check;
		public UISprite styleIcon;

		public UISprite propertyIcon;
	}

	public E_BUTTONTYPE buttonType;
	public enum E_BUTTONTYPE
	{
		_BUY,
		_HAVE,
		_END,
	}

	public enum E_TYPE
	{
		_ITEM,
		_PARTS,
		_END,
	}

	public PartsSlotInfo infoParts;

	public List<GameObject> buttonObjList;














	/// <summary>
	/// Order matters: SetToggle shows the deactivate objects before SetParts tints their sprites,
	/// and SetButton sets the buttonType that OnClickBuy reads.
	/// </summary>
	public void Setting()
	{
		this.SetLabel();
		this.SetImage();
		this.SetStyle();
		this.SetToggle();
		this.SetButton();

		this.SetParts();
	}


	/// <summary>
	/// States other than the four handled here leave the stat label empty; the value always gets a
	/// leading plus sign.
	/// </summary>
	private void SetLabel()
	{
		string stat = string.Empty;

		switch( this.infoParts.AddValue.UserState )
		{
		case ENUM_GROUP.USERSTATE.Charm: 			stat = AManager.instance.get_CommonText( 19 ); 	break;
		case ENUM_GROUP.USERSTATE.Intelligence: 	stat = AManager.instance.get_CommonText( 21 ); 	break;
		case ENUM_GROUP.USERSTATE.Loveliness: 		stat = AManager.instance.get_CommonText( 22 ); 	break;
		case ENUM_GROUP.USERSTATE.Stately: 			stat = AManager.instance.get_CommonText( 20 ); 	break;
		}

		gui.stat.text = stat;
		gui.statValue.text = "+" + this.infoParts.AddValue.addValue;
		gui.buyPrice.text = this.infoParts.Price;
		gui.have.text = AManager.instance.get_CommonText(485);
	}



	/// <summary>
	/// Item types not listed leave the atlas null. The currency icon is made pixel perfect first
	/// and then scaled to 0.4, so the scale applies to its native size.
	/// </summary>
	private void SetImage()
	{
		UIAtlas p = null;
		string temp = "Atlas/Parts Icon/Avatar Icon ";

		switch( this.infoParts.itemtype )
		{
		case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY: 	p = Resources.Load<UIAtlas>( temp + "Hair Acc Atlas" ); 	break;
		case ENUM_GROUP.ITEMTYPE.HAIR: 				p = Resources.Load<UIAtlas>( temp + "Hairs Atlas"   ); 	break;
		case ENUM_GROUP.ITEMTYPE.TOPS: 				p = Resources.Load<UIAtlas>( temp + "Tops Atlas" 	); 	break;
		case ENUM_GROUP.ITEMTYPE.BOTTOM: 			p = Resources.Load<UIAtlas>( temp + "Bottoms Atlas" ); 	break;
		case ENUM_GROUP.ITEMTYPE.LEFT_HAND: 		p = Resources.Load<UIAtlas>( temp + "Left Arm Atlas" ); 	break;
		case ENUM_GROUP.ITEMTYPE.RIGHT_HAND: 		p = Resources.Load<UIAtlas>( temp + "right Arm Atlas" );break;

		}




		this.gui.icon.atlas = p;
		this.gui.icon.spriteName = this.infoParts.iconName;

		if( this.infoParts.priceType == ENUM_GROUP.PRICETYPE.MONEY )
		{	
			this.gui.propertyIcon.spriteName = "coin_icon";

		}
		else
		{
			this.gui.propertyIcon.spriteName = "cash_icon";
		}
		
		this.gui.propertyIcon.MakePixelPerfect();
		this.gui.propertyIcon.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
	}



	private void SetStyle()
	{
		this.gui.styleIcon.color = AManager.instance.GetStyleColor( this.infoParts.Style.itemstyle );
	}



	/// <summary>
	/// Turns the toggle off with notification, hides the activate objects and shows the deactivate
	/// ones, so a reused pooled entry starts unselected.
	/// </summary>
	private void SetToggle()
	{
		this.GetComponent<UIToggle>().Set( false, true );
		
		int count = this.GetComponent<UIToggledObjects>().activate.Count;
		for (int i = 0; i < count; i++)
		{
			this.GetComponent<UIToggledObjects>().activate[i].gameObject.SetActive( false );
		}
		
		count = this.GetComponent<UIToggledObjects>().deactivate.Count;
		for (int i = 0; i < count; i++)
		{
			this.GetComponent<UIToggledObjects>().deactivate[i].gameObject.SetActive( true );
		}
	}


	/// <summary>
	/// Equipped parts show the check and tint their deactivate sprites (255, 0, 114); other parts
	/// hide the check and reset the tint to white, which clears a tint left on a pooled entry.
	/// </summary>
	private void SetParts()
	{
		if( this.infoParts.isPutOn )
		{
			this.gui.check.gameObject.SetActive(true);

			int count = this.GetComponent<UIToggledObjects>().deactivate.Count;
			for (int i = 0; i < count; i++)
			{
				UISprite d = this.GetComponent<UIToggledObjects>().deactivate[i].GetComponent<UISprite>();

				if (d != null)
				{
					d.color = new Color32(255, 0, 114, 255);
				}
			}
		}
		else
		{
			this.gui.check.gameObject.SetActive(false);


			int count = this.GetComponent<UIToggledObjects>().deactivate.Count;
			for (int i = 0; i < count; i++)
			{	
				UISprite d = this.GetComponent<UIToggledObjects>().deactivate[i].GetComponent<UISprite>();
				
				if (d != null)
				{
					d.color = Color.white;
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Owned parts get _HAVE. buttonObjList is indexed by the enum value, so entry 0 must be the
	/// buy button and entry 1 the owned button; only the matching one stays active.
	/// </summary>
	private void SetButton()
	{
		if( AManager.instance.partsitem.GetPartItems.Contains( infoParts ) )
		{
			buttonType = E_BUTTONTYPE._HAVE;
		}

		else
		{
			buttonType = E_BUTTONTYPE._BUY;
		}

		for (int i = 0; i < this.buttonObjList.Count; i++)
		{
			if( i == (int)this.buttonType  )
			{
				this.buttonObjList[i].SetActive(true);
			}
			else
			{
				this.buttonObjList[i].SetActive(false);
			}
		}
	}


	public void OnClickItem( GameObject obj )
	{
		// Acts only when the toggle turns on. It equips the part when its type's slot is empty or
		// holds a different Idx; clicking the part already equipped does nothing.
		bool stat = obj.GetComponent<UIToggle>().value;
		if( stat )
		{
			UnityEngine.Debug.logger.Log("OnClickItem : " + this.name);
			// 파츠 리스트를 클릭했을때 호출되는곳

			PartsSlotInfo info = obj.GetComponent<ShopItem>().infoParts;

			// 파츠가 장착되어있으면 => 기존에껄 해지함과 동시에 장착됨
			if( AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(info.itemtype))
			{
				// 장착된 파츠가 다르면 => 장착된 파츠를 가져와서 뷰를 교환함
				if(AManager.GetManager().Userinfo.partsitems.GetPutOnParts[info.itemtype].Idx != info.Idx )
				{
					Avata_Manager.instance.setEquip( info, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN );
				}
			}
			// 장착 되어있지 않으면 장착됨
			else
			{
				Avata_Manager.instance.setEquip( info, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN );
			}

		}

	}










	/// <summary>
	/// The popup is spawned from the shop's pool when inactive. Parts that are not owned get a
	/// BuyItem callback; owned parts open the same popup with no callbacks.
	/// </summary>
	public void OnClickBuy()
	{
		if( !PopupItem.Instance.gameObject.activeInHierarchy )
		{
			Transform t = Shop.Instance.poolList.Spawn( "PopupItem" );
			t.parent = GameManager.Instance.transform.FindChild("Root").transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}

		string text = AManager.instance.get_CommonText(209);
		if( this.buttonType == E_BUTTONTYPE._BUY )
		{
			List<EventDelegate> list = new List<EventDelegate>();
			list.Add(new EventDelegate(BuyItem));
			PopupItem.Instance.Open( text, this.infoParts, list );
		}
		else
		{
			PopupItem.Instance.Open(text, this.infoParts, null);
		}
	}

	/// <summary>
	/// Passes this entry's GameObject along with the part's Idx.
	/// </summary>
	private void BuyItem()
	{
		ItemManager.Instance.Buy( this.infoParts.Idx, this.gameObject );
	}


}
