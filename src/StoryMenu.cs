/*
 * Runs the story-mode menu panel: it caches its model and UI children, builds the fourteen cinema
 * slots, scrolls the book list to the current chapter when enabled, and fades in or out around the
 * model's own open and close coroutines. A queue shows at most one sub-panel at a time, so pushing
 * a new one closes the current one. Closing first closes any open sub-panel. Only when none is
 * open does it fade out, return to the parent's view and tear everything down through Release,
 * which also clears the static instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoryMenu : NguiAnimBase
{
	public static StoryMenu instance;

	public  Queue<SubPanel> queue;

	private GamePlay_Base parent;

	public	GamePlay_Base	Parent
	{
		get
		{
			if (parent == null)
			{
				parent = AManager.GetManager().GetComponent<GamePlay_Base>();
			}
			return parent;
		}
	}
		
	private StoryMenu_Model		model;
	public	StoryMenu_Model		MODEL
	{
		get		{   return model;   }
		set		{   model = value;  }
	}

	private StoryMenu_UI			ui;
	public	StoryMenu_UI			UI
	{
		get		{   return ui;  }
		set		{   ui = value; }
	}

	public	UIPanel				thisPanel;

	public	CinemaStoryHandler[]		cinemaslot;

	public	UserInfomation_CinemaLevel.Cinmelevel cinemaLevel;

	private	float					offset;

	public	UIScrollView			ScrollView;

	void Awake()
	{	
		instance		= this;	
		thisPanel.alpha = 0f;
		queue 			= new Queue<SubPanel>(1);

		MODEL			= transform.FindChild("Model").GetComponent<StoryMenu_Model>();
		UI 				= transform.FindChild("UI").GetComponent<StoryMenu_UI>();
		ScrollView		= transform.FindChild("UI/Book List/Scroll View").GetComponent<UIScrollView>();
	}

	void Start()
	{
		// Children Cinema 0 to Cinema 13 must exist under the grid, or FindChild returns null and
		// this line throws.
		cinemaslot 	= new CinemaStoryHandler[14];

		for (int i = 0; i < cinemaslot.Length; ++i)
		{
			cinemaslot[i] = UI.transform.FindChild("Book List/Scroll View/Grid/Cinema " + i).GetComponent<CinemaStoryHandler>();
		}

		DataManager.Instance.target.SetPenCost();

		Time.timeScale	= 1f;
	}

	/// <summary>
	/// Maps a chapter to the book list's vertical scroll offset; values not listed, such as 14,
	/// return 0.
	/// </summary>
	private int Get_Position(int idx)
	{     
		int findIndex = 0; 
		switch (idx) 
		{
		case 0:
		case 1:
			findIndex = 1;               
			break;
		case 2:
			findIndex = 190;              
			break;
		case 3:
			findIndex = 536;              
			break;
		case 4:
			findIndex = 750;              
			break;
		case 5:
			findIndex = 1002;              
			break;
		case 6:
			findIndex = 1200;              
			break;
		case 7:
			findIndex = 1530;              
			break;
		case 8:
		case 10:
		case 12:
			findIndex = 2128;          
			break;
		case 9:   
		case 11:
		case 13:
			findIndex = 2334;     
			break;         
		}
		return findIndex;
	}

	void OnEnable()
	{
		(GameManager.Instance.baseUI as GamePlay_Base).setSceneName(AManager.instance.get_CommonText(410));

		StartCoroutine(AManager.GetManager().soundManager.playBGM("bgm_story", 0.35f));

		// Scrolls to the chapter in play, or to the one after the highest cleared; e.g. chapter 3
		// gives 536, so the view moves to y -536 with clip offset y 536.
		int slot = 0;
		if( AManager.instance.targetLevel.playChap != 0)
		{
			slot = Get_Position(AManager.instance.targetLevel.playChap);
		}
		else
		{
			slot = Get_Position( AManager.instance.targetLevel.clearChap.Max() + 1 );
		}
		Vector3 pos = VVector3.GetVector3(105, -slot, 0);
		Vector2 vector = VVector2.GetVector2(0, slot);

		UI.transform.FindChild("Book List/Scroll View").transform.localPosition = pos;
		UI.transform.FindChild("Book List/Scroll View").GetComponent<UIPanel>().clipOffset = vector;
	}

	public void Push(SubPanel panel)
	{
		if (panel == null)
		{
			return;
		}
		if(queue.Contains(panel)) 
		{
			return;
		}

		// Closing the current panel before enqueuing keeps the queue at one entry at most.
		if (queue.Count > 0)
		{
			StartCoroutine(queue.Dequeue().Close());
		}

		if (queue.Contains(panel).Equals(false))
		{
			queue.Enqueue(panel);
			queue.Peek().gameObject.SetActive(true);
			queue.Peek().Open();
		}
	}

	public void Pop()
	{
		if (queue.Count > 0)
		{
			StartCoroutine(queue.Dequeue().Close());
		}
	}

	public void ObjectSate(bool state)
	{
		gameObject.SetActive(state);
		transform.parent.gameObject.SetActive(state);
	}

	public override void Open()
	{
		AManager.instance.cameraColliderDelay(0.5f);

		AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.STORYMODE);

		AManager.instance.cameraColliderDelay(1f);

		if (!(AManager.GetManager().baseUI as GamePlay_Base).top_Menu.ScreenNameAnim.isState)
		{
			(AManager.GetManager().baseUI as GamePlay_Base).top_Menu.ScreenNameAnim.MoveIn();
		}

		if (!thisPanel.gameObject.activeInHierarchy)
		{
			thisPanel.gameObject.SetActive(true);
		}

		thisPanel.depth = 2;

		MODEL.set_targetIcon();
		MODEL.set_lovable();

		// Fades the panel from transparent to opaque over half a second while the model opens.
		TweenAlpha fda = TweenAlpha.Begin(thisPanel.gameObject, 0.5f, 0f);
		fda.from	= 0f;
		fda.to		= 1f;
		fda.duration= 0.5f;
		fda.PlayForward();

		StartCoroutine(MODEL.Open());
	}

	public override IEnumerator Close()
	{
		// While a present animation plays, story mode is pushed back onto the scene stack and
		// closing is abandoned.
		if (PresentAnimation_Manager.instance != null)
		{
			AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.STORYMODE);
			if (PresentAnimation_Manager.instance.isAnimationPlaying)
			{
				yield break;
			}
		}


		// With a sub-panel open, only that panel closes; the menu stays and re-registers story
		// mode on the scene stack.
		if (queue.Count > 0)
		{
			AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.STORYMODE);			
			yield return StartCoroutine(queue.Dequeue().Close());
			yield break;
		}
		TweenAlpha fda = TweenAlpha.Begin(gameObject, 0.6f, 0f);
		fda.from	= 1f;
		fda.to		= 0f;
		fda.Play();

		yield return StartCoroutine(instance.MODEL.Closed());

		// Release runs only after the fade, the UI close and the parent's view have finished,
		// because it destroys this object along with its model and UI.
		yield return StartCoroutine(Parent.catsleOpen(string.Empty));		

		Release();
	}

	public	IEnumerator		MissionToClose()
	{
		TweenAlpha fda = TweenAlpha.Begin(gameObject, 0.3f, 0f);
		fda.from	= 1f;
		fda.to		= 0f;
		fda.Play();
		
		yield return new WaitForSeconds(0.5f);

		Release();
	}

	public void Release()
	{	
		instance		= null;
		thisPanel       = null;
		parent			= null;

		if (Date_MenuTest.instance != null)
		{
			Date_MenuTest.instance.Release();
		}

		if (MissionAvatarCheck_Manager.instance != null)
		{
			MissionAvatarCheck_Manager.instance.Release();
		}

		if (Gacha_Manager.instance != null)
		{
			Gacha_Manager.instance.Release();
		}

		// Model and UI are released before their references are cleared; this component and its
		// object are then destroyed at the end of the frame.
		MODEL.Release();
		MODEL			= null;
		UI.Release();
		UI				= null;
		Destroy(this);
		Destroy(gameObject);
	}
}
