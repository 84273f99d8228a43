/*
 * Server-reply half of the normal/fine ending popup. The UI stores OpenBook_Normal (chapter 16) or
 * OpenBook_Fine (chapter 17) in OpenBook before sending the cinema data. When the reply arrives as
 * VALUE_SET or ARRAY_VALUE_SET, Event runs that callback and clears the route-select buttons if
 * they exist. Open and Closed forward to the UI animations.
 */
using System.Collections;
using UnityEngine;

public class EndingPopupNor_Model : MonoBehaviour_Event {

	public delegate void delegateOpenBook();
	public delegateOpenBook OpenBook;

	private EndingPopupNor_UI UI { get { return EndingPopupNor_Manager.instance.UI; } }

	//****************************************************
	//				Network
	//****************************************************

	public override void Event(MSG_TYPE _msg_type, object _msg) {
		string errmsg = string.Empty;
		switch (_msg_type) {
		case MSG_TYPE.VALUE_SET:
		case MSG_TYPE.ARRAY_VALUE_SET:
			errmsg = ((MSG_paser)_msg).NextTocken();
			Debug.Log("루트선택 :"+ errmsg);
			// Without a pending callback, the reply is only logged.
			if (OpenBook != null)
			{
				OpenBook();
				if (StoryMenu.instance.MODEL.routeSelect != null)
				{
					StoryMenu.instance.MODEL.routeSelect.set_BtnClear();
				}
			}

			break;

		default:
			AManager.instance.Server_ErrorMsg(_msg_type, _msg);
			break;
		}
	}


	//****************************************************
	//				Method
	//****************************************************

	public void Open() {
		UI.uiOpen();
	}

	public void OpenBook_Normal() {
		Debug.Log("16챕터 오픈");
		// Nulled before opening slot 16, so only the first reply after a selection acts.
		OpenBook = null;
		StoryMenu.instance.cinemaslot[16].set_OpenBook(16,1,true);
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}

	public void OpenBook_Fine()
	{
		Debug.Log("17챕터 오픈");
		OpenBook = null;
		StoryMenu.instance.cinemaslot[17].set_OpenBook(17, 1, true);
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}

	public IEnumerator Closed() {
		yield return StartCoroutine(UI.uiClosed());
	}

	public void Release() {
		// Drops any pending callback so that a late server reply cannot act after release.
		OpenBook = null;
		Destroy(this);
	}

}
