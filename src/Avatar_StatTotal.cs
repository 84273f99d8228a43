/*
 * Displays the four total stats, using common text 204 as the heading and ids from 19 upward as
 * stat names, in the order Charm, Stately, Intelligence, Loveliness. Awake publishes the component
 * through the static instance, which OnDestroy clears, so other code can refresh the live panel
 * with SetStats or blank it with Clear.
 */
using System;
using System.Diagnostics;
using ENUM_GROUP;
using UnityEngine;

public class Avatar_StatTotal : MonoBehaviour
{
    #region 클래스 변수.. Work
    [Serializable]
    public class NGUILink
    {
        public UILabel totalStat;
        public UILabel[] totalStatNames;
    }
    public NGUILink gui;
    #endregion
    #region 클래스변수.. 이전꺼
    public UILabel[] StatsLabels;//캐릭터 스탯들..
    public static Avatar_StatTotal instance;
    #endregion

    void Awake()
    {
        // Only the most recently awakened instance is reachable through this field.
        instance = this;
    }

    void Start()
    {
        UnityEngine.Debug.logger.Log(JalratoDebug.START, name + "/Avatar_StatTotal");
        SetLabel();
        SetStats();
    }
    void SetLabel()
    {
        gui.totalStat.text = AManager.instance.get_CommonText(204);
        for (int i = 0; i < gui.totalStatNames.Length; i++) 
        {
            gui.totalStatNames[i].text = AManager.instance.get_CommonText(19 + i);
        }
    }
    #region 갱신 스탯을 따로 정리..
    public void SetStats()
    {
        StatsLabels[0].text = AManager.instance.basic.totalCharmValue.ToString();
        StatsLabels[1].text = AManager.instance.basic.totalStatelyValue.ToString();
        StatsLabels[2].text = AManager.instance.basic.totalIntelligenceValue.ToString();
        StatsLabels[3].text = AManager.instance.basic.totalLovelinessValue.ToString();
    }
    #endregion

    public void Clear()
    {
        // Clear writes empty strings; these labels are not parsed back anywhere in this class.
        StatsLabels[0].text = string.Empty;
        StatsLabels[1].text = string.Empty;
        StatsLabels[2].text = string.Empty;
        StatsLabels[3].text = string.Empty;
    }

    void OnDestroy()
    {
        instance = null;
        for (int i = 0; i < StatsLabels.Length; i++)
        {
            StatsLabels[i] = null;
        }
        StatsLabels = null;
        Destroy(this);
    }
}
