/*
 * Net_ST listener classes for the my-room screen. Each derives from MonoBehaviour_Event, registers
 * itself with Net_ST right before sending a private value, and gets the reply in Event. There
 * VALUE_SET and ARRAY_VALUE_SET count as success, and any other message type goes to AManager's
 * server error handler. Save_Puton chains requests through its CallBack field. Release destroys
 * the component.
 */
using UnityEngine;

#region [UserData Event System]


/// <summary>
/// Holds a purchase's new balance and part between MyRoomTest.Done_PartsItem and the server
/// request.
/// </summary>
public class Parts_Event : MonoBehaviour_Event
{
    private delegate void dFunc();
    private string backup_Coin = string.Empty;
    private string backup_Cash = string.Empty;
    private bool isReading = false;

    private MyRoomTest myroom { get { return MyRoomTest.instance; } }
    private PartsSlotInfo backup_partsInfo;
    private dFunc CallBack;

    #region [Method]

    /// <summary>
    /// set_CashItem and set_CoinItem only store values; Request_Cash and Request_Coin overwrite the
    /// same balance field when they send.
    /// </summary>
    public void set_CashItem(string _cash, PartsSlotInfo info)
    {
        backup_Cash = _cash;
        backup_partsInfo = info;
    }

    public void set_CoinItem(string _coin, PartsSlotInfo info)
    {
        backup_Coin = _coin;
        backup_partsInfo = info;
    }

    /// <summary>
    /// VALUE_SET reads the first token of the reply, ARRAY_VALUE_SET only logs, and any other type
    /// goes to the error handler.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string dataname = string.Empty;

        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_SET:
                Debug.Log("=========개인변수 셋 성공==========");
                dataname = (_msg as MSG_paser).NextTocken();
                break;
            case MSG_TYPE.ARRAY_VALUE_SET:
                Debug.Log("==========배열변수 셋 성공===========");
			break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    /// <summary>
    /// Registers this listener, then sends the balance under the key gold; Request_Cash does the
    /// same under gem.
    /// </summary>
    public void Request_Coin(string _coin)
    {
        backup_Coin = _coin;

        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("gold", backup_Coin);
    }

    public void Request_Cash(string _cash)
    {
        backup_Cash = _cash;

        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("gem", backup_Cash);
    }

    /// <summary>
    /// Sends the owned parts list, joined by AManager.ListToString, under all_parts.
    /// </summary>
    public void Request_AllParts()
    {
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("all_parts", AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyAllParts));
    }

    #region [JALRATOItem method]

    public void Release()
    {
        Destroy(this);
    }
    #endregion
    #endregion
}

/// <summary>
/// Handles replies to the gold, gem and normal_items values sent from MyRoomTest; here an
/// ARRAY_VALUE_SET reply falls to the error handler.
/// </summary>
public class Normal_Event : MonoBehaviour_Event
{
    private MyRoomTest myroom { get { return MyRoomTest.instance; } }

    #region [Method]

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string dataname = string.Empty;

        switch (_msg_type)
        {

            case MSG_TYPE.VALUE_SET:
                dataname = (_msg as MSG_paser).NextTocken();
                break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    public void Release()
    {
        Destroy(this);
    }

    #endregion
}

/// <summary>
/// Ignores every reply, since Event has no body.
/// </summary>
public class Sell_Parts : MonoBehaviour_Event
{
    private MyRoomTest myroom { get { return MyRoomTest.instance; } }

    #region [Method]

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
    }
    public void Release()
    {
        Destroy(this);
    }
    #endregion
}

/// <summary>
/// Like Sell_Parts, ignores every reply.
/// </summary>
public class Sell_Normal : MonoBehaviour_Event
{
    private MyRoomTest myroom { get { return MyRoomTest.instance; } }

    #region [Method]

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
    }

    public void Release()
    {
        Destroy(this);
    }

    #endregion
}

#endregion

#region [SavePutOn Event]
/// <summary>
/// Sends worn parts and stat values. On a VALUE_SET reply, CallBack picks the next step: either the
/// put-on save and then Save_Done, or the stat save, then the total, then Save_Done.
/// </summary>
public class Save_Puton : MonoBehaviour_Event
{
    private MyRoomTest myroom { get { return MyRoomTest.instance; } }

    public delegate void delegatecall();

    public delegatecall CallBack = null;
    public string statvalue = string.Empty;
    public string totalvalue = string.Empty;

    #region [Method]

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {

        string result= string.Empty;
        switch (_msg_type)
        {
            case MSG_TYPE.ARRAY_VALUE_SET:
                result = (_msg as MSG_paser).NextTocken();
                Debug.Log(result);
                break;
            case MSG_TYPE.VALUE_SET:
                result = (_msg as MSG_paser).NextTocken();
                Debug.Log(result);
                
                
                // Only a VALUE_SET reply moves the chain on; an ARRAY_VALUE_SET reply is just
                // logged.
                if (CallBack != null)
                    CallBack();
                
                break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    /// <summary>
    /// Called from MyRoomTest.Save; sends the worn parts list under puton_parts and sets Save_Done
    /// as the next step.
    /// </summary>
    public void request_Puton()
    {
        Debug.Log("==============장착 파츠 세이브 요청.===============");
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("puton_parts", AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyPutOnParts));
        CallBack = Save_Done;
    }

    /// <summary>
    /// Starts the stat chain: this reply leads to request_Total, whose reply leads to Save_Done.
    /// </summary>
    public void request_Stat()
    {
        Debug.Log("==============현재 스텟 세이브 요청.===============");
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("statvalue", Avata_Manager.instance.StatInfomation.get_SaveNowStat());
        CallBack = request_Total;
    }
    public void request_Total()
    {
        Debug.Log("==============종합 스텟 세이브 요청.===============");
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("totalvalue", Avata_Manager.instance.StatInfomation.get_SaveTotalStat());
        CallBack =  Save_Done;
    }

    /// <summary>
    /// Last step of each chain: refreshes the avatar's stats panel.
    /// </summary>
    public void Save_Done()
    {

        Debug.Log("세이브 끝~~~");

        Avata_Manager.instance.StatInfomation.SetStats();
    }

    /// <summary>
    /// Drops the callback so no step runs after release, then destroys the component.
    /// </summary>
    public void Release()
    {
        CallBack = null;
        Destroy(this);
    }

    #endregion
}

#endregion
