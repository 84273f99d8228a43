/*
 * Fills one draw entry of the shop list from its ItemSlotInfo and routes its buy button to the
 * draw screen. Setting writes the title and price labels, picks coin or cash sprites from
 * PriceType, and resets the toggle to unchecked. infoItem and gui must be assigned before Setting
 * is called. OnClickBuy passes that same infoItem to Shop.Instance.OpenDraw.
 */
using UnityEngine;
using System;
using ESGame;


internal class ShopDrawItem : MonoBehaviour
{
	[Serializable]
	public class NGUILink
	{
		public UILabel				name;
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
		// Any price type other than COIN takes the second common text here and the cash sprites in
		// SetImage.
		if(infoItem.PriceType == ENUM_GROUP.PRICETYPE.COIN)
		{
			gui.name.text		= AManager.instance.get_CommonText(312);
		}
		else
		{
			gui.name.text		= AManager.instance.get_CommonText(311);
		}

		gui.buyPrice.text		= infoItem.Price;
	}

	void SetImage()
	{
		if(infoItem.PriceType == ENUM_GROUP.PRICETYPE.COIN)
		{
			gui.icon.spriteName					= "gacha_coin_icon";
			gui.propertyIcon.spriteName			= "coin_icon";
		}
		else
		{
			gui.icon.spriteName					= "gacha_icon";
			gui.propertyIcon.spriteName			= "cash_icon";
		}

		// The 0.4 scale is set after MakePixelPerfect, so the icon ends at 0.4 of the size that
		// call gives it.
		gui.propertyIcon.MakePixelPerfect ();

        gui.propertyIcon.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
	}

	void			SetToggle ()
	{
		// Unchecks the toggle, then hides each activate target and shows each deactivate target,
		// so the linked objects match the unchecked state.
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
		// Only a checked toggle is logged; unchecking does nothing.
		bool		value				= obj.GetComponent<UIToggle> ().value;
		
		if(value == true)
		{
			Debug.Log ("OnClickItem : " + this.name + infoItem.Idx);
		}
	}

	public void OnClickBuy()
	{
		Shop.Instance.OpenDraw( infoItem );
	}
}
