/*
 * Fills a CUIListView with one text review row per entry in
 * Cinema_Manager.instance.TextReviewList. Create and AddItem only grow m_ItemList, and the list
 * view reads its length through OnGetItemCount. OnUpdateItem then reads each row's name and
 * message straight from the review list, using the row's index. Release tears down the view and
 * destroys this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class CListViewTextList : MonoBehaviour
{
	public CUIListView m_ListView = null;

	public GameObject item = null;

	/// <summary>
	/// Every element is the same item reference, so the list only serves as a row counter.
	/// </summary>
	private List<GameObject> m_ItemList = new List<GameObject>();

    public NguiAnim anim;


	
	public int Count;

	public void Create()
	{
        Count = Cinema_Manager.instance.TextReviewList.Count;

		// Count is refreshed before this check, but the view itself is built only on the first
		// call.
		if (m_ItemList.Count > 0)
		{
			return;
		}

        // The panel starts fully transparent when an animation is attached.
        if(anim != null) anim.gameObject.transform.GetComponent<UIPanel>().alpha = 0;

		Debug.Log(" 슬롯 생성.");
        Debug.LogWarning(" Cinema_Manager.instance.TextReviewList Count :" + Count);

		for (int i = 0; i < Count; ++i)
		{
            m_ItemList.Add(item);
            
		}

		// The callbacks must be assigned before Init and Reset, which query the item count and
		// fill rows.
		m_ListView.OnUpdateItem = OnUpdateItem;
		m_ListView.OnGetItemCount = OnGetItemCount;
        
        
		m_ListView.Init();
        
		m_ListView.Reset();

        
		// After Reset, every row keeps its vertical position but is moved to x = 0.
		foreach (CListViewItem item in m_ListView.m_listItem)
		{
            item.m_GameObject.transform.localPosition = VVector3.GetVector3(0f,item.m_GameObject.transform.localPosition.y,0f);
		}
	}

    public void AddItem()
    {
        m_ItemList.Add(item);
        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;

         m_ListView.Reset();

    }

	public void OnUpdateItem(int index, GameObject go)
	{
        TextViewSlot slot = go.GetComponent<TextViewSlot>();
        slot.Write(Cinema_Manager.instance.TextReviewList[index].Name, Cinema_Manager.instance.TextReviewList[index].Msg);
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
