/*
 * Builds and edits the requirements for each target's chapters: the stat thresholds a chapter
 * needs and the style a chapter checks. create_CheckList fills CheckList with one CheckMission per
 * target from the SetMission builders. remove_Mission and remove_Style drop entries for the
 * current basic.target. isContain_Mission and isContain_Style test AManager.instance.getMission
 * rather than CheckList. Style types come from getStat, so each builder call can give different
 * styles.
 */
using ENUM_GROUP;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserInfomation_Mission {

    /// <summary>
    /// stattype and needvalue are parallel arrays matched by index. For example, Ban's chapter 8
    /// entry needs Loveliness 300 and Charm 250.
    /// </summary>
    public struct MissionInfo{
        public int chapt ;
        public USERSTATE [] stattype;
        public int[] needvalue;
        public MissionInfo(int _chapt, USERSTATE [] _needstat, int [] _needvalue)
        {
            chapt = _chapt;
            stattype = _needstat;
            needvalue = _needvalue;
        }
    }

    public struct StyleInfo
    {
        public int chapt;
        public PARTS_STYLE styletype;
        public StyleInfo (int _chapt, PARTS_STYLE _style)
        {
            chapt = _chapt;
            styletype = _style;
        }

        public override string ToString()
        {
            return string.Format("스타일쳌 : {0} , {1}",chapt, styletype);
        }
    }

    /// <summary>
    /// Both lists are references, so copies of this struct read from CheckList still share and edit
    /// the stored lists.
    /// </summary>
    public struct CheckMission
    {
        public List<MissionInfo> missionList;
        public List<StyleInfo> styleList;
        public CheckMission (List<MissionInfo> _mission, List<StyleInfo> _style)
        {
            missionList = _mission;
            styleList = _style;
        }
    }

    private IDictionary<TargetsName , CheckMission > checklist;

    public IDictionary<TargetsName,CheckMission > CheckList
    {
        // An empty dictionary is created on the first read, so the getter never returns null. If
        // CheckList is set to null, it is replaced on the next read.
        get {if(checklist == null)
            {
                checklist = new Dictionary<TargetsName, CheckMission>();
            } return checklist; }
        set { checklist = value; }
    }

    public void create_CheckList()
    {
        CheckList = new Dictionary<TargetsName, CheckMission>();
        CheckList.Add(TargetsName.Jang , SetMission_Jang());
        CheckList.Add(TargetsName.Phil , SetMission_Phi());
        CheckList.Add(TargetsName.Im , SetMission_Im());
        CheckList.Add(TargetsName.Ban , SetMission_Ban());
    }

    public CheckMission Get_TargetMission(TargetsName _target)
    {
        // Builds a new CheckMission on every call instead of reading CheckList. The style types
        // are therefore rolled again, and edits made by remove_Mission or remove_Style are not
        // reflected.
        switch (_target)
        {
            case TargetsName.Jang:
                return SetMission_Jang();

            case TargetsName.Phil:
                return SetMission_Phi();

            case TargetsName.Im:
                return SetMission_Im();

            case TargetsName.Ban:
                return SetMission_Ban();

            default:
                Debug.LogError("미션을 가져올 데이터가 없음.");
                Debug.LogError("미션을 가져올 데이터가 없음.");
                // An unknown target yields a default CheckMission whose lists are null.
                return new CheckMission();
        }
    }

    public void create_KailCheckList()
    {
        // Dictionary.Add throws if Ban is already present, for example after create_CheckList.
        CheckList.Add(TargetsName.Ban , SetMission_Ban());
    }

    /// <summary>
    /// Every target gets stat checks at chapters 4, 8, 10 and 12 and style checks at chapters 3 and
    /// 6. Only the stats and thresholds differ between the builders.
    /// </summary>
    private CheckMission SetMission_Ban()
    {

        List<MissionInfo> missionlist = new List<MissionInfo>()
                {
                    new MissionInfo(4,new USERSTATE [] {USERSTATE.Loveliness}, new int [] {150}),
                    new MissionInfo(8,new USERSTATE [] {USERSTATE.Loveliness,USERSTATE.Charm}, new int [] {300,250}),
                    new MissionInfo(10,new USERSTATE [] {USERSTATE.Loveliness,USERSTATE.Charm}, new int [] {300,250}),
                    new MissionInfo(12,new USERSTATE [] {USERSTATE.Loveliness,USERSTATE.Charm}, new int [] {300,250}),
                };

        List<StyleInfo> stylelist = new List<StyleInfo>()
                {
                    new StyleInfo(3 , getStat()),
                    new StyleInfo(6 , getStat()),
                };

           return new CheckMission(missionlist, stylelist);
    }

    private CheckMission SetMission_Im()
    {

        List<MissionInfo> missionlist = new List<MissionInfo>()
                {
                   new MissionInfo(4,new USERSTATE [] {USERSTATE.Intelligence}, new int [] {150}),
                   new MissionInfo(8,new USERSTATE [] {USERSTATE.Intelligence,USERSTATE.Stately}, new int [] {300,250}),
                   new MissionInfo(10,new USERSTATE [] {USERSTATE.Intelligence,USERSTATE.Stately}, new int [] {300,250}),
                   new MissionInfo(12,new USERSTATE [] {USERSTATE.Intelligence,USERSTATE.Stately}, new int [] {300,250}),
                };

        List<StyleInfo> stylelist = new List<StyleInfo>()
                {
                   new StyleInfo(3 , getStat()),
                   new StyleInfo(6 , getStat()),
                };

       return new CheckMission(missionlist, stylelist);
    }

    private CheckMission SetMission_Phi()
    {

        List<MissionInfo> missionlist = new List<MissionInfo>()
                {
                    new MissionInfo(4,new USERSTATE [] {USERSTATE.Stately}, new int [] {150}),
                    new MissionInfo(8,new USERSTATE [] {USERSTATE.Stately,USERSTATE.Intelligence}, new int [] {300,250}),
                    new MissionInfo(10,new USERSTATE [] {USERSTATE.Stately,USERSTATE.Intelligence}, new int [] {300,250}),
                    new MissionInfo(12,new USERSTATE [] {USERSTATE.Stately,USERSTATE.Intelligence}, new int [] {300,250}),
                };

        List<StyleInfo> stylelist = new List<StyleInfo>()
                {
                    new StyleInfo(3 , getStat()),
                    new StyleInfo(6 , getStat()),
                };

       return new CheckMission(missionlist, stylelist);
    }

    private CheckMission SetMission_Jang()
    {

        List<MissionInfo> missionlist = new List<MissionInfo>()
                {
                    new MissionInfo(4,new USERSTATE [1], new int [] {150}),
                    new MissionInfo(8,new USERSTATE [] {USERSTATE.Charm,USERSTATE.Loveliness}, new int [] {300,250}),
                    new MissionInfo(10,new USERSTATE [] {USERSTATE.Charm,USERSTATE.Loveliness}, new int [] {300,250}),
                    new MissionInfo(12,new USERSTATE [] {USERSTATE.Charm,USERSTATE.Loveliness}, new int [] {300,250}),
                };

        List<StyleInfo> stylelist = new List<StyleInfo>()
                {
                    new StyleInfo(3 , getStat()),
                    new StyleInfo(6 , getStat()),
                };

       return new CheckMission(missionlist, stylelist);
    }

    public PARTS_STYLE getStat()
    {
        // Integer Random.Range excludes the upper bound, so rnd is 2, 3 or 4 before the cast.
        int rnd = UnityEngine.Random.Range(2, 5);

        return (PARTS_STYLE)rnd;
    }

    public void remove_Mission (int chapt)
    {
        int i = 0;
        // Removes only the first mission for the chapter. RemoveAt takes effect because
        // missionList is the same List object stored in CheckList, even though the struct itself
        // is copied.
        while(i < CheckList[AManager.instance.basic.target].missionList.Count)
        {
            if(CheckList[AManager.instance.basic.target].missionList[i].chapt == chapt)
            {
                CheckList[AManager.instance.basic.target].missionList.RemoveAt(i);

                break;
            }
            i++;
        }
    }

    public void remove_Style(int chapt)
    {
        int i = 0;
        // Uses the same first-match removal as remove_Mission, on the current target's style list.
        while (i < CheckList[AManager.instance.basic.target].styleList.Count)
        {
            if (CheckList[AManager.instance.basic.target].styleList[i].chapt == chapt)
            {
                CheckList[AManager.instance.basic.target].styleList.RemoveAt(i);

                break;
            }
            i++;
        }
    }

    public bool isContain_Mission(int chapt)
    {
        // Reads getMission from AManager, so the result depends on what that holds, not on
        // CheckList.
        bool check = AManager.instance.getMission.missionList.Exists(n => n.chapt == chapt);
        return check;
    }
    public bool isContain_Style (int chapt)
    {
        bool check = AManager.instance.getMission.styleList.Exists(n => n.chapt == chapt);
        return check;
    }
}
