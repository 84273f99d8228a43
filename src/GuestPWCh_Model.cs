/*
 * Moves a UI through answer input, password input and success states as server events arrive.
 * Closing registers this object for network events, requests logout, then waits for the LOGOUT
 * event to set a flag before the UI close coroutine plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuestPWCh_Model : MonoBehaviour_Event
{
  GuestPWCh_UI UI { get { return GuestPWCh_Manager.instance.UI; } }
  bool loggedOut;

  public IEnumerator Open()
  {
    yield return StartCoroutine(UI.uiOpen());
  }
  public IEnumerator Closed()
  {
    // Registering before the logout call lets the LOGOUT reply reach Event; the loop below polls
    // once per frame with no timeout.
    Net_ST.I.Register(this);
    Net_ST.I.Call_Logout();

    while (!loggedOut) yield return null;
    yield return StartCoroutine(UI.uiClosed());
  }

  public override void Event(MSG_TYPE _msg_type, object _msg)
  {
    Debug.Log(_msg_type + "/" + _msg);

    switch (_msg_type)
    {
      case MSG_TYPE.FIND_ID:
        {
          // Reads two tokens in order from one parser: the first becomes the shared uid, the
          // second goes to the answer input.
          AManager.instance.uid = ((MSG_paser)_msg).NextTocken();
          AdIntegrated.instance.UId = AManager.instance.uid;
          UI.active_answerInput(((MSG_paser)_msg).NextTocken());
        }
        break;
      case MSG_TYPE.LOGIN_LOSTPASS: // 바뀌는 비문이 뜨는 것.
        {
          UI.active_pwInput();
        }
        break;
      case MSG_TYPE.VALUE_SET:
        {
          UI.change_success();
        }
        break;
      case MSG_TYPE.SERVER_MSG_FAIL:
        {
          PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(134), ENUM_GROUP.POPUPTYPE.OK, null, null);
        }
        break;
      case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
        {
          PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(353), ENUM_GROUP.POPUPTYPE.OK, null, null);
        }
        break;
      case MSG_TYPE.LOGOUT:
        {
          loggedOut = true;
        }
        break;
      // Any other message type goes to the shared server error handler.
      default:
        AManager.instance.Server_ErrorMsg(_msg_type, _msg);
        break;
    }
  }

  public void Release()
  {
    GameObject.Destroy(this);
  }
}
