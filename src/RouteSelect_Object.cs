/*
 * Drives one route-select entry in the story book list: on start it may swap a route's icons based
 * on chapter progress, and public setters wire its NGUI button to open the route-select panel or a
 * normal or happy ending panel. Each click handler starts a coroutine that delays camera colliders
 * for a second, loads a panel prefab from Resources and attaches it under the root of this
 * object's hierarchy. One of the setters must run before set_BtnClear, which uses the button they
 * cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RouteSelect_Object : MonoBehaviour 
{
	private UIButton		routeBtn;

	public	List<GameObject> routeObjList;

	// Use this for initialization
	void Start () 
	{
		Debug.logger.Log(JalratoDebug.START, this.name+"/RouteSelect_Object");
		// Max throws on an empty list, so clearChap needs at least one entry here.
		int lastClear = AManager.instance.targetLevel.clearChap.Max();
		int playChap = AManager.instance.targetLevel.playChap;
		Debug.logger.Log("lastClear : "+lastClear +" / playChap : "+playChap);
		// Icons change only once chapter 7 is cleared and the played chapter is past 7; e.g.
		// playChap 8 or 9 gives type 0, 11 gives 1, and 12 and up give 2.
		if(lastClear >= 7)
		{
			if(AManager.instance.targetLevel.playChap > 7)
			{
				int changeType = 0;
				if(AManager.instance.targetLevel.playChap < 10)
				{
					changeType = 0;
				}
				else if(AManager.instance.targetLevel.playChap < 12)
				{
					changeType = 1;
				}
				else
				{
					changeType = 2;
				}

				SetRouteSprite(changeType );

			}
		}

	}

	public void set_RequestClicked()
	{
		gameObject.GetComponent<Collider>().enabled = true;
		routeBtn = this.GetComponent<UIButton>();
		routeBtn.onClick.Add(new EventDelegate(onClicked_Route));

	}

	public void set_RequestHpyEnding()
	{
		routeBtn = this.GetComponent<UIButton>();
		routeBtn.onClick.Add(new EventDelegate(onClicked_HayEnding));

	}

	public void set_RequestNorEnding()
	{
		routeBtn = this.GetComponent<UIButton>();
		routeBtn.onClick.Add(new EventDelegate(onClicked_NorEnding));

	}

	public void set_BtnClear()
	{
		routeBtn.onClick.Clear();
		
	}


	private void onClicked_Route()
	{
		StartCoroutine(loadRoute());
		
	}
	
	IEnumerator loadRoute()
	{
		AManager.instance.cameraColliderDelay(1.0f);
		GameObject sOBJ = Resources.Load<GameObject>("Prefabs/Panel/RouteSelect Panel") as GameObject;
		NGUITools.AddChild(transform.root.gameObject, sOBJ);

		yield return new WaitForEndOfFrame();
		
	}

	private void  onClicked_NorEnding()
	{
		Debug.Log("노멀/파인 엔딩 선택.");
		StartCoroutine(loadEndingNormal());
	}

	IEnumerator loadEndingNormal()
	{
		AManager.instance.cameraColliderDelay(1.0f);
		GameObject sOBJ = Resources.Load<GameObject>("Prefabs/Panel/EndingSelect Normal") as GameObject;
		NGUITools.AddChild(transform.root.gameObject, sOBJ);
		
		yield return new WaitForEndOfFrame();
		
	}

	private void onClicked_HayEnding()
	{	
		Debug.Log("해피/트루 엔딩 선택.");
		StartCoroutine(loadEndingHappy());
		
	}

	IEnumerator loadEndingHappy()
	{
		AManager.instance.cameraColliderDelay(1.0f);
		GameObject sOBJ = Resources.Load<GameObject>("Prefabs/Panel/EndingSelect Happy") as GameObject;
		NGUITools.AddChild(transform.root.gameObject, sOBJ);
		
		yield return new WaitForEndOfFrame();

	}




	void OnDestroy()
	{
		routeBtn = null;
		Destroy(this);
	}

	public void SetRouteSprite(int routeType)
	{
		Debug.logger.Log( "routeType : "+ routeType);
		if(routeObjList != null)
		{
			// routeType indexes routeObjList directly, so it must be from 0 to Count-1; every
			// active UISprite under that entry gets the same sprite name.
			foreach(UISprite pp in routeObjList[routeType].GetComponentsInChildren<UISprite>())
			{
				pp.spriteName = "route_icon_n";
			}
		}
	}
	

}
