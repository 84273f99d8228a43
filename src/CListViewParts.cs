/*
 * Feeds a CUIListView of parts slots. The list view asks OnGetItemCount for its row count and
 * calls OnUpdateItem to fill each row from Item_Manager.instance.sortPartList. Create wires these
 * callbacks once, sets the panel's alpha to 0 and deactivates the pooled rows. Reset sizes the
 * count to the given list and re-initialises the view across two frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ENUM_GROUP;

public class CListViewParts : MonoBehaviour
{
    public enum SlotInfo { Visit, Greeting, Beauty }
    public SlotInfo slotType = SlotInfo.Visit;

    public CUIListView m_ListView;
    public GameObject item;
    /// <summary>
    /// Holds the item template once per entry; only its Count is read.
    /// </summary>
    List<GameObject> m_ItemList = new List<GameObject>();
    public NguiAnim anim;

    public void Create()
    {
        UnityEngine.Debug.logger.Log(JalratoDebug.FUNC, "Create");
        // Any entries mean setup has already happened, so Create returns without touching the
        // view.
        if (m_ItemList.Count > 0)
        {
            return;
        }
        if (anim != null)
        {
            anim.gameObject.transform.GetComponent<UIPanel>().alpha = 0;
        }
        Debug.Log(" 슬롯 생성.");
        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;
        m_ListView.Init();
        m_ListView.Reset();
        int i = 0;
        foreach (var item in m_ListView.m_listItem)
        {
            item.m_GameObject.transform.localPosition = VVector3.GetVector3(0, item.m_GameObject.transform.localPosition.y, 0);
            item.m_GameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 일단 처리용으로 놔둔다.
    /// </summary>
    public void Disable()
    {
        if (m_ListView != null)
        {
            foreach (var item in m_ListView.m_listItem)
            {
                item.m_GameObject.SetActive(false);
            }
        }
    }

    public void Reset(ref List<PartsSlotInfo> infos)
    {
        Debug.logger.Log(JalratoDebug.START, "Reset / " + Item_Manager.instance.selectParts);
        // With Other selected, the list keeps its current rows.
        if (Item_Manager.instance.selectParts == PartsLink.PARTS.Other)
        {
            return;
        }
        m_ItemList.Clear();
        for (int i = 0; i < infos.Count; i++)
        {
            m_ItemList.Add(item);
        }
        StartCoroutine(Reset_C());
    }

    IEnumerator Reset_C()
    {
        // Init and Reset run on successive frames.
        m_ListView.Init();
        yield return null;
        m_ListView.Reset();
        yield return null;
    }

    public void OnUpdateItem(int index, GameObject go)
    {
        PartsSlotObject data = go.GetComponent<PartsSlotObject>();
        Debug.Log("Index:" + index);
        // Rows come from sortPartList, not from the list given to Reset, so sortPartList must hold
        // at least that many entries in display order.
        PartsSlotInfo info = Item_Manager.instance.sortPartList[index];
        data.writePartsData(ref info, 0f, index);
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
