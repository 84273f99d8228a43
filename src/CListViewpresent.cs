/*
 * Drives a CUIListView of present slots, using the same counter-list pattern as the text review
 * list. The row count comes either from a number passed to Create or from the length of a header
 * list passed to Reset. OnUpdateItem fills each slot from Present_Control.instance.headerItems by
 * index, so that array must hold at least as many entries as the count.
 */
using UnityEngine;
using System.Collections.Generic;

public class CListViewpresent : MonoBehaviour
{
    public CUIListView m_ListView = null;

    public GameObject item = null;

    private List<GameObject> m_ItemList = new List<GameObject>();

    public NguiAnim anim;



    public int Count;

    public void Create(int cnt)
    {
        // Count is stored even when the early return below skips building the view.
        Count = cnt;

        if (m_ItemList.Count > 0)
        {
            return;
        }

        if (anim != null) anim.gameObject.transform.GetComponent<UIPanel>().alpha = 0;

        Debug.Log(" 슬롯 생성.");
        Debug.LogWarning(" Cinema_Manager.instance.TextReviewList Count :" + Count);

        for (int i = 0; i < Count; ++i)
        {
            m_ItemList.Add(item);

        }

        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;


        m_ListView.Init();

        m_ListView.Reset();
    }

    public void AddItem()
    {
        m_ItemList.Add(item);
        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;

        m_ListView.Reset();

    }

    /// <summary>
    /// Rebuilds the counter from scratch. For example, five existing rows and three infos leave
    /// OnGetItemCount returning 3. The view is then reinitialized with that count.
    /// </summary>
    public void Reset(ref List<Present_Model.Save_HeaderItem> infos)
    {
        m_ItemList.Clear();

        for (int i = 0; i < infos.Count; ++i)
        {
            m_ItemList.Add(item);

        }

        m_ListView.Init();
        m_ListView.Reset();


    }

    public void OnUpdateItem(int index, GameObject go)
    {
        Debug.Log("index:" + index);
        
        PresentSlotObject slot = go.GetComponent<PresentSlotObject>();
        // Each slot object is activated before its data is written.
        slot.gameObject.SetActive(true);

        slot.Set_Slot(Present_Control.instance.headerItems[index], index);

    }

    public int OnGetItemCount()
    {
        return m_ItemList.Count;
    }

    public void Release()
    {
        m_ListView.Release();
        m_ListView = null;

        m_ItemList.Clear();
        m_ItemList = null;
        anim = null;

        Destroy(this);
    }
}
