/*
 * A pooled list row for one part, in room or shop mode. Setting fills name, stat, description,
 * price, icon and style from infoParts. It also resets the toggle visuals and marks the row if the
 * part is worn. Clicking the row equips its part unless the same Idx is already worn in that slot.
 * Selling asks for confirmation, then pops the submenu and passes the Idx to ItemManager.Sell.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

internal class MyRoomItem : MonoBehaviour
{
	public enum E_MENUSTATE
	{
		_MYROOM = 0,
		_SHOP,
		_END
	}
	
	public enum E_TYPE
	{
		_ITEM = 0,
		_PARTS,
		_END
	}

	[System.Serializable]
		public class NGUILink
	{
		public UILabel name;
		public UILabel stat;
		public UILabel statValue;
		public UILabel info;
		public UILabel style;

		public UILabel sellPrice;
		public UILabel buyPrice;

		public UILabel buttonDisable;
		public UILabel buttonSell;
		public UILabel buttonBuy;
		
		public UISprite icon;
		public UISprite check;
		public UISprite styleIcon;

	}

	public enum E_BUTTONTYPE
	{
		_DISABLE = 0,
		_SELL,
		_BUY,
		_END
	}

	public E_MENUSTATE menuState = E_MENUSTATE._MYROOM;
	public E_TYPE itemType = E_TYPE._ITEM;
	public ItemSlotInfo infoItem;
	public PartsSlotInfo infoParts;
	public List<GameObject> buttonObjList;
	public NGUILink gui;

	/// <summary>
	/// MyRoom.CreateItem calls this after it sets infoParts, menuState and itemType. Every step
	/// reads infoParts, so it must be non-null even for _ITEM. The info tween is reset so a reused
	/// row restarts its motion.
	/// </summary>
	public void Setting()
	{
		SetLabel ();
		SetImage ();
		SetStyle ();
		SetToggle ();

		if (itemType == E_TYPE._ITEM) {
			SetItem ();
		} else {
			SetParts ();
		}
		
		gui.info.GetComponent<TweenPosition> ().ResetToBeginning ();
	}

	void SetLabel()
	{
		gui.name.text 		= infoParts.Name;

		string statStr = string.Empty;
		// User states other than these four leave the stat label empty.
		switch(infoParts.AddValue.UserState)
		{
			case ENUM_GROUP.USERSTATE.Charm : 		statStr = AManager.instance.get_CommonText(19);		break;
			case ENUM_GROUP.USERSTATE.Intelligence :statStr = AManager.instance.get_CommonText(21);		break;
			case ENUM_GROUP.USERSTATE.Loveliness :	statStr = AManager.instance.get_CommonText(22);		break;
			case ENUM_GROUP.USERSTATE.Stately :	 	statStr = AManager.instance.get_CommonText(20);		break;
		}
		
		gui.stat.text 		= statStr;
		gui.statValue.text 	= infoParts.AddValue.addValue;
		gui.info.text 		= infoParts.Description;
		
		// Only the price label for the current mode is written. The other keeps whatever text it
		// had.
		if (menuState == E_MENUSTATE._MYROOM) {
			gui.sellPrice.text = infoParts.Sell_Price;
		} else {
			gui.buyPrice.text = infoParts.Price;
		}
	}
	
	/// <summary>
	/// Picks an icon atlas from Resources by item type. An unlisted type leaves the atlas null.
	/// </summary>
	void SetImage()
	{
		UIAtlas atlas = null;

	    string iconPath = "Atlas/Parts Icon/Avatar Icon ";
		switch (infoParts.itemtype)
		{
	    case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY:
			atlas = Resources.Load<UIAtlas>(iconPath + "Hair Acc Atlas");
			break;
	    case ENUM_GROUP.ITEMTYPE.HAIR:
			atlas = Resources.Load<UIAtlas>(iconPath + "Hairs Atlas");
			break;
	    case ENUM_GROUP.ITEMTYPE.TOPS:
			atlas = Resources.Load<UIAtlas>(iconPath + "Tops Atlas");
			break;
	    case ENUM_GROUP.ITEMTYPE.BOTTOM:
			atlas = Resources.Load<UIAtlas>(iconPath + "Bottoms Atlas");
			break;
	    case ENUM_GROUP.ITEMTYPE.LEFT_HAND:
			atlas = Resources.Load<UIAtlas>(iconPath + "Left Arm Atlas");
			break;
	    case ENUM_GROUP.ITEMTYPE.RIGHT_HAND:
			atlas = Resources.Load<UIAtlas>(iconPath + "right Arm Atlas");
			break;
		}
		
		gui.icon.atlas 		= atlas;
		gui.icon.spriteName = infoParts.iconName;
	}
	
	void SetStyle()
	{
		// Text entry 32 plus the style value, the same scheme as MyRoom.SetStyleCount. The style
		// icon copies the label's colour.
		gui.style.text = AManager.instance.get_CommonText (32 + (int)infoParts.Style.itemstyle);
		gui.style.color = AManager.instance.GetStyleColor (infoParts.Style.itemstyle);
		gui.styleIcon.color = gui.style.color;
	}

	/// <summary>
	/// Forces the unselected look: toggle off, activate targets hidden, deactivate targets shown.
	/// Rows come from a pool and may keep an earlier selection.
	/// </summary>
	void SetToggle()
	{
		GetComponent<UIToggle> ().Set (false);
		int cnt = GetComponent<UIToggledObjects> ().activate.Count;
		for (int i=0; i<cnt; i++) {
			GetComponent<UIToggledObjects> ().activate [i].gameObject.SetActive (false);
		}
		
		cnt = GetComponent<UIToggledObjects> ().deactivate.Count;
		for (int i=0; i<cnt; i++) {
			GetComponent<UIToggledObjects> ().deactivate [i].gameObject.SetActive (true);
		}
	}
	
	void SetItem()
	{
	}
	
	/// <summary>
	/// A worn part shows the check and tints each deactivate target's sprite with a fixed colour.
	/// Other parts hide the check and reset the tint to white, which undoes the tint on reused
	/// rows.
	/// </summary>
	void SetParts()
	{
		if(infoParts.isPutOn)
		{
			gui.check.gameObject.SetActive (true);

			int cnt = GetComponent<UIToggledObjects> ().deactivate.Count;

			for (int i=0; i<cnt; i++) {
				UISprite tmpSR = GetComponent<UIToggledObjects> ().deactivate [i].GetComponent<UISprite>();
				if(tmpSR != null)
				{
					tmpSR.color = new Color32(255, 0, 114, 255);
				}
			}
		}
		else
		{
			gui.check.gameObject.SetActive(false);

			int cnt = GetComponent<UIToggledObjects> ().deactivate.Count;
			for (int i=0; i<cnt; i++) {
				UISprite tmpSR = GetComponent<UIToggledObjects> ().deactivate [i].GetComponent<UISprite>();
				if(tmpSR != null)
				{
					tmpSR.color = Color.white;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows one button by index, so buttonObjList must follow E_BUTTONTYPE order. Room mode shows
	/// disable or sell depending on Idx; shop mode shows buy.
	/// </summary>
	void SetButton()
	{
		if (menuState == E_MENUSTATE._MYROOM)
		{
			if (infoParts.Idx == 120 || 
			    infoParts.Idx == 343 || 
			    infoParts.Idx == 443 &&
			    itemType == E_TYPE._PARTS)
			{
				for(int i=0; i<buttonObjList.Count; i++)
				{
					if(i == (int)E_BUTTONTYPE._DISABLE) buttonObjList[i].SetActive(true);
					else buttonObjList[i].SetActive(false);
				}
			}
			else
			{
				for(int i=0; i<buttonObjList.Count; i++)
				{
					if(i == (int)E_BUTTONTYPE._SELL) buttonObjList[i].SetActive(true);
					else buttonObjList[i].SetActive(false);
				}
			}
		}
		else
		{
			for(int i=0; i<buttonObjList.Count; i++)
			{
				if(i == (int)E_BUTTONTYPE._BUY) buttonObjList[i].SetActive(true);
				else buttonObjList[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Acts only when the toggle turns on. The part is read from the clicked object's MyRoomItem.
	/// setEquip is skipped only when the slot already holds a part with the same Idx.
	/// </summary>
	public void OnClickItem (GameObject obj)
	{
		bool state = obj.GetComponent<UIToggle>().value;

		if(state == true)
		{
			Debug.logger.Log ("OnClickItem : " + name );
			
			PartsSlotInfo info = obj.GetComponent<MyRoomItem> ().infoParts;
			
			if( AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(info.itemtype) )
			{
				if( AManager.GetManager().Userinfo.partsitems.GetPutOnParts[info.itemtype].Idx != info.Idx )
				{
					Avata_Manager.instance.setEquip(info, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
				}
			}
			else
			{
				Avata_Manager.instance.setEquip(info, ref AManager.GetManager().Userinfo.partsitems.GetPutOnParts, ENUM_GROUP.Mode.INVEN);
			}
		}
	}

	/// <summary>
	/// Hides the Live2D model while the confirm popup is up. MyRoom.Done_SellPartsItem shows it
	/// again.
	/// </summary>
	public void OnClickSell ()
	{
		Live2d_Manager.instance.MODEL.ObjectView (false);
		string message = infoParts.Name + "\n" + infoParts.Sell_Price + AManager.instance.get_CommonText(264);
		PopupManager.instance.AddPopup(
			AManager.instance.get_CommonText(263), 
			message, 
			ENUM_GROUP.POPUPTYPE.OK_CANCEL, 
			new EventDelegate (Sell), 
			null);
	}
	
	/// <summary>
	/// Pops the submenu and delays camera input before the sale request goes out.
	/// </summary>
	private void Sell()
	{
		AManager.GetManager ().SubMenuPop (ENUM_GROUP.SUBMENU.UNKNOW);
		AManager.instance.cameraColliderDelay (1f);
		
		ItemManager.Instance.Sell (infoParts.Idx);
	}
}
