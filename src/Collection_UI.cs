/*
 * Drives the collection screen. Awake finds child buttons by hierarchy path and binds their click
 * handlers by method name. It also gathers the NguiAnim components that UIOpen and UIClosed move
 * in and out. Start fills the labels from common text ids. The tab handlers switch between the
 * album and other-story tables and record the choice in Collection_Manager.instance.thisToggle.
 * The target handlers pass a TargetsName to the model and change the name label. Release clears
 * the handlers and removes only this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using ENUM_GROUP;

public class Collection_UI : MonoBehaviour 
{
	/// <summary>
	/// Each access reads through the Collection_Manager singleton, so MODEL always follows whatever
	/// model the manager holds at that moment.
	/// </summary>
	private Collection_Model MODEL { get{ return Collection_Manager.instance.MODEL; } }

	/// <summary>
	/// Filled in the inspector. SetLabel writes every element of the target and side arrays but
	/// writes buttonEnding and buttonEndLock by index 0 to 2, so those two need at least three
	/// elements.
	/// </summary>
	[System.Serializable]
	public class NGUILink
	{
		public UILabel[] buttonAlbum;
		public UILabel[] buttonOtherStory;
		public UILabel[] buttonTarget0;
		public UILabel[] buttonTarget1;
		public UILabel[] buttonTarget2;
		public UILabel[] buttonTarget3;
		public UILabel[] buttonEnding;
		public UILabel[] buttonEndLock;
	};
	public NGUILink gui;

	private UIButton albumButton;
	private UIButton otherstoryButton;
	private UIButton ransButton;
	private UIButton reyButton;
	private UIButton chessButton;
	private UIButton kailButton;

	private UIButton backButton;
	public UITexture illrustTexture {get; set;}
	private UIButton illrustButton;
	public NguiAnim illrustAnim {get; set;}

	public AlbumEndingSlot[] endingSlots {get; set;}

	/// <summary>
	/// uiAnims is moved in by UIOpen and out by UIClosed, while endingslotAnims is only moved in.
	/// </summary>
	NguiAnim[] uiAnims;
	NguiAnim[] endingslotAnims {get; set;}

	UILabel nameLabel;
	void Awake()
	{
		// If a path no longer matches the hierarchy, FindChild returns null and the GetComponent
		// call throws a NullReferenceException.
		albumButton = transform.FindChild("side buttons/album/album button").GetComponent<UIButton>();
		otherstoryButton = transform.FindChild("side buttons/other story/other story button").GetComponent<UIButton>();

		ransButton = transform.FindChild("target buttons/targets grid/Lance/lance").GetComponent<UIButton>();
		reyButton = transform.FindChild("target buttons/targets grid/Rey/rey").GetComponent<UIButton>();
		chessButton = transform.FindChild("target buttons/targets grid/Chess/chess").GetComponent<UIButton>();
		kailButton = transform.FindChild("target buttons/targets grid/Kail/kail").GetComponent<UIButton>();
		backButton = transform.FindChild("back button/backbutton").GetComponent<UIButton>();

		// EventDelegate binds by method name string, so renaming a handler also requires changing
		// its string here.
		albumButton.onClick.Add(new EventDelegate(this, "onClicked_Album"));
		otherstoryButton.onClick.Add(new EventDelegate(this, "onClicked_otherStory"));
		ransButton.onClick.Add(new EventDelegate(this, "onClicked_Lance"));
		reyButton.onClick.Add(new EventDelegate(this, "onClicked_Rey"));
		chessButton.onClick.Add(new EventDelegate(this, "onClicked_Chess"));
		kailButton.onClick.Add(new EventDelegate(this, "onClicked_Kail"));

		backButton.onClick.Add(new EventDelegate(this, "onClicked_BackButton"));

		illrustTexture = transform.FindChild("illrust panel/Texture").GetComponent<UITexture>();
		illrustTexture.mainTexture = null;
		// The illustration panel itself is the button. A touch anywhere on it runs
		// onClicked_illrustTouch, and it starts inactive.
		illrustButton = transform.FindChild("illrust panel").GetComponent<UIButton>();
		illrustButton.onClick.Add(new EventDelegate (this, "onClicked_illrustTouch"));
		illrustAnim = illrustButton.GetComponent<NguiAnim>();
		illrustAnim.gameObject.SetActive(false);

		// Holds the root, BG, all seven buttons and the scroll table. The ending slots sit under
		// the scroll table path.
		uiAnims = new NguiAnim[]{
			GetComponent<NguiAnim>(),
			transform.FindChild("BG").GetComponent<NguiAnim>(),

			albumButton.GetComponent<NguiAnim>(),
			otherstoryButton.GetComponent<NguiAnim>(),
			ransButton.GetComponent<NguiAnim>(),
			reyButton.GetComponent<NguiAnim>(),
			chessButton.GetComponent<NguiAnim>(),
			kailButton.GetComponent<NguiAnim>(),
			backButton.GetComponent<NguiAnim>(),
			transform.FindChild("scroll table").GetComponent<NguiAnim>()

		};

		// Slots are kept in order bad, normal, happy, true.
		endingSlots = new AlbumEndingSlot[]
		{
			transform.FindChild("scroll table/album table/bad/bad end").GetComponent<AlbumEndingSlot>(),
			transform.FindChild("scroll table/album table/normal/normal end").GetComponent<AlbumEndingSlot>(),
			transform.FindChild("scroll table/album table/happy/happy end").GetComponent<AlbumEndingSlot>(),
			transform.FindChild("scroll table/album table/true/true end").GetComponent<AlbumEndingSlot>(),
		};

		// The array size is fixed at 4 to match endingSlots, but the loop runs over
		// endingSlots.Length, so adding a slot requires growing this array.
		endingslotAnims = new NguiAnim[4];
		for(int i = 0; i < endingSlots.Length; i++)
		{
			endingslotAnims[i] = endingSlots[i].GetComponent<NguiAnim>();
		}

		// The two tables are always toggled opposite each other by the tab handlers. Album is
		// shown first.
		albumTable = transform.FindChild("scroll table/album table").gameObject;
		otherstoryTable = transform.FindChild("scroll table/otherstory table").gameObject;

		albumTable.SetActive(true);
		nameLabel = transform.FindChild("scroll table/UI/name Label").GetComponent<UILabel>();
		// The text lookup is guarded by AManager.commonText. Id 268 is the same one
		// onClicked_Lance uses, so the default name matches that target.
		if(AManager.commonText != null)
		{
			nameLabel.text = AManager.instance.get_CommonText(268);
		}
	}

	GameObject albumTable;
	GameObject otherstoryTable;

	void Start()
	{
		Debug.logger.Log(JalratoDebug.START, gameObject.name + "/Collection_UI");
		// Runs in Start, after Awake, so all references are resolved before any label text is
		// written.
		SetLabel();
	}

	void SetLabel()
	{
		// Label
		// Left
		for(int i = 0; i < gui.buttonAlbum.Length; i++)
		{
			gui.buttonAlbum[i].text = AManager.instance.get_CommonText(7);
		}
		for(int i = 0; i < gui.buttonOtherStory.Length; i++)
		{
			gui.buttonOtherStory[i].text = AManager.instance.get_CommonText(267);
		}

		// Top
		for(int i = 0; i < gui.buttonTarget0.Length; i++)
		{
			gui.buttonTarget0[i].text = AManager.instance.get_CommonText(274);
		}
		for(int i = 0; i < gui.buttonTarget1.Length; i++)
		{
			gui.buttonTarget1[i].text = AManager.instance.get_CommonText(277);
		}
		for(int i = 0; i < gui.buttonTarget2.Length; i++)
		{
			gui.buttonTarget2[i].text = AManager.instance.get_CommonText(276);
		}
		for(int i = 0; i < gui.buttonTarget3.Length; i++)
		{
			gui.buttonTarget3[i].text = AManager.instance.get_CommonText(275);
		}

		// Album
		// no end
		gui.buttonEnding[0].text = AManager.instance.get_CommonText(456) + " " + AManager.instance.get_CommonText(460); // 배드 엔딩
		// Each ending label joins two text entries with a space. buttonEndLock below gets exactly
		// the same three pairs as buttonEnding.
		gui.buttonEnding[1].text = AManager.instance.get_CommonText(368) + " " + AManager.instance.get_CommonText(460); // 노말 엔딩
		gui.buttonEnding[2].text = AManager.instance.get_CommonText(370) + " " + AManager.instance.get_CommonText(460); // 해피 엔딩

		// end
		gui.buttonEndLock[0].text = AManager.instance.get_CommonText(456) + " " + AManager.instance.get_CommonText(460);
		gui.buttonEndLock[1].text = AManager.instance.get_CommonText(368) + " " + AManager.instance.get_CommonText(460);
		gui.buttonEndLock[2].text = AManager.instance.get_CommonText(370) + " " + AManager.instance.get_CommonText(460);
	}

	//@시작, 종료 함수-----------------------------------
	public IEnumerator UIOpen()
	{
		{
			// All ui and ending-slot animations start in the same frame. After 0.3 s,
			// onClicked_Album selects the album tab and reapplies the current target.
			int i = 0;
			while(i < uiAnims.Length)
			{
				uiAnims[i].MoveIn();
				i += 1;
			}
		}
		{
			int i = 0;
			while(i < endingslotAnims.Length)
			{
				endingslotAnims[i].MoveIn();
				i += 1;
			}
		}

		yield return new WaitForSeconds(0.3f);
		onClicked_Album();
	}

	public IEnumerator UIClosed()
	{
		// Only uiAnims are moved out here. The wait lets a caller that yields on this coroutine
		// resume after 0.3 s.
		int i = 0;
		while(i < uiAnims.Length)
		{
			uiAnims[i].MoveOut();
			i += 1;
		}

		yield return new WaitForSeconds(0.3f);
	}
	
	//@ 버튼 관련 함수-----------------------------------
	void onClicked_Album()
	{
		// Every click handler in this class begins with cameraColliderDelay(0.5f).
		AManager.instance.cameraColliderDelay(0.5f);
		Debug.Log("앨범 클릭");
		otherstoryTable.SetActive(false);
		albumTable.SetActive(true);

		// Reapplies Collection_Manager.instance.selectTarget through set_Target whenever the album
		// tab is opened.
		Collection_Manager.instance.thisToggle = Collection_Manager.SelectToggle.ALBUM;
		MODEL.set_Target(Collection_Manager.instance.selectTarget);
	}

	void onClicked_otherStory()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		Debug.Log("번외 스토리 클릭");
		otherstoryTable.SetActive(true);
		albumTable.SetActive(false);

		// The other-story tab does not touch the target. Instead it resets viewEventList so the
		// event list is rebuilt.
		Collection_Manager.instance.thisToggle = Collection_Manager.SelectToggle.OTHERSTORY;

		// 번외 이벤트 갱신.
		Collection_Manager.instance.viewEventList.Reset();
	}

	void onClicked_Lance()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		Debug.Log("란스 클릭");
		// Each target handler pairs a TargetsName with a name text id: Lance→Jang/268,
		// Rey→Phil/271, Chess→Im/270, Kail→Ban/269.
		MODEL.set_Target(TargetsName.Jang);
		if(AManager.commonText != null)
		{
			nameLabel.text = AManager.instance.get_CommonText(268);
		}
	}

	void onClicked_Rey()
	{
		AManager.instance.cameraColliderDelay(0.5f);

		Debug.Log("레이 클릭");
		MODEL.set_Target(TargetsName.Phil);
		if(AManager.commonText != null)
		{
			nameLabel.text = AManager.instance.get_CommonText(271);
		}
	}

	void onClicked_Chess()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		Debug.Log("체스 클릭");
		MODEL.set_Target(TargetsName.Im);
		if(AManager.commonText != null)
		{
			nameLabel.text = AManager.instance.get_CommonText(270);
		}
	}

	void onClicked_Kail()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		Debug.Log("카일 클릭");
		MODEL.set_Target(TargetsName.Ban);
		if(AManager.commonText != null)
		{
			nameLabel.text = AManager.instance.get_CommonText(269);
		}
	}

	void onClicked_BackButton()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		Debug.Log("뒤로가기 클릭");
		AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);
	}

	// 일러스트 이벤트
	public void onClicked_illrustTouch()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		Debug.Log("일러스트 터치.");
		// The panel is deactivated 0.5 s later through Invoke by name, so the move-out can play
		// first.
		illrustAnim.MoveOut();
		Invoke("illrustDisable", 0.5f);
	}

	void illrustDisable()
	{
		illrustAnim.gameObject.SetActive(false);
	}

	public void Release()
	{
		// Handlers are cleared before the references are nulled. Destroy(this) removes only this
		// component, not its GameObject.
		albumButton.onClick.Clear();
		otherstoryButton.onClick.Clear();
		backButton.onClick.Clear();
		ransButton.onClick.Clear();
		reyButton.onClick.Clear();
		chessButton.onClick.Clear();
		kailButton.onClick.Clear();

		albumButton = otherstoryButton = ransButton = reyButton = chessButton = kailButton = backButton = null;

		illrustTexture.mainTexture = null;
		illrustTexture = null;

		illrustButton.onClick.Clear();
		illrustButton = null;
		illrustAnim = null;

		for(int i=0 ; i<uiAnims.Length ; ++i)
		{
			uiAnims[i] = null;
		}
		uiAnims = null;

		for(int i=0 ; i<endingSlots.Length ; ++i)
		{
			endingSlots[i] = null;
		}
		endingSlots = null;

		for(int i=0 ; i<endingslotAnims.Length ; ++i)
		{
			endingslotAnims[i] = null;
		}
		endingslotAnims = null;

		nameLabel = null;

		Destroy(this);
	}
};
