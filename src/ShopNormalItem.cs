/*
 * Fills one regular shop entry from its ItemSlotInfo and handles buying it. Setting writes the
 * name, bonus and price labels, sets the item and currency icons, and clears the toggle, so
 * infoItem and gui must be set first. OnClickBuy may stop with a notice popup. Otherwise it makes
 * sure PopupItem is shown and opens it with BuyItem as the confirm callback, so
 * ItemManager.Instance.Buy runs only after that confirmation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ESGame;


internal class ShopNormalItem : MonoBehaviour
{
	[Serializable]
	public class NGUILink
	{
		public UILabel				name;
		public UILabel				addValue;
		public UILabel				buyPrice;
		public UISprite				icon;
		public UISprite				propertyIcon;
	}
	
	public ItemSlotInfo				infoItem;
	public NGUILink					gui;

	public void	Setting()
	{
		SetLabel();
		SetImage();
		SetToggle();
	}

	void SetLabel()
	{
		// Idx values not listed in the switch leave the name empty, and Idx 1 and 2 both read the
		// entry at key 1 of GetNormalItems.
		string			item_name					= string.Empty;
		switch(infoItem.Idx)
		{
			case 1:
			case 2:
				item_name							= AManager.instance.normalitem.GetNormalItems[1].Name;
				break;
			case 3:
				item_name							= AManager.instance.normalitem.GetNormalItems[3].Name;
				break;
			case 5:
			case 6:
				item_name							= AManager.instance.get_CommonText(489);
				break;
			case 12:
				item_name							= AManager.instance.get_CommonText(488);
				break;
		}

		gui.name.text								= item_name;

		// AddValue 100 shows "+MAX", and any other value, for example 25, shows "+25".
		if(infoItem.AddValue == 100)
		{
			gui.addValue.text						= "+MAX";
		}
		else
		{
			gui.addValue.text						= "+" + infoItem.AddValue.ToString();
		}

		gui.buyPrice.text							= infoItem.Price;
	}

	void SetImage()
	{
		gui.icon.spriteName							= infoItem.IconName;

		if(infoItem.PriceType == ENUM_GROUP.PRICETYPE.COIN)
		{
			gui.propertyIcon.spriteName				= "coin_icon";
		}
		else
		{
			gui.propertyIcon.spriteName				= "cash_icon";
		}

		gui.propertyIcon.MakePixelPerfect ();

        gui.propertyIcon.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
	}

	/// <summary>
	/// Works the same as in the draw entry: the toggle is unchecked and the activate and deactivate
	/// targets are set by hand to match.
	/// </summary>
	void			SetToggle ()
	{
		GetComponent<UIToggle>().Set(false, true);
		
		int attachedScriptCount	= GetComponent<UIToggledObjects> ().activate.Count;
		for(int i = 0; i < attachedScriptCount; ++i)
		{
			GetComponent<UIToggledObjects> ().activate[i].gameObject.SetActive(false);
		}
		
		attachedScriptCount	= GetComponent<UIToggledObjects> ().deactivate.Count;
		
		for(int i = 0; i < attachedScriptCount; ++i)
		{
			GetComponent<UIToggledObjects> ().deactivate[i].gameObject.SetActive(true);
		}
	}
	
	public void		OnClickItem (GameObject obj)
	{
		bool		value				= obj.GetComponent<UIToggle> ().value;
		
		if(value == true)
		{
			Debug.Log ("OnClickItem : " + this.name + infoItem.Idx);
		}
	}

	public void OnClickBuy()
	{
		// For Idx 5 or 6, a Heart count of 100 or more shows an OK-only popup and returns before
		// any purchase popup opens.
		if(infoItem.Idx == 5 || infoItem.Idx == 6)
		{
			if(AManager.instance.basic.Heart >= 100)
			{
				PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(491),
												ENUM_GROUP.POPUPTYPE.OK, null, null);
				return;
			}
		}

		// A new PopupItem is spawned from Shop's pool only when the current instance is inactive.
		// It goes under GameManager's Root child with its local transform reset, so Open below has
		// a visible popup.
		if(!PopupItem.Instance.gameObject.activeInHierarchy)
		{
			var			popupItemObj	= Shop.Instance.poolList.Spawn("PopupItem");
			popupItemObj.parent		= GameManager.Instance.transform.FindChild("Root").transform;
			popupItemObj.localPosition	= Vector3.zero;
			popupItemObj.localRotation	= Quaternion.identity;
			popupItemObj.localScale		= Vector3.one;
		}
		string						info		= AManager.instance.get_CommonText(209);

		List<EventDelegate>	yesCallback				= new List<EventDelegate>();
		yesCallback.Add( new EventDelegate(BuyItem) );
		
		// yes or no
		PopupItem.Instance.Open(info, infoItem, yesCallback);
	}

	void BuyItem()
	{
		ItemManager.Instance.Buy(infoItem.Idx, null);
	}
}
