/*
 * Serializable data for one friend as loaded by FriendRoom_Model. The constructor stores the given
 * arrays and cinema object by reference rather than copying them, and it leaves mansList unset.
 * ManInfo is a nested value type that bundles a target name, a language name, an open flag and
 * ending flags.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Friends_BasicInfo
{
    //각 파츠 하나씩 밖으로
    //TotalStat = 각 파츠별 전체 스탯을 가지고 있음.
    public string Nickname;
    public int[] StatValue;
    public int[] TotalValue;
    public int BeautyValue;
    public float lovable;

    public ENUM_GROUP.TargetsName selectMans;         //영화관(무대) 준 맨
    public UserInfomation_CinemaLevel cinema;        //기존 영화관 데이터구조
    /// <summary>
    /// The constructor never assigns this, so it stays null unless it is set elsewhere.
    /// </summary>
    public  List<UserInfomation_CinemaLevel> mansList;
    public  int[] partslist;

    /// <summary>
    /// lovable comes before beautycnt in the parameter list, so callers must keep that order. Both
    /// are numeric, so a swap would still compile.
    /// </summary>
    public Friends_BasicInfo(string nick, int[] nowstat, int[] totalstat ,float _lovable, int beautycnt, ENUM_GROUP.TargetsName targetname, UserInfomation_CinemaLevel _cinema, int[] parts)
    {
        Nickname = nick;
        StatValue = nowstat;
        TotalValue = totalstat;
        BeautyValue = beautycnt;
        selectMans = targetname;
        cinema = _cinema;
        partslist = parts;
        lovable = _lovable;
    }

    #region
    /// <summary>
    /// As a struct, ManInfo is copied on assignment, but its Endings array is still shared between
    /// copies.
    /// </summary>
    public struct ManInfo //친구 데이터용.
    {
        public ENUM_GROUP.TargetsName Name;
        public string LanguageName; //언어 번호
        public bool isOpen;
        public bool[] Endings;

        public ManInfo(ENUM_GROUP.TargetsName name, string langname, bool isopen, bool[] endings)
        {
            Name = name;
            LanguageName = langname;
            isOpen = isopen;
            Endings = endings;
        }
    }

    #endregion
}
