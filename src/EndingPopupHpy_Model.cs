/*
 * Server-reply half of the happy/true ending popup. The UI stores one of the two chapter-opening
 * methods in OpenBook, registers this object with Net_ST and sends the cinema data. When the reply
 * arrives as VALUE_SET or ARRAY_VALUE_SET, Event runs that pending callback. Open and Closed only
 * forward to the UI's animations.
 */
using System.Collections;
using UnityEngine;

public class EndingPopupHpy_Model : MonoBehaviour_Event {

	public delegate void delegateOpenBook();
	public delegateOpenBook OpenBook;

	/// <summary>
	/// Resolved through the manager singleton on every access, so the manager must still be alive
	/// when Open or Closed runs.
	/// </summary>
	private EndingPopupHpy_UI UI { get { return EndingPopupHpy_Manager.instance.UI; } }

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
			// With no pending choice, the reply is only logged; other message types go to the
			// shared server error handler.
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

	public void OpenBook_True() {
		Debug.Log("19챕터 오픈");
		// Cleared first so a repeated reply cannot reopen the chapter or pop the submenu twice.
		OpenBook = null;
		StoryMenu.instance.cinemaslot[19].set_OpenBook(19,1,true);
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}

	public void OpenBook_Happy()
	{
		Debug.Log("18챕터 오픈");
		OpenBook = null;
		StoryMenu.instance.cinemaslot[18].set_OpenBook(18, 1, true);
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}

	public IEnumerator Closed() {
		yield return StartCoroutine(UI.uiClosed());
	}

	public void Release() {
		OpenBook = null;
		Destroy(this);
	}

}
