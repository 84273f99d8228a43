/*
 * Builds a CUIListView with Count rows once, taking the count from m_ItemList, which is filled
 * with the item template Count times. The panel's alpha is set to 0, and the pooled rows are
 * deactivated and moved to x 0. OnUpdateItem leaves rows unchanged, and Release tears the view
 * down and removes this component.
 */
using UnityEngine;
using System.Collections.Generic;
using ENUM_GROUP;

public class CListViewSpecialIllust : MonoBehaviour
{
    public CUIListView m_ListView;
    public GameObject item;
    public int Count;
    List<GameObject> m_ItemList = new List<GameObject>();
    public NguiAnim anim;
    public void Create()
    {
        // A non-empty list means Create has already run, so calling it again does nothing.
        if (m_ItemList.Count > 0)
        {
            return;
        }
        if (anim != null)
        {
            anim.gameObject.transform.GetComponent<UIPanel>().alpha = 0;
        }
        Debug.Log(" 슬롯 생성.");
        for (int i = 0; i < Count; i++)
        {
            m_ItemList.Add(item);
        }
        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;
        m_ListView.Init();
        m_ListView.Reset();
        int i1 = 0;
        foreach (var item in m_ListView.m_listItem)
        {
            item.m_GameObject.transform.localPosition = VVector3.GetVector3(0, item.m_GameObject.transform.localPosition.y, 0);
            item.m_GameObject.SetActive(false);
        }
    }

    public void OnUpdateItem(int index, GameObject go)
    {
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
