/*
 * Fills a CUIListView with rows of the regular gacha rates. Create fills m_ItemList with Count
 * references to the same item, which serve only as the row count, then hooks the callbacks and
 * initialises the view. OnUpdateItem copies the name and percent from infoList at each index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CListView_GachaInfomation : MonoBehaviour 
{
	public CUIListView m_ListView;
	public GameObject item;
	public NguiAnim anim;
	public int Count;

	private List<GameObject> m_ItemList = new List<GameObject>();

	public void Create()
	{
		// A non-empty list means Create has already run, so later calls return early.
		if(m_ItemList.Count > 0)
		{
			return;
		}

		if(anim != null)
		{
			anim.gameObject.transform.GetComponent<UIPanel>().alpha = 0;
		}

		Debug.Log(" 슬롯 생성.");
		for(int i = 0; i < Count; i++)
		{
			m_ItemList.Add(item);
		}
			
		m_ListView.OnUpdateItem = OnUpdateItem;
		m_ListView.OnGetItemCount = OnGetItemCount;
		m_ListView.Init();

		m_ListView.Reset();
	}

	public void OnUpdateItem(int index, GameObject go)
	{
		var image = go.GetComponent<GachaInfoObject>();
		image.write(Gacha_Manager.instance.MODEL.infoList[index]._Name, Gacha_Manager.instance.MODEL.infoList[index]._Percent);

		image.gameObject.SetActive(true);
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

		item = null;
		anim = null;

		Destroy(this);
	}
};
