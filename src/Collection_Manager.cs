using UnityEngine;
using System.Collections;
using ENUM_GROUP;
using System.Collections.Generic;

/// <summary>
/// 컬렉션 매니저
/// </summary>
public class Collection_Manager : MonoBehaviour 
{

	/// <summary>
	/// Set in Awake and cleared in Release; other classes reach the screen only through it.
	/// </summary>
	public static Collection_Manager instance;

	public SelectToggle thisToggle{ get; set; }
	public TargetsName selectTarget{ get; set; }

	public Collection_Model MODEL{ get; set; }
	public Collection_UI UI{ get; set; }

	public CListViewEventStoryList viewEventList{ get; set; }

	/// <summary>
	/// Filled once by load_StorySlot: event slots first, then extra stories, per character.
	/// </summary>
	public IDictionary<TargetsName, List<StorySlotInfo>> eventstorySlotInfo;

	/// <summary>
	/// 토글에 대한 ENUM
	/// </summary>
	public enum SelectToggle
	{
		ALBUM = 0,
		OTHERSTORY = 1,
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		instance = this;
		eventstorySlotInfo = new Dictionary<TargetsName, List<StorySlotInfo>>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	IEnumerator Start()
	{
		// viewEventList must be found before MODEL loads, since set_Target may call its Reset.
		viewEventList = transform.FindChild("UI/scroll table/otherstory table/grid").GetComponent<CListViewEventStoryList>();
		
		UI = this.transform.FindChild("UI").GetComponent<Collection_UI>();
		MODEL = this.transform.FindChild("Model").GetComponent<Collection_Model>();
		// Array lengths set the count: two event slots and three extra stories per character, five
		// in all.
		MODEL.load_StorySlot(new int[2]{1, 2}, new int[3]{1, 2, 3});
		// Builds the other-story rows (every target has the same count) and hides that table.
		viewEventList.Create(eventstorySlotInfo[TargetsName.Jang].Count);
		AManager.GetManager().SceneStack.Peek().Push(SUBMENU.COLLECTION);

		(GameManager.Instance.baseUI as GamePlay_Base).setSceneName(AManager.instance.get_CommonText(459));

		yield return StartCoroutine(Open());
	}

	/// <summary>
	/// UI를 오픈시키는 함수
	/// </summary>
	/// <returns>The open.</returns>
	public IEnumerator Open()
	{
		// Opens on Jang each time the screen opens.
		MODEL.set_Target(TargetsName.Jang);

		yield return new WaitForSeconds(0.3f);
		yield return StartCoroutine(MODEL.Open());
	}

	/// <summary>
	/// UI를 클로즈 하는 함수
	/// </summary>
	/// <returns>The open.</returns>
	public IEnumerator Close()
	{
		// Closes the UI before returning to the story screen, then destroys the screen.
		yield return StartCoroutine(MODEL.Closed());
		yield return StartCoroutine((AManager.GetManager().baseUI as GamePlay_Base).storyOpen());
		Release();
	}

	/// <summary>
	/// 스크립트 해제
	/// </summary>
	public void Release()
	{
		// Cleared first so nothing reaches this manager during teardown.
		instance = null;
		
		MODEL.Release();
		MODEL = null;
		
		UI.Release();
		UI = null;

		Destroy(this);
		Destroy(this.gameObject);
	}
}
