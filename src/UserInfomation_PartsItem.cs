/*
 * Manages owned and worn parts across several stores that must stay in step. These are the saved
 * index lists MyAllParts and MyPutOnParts, the GetPartItems list, and AManager.mapInvenPartsSort
 * grouped by item type and style. Add_PartItems copies shop data into GetPartItems and the sort
 * map, and Set_PutParts updates isPutOn in both. Remove_PartsItem deletes a part from every store,
 * including the Item_Manager list.
 */
using ENUM_GROUP;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserInfomation_PartsItem
{
    public List<int> MyAllParts = new List<int>();
    public List<int> MyPutOnParts = new List<int>();
    public IDictionary<ITEMTYPE, PartsSlotInfo> GetPutOnParts = new Dictionary<ITEMTYPE, PartsSlotInfo>();
    public IDictionary<ITEMTYPE, PartsSlotInfo> ShopPutOnParts = new Dictionary<ITEMTYPE, PartsSlotInfo>();
    public List<PartsSlotInfo> GetPartItems = new List<PartsSlotInfo>();
    public IDictionary<ITEMTYPE, PartsSlotInfo> BackUpParts = new Dictionary<ITEMTYPE, PartsSlotInfo>();

    private ITEMTYPE getItemType(ref int idx)
    {
        //아이템 타입 분류
        ITEMTYPE type = ITEMTYPE.NONE;
        // Ranges are tested in order and the first match wins; an index in no range gives NONE.
        if (idx >= AManager.HairStart && idx <= AManager.HairEnd)
        {
            type = ITEMTYPE.HAIR;
        }
        else if (idx >= AManager.FaceStart && idx <= AManager.FaceEnd)
        {
            type = ITEMTYPE.FACE;
        }
        else if (idx >= AManager.TopStart && idx <= AManager.TopEnd)
        {
            type = ITEMTYPE.TOPS;
        }
        else if (idx >= AManager.BottomStart && idx <= AManager.BottomEnd)
        {
            type = ITEMTYPE.BOTTOM;
        }
        else if (idx >= AManager.ShoesStart && idx <= AManager.ShoesEnd)
        {
            type = ITEMTYPE.SHOES;
        }
        else if (idx >= AManager.HairAccessoryStart && idx <= AManager.HairAccessoryEnd)
        {
            type = ITEMTYPE.HAIRACCESSORY;
        }
        else if (idx >= AManager.LeftHandStart && idx <= AManager.LeftHandEnd)
        {
            type = ITEMTYPE.LEFT_HAND;
        }
        else if (idx >= AManager.RightHandStart && idx <= AManager.RightHnadEnd)
        {
            type = ITEMTYPE.RIGHT_HAND;
        }

        return type;
    }

    public void Add_PartItems(int idx, bool _puton = false)
    {
        PartsSlotInfo temp;
        ITEMTYPE type = ITEMTYPE.NONE;

        type = getItemType(ref idx);

        // The shop entry supplies all the slot data; only isPutOn is set from the argument.
        temp = AManager.mapShopParts[type][idx];
        temp.isPutOn = _puton;

        // Missing type and style levels of the sort map are created before appending, so the first
        // part of a new style gets its own list.
        if (AManager.mapInvenPartsSort.ContainsKey(type))
        {
            if (AManager.mapInvenPartsSort[type].ContainsKey(temp.Style.itemstyle))
            {
                AManager.mapInvenPartsSort[type][temp.Style.itemstyle].Add(temp);
            }
            else
            {
                AManager.mapInvenPartsSort[type].Add(temp.Style.itemstyle, new List<PartsSlotInfo>());
                AManager.mapInvenPartsSort[type][temp.Style.itemstyle].Add(temp);
            }
        }
        else
        {
            AManager.mapInvenPartsSort.Add(type, new Dictionary<PARTS_STYLE, List<PartsSlotInfo>>());
            AManager.mapInvenPartsSort[type].Add(temp.Style.itemstyle, new List<PartsSlotInfo>());
            AManager.mapInvenPartsSort[type][temp.Style.itemstyle].Add(temp);
        }

        GetPartItems.Add(temp);
    }

    public void Remove_PartsItem(PartsSlotInfo info)
    {
        // Removes by info.slotindex from the Item_Manager list, which relies on that index still
        // matching the part's position there.
        Item_Manager.instance.sortPartList.RemoveAt(info.slotindex);
        MyAllParts.Remove(info.Idx);

        // FindIndex returns -1 for a part that isn't owned, and RemoveAt(-1) throws, so info must
        // be a part currently in GetPartItems.
        int ownedIndex = GetPartItems.FindIndex(x => x.Idx == info.Idx);
        GetPartItems.RemoveAt(ownedIndex);

        int Sortindex = AManager.mapInvenPartsSort[info.itemtype][info.Style.itemstyle].FindIndex(x => x.Idx == info.Idx);
        AManager.mapInvenPartsSort[info.itemtype][info.Style.itemstyle].RemoveAt(Sortindex);

        Debug.Log("아이템 [" + info.Name + "] 이 판매되었습니다.");
    }

    public PartsSlotInfo Get_Parts(int _idx)
    {
        // Find returns the type's default value when no owned part has this index.
        return GetPartItems.Find(x => x.Idx == _idx);
    }

    public void Set_PutParts(int _idx, bool _check = true)
    {
        // Negative indices are logged and skipped; other unknown indices are not checked here.
        if (_idx < 0)
        {
            Debug.LogError("잘못된 인덱스 : " + _idx);
            return;
        }
        int temp = GetPartItems.FindIndex(x => x.Idx == _idx);
        PartsSlotInfo minfo = GetPartItems[temp];
        minfo.isPutOn = _check;
        GetPartItems[temp] = minfo;

        // The sort map keeps its own entry for the part, so the flag is set there too. Without
        // this step, the two stores would disagree about what is worn.
        int tempinfosort = AManager.mapInvenPartsSort[minfo.itemtype][minfo.Style.itemstyle].FindIndex(x => x.Idx == _idx);
        minfo = AManager.mapInvenPartsSort[minfo.itemtype][minfo.Style.itemstyle][tempinfosort];
        minfo.isPutOn = _check;
        AManager.mapInvenPartsSort[minfo.itemtype][minfo.Style.itemstyle][tempinfosort] = minfo;
    }
}
