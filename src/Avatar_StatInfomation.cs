/*
 * Shows the nickname and the four current stats as label text, and the labels themselves hold the
 * running totals. OnEnable, which runs before Start, rewrites the labels from the base values and
 * then adds every put-on part's bonus. set_AddStat and set_MinusStat parse a label, apply a part's
 * addValue and write the result back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ENUM_GROUP;
using UnityEngine;

public class Avatar_StatInfomation : MonoBehaviour
{
    #region 클래스 변수.. Work
    [Serializable]
    public class NGUILink
    {
        public UILabel nowStat;
        public UILabel[] nowStatNames;
    }
    public NGUILink gui;
    #endregion
    #region 클래스 변수.. 이전꺼
    public UILabel[] StatsLabels;//캐릭터 스탯들..
    public UILabel nicklabel;
    #endregion
    void Start()
    {
        UnityEngine.Debug.logger.Log(JalratoDebug.START, name + "/Avatar_StatInfomation");
        SetLabel();
    }
    void SetLabel()
    {
        gui.nowStat.text = AManager.instance.get_CommonText(47);
        for (int i = 0; i < gui.nowStatNames.Length; i++)
        {
            // Names use consecutive common-text ids, so four labels read ids 19 to 22.
            gui.nowStatNames[i].text = AManager.instance.get_CommonText(19 + i);
        }
    }

    #region 현재 스탯에 대한 처리
    void OnEnable()
    {
        SetStats();
        nicklabel.text = AManager.GetManager().Userinfo.basic.Nickname;
    }

    public void SetStats()
    {
        // The label order is Charm, Stately, Intelligence, Loveliness. set_AddStat indexes this
        // array by (int)UserState, so the enum's numeric order must match it.
        StatsLabels[0].text = AManager.instance.basic.CharmValue.ToString();
        StatsLabels[1].text = AManager.instance.basic.StatelyValue.ToString();
        StatsLabels[2].text = AManager.instance.basic.IntelligenceValue.ToString();
        StatsLabels[3].text = AManager.instance.basic.LovelinessValue.ToString();
        //장착하고 있는 아이템 다시 캐릭터에 적용.
        if (AManager.instance.partsitem.MyPutOnParts != null)
        {
            // Because the base values overwrite the labels first, re-enabling the panel does not
            // count bonuses twice.
            for (int i = 0; i < AManager.instance.partsitem.MyPutOnParts.Count; i++)
            {
                PartsSlotInfo info = AManager.instance.Get_Parts(AManager.instance.partsitem.MyPutOnParts[i]);
                set_AddStat(ref info);
            }
        }
    }

    public void set_AddStat(ref PartsSlotInfo info)
    {
        int result = 0;
        // Both strings go through int.Parse, which throws on non-numeric text; a label of "154"
        // with an addValue of "5" becomes "159".
        result = int.Parse(StatsLabels[(int)info.AddValue.UserState].text) + int.Parse(info.AddValue.addValue);
        StatsLabels[(int)info.AddValue.UserState].text = result.ToString();
    }

    public void set_MinusStat(PartsSlotInfo info)
    {
        int result = 0;

        result = int.Parse(StatsLabels[(int)info.AddValue.UserState].text) - int.Parse(info.AddValue.addValue);
        StatsLabels[(int)info.AddValue.UserState].text = result.ToString();
    }
    #endregion

    public string get_SaveNowStat()
    {
        string str = string.Empty;
        for (int i = 0; i < AManager.instance.basic.StatValue.Length; i++)
        {
            str += AManager.instance.basic.StatValue[i].ToString() + ",";
        }
        // Drops the trailing comma, so {3,7,2} gives "3,7,2". An empty array leaves an empty
        // string, and Remove(-1) then throws.
        str = str.Remove(str.Length - 1);
        UnityEngine.Debug.Log(str);
        return str;
    }

    public string get_SaveTotalStat()
    {
        string str = string.Empty;
        for (int i = 0; i < AManager.instance.basic.TotalValue.Length; i++)
        {
            str += AManager.instance.basic.TotalValue[i].ToString() + ",";
        }
        str = str.Remove(str.Length - 1);
        UnityEngine.Debug.Log(str);
        return str;
    }

    void OnDestroy()
    {
        for (int i = 0; i < StatsLabels.Length; i++)
        {
            StatsLabels[i] = null;
        }
        StatsLabels = null;
        nicklabel = null;
    }
}
