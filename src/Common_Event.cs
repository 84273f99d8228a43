using UnityEngine;

/// <summary>
/// The default receiver for server events ("서버에서 넘어오는 공통적인 이벤트"). GameManager adds it
/// at start and registers it with Net_ST before connecting. It gets everything that arrives while
/// no screen has registered its own receiver: the socket-state changes of the connect,
/// SERVER_CONNECT, notices, and server errors.
/// </summary>
public class Common_Event : MonoBehaviour_Event
{
    /// <summary>
    /// The last socket state reported to this receiver.
    /// </summary>
    public MSG_TYPE socketState = MSG_TYPE.SOCKET_DISCONNECT;

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        Debug.logger.Log(JalratoDebug.SERVER, _msg_type + " / " + (_msg == null ? string.Empty : _msg.ToString()));

        switch (_msg_type)
        {
            // GameManager.Start polls Net_ST.Get_State for CONNECTED itself. Here the state is
            // recorded and shown with the status icon, as LinkManager does.
            case MSG_TYPE.SOCKET_DISCONNECT:
            case MSG_TYPE.SOCKET_CONNECTING:
            case MSG_TYPE.SOCKET_CONNECTED:
                socketState = _msg_type;
                if (ScreenManager.Instance != null)
                {
                    ScreenManager.Instance.SetErrorIcon(_msg_type);
                }
                break;

            // The connection callback when no login is being restored. There is nothing to resend;
            // the notice is asked for here, and its reply comes back to this receiver (below).
            case MSG_TYPE.SERVER_CONNECT:
                Net_ST.I.Call_Notice_2();
                break;

            // These follow an error that was already handled (ERR or a bad chunk), so they are only
            // logged.
            case MSG_TYPE.CONNECT_BREAK:
            case MSG_TYPE.DETECT_HACKING:
                break;

            // Notices go to the scrolling notice banner on GameManager.
            case MSG_TYPE.NOTICE_1:
            case MSG_TYPE.NOTICE_2:
                if (AManager.GetManager() != null && AManager.GetManager().noticeMessage != null)
                {
                    AManager.GetManager().noticeMessage.Event(_msg_type, _msg);
                }
                break;

            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }
}
