/*
 * Keeps normal item counts both as a saved list of numbers and as a runtime map from item index to
 * slot info. The map is NonSerialized and is rebuilt by UserInfomation.Load_NormalItem.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ENUM_GROUP;

[Serializable]
public class UserInfomation_NormalItem
{
    public List<int> SaveNormaldata = new List<int>();
    [NonSerialized]
    public IDictionary<int, ItemSlotInfo> GetNormalItems = new Dictionary<int, ItemSlotInfo>();

    public void set_Init(int _count = 0)
    {
        SaveNormaldata.Add(_count);
    }

    public void Add_NormalItem(int _idx, int _addvalue = 0)
    {
        //아이템정보
        ItemSlotInfo temp = AManager.instance.get_NormalItem(_idx);

        // temp is used only when the index is new; for a known index, the stored count grows
        // instead.
        temp.Count += _addvalue;

        //갯수 추가
        if (GetNormalItems.ContainsKey(_idx))
        {
            ItemSlotInfo asd = GetNormalItems[_idx];
            asd.Count += _addvalue;
            GetNormalItems[_idx] = asd;
        }
        else
        {
            //없을시 리스트에 추가
            GetNormalItems.Add(_idx, temp);
        }
    }

    public bool Remove_NormalItem(ref int _idx, int _value = 1)
    {
        try
        {
            // A missing index throws KeyNotFoundException, which is caught to return false. Counts
            // have no lower bound, so removing 3 from 2 leaves -1.
            ItemSlotInfo temp = GetNormalItems[_idx];
            temp.Count -= _value;
            GetNormalItems[_idx] = temp;
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public string get_ItemSerialize()
    {
        StringBuilder builder = new StringBuilder();

        foreach (var item in GetNormalItems)
        {
            if (builder.Length > 0)
            {
                builder.Append(",");
            }

            // Only counts are written, comma-separated in dictionary order, for example "3,0,5".
            builder.Append(item.Value.Count);
        }
        return builder.ToString();
    }
}
