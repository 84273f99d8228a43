/*
 * Shows one modal popup at a time with up to two buttons and closes it after a short delay.
 * AddPopup destroys any popup still on PopupStack, instantiates the prefab, records a POPUP entry
 * on the current scene's submenu stack, fades it in and wires the buttons by popup type; Close
 * later pops and destroys it. callCancel is the default cancel handler and calls SubMenuPop.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour {

 	static PopupManager s_Instance { get; set; }

	
	public static PopupManager instance {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType (typeof(PopupManager)) as PopupManager;
			}
			//오브젝트가 없을 때 생성
			if(s_Instance == null)
			{
				GameObject go = new GameObject("GameManager/PopupManager");
				s_Instance = go.AddComponent(typeof(PopupManager)) as PopupManager;
			}
			
			return s_Instance;
			
		}
		
		set {
			s_Instance = value;
		}
	}
	
	private void OnDestroy()
	{
		s_Instance = null;
	}

	private void Awake() {
		s_Instance = this;
		// Capacity 2 is only a starting size; AddPopup pops before it pushes, so the stack holds
		// at most one popup.
		PopupStack = new Stack<GameObject>(2);
	}
	
	public GameObject popup;
	
	/// <summary>
	/// 팝업매니저를 사용해서 팝업을 생성할 시 뒤로가기,ESC키 또는 시스템 보턴을 사용할 수 없게 한다.
	/// 팝업이 닫힌 후에 시스템 보턴을 사용할 수 있게 된다.
	/// CloseBtn, Return, EscapeKey Func 이 주 내용
	/// </summary>

	public Stack<GameObject> PopupStack;
	

	public void AddPopup(string title, string msg, ENUM_GROUP.POPUPTYPE popuptype, 
	                     EventDelegate callback = null, EventDelegate nextcallback = null)
	{


		
		
		if(PopupStack.Count >0)
		{
			Destroy(PopupStack.Pop());
			popup = null;
		}
		
		if(popup == null)
		{
			GameObject prefab = Resources.Load("Prefabs/popup window") as GameObject;
			
			PopupStack.Push(((GameObject)GameObject.Instantiate(prefab)));
			popup = PopupStack.Peek();
		}
		else
		{
			StopAllCoroutines();
		}
		
		
		// Records the popup on the current scene's submenu stack; callCancel calls SubMenuPop when
		// the popup is cancelled.
		AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.POPUP);

		UIPanel temp = popup.GetComponent<UIPanel>();
		
		temp.alpha = 0;
		TweenAlpha.Begin(temp.gameObject, 0.2f, 1f);

		// Assigning a parent keeps the world scale, so localScale is set back to 1 afterwards to
		// match the panel.
		popup.transform.parent = AManager.GetManager().transform.FindChild("Root/PopupManager/Popup Panel").transform;
		popup.transform.localScale = VVector3.GetVector3(1,1,1);
		
		popup.transform.FindChild("UI/Title Label").GetComponent<UILabel>().text = title;
		popup.transform.FindChild("UI/msg").GetComponent<UILabel>().text = msg;		
		
		popup.transform.localPosition = VVector3.GetVector3(0, 0, -50);
		UIButton yesbtn = popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>();
		UIButton nobtn = popup.transform.FindChild("UI/No Button").GetComponent<UIButton>();
		string ok, cancel, link, use;
		
		setBtnText(out ok,out cancel, out link, out use);
		
		switch(popuptype)
		{
		// One centered button; without a callback the click runs callCancel, and BtnEventClear is
		// added last so both buttons' handlers are cleared after the first click.
		case ENUM_GROUP.POPUPTYPE.OK:
			nobtn.gameObject.SetActive(false);
			
			yesbtn.transform.localPosition = VVector3.GetVector3(0,-173,0);
			yesbtn.transform.FindChild("Label").GetComponent<UILabel>().text = ok;
			
			yesbtn.onClick.Clear();
			if(callback != null)
			{
				yesbtn.onClick.Add(callback);
			}
			else
				yesbtn.onClick.Add(new EventDelegate(callCancel));
			
			yesbtn.onClick.Add(new EventDelegate(BtnEventClear));
			break;
		case ENUM_GROUP.POPUPTYPE.USE_CANCEL:
			yesbtn.transform.localPosition = VVector3.GetVector3(152,-173,0);
			nobtn.transform.localPosition = VVector3.GetVector3(-138,-173,0);

			
			if(PlayManager.instance != null)
			{
				yesbtn.transform.FindChild("Label").GetComponent<UILabel>().text = AManager.instance.get_CommonText(495);
				nobtn.transform.FindChild("Label").GetComponent<UILabel>().text = AManager.instance.get_CommonText(304);
			}
			else
			{
				yesbtn.transform.FindChild("Label").GetComponent<UILabel>().text = use;
				nobtn.transform.FindChild("Label").GetComponent<UILabel>().text = cancel;
			}
	
			yesbtn.onClick.Clear();
			// NGUI adds the callback as one-shot, so it is removed from onClick after it runs
			// once.
			EventDelegate.Add(yesbtn.onClick, callback, true);
		
			nobtn.onClick.Clear();
		
			
			// Without nextcallback the cancel button binds callCancel by method name, so renaming
			// that method breaks this binding.
			if(nextcallback == null)
			nobtn.onClick.Add(new EventDelegate(this, "callCancel"));
			else
			nobtn.onClick.Add(nextcallback);
			
			nobtn.onClick.Add(new EventDelegate(BtnEventClear));
			
			break;
			
		case ENUM_GROUP.POPUPTYPE.OK_CANCEL:
			nobtn.transform.localPosition = VVector3.GetVector3(-138,-173,0);
			yesbtn.transform.localPosition = VVector3.GetVector3(152,-173,0);
			
			yesbtn.transform.FindChild("Label").GetComponent<UILabel>().text = ok;
			nobtn.transform.FindChild("Label").GetComponent<UILabel>().text = cancel;
			
			yesbtn.onClick.Clear();
			// In this type only the yes button gets BtnEventClear, so the cancel button keeps its
			// handlers after a click.
			yesbtn.onClick.Add(callback);
			
			nobtn.onClick.Clear();
			
			if(nextcallback == null)
			nobtn.onClick.Add(new EventDelegate(this, "callCancel"));
			else
			nobtn.onClick.Add(nextcallback);
			
			yesbtn.onClick.Add(new EventDelegate(BtnEventClear));
			break;
		case ENUM_GROUP.POPUPTYPE.LINK_CANCEL:
			// Positions are mirrored from the other types, with yes on the left and cancel on the
			// right, and cancel always runs callCancel.
			yesbtn.transform.localPosition = VVector3.GetVector3(-138,-173,0);
			nobtn.transform.localPosition = VVector3.GetVector3(152,-173,0);
			yesbtn.transform.FindChild("Label").GetComponent<UILabel>().text = link;
			nobtn.transform.FindChild("Label").GetComponent<UILabel>().text = cancel;
			
			yesbtn.onClick.Clear();
			yesbtn.onClick.Add(callback);
			
			nobtn.onClick.Clear();
			nobtn.onClick.Add(new EventDelegate(this, "callCancel"));
			
			yesbtn.onClick.Add(new EventDelegate(BtnEventClear));
			break;
		}
		
		
		Resources.UnloadUnusedAssets();
	}
	

	/// <summary>
	/// A failure finding or clearing the yes button is swallowed, while the same failure for the no
	/// button is rethrown to the click caller.
	/// </summary>
	void BtnEventClear()
	{
		if(popup!= null)
		{
			try {
				
				UIButton yesbtn = popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>();
				yesbtn.onClick.Clear();
				
			}catch(Exception){}
			
			
			try {
				
				UIButton nobtn = popup.transform.FindChild("UI/No Button").GetComponent<UIButton>();
				nobtn.onClick.Clear();
				
			} catch (Exception) {
				
				throw;
			}
			

		}
	}
	
	void setBtnText(out string ok, out string cancel, out string link, out string use)
	{
		ok = AManager.instance.get_CommonText(13);
		cancel = AManager.instance.get_CommonText(14);
		link = AManager.instance.get_CommonText(18);
		use = AManager.instance.get_CommonText(129);
		
	}
	
	/// <summary>
	/// Does nothing without a popup; otherwise starts AManager's systemCameraLock for 0.6 seconds
	/// while WaitClose removes the popup after 0.15 seconds.
	/// </summary>
	public void Close()
	{
		if(popup == null) return;
		StartCoroutine(AManager.GetManager().systemCameraLock(0.6f));
		StartCoroutine(WaitClose());
	}
	
	IEnumerator WaitClose()
	{
		// The popup is captured before waiting so that a popup created by AddPopup during the wait
		// differs from it and stays open.
		GameObject closing = popup;
		yield return new WaitForSeconds(0.15f);
		// Popping leaves the stack empty for the next AddPopup, unless AddPopup has already
		// replaced the closing popup; the Escape flag is reset and the title start button is
		// re-enabled when a Title exists.
		if(popup == closing)
		{
			TweenAlpha.Begin(popup, 0.3f, 0f);
			Destroy((GameObject)PopupStack.Pop());
			popup = null;
			p = null;
		}
		AManager.isEscButton = false;
		if(GameManager.Instance.GetComponent<Title>() != null)
		{
			GameManager.Instance.GetComponent<Title>().startButton.enabled = true;
		}

		yield break;
	}
	
	UIPanel p;
	
	/// <summary>
	/// Calls SubMenuPop, shows the Live2D model when the head of the current scene's panel queue is
	/// MYROOM, restarts the field's AutoPlay coroutine by name when a playManager exists, and
	/// delays the camera collider by 0.5 seconds.
	/// </summary>
	public void callCancel()
	{
		Debug.Log(" call Cancel");
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

		try {
			if(AManager.GetManager().SceneStack.Peek().queuePanel.Peek() == ENUM_GROUP.SUBMENU.MYROOM)
			{

				Live2d_Manager.instance.MODEL.ObjectView(true);
			}
			
			if(AManager.GetManager().scene_name == ENUM_GROUP.SCENE_NAME.FIELD && (AManager.GetManager().baseUI as Field).playManager !=null)
			{
				(AManager.GetManager().baseUI as Field).playManager.StartCoroutine("AutoPlay");
			}	
			
			AManager.instance.cameraColliderDelay(0.5f);
		}catch(InvalidOperationException e)
		{
			Debug.Log(e);
		}
		
	}

	
	
}
