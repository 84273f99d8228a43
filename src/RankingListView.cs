/*
 * Feeds a recycling list view with ranking rows. Create sets the row count and hooks the view's
 * callbacks, and the view then calls OnGetItemCount and OnUpdateItem; OnUpdateItem fills each
 * visible slot from the Ranking_Manager rankList entry at the same index.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.EventSystems;


public class RankingListView : MonoBehaviour
{

    public CUIListView m_ListView;

    public GameObject item;

    /// <summary>   	
    /// Item cache 
    /// </summary>
    List<GameObject> m_ItemList = new List<GameObject>();

    private int Count;

    /// <summary>
    /// m_ItemList is filled with cnt references to the same item prefab only on the first call, and
    /// its size is what OnGetItemCount reports; Create(5) followed by Create(8) still reports 5
    /// rows.
    /// </summary>
    public void Create(ref int cnt)
    {
        this.Count = cnt;
        if (m_ItemList.Count > 0)
            return;

        Debug.Log(" 슬롯 생성.");

        for (int i = 0; i < Count; ++i)
        {
            m_ItemList.Add(this.item);
        }

        m_ListView.OnUpdateItem = OnUpdateItem;

        m_ListView.OnGetItemCount = OnGetItemCount;

        m_ListView.Init();

        m_ListView.Reset();
    }


    public void Reset()
    {

        m_ListView.Refresh();

    }

    public void OnUpdateItem(int index, GameObject go)
    {
        Debug.Log("index: " + index);
        RankingSlotObject objc = go.GetComponent<RankingSlotObject>();

        objc.Write(Ranking_Manager.instance.MODEL.rankList[index]);
    }

    public int OnGetItemCount()
    {
        return m_ItemList.Count;
    }

    #region release

    /// <summary>
    /// 해제 함수
    /// </summary>
    public void Release()
    {
        m_ListView.Release();
        m_ListView = null;
        m_ItemList.Clear();
        m_ItemList = null;

        Destroy(this);
    }
    #endregion
}
