/*
 * Gets the heart count and recharge time from the server and passes them to TopMenu.
 */
using System;
using UnityEngine;

public class TopMenu_Model : MonoBehaviour_Event
{
    #region event delegate
    delegate void delegatecallback(object msg);
    #endregion

    /// <summary>
    /// A one-shot callback: it is set by Get_ChargeTime and cleared when it runs.
    /// </summary>
    private delegatecallback CallBack;

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string s = string.Empty;
        switch (_msg_type)
        {
            // Value replies go to the pending callback. Unmatched message types go to the server
            // error handler.
            case MSG_TYPE.ARRAY_VALUE_GET:
                s = (_msg as MSG_paser).NextTocken();
                Debug.Log(s);
                break;
            case MSG_TYPE.VALUE_GET:
                if (this.CallBack != null)
                    this.CallBack(_msg);

                break;
            case MSG_TYPE.PUBLIC_VALUE:
                if (this.CallBack != null)
                    this.CallBack(_msg);
                break;

            //에러 메시지 출력.
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    public void Get_ChargeTime()
    {
        this.CallBack = null;
        this.CallBack = new delegatecallback(Recived_ChargeTime);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValGet("heart");
    }

    /// <summary>
    /// The first token has the form "hearts:seconds". For example, "95:300" calls checkTime(95,
    /// 300). A token without ':' throws, and the error is caught and logged.
    /// </summary>
    private void Recived_ChargeTime(object msg)
    {
        this.CallBack = null;
        try
        {
            MSG_paser recv = msg as MSG_paser;

            string s = recv.NextTocken();
            string[] split = s.Split(':');
            int charge = int.Parse(split[1]);
            Debug.Log("하트 리턴 : " + split[0] + "타임카운트: " + charge);

            if (TopMenu.Instance != null)
            {
                TopMenu.Instance.checkTime(int.Parse(split[0]), charge);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("에러요." + e.Message);
        }
        // The banner opens whether or not parsing succeeded.
        this.StartCoroutine(Catsle_Control.instance.MODEL.OpenBanner());
    }
}
