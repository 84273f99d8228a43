/*
 * Server-reply half of the route popup. The UI stores OpenBook_Bad, OpenBook_Normal or
 * OpenBook_Happy in OpenBook, which open chapters 8, 10 and 12, then registers this object and
 * sends the cinema data. When the reply arrives as VALUE_SET or ARRAY_VALUE_SET, Event runs the
 * stored opener and clears the route-select buttons if they exist. Each opener nulls OpenBook
 * first, so one selection acts on at most one reply.
 */
using System.Collections;
using UnityEngine;

public class RoutePopup_Model : MonoBehaviour_Event {

	public delegate void delegateOpenBook();
	public delegateOpenBook OpenBook;

	private RoutePopup_UI UI { get { return RoutePopup_Manager.instance.UI; } }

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
			// No pending choice means the reply is only logged; other message types go to the
			// server error handler.
			if(OpenBook != null)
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

	public void OpenBook_Bad() {
		Debug.Log("8챕터 오픈");
		OpenBook = null;
		StoryMenu.instance.cinemaslot[8].set_OpenBook(8,1,true);
		// Pops the current submenu after the chapter slot has been opened.
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}

	public void OpenBook_Normal() {
		Debug.Log("10챕터 오픈");
		OpenBook = null;
		StoryMenu.instance.cinemaslot[10].set_OpenBook(10,1,true);
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}

	public void OpenBook_Happy() {
		Debug.Log("12챕터 오픈");
		OpenBook = null;
		StoryMenu.instance.cinemaslot[12].set_OpenBook(12,1,true);
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
	}

	public IEnumerator Closed() {
		yield return StartCoroutine(UI.uiClosed());
	}

	/// <summary>
	/// Called by the manager's Release before the UI's Release; it clears any pending opener first.
	/// </summary>
	public void Release() {
		OpenBook = null;
		Destroy(this);
	}

}
