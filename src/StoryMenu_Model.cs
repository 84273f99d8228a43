/*
 * Holds the story menu's logic: it fetches and records per-target mission data through the network
 * singleton, fills the cinema slots from chapter progress, and opens sub-panels and neighbouring
 * screens. Network replies come back through Event, which either restarts Open or hands the
 * message to a one-shot CallBack that each request sets before registering. It reaches its UI
 * through StoryMenu.instance, so it works only while that menu exists, and several paths end by
 * calling StoryMenu.Release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StoryMenu_Model : MonoBehaviour_Event 
{
	private StoryMenu_UI UI { get { return StoryMenu.instance.UI; } }

	private delegate void delegatecallback(object msg);
	private delegatecallback	CallBack;

	public	RouteSelect_Object	routeSelect;	

	public override void  Event(MSG_TYPE _msg_type,object _msg)
	{
		string sTmp = string.Empty;

		switch(_msg_type)
		{
		case MSG_TYPE.ARRAY_VALUE_GET:
			sTmp = (_msg as MSG_paser).NextTocken();
			Debug.Log(sTmp);
			break;
		case MSG_TYPE.VALUE_SET:
			// A VALUE_SET reply restarts Open, which then finds the target's mission recorded and
			// continues.
			StartCoroutine(Open());
			break;
		case MSG_TYPE.VALUE_GET:
			// VALUE_GET and PUBLIC_VALUE go to whatever callback the last request set; with none
			// set, they are dropped.
			if(CallBack != null)  { CallBack(_msg);  }
			break;
		case MSG_TYPE.PUBLIC_VALUE:
			if(CallBack != null)  { CallBack(_msg);  }
			break;
		default:
			AManager.instance.Server_ErrorMsg(_msg_type,_msg);
			break;
		}
	}

	public IEnumerator Open()
	{
		// The loading icon started here ends only on the full path; the early exit below leaves it
		// showing until the restarted Open ends it.
		ScreenManager.Instance.StartLoading(E_LOADING._ICON, null);		
		if (AManager.GetManager().Userinfo.mission == null)
		{
			AManager.GetManager().Userinfo.mission = new UserInfomation_Mission();
			AManager.GetManager().Userinfo.mission.CheckList = new Dictionary<ENUM_GROUP.TargetsName, UserInfomation_Mission.CheckMission>();
		}

		// A target with no mission entry gets one, the whole mission record is serialized and
		// sent, and Open stops; the menu opens only on the reply that Event handles.
		if (!AManager.GetManager().Userinfo.mission.CheckList.ContainsKey(AManager.instance.basic.target)) 
		{
			ENUM_GROUP.TargetsName _t = AManager.instance.basic.target;
			AManager.GetManager().Userinfo.mission.CheckList.Add(_t, AManager.GetManager().Userinfo.mission.Get_TargetMission(_t));
			
			string mission = AManager.JsonSerialize(AManager.GetManager().Userinfo.mission, AManager.MISSION_PATH );

			CallBack = null;
			Net_ST.I.Register(this);
			Net_ST.I.Call_PrivateValSet("mission", mission);
			yield break;
		}
		setCinemaSlot();

		yield return StartCoroutine(UI.uiOpen());
		ScreenManager.Instance.EndLoading();
	}

	public IEnumerator Closed()
	{
		yield return StartCoroutine(UI.uiClosed());
	}

	public void Get_ChargeTime()
	{
		CallBack = null;
		CallBack = new delegatecallback(Recived_ChargeTime);
		Net_ST.I.Register(this);
		Net_ST.I.Call_PrivateValGet("heart");
	}
	
	private void Recived_ChargeTime(object msg)
	{
		// The callback is one-shot, so it clears itself first.
		CallBack = null;
		try
		{
			string getStr = (msg as MSG_paser).NextTocken();
			
			// Expects a token like 3:120, which passes 3 and 120 to checkTime; a missing part or a
			// non-number throws and is only logged.
			string[] strings = getStr.Split(new char[] { ':' });
			
			int hour = int.Parse(strings[1]);
			
			Debug.Log("하트 리턴 : "+strings[0] + "타임카운트: "+hour);
			UI.checkTime(int.Parse(strings[0]), hour);
		}
		catch (System.Exception ex)
		{
			Debug.LogError("에러요." + ex.Message);
		}
	}

	public void set_targetIcon()
	{
		string targetIcon = AManager.instance.basic.target.ToString().ToLower()+"_sdicon";
		
		UI.set_targetIcon(targetIcon);
		
	}
	
	
	public void set_lovable()
	{

		// lovly is treated as a percentage, so 75 becomes a slider value of 0.75.
		float lovable = AManager.instance.targetLevel.lovly * 0.01f;
		UI.set_lovalbeSlider(lovable);
	}

	public	IEnumerator		Open_Gacha()
	{
		if (Gacha_Manager.instance == null)
		{
			// The prefab is loaded only when no instance exists; the next lines rely on
			// instantiating it having set Gacha_Manager.instance.
			GameObject sOBJ = Resources.Load("Prefabs/Panel/GachaOpen Panel") as GameObject;
			NGUITools.AddChild(transform.parent.gameObject, sOBJ);
			Gacha_Manager.instance.transform.localScale = Vector3.one;
			Gacha_Manager.instance.transform.localPosition = VVector3.GetVector3(0, 0, -90);			
			Resources.UnloadUnusedAssets();
		}
		StoryMenu.instance.Push(Gacha_Manager.instance);

		yield return new WaitForEndOfFrame();	
		AManager.instance.cameraColliderDelay(0.5f);

	}



	public	IEnumerator		Open_DateMenu()
	{
		if (Date_MenuTest.instance == null)
		{
			GameObject sOBJ = Resources.Load("Prefabs/Panel/Date Menu Panel") as GameObject;
			NGUITools.AddChild(transform.parent.gameObject, sOBJ);
			Date_MenuTest.instance.transform.localScale = Vector3.one;
			Date_MenuTest.instance.transform.localPosition = VVector3.GetVector3(0, 0, -80);
			Resources.UnloadUnusedAssets();
		}
		StoryMenu.instance.Push(Date_MenuTest.instance);
		
		yield return new WaitForEndOfFrame();	
	}

	public	IEnumerator		Open_Collection()
	{
		if (Collection_Manager.instance == null)
		{
			GameObject sOBJ = Resources.Load("Prefabs/Panel/Collection Panel") as GameObject;
			// The collection panel goes beside the story menu under its parent, with the (Clone)
			// suffix removed from its name, and the story menu is then released so the collection
			// replaces it.
			NGUITools.AddChild(StoryMenu.instance.transform.parent.gameObject, sOBJ);
			Collection_Manager.instance.transform.name = 
					Collection_Manager.instance.transform.name.Replace("(Clone)", string.Empty);
			Collection_Manager.instance.transform.localScale = Vector3.one;
			
			Resources.UnloadUnusedAssets();
		}
		yield return new WaitForEndOfFrame();		

		StoryMenu.instance.Release();
	}

	public IEnumerator QuickMyRoom()
	{
		// The open sub-panel is dropped from the queue without its Close running, and the whole
		// menu is released afterwards.
		if (StoryMenu.instance.queue.Count > 0)
		{
			StoryMenu.instance.queue.Dequeue();
		}
		if (Live2d_Manager.instance.Live2dAvatar == null)
		{
			Live2d_Manager.instance.Live2d_LoadAvatar();
		}
		yield return StartCoroutine((AManager.GetManager().baseUI as GamePlay_Base).myroomOpen(false));
		// Save data loads only after the room has opened; the menu then fades out and releases
		// itself.
		Live2d_Manager.instance.load_SaveData();
		yield return new WaitForEndOfFrame();		
		StartCoroutine(GachaResult_Closed());	
		yield break;
	}

	public IEnumerator QuickShop()
	{
		if (StoryMenu.instance.queue.Count > 0)
		{
			StoryMenu.instance.queue.Dequeue();
		}
		if (Live2d_Manager.instance.Live2dAvatar == null)
		{
			Live2d_Manager.instance.Live2d_LoadAvatar();
		}
		yield return StartCoroutine((AManager.GetManager().baseUI as GamePlay_Base).ShopOpen(false));
		Live2d_Manager.instance.load_SaveData();
		yield return new WaitForEndOfFrame();		
		StartCoroutine(GachaResult_Closed());
		yield break;
	}
	
	
	public IEnumerator GachaResult_Closed()
	{
		TweenAlpha fda = TweenAlpha.Begin(gameObject, 0.21f, 0f);
		fda.from	= 1f;
		fda.to		= 0f;
		fda.Play();
		// Every UI animation moves out during the fade, and Release comes after 0.2 seconds, close
		// to the 0.21-second fade.
		for (int i = 0; i < UI.allAnims.Length; i++) {
			UI.allAnims[i].MoveOut();
		}
		yield return new WaitForSeconds(0.2f);
		StoryMenu.instance.Release();
	}

	public void setCinemaSlot()
	{
		// Each slot first gets its index, then cleared and ending chapters are marked; every
		// chapter number must be below 14 or the slot lookup throws.
		for(int i=0; i < StoryMenu.instance.cinemaslot.Length; i++)
		{
			StoryMenu.instance.cinemaslot[i].Write(i);
		}
		
		//클리어 리스트 
		for(int i=0; i < AManager.instance.targetLevel.clearChap.Count; i++)
		{
			int chap = AManager.instance.targetLevel.clearChap[i];
			StoryMenu.instance.cinemaslot[chap].set_clearBook();
		}
		
		//엔딩 리스트
		if(AManager.instance.targetLevel.endingChap != null)
		{
			for(int i=0; i < AManager.instance.targetLevel.endingChap.Count; i++)
			{
				int chap = AManager.instance.targetLevel.endingChap[i];
				StoryMenu.instance.cinemaslot[chap].set_clearBook();
			}
		}
		
		// clearScene here holds playScene: a chapter in progress with a scene above 0 opens at
		// that scene with false, otherwise it opens at the scene after lastClearedScene with true,
		// so a lastClearedScene of 4 opens scene 5.
		int playChap = AManager.instance.targetLevel.playChap;
		int clearScene = AManager.instance.targetLevel.playScene;
		int lastClearedScene = AManager.instance.targetLevel.clearScene;
		
		if(playChap > 0)
		{
			if( clearScene > 0)
			{
				StoryMenu.instance.cinemaslot[playChap].set_OpenBook(playChap,clearScene,false);				
			}
			else
			{
				StoryMenu.instance.cinemaslot[playChap].set_OpenBook(playChap, lastClearedScene+1 , true);
			}
		}
		
		//플레이시작
		if(playChap == 0)
		{
			// With no chapter in play, a maximum below 7 opens the next chapter at scene 1;
			// exactly 7 enables the route select and shows a popup whose OK scrolls to it; 8, 10
			// or 12 open the next chapter; 9, 11, 13 and above open nothing new.
			int maxClearChap = AManager.instance.targetLevel.clearChap.Max();
			if(maxClearChap < 7)
			{
				int nextChap = maxClearChap +1;
				StoryMenu.instance.cinemaslot[ nextChap ].set_OpenBook(nextChap, 1, true);
			}
			else if(maxClearChap == 7 && playChap == 0)
			{
				routeSelect = UI.transform.FindChild("Book List/Scroll View/Grid/Route Select").GetComponent<RouteSelect_Object>();
				routeSelect.set_RequestClicked();
				PopupManager.instance.AddPopup(AManager.instance.get_CommonText(471),AManager.instance.get_CommonText(171),
				                               ENUM_GROUP.POPUPTYPE.OK ,new EventDelegate(moveRouteObject),null);
			}
			
			else if(maxClearChap == 8 || maxClearChap == 10 || maxClearChap == 12)
			{
				//선택형-노멀
				if(playChap == 0)
				{
					int nextChap = maxClearChap +1;
					
					StoryMenu.instance.cinemaslot[ nextChap ].set_OpenBook(nextChap, 1, true);
				}				
			}
		}
	}

	void moveRouteObject()
	{
		// Pops the submenu, then scrolls the list to offset 2060, using the same position and clip
		// offset pair that OnEnable sets.
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

		UI.transform.FindChild("Book List/Scroll View").transform.localPosition = VVector3.GetVector3(105, -2060, 0);
		UI.transform.FindChild("Book List/Scroll View").GetComponent<UIPanel>().clipOffset = VVector2.GetVector2(0, 2060);
	}

	public void Release()
	{
		Destroy(this);
	}
	

	public	void		SetRoute(int routeType)
	{
		routeSelect = UI.transform.FindChild("Book List/Scroll View/Grid/Route Select").GetComponent<RouteSelect_Object>();
		routeSelect.SetRouteSprite(routeType);
	}
}
