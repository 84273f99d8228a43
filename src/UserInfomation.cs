/*
 * Holds the player's save data sections and moves item and parts data between their saved lists
 * and the live lookups. WriteBasicInfo serializes basic to AManager.BASIC_PATH. Loading pairs
 * saved counts with the ETC item table, and it rebuilds owned parts before marking the worn ones.
 * Save_PutOnParts and Reset_PutCheck keep the isPutOn flags matching MyPutOnParts.
 */
using ENUM_GROUP;

public class UserInfomation
{
    public UserInfomation_Login login;
    public UserInfomation_BasicInfo basic;
    public UserInfomation_ManInfo mans;
    public OptionData optionData;
    public int mailCount;

    public UserInfomation_NormalItem normalitems = new UserInfomation_NormalItem();
    public UserInfomation_PartsItem partsitems = new UserInfomation_PartsItem();
    public UserInfomation_CinemaLevel cinemalevel = new UserInfomation_CinemaLevel();
    public UserInfomation_Mission mission = new UserInfomation_Mission();

    public void WriteBasicInfo()
    {
        AManager.JsonSerialize(basic, AManager.BASIC_PATH);
    }

    public void WriteChangeTarget(TargetsName selecttarget)
    {
        basic.target = selecttarget;
    }

    // 전체 불러오기는 지양합니다.
    public void Load_NormalItem()
    {
        // Items are paired by position: the i-th ETC item gets the i-th saved count. With 5 ETC
        // items and 3 saved counts, only the first 3 items are added.
        for (int i = 0; i < AManager.mapItemlist[ITEMTYPE.ETC].Count; i++)
        {            
            if(normalitems.SaveNormaldata.Count > i)
            {
                normalitems.Add_NormalItem(AManager.mapItemlist[ITEMTYPE.ETC][i].Idx, normalitems.SaveNormaldata[i]);
            }
        }
        UnityEngine.Debug.Log(AManager.GetManager().Userinfo.normalitems.get_ItemSerialize());
    }

    //보유한 파츠 아이템만 추가..
    public void Load_PartsItem()
    {
        for (int i = 0; i < partsitems.MyAllParts.Count; i++)
        {
            partsitems.Add_PartItems(partsitems.MyAllParts[i]);
        }
        //착용중이면 착용상태 체크..
        for (int i = 0; i < partsitems.MyPutOnParts.Count; i++)
        {
            partsitems.Set_PutParts(partsitems.MyPutOnParts[i], true);
        }
    }

    //파츠 착용정보만 불러오고 
    public void Load_PutOnParts(Mode mode = Mode.InGame)
    {
        partsitems.GetPutOnParts.Clear();
        //착용중인 파츠가 있으면 착용
        for (int i = 0; i < partsitems.MyPutOnParts.Count; i++)
        {
            Avata_Manager.instance.setEquip(partsitems.Get_Parts(partsitems.MyPutOnParts[i]), ref partsitems.GetPutOnParts, mode);
        }
        // The snapshot goes into a separate dictionary, so later adds or removals in GetPutOnParts
        // leave BackUpParts unchanged.
        partsitems.BackUpParts = new System.Collections.Generic.Dictionary<ITEMTYPE, PartsSlotInfo>(partsitems.GetPutOnParts);
    }

    public void Save_PutOnParts()
    {
        // Flags for the old worn list are cleared before that list is replaced, so parts that are
        // no longer worn lose their flag.
        Reset_PutCheck(false);
        partsitems.MyPutOnParts.Clear();
        foreach (var item in partsitems.GetPutOnParts)
        {
            partsitems.MyPutOnParts.Add(item.Value.Idx);
        }
        Reset_PutCheck(true);
    }

    //착용중인 파츠에대해 착용체크..
    public void Reset_PutCheck(bool check)
    {
        for (int i = 0; i < partsitems.MyPutOnParts.Count; i++)
        {
            partsitems.Set_PutParts(partsitems.MyPutOnParts[i], check);
        }
    }
}
