/*
 * Serializable description of one parts slot. It holds shop data, textures and the bundle name,
 * plus flags for shop open, worn and preview state.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public struct PartsSlotInfo
{
    public int Idx;
    public string Name;
    public string Description;
    public ENUM_GROUP.ITEMTYPE itemtype;
    public ENUM_GROUP.PRICETYPE priceType;
    public string iconName;
    /// <summary>
    /// Prices are strings, so any arithmetic needs parsing first.
    /// </summary>
    public string Price;
    public string Sell_Price;               // 판매가
    public string Tex1;
    public string Tex2;
    public bool isShopOpen;
    public int slotindex;
    public bool isPutOn;
    public string textureName;      // 노출할 텍스쳐(썸네일) 이름
    public string bundle;           // 번들 파일
    /// <summary>
    /// Nested structs are copied along with the slot, so changing a copy leaves the source
    /// unchanged.
    /// </summary>
    public ItemAddValue AddValue;       // 아이템 강화시 수치 적용
    public ItemStyle Style;
    public bool preView;                // 프리뷰 여부

}
