using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using esLibs;
using DocsPin;
using ENUM_GROUP;

/// <summary>
/// 컬렉션 이벤트를 개별적으로 조종하는 클래스
/// </summary>
public class CListViewEventStoryList : MonoBehaviour
{	
	/// <summary>
	/// 리스트뷰 관리자
	/// </summary>
	public CUIListView m_ListView;
	
	/// <summary>
	/// 그리드에 바인딩될 인스턴트 프리팹
	/// </summary>
	public GameObject item;

	/// <summary>
	/// 각각의 공간에 대한 리스트 아이템 번호 리스트
	/// </summary>
	private List<GameObject> m_ItemList = new List<GameObject>();

	/// <summary>
	/// 이벤트컬렉션에 사용할 아틀라스
	/// </summary>
	public UIAtlas eventStoryAtlas;

	/// <summary>
	/// 란스 이벤트 컬렉션에 사용할 아틀라스
	/// </summary>
	public UIAtlas lanceStoryAtlas;

	/// <summary>
	/// 레이 이벤트 컬렉션에 사용할 아틀라스
	/// </summary>
	public UIAtlas reyStoryAtlas;

	/// <summary>
	/// 체스 이벤트 컬렉션에 사용할 아틀라스
	/// </summary>
	public UIAtlas chessStoryAtlas;

	/// <summary>
	/// 카일 이벤트 컬렉션에 사용할 아틀라스
	/// </summary>
	public UIAtlas kailStoryAtlas;

	/// <summary>
	/// The event count.
	/// </summary>
	public int Count{ get; set; }

	/// <summary>
	/// Loads the atlases as a coroutine; Create may run before this finishes.
	/// </summary>
	IEnumerator Start()
	{
		Debug.logger.Log(JalratoDebug.START, this.name + "/" +  "CListViewEventStoryList");
		
		// The event atlas is shared by every character; the other four are picked by the selected
		// target.
		eventStoryAtlas = Resources.Load<UIAtlas>("Atlas/Kiss slot event Atlas");
		lanceStoryAtlas = Resources.Load<UIAtlas>("Atlas/Kiss EventSlot Lance Atlas");
		reyStoryAtlas = Resources.Load<UIAtlas>("Atlas/Kiss EventSlot Rey Atlas");
		chessStoryAtlas = Resources.Load<UIAtlas>("Atlas/Kiss EventSlot Chess Atlas");
		kailStoryAtlas = Resources.Load<UIAtlas>("Atlas/Kiss EventSlot Kail Atlas");
		
		Resources.UnloadUnusedAssets();
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Adds cnt entries so OnGetItemCount returns cnt; repeated calls add more without clearing.
	/// </summary>
	public void Create(int cnt)
	{
		Debug.Log(" 슬롯 생성.");

		// Every entry is the same prefab; the list only sets the item count.
		for(int i=0; i < cnt; i++)
		{
			m_ItemList.Add(item);
		}

		this.m_ListView.OnUpdateItem = OnUpdateItem;
		this.m_ListView.OnGetItemCount = OnGetItemCount;
		this.m_ListView.Init();

		m_ListView.Reset();

		// Hides the parent after building, so the list starts hidden until its toggle is shown.
		this.transform.parent.gameObject.SetActive(false);
	}

	public void Reset()
	{
		this.m_ListView.Refresh();
	}

	/// <summary>
	/// 리스트 아이템 컨트롤러 갱신 함수
	/// </summary>
	/// <param name="index">아이템의 일련번호</param>
	/// <param name="go">아이템 객체</param>
	public void OnUpdateItem(int index, GameObject go)
	{
		Debug.Log("index: " + index);

		// 현재 선택된 캐릭터의 idx번째 정보를 가져옴.
		StorySlotInfo mInfo = Collection_Manager.instance.eventstorySlotInfo[Collection_Manager.instance.selectTarget][index];
		// 가져온 몇 번쨰 번호의 프리팹을 가리킴.
		OtherStorySlot os = go.GetComponent<OtherStorySlot>();

		// Event slots use the shared atlas; only extra stories use the character's own atlas.
		if(mInfo.eventtype == OtherStorySlot.SlotType.EVENT)
		{
			os.Write(ref eventStoryAtlas, ref mInfo, true);
		}
		else
		{
			// A target with no case below leaves the slot unwritten.
			switch(Collection_Manager.instance.selectTarget)
			{
				case TargetsName.Jang:
					os.Write(ref lanceStoryAtlas, ref mInfo, true);
					break;
				case TargetsName.Im:
					os.Write(ref chessStoryAtlas, ref mInfo, true);
					break;

				case TargetsName.Ban:
					os.Write(ref kailStoryAtlas, ref mInfo, true);
					break;

				case TargetsName.Phil:
					os.Write(ref reyStoryAtlas, ref mInfo, true);
					break;

			}
		}

	}

	/// <summary>
	/// 현재 보여지는 아이템의 사이즈
	/// </summary>
	/// <returns></returns>
	public int OnGetItemCount()
	{
		// This count comes from Create, not from the slot data, so the two must agree.
		return m_ItemList.Count;
	}

	/// <summary>
	/// 리소스 반납
	/// </summary>
	public void Release()
	{		
		m_ListView.Release();
		m_ListView = null;

		m_ItemList.Clear();
		m_ItemList = null;
		
		Destroy(this);
	}

}
