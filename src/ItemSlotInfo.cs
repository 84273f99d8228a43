/*
 * Holds the data for one item slot: index, name, description, icon name, item and price type, shop
 * flag, buy and sell prices kept as strings, count and an added value. The constructor copies each
 * argument into its field, and ToString prints only Idx and Count.
 */
using System;

[Serializable]
public struct ItemSlotInfo
{
	public int Idx;
	public string Name;
	public int Arraypos;
	public string Description;
	public ENUM_GROUP.ITEMTYPE Itemtype;
	public ENUM_GROUP.PRICETYPE PriceType;
	public string IconName;
	public bool use_shop;
	public string Price;
	public string Sell_Price;
	public int Count;
	public int AddValue;
	
	public ItemSlotInfo(int idx, int count, string name, string description, string iconname,string price, string sellparice, int arraypos, ENUM_GROUP.ITEMTYPE itemtype, ENUM_GROUP.PRICETYPE pricetype, int addvalue, bool _useshop)
	{	
		Idx = idx;
		Count = count;
		Name = name;
		Description = description;
		IconName = iconname;
		Price = price;
		Sell_Price = sellparice;
		Arraypos = arraypos;
		Itemtype = itemtype;
		PriceType = pricetype;
		AddValue = addvalue;
		use_shop = _useshop;
	}
	
	public override string ToString ()
	{
		return string.Format ("Idx : {0} , Cnt : {1}", Idx, Count);
	}
}
