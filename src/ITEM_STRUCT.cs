using System;
using UnityEngine;

/// <summary>
/// Value type: assignment copies it, so edits to a copy never reach the stored item.
/// </summary>
public struct ITEM_STRUCT
{
    public ENUM_GROUP.ITEMTYPE Type;    // 아이템 종류1
    public string Name;             // 이름
    public int Index;               // 테이블 인덱스 ==item table == parts table
    /// <summary>
    /// Text, as in IItemBase and PartsSlotInfo; parse before arithmetic.
    /// </summary>
    public string Price;            // 가격
    public string Image;            // 아이템 이미지
    public string Icon;             // 리스트 상에 보이는 아이콘의 텍스쳐 이름
    public string Description;      // 아이템에 대한 설명
    public ENUM_GROUP.PRICETYPE Pricetype;  // 가격 종류의 타입
    public DateTime BuydateTime;    // 구입시 구매일자
    public int Count;               // 구입 시 구매한 갯수
}
