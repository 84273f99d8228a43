/*
 * Holds a user's basic profile: ids, names, currencies, hearts, pens, stats and login type. The
 * constructor copies the four base and four total stats into named fields and into separate backup
 * copies, and splits the heart string into a count and a charge time. set_Stat replaces either
 * stat set later. The named stat fields and backups are NonSerialized, so after serialization only
 * the StatValue and TotalValue arrays carry the stats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
//기본정보
[System.Serializable ]
public class UserInfomation_BasicInfo 
{
	public string id;
    public string uId;
	public string Nickname;
	public string Charactername;
	public int Coins;//유저의 돈.
	public int Cash;//유저의 케쉬.
    public int Heart;
	public int InvenMax;
    public int Pen;
    public int[] StatValue; //스텟
    public int[] TotalValue;//스텟 토탈
    public int BeautyValue;
    public ENUM_GROUP.TargetsName target;
    public string chargeTime;//장전 시간.
    public int MAX_CHARGETIME;

    public List<string> Beauty_List;
    public bool isReview;
    public ENUM_GROUP.Login_Type logintype;
    [NonSerialized]
	public int CharmValue;//유저의 매력치.
	[NonSerialized]
	public int StatelyValue;//유저의 품격.
	[NonSerialized]
	public int IntelligenceValue;//유저의 지능.
	[NonSerialized]
	public int LovelinessValue;//유저의 호감도.
	[NonSerialized]
	public int totalCharmValue;//유저의 매력치.
	[NonSerialized]
	public int totalStatelyValue;//유저의 품격.
	[NonSerialized]
	public int totalIntelligenceValue;//유저의 지능.
	[NonSerialized]
	public int totalLovelinessValue;//유저의 호감도.

    //기존 스탯
    [NonSerialized]
    public int[] backupNowStat;//유저의 스탯들
    //토탈스탯
    [NonSerialized]
    public int[] backupTotalStat;//유저의 스탯들






	
	/// <summary>
	/// Both stat arrays need at least four entries, in the order charm, stately, intelligence,
	/// loveliness. heart must look like "count:time"; for example, "5:300" gives Heart 5 and
	/// chargeTime "300". A string without a colon makes full[1] out of range.
	/// </summary>
	public UserInfomation_BasicInfo(string _id,string uid, string _nickname, string _charactername, ENUM_GROUP.TargetsName _target ,int _coins, int _cash, int[] _statvalues, int[] _totalstates, string heart, int pen, int invenmax, int beauty,bool review,  ENUM_GROUP.Login_Type _logintype)
	{
		id = _id;
        uId = uid;
		Nickname = _nickname;
		Charactername = _charactername;
		Coins = _coins; 
		Cash = _cash;
		target = _target;
		CharmValue = _statvalues[0];
		StatelyValue = _statvalues[1];
		IntelligenceValue = _statvalues[2];
		LovelinessValue = _statvalues[3];
		// StatValue and TotalValue share the caller's arrays. The backups below are fresh copies,
		// so later edits to those arrays do not reach them.
		StatValue = _statvalues;
        TotalValue = _totalstates;

        BeautyValue = beauty;

		//누적스텟
		totalCharmValue = _totalstates[0];
		totalStatelyValue = _totalstates[1];
		totalIntelligenceValue = _totalstates[2];
		totalLovelinessValue = _totalstates[3];

        Beauty_List = new List<string>();




        backupNowStat = new int[] { _statvalues[0], _statvalues[1], _statvalues[2], _statvalues[3] };

        backupTotalStat = new int[] { _totalstates[0], _totalstates[1], _totalstates[2], _totalstates[3] };




        string[] full = heart.Split(':');
        
        Heart = int.Parse(full[0]);
        chargeTime = full[1];

        Pen = pen;
        InvenMax = invenmax;
        // Starts at 0. The story menu countdown restarts from this value, and with 0 it ends after
        // adding one heart.
        MAX_CHARGETIME = 0;

        isReview = review;
        logintype = _logintype;
    }
    


    void ChargeTime()
    {

    }

    /// <summary>
    /// Zeroes only the four current stats; the totals, arrays and backups keep their values.
    /// </summary>
    public void Clear()
    {
        CharmValue = IntelligenceValue = StatelyValue = LovelinessValue = 0;
    }

    public void set_PenUse(int usecnt = 1)
    {
        // Subtracts from the pen count of the user held by AManager, not from this instance's own
        // field, and no lower bound is checked.
        AManager.GetManager().Userinfo.basic.Pen -= usecnt;
    }


    /// <summary>
    /// Pass null for either argument to keep that set. A non-null array needs four entries and is
    /// stored by reference.
    /// </summary>
    public void set_Stat(int[] n = null , int[] t = null )
    {
        if(null != n)
        {
            CharmValue = n[0];
            StatelyValue = n[1];
            IntelligenceValue = n[2];
            LovelinessValue = n[3];
            StatValue = n;
        }
        if (null != t)
        {
            totalCharmValue  = t[0];
            totalStatelyValue = t[1];
            totalIntelligenceValue = t[2];
            totalLovelinessValue = t[3];
            TotalValue = t;
        }
    }
}
