/*
 * Network side of the board. check_MemoRead gathers the ids of memos whose isRead flag is true,
 * joins them with "|" into one read request and lowers the user's mail count at once. Event
 * handles the MAIL_READ reply by clearing isRead on every memo in
 * Present_Control.instance.memoList. The model registers with Net_ST before the call so the reply
 * is routed to Event.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
public class BBS_MODEL : MonoBehaviour_Event
{
    public delegate void delegatecallback(object msg);
    public delegatecallback CallBack;
    private BBS_Control bbs { get { return BBS_Control.instance; } }

    #region 서버 응답.
    /// <summary>
    /// Set, get and send replies are accepted and ignored here. Any message type not listed is
    /// passed to AManager's server error handler.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string tmpStr = string.Empty;
        switch (_msg_type)
        {
            case MSG_TYPE.ARRAY_VALUE_SET:
                break;
            case MSG_TYPE.VALUE_SET:
                break;
            case MSG_TYPE.ARRAY_VALUE_GET:
                break;
            case MSG_TYPE.VALUE_GET:
                break;
            case MSG_TYPE.MAIL_SAND:
                break;
            case MSG_TYPE.MAIL_READ:
                Debug.Log("정상적으로 읽음처리되었습니다.");
                if (Present_Control.instance.memoList != null)
                {
                    // Each memo is copied out, changed and stored back by index. This works
                    // whether Save_Memo is a struct or a class. The flag is cleared on every memo,
                    // not only on those in the request.
                    for (int j = 0; j < Present_Control.instance.memoList.Count; j++)
                    {
                        Present_Model.Save_Memo memo = Present_Control.instance.memoList[j];
                        memo.isRead = false;
                        Present_Control.instance.memoList[j] = memo;
                    }
                }
                break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }
    #endregion

    //읽지 않은 메모 확인
    public void  check_MemoRead()
    {
        // With ids 7, 8 and 9 where only 7 and 9 are flagged, mailids becomes "7|9|", then "7|9",
        // and i becomes 2.
        string mailids = string.Empty;
        int i = 0;
        if (Present_Control.instance.memoList != null)
        {
            //메모리스트를 확인해서
            for (int j = 0; j < Present_Control.instance.memoList.Count; j++)
            {
                if (Present_Control.instance.memoList[j].isRead == true)
                {
                    //읽지 않았으면 개수 추가하고
                    i++;
                    //쪽지id를 추가.
                    mailids += Present_Control.instance.memoList[j].mailId + "|";
                }
            }
        }
        // When no memo is flagged, nothing is sent and the mail count is left unchanged.
        if(mailids.Length > 0)
        {
            //마지막 | 제거
            mailids = mailids.Remove(mailids.Length - 1, 1);
            // The count is lowered before the server confirms the read, and it is not restored if
            // the request fails.
            AManager.GetManager().Userinfo.mailCount -= i;
            Net_ST.I.Register(this);
            Net_ST.I.Call_MailRead(mailids);
        }
    }


    /// <summary>
    /// Clears the callback, then destroys only this component, not its GameObject.
    /// </summary>
    public void Release()
    {
        CallBack = null;
        Destroy(this);
    }
}
