/*
 * Network side of the friend room. get_FriendInfo asks for seven fields by nickname, and
 * recived_Data reads them back in that order, builds Friends_BasicInfo, fills the UI and starts
 * the avatar load and room opening. The left and right handlers step thisTarget within the
 * friend's cinema levels and undo the step when it leaves range. request_BeautyCall appends the
 * friend to beauty_list, and its CallBack then sends a mail and records the nickname locally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class FriendRoom_Model : MonoBehaviour_Event
{
    private delegate void delegatecallback(object msg);
    delegatecallback CallBack;

    int fno;
    int[] nowstat, totalstat;

    private FriendRoom_UI UI { get { return FriendRoom_Control.instacne.UI; } }
    private FriendRoom_Control Friend_Inst { get { return FriendRoom_Control.instacne; } }

    #region 서버응답.
    /// <summary>
    /// VALUE_GET_NICK carries the friend data. VALUE_APPEND replies go to whatever CallBack is
    /// currently set.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string tmpStr = string.Empty;
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_GET_NICK:
                Debug.Log((_msg as MSG_paser).GetText());
                recived_Data(_msg);
                break;
            case MSG_TYPE.VALUE_APPEND:
                Debug.Log((_msg as MSG_paser).GetText());
                if (CallBack != null)
                {
                    CallBack(_msg);
                }
                break;
            case MSG_TYPE.VALUE_GET:
                break;
            case MSG_TYPE.MAIL_SAND:
                Debug.logger.Log("MAIL_SAND");
                break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }
    #endregion

    #region 기본 함수


    //닉네임만 받아온 상태. 나머지 데이터 얻어옴
    public void get_FriendInfo(string _nick)
    {
        Net_ST.I.Register(this);
        // The pipe-separated field names fix the token order that recived_Data reads.
        Net_ST.I.Call_PrivateValGet_Nick("nick|statvalue|totalvalue|target|cinema|puton_parts|beauty", _nick);
    }
    //유저 데이터 받기
    void recived_Data(object msg)
    {
        Debug.Log("데이터를 받았습니다.");
        try
        {
            // Each NextTocken call consumes the next field, so the reads below must stay in the
            // requested order.
            string nick = (msg as MSG_paser).NextTocken();
            Debug.logger.Log("recived_Data : " + nick);
            if (!string.IsNullOrEmpty(nick))
            {
                string statref = (msg as MSG_paser).NextTocken();
                string[] stats = statref.Split(',');
                // A value of "3,5,2" becomes [3,5,2]. A non-numeric entry throws, and the catch
                // below then releases the room.
                nowstat = stats.Select(s => int.Parse(s)).ToArray();

                string totalref = (msg as MSG_paser).NextTocken();
                string[] total = totalref.Split(',');
                totalstat = total.Select(s => int.Parse(s)).ToArray();

                string targetref = (msg as MSG_paser).NextTocken();
                Debug.logger.Log(targetref);
                if (targetref == "none")
                {
                    // Random.Range(0, 4) returns 0 to 3, so only the first four TargetsName values
                    // can be chosen.
                    int rnd = Random.Range(0, 4);
                    targetref = ((ENUM_GROUP.TargetsName)rnd).ToString();
                    Debug.logger.Log("Random Target : " + targetref);
                }
                // Enum.Parse throws for a name that is not a TargetsName member, which ends in the
                // catch below.
                ENUM_GROUP.TargetsName _target = (ENUM_GROUP.TargetsName)((ENUM_GROUP.TargetsName)System.Enum.Parse(typeof(ENUM_GROUP.TargetsName), targetref));

                UserInfomation_CinemaLevel cinemaRef = JsonConvert.DeserializeObject<UserInfomation_CinemaLevel>((msg as MSG_paser).NextTocken());

                string partslistref = (msg as MSG_paser).NextTocken();
                string[] partlists = partslistref.Split(',');
                int[] parts = partlists.Select(s => int.Parse(s)).ToArray();
                int _beauty = 0;
                string beautyListRef = (msg as MSG_paser).NextTocken();
                // An empty beauty field leaves the count at 0.
                if(beautyListRef != string.Empty)
                    _beauty = int.Parse(beautyListRef);
                
                // lovable is always passed as 0 here.
                FriendRoom_Control.instacne.friendInfo = new Friends_BasicInfo(nick, nowstat, totalstat, 0, _beauty, _target, cinemaRef, parts);
                FriendRoom_Control.instacne.thisTarget = _target;
                UI.set_UserInfo();
                StartCoroutine(FriendRoom_Control.instacne.LoadAvatar());
                StartCoroutine(FriendRoom_Control.instacne.Open());
            }
            else
            {
                Debug.logger.Log("nick is null");
                // For an empty nickname, the room is destroyed before the error popup is shown.
                FriendRoom_Control.instacne.Release();
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(ENUM_GROUP.COMMON_TEXT.ERROR),
                            AManager.instance.get_CommonText(ENUM_GROUP.COMMON_TEXT.ERROR23), ENUM_GROUP.POPUPTYPE.OK, null, null);
            }
        }
        catch (System.Exception e)
        {
            Debug.logger.Log(e);
            // Any exception while parsing releases the room without showing a popup.
            FriendRoom_Control.instacne.Release();
        }
    }

    /// <summary>
    /// 친구방 오픈 코루틴
    /// </summary>
    public IEnumerator Open()
    {
        yield return StartCoroutine(UI.uiOpen());
    }

    /// <summary>
    /// 친구방 닫는 코루틴.
    /// </summary>
    public IEnumerator Closed()
    {
        yield return StartCoroutine(UI.uiClosed());
    }

    #region 미확인;;
    public void onClicked_Right()
    {
        // With three cinema levels and a target at 2, the step to 3 fails the Count check and is
        // undone, so the target stays at 2.
        FriendRoom_Control.instacne.thisTarget += 1;
        if (FriendRoom_Control.instacne.friendInfo.cinema.Level.Count > (int)(FriendRoom_Control.instacne.thisTarget))
        {
            UI.set_Target(FriendRoom_Control.instacne.friendInfo.cinema.Level[FriendRoom_Control.instacne.thisTarget], FriendRoom_Control.instacne.thisTarget);
        }
        else
        {
            FriendRoom_Control.instacne.thisTarget -= 1;
            return;
        }
    }
    public void onClicked_Left()
    {
        FriendRoom_Control.instacne.thisTarget -= 1;
        // The lower bound is 0. Stepping below it is undone, so the target never goes negative.
        if ((int)FriendRoom_Control.instacne.thisTarget > -1)
        {
            UI.set_Target(FriendRoom_Control.instacne.friendInfo.cinema.Level[FriendRoom_Control.instacne.thisTarget], FriendRoom_Control.instacne.thisTarget);
        }
        else
        {
            FriendRoom_Control.instacne.thisTarget += 1;
        }
    }
    public bool getTargetEqual(ENUM_GROUP.TargetsName tname)
    {
        // This compares with the friend's selected man from the server, not with the target
        // currently shown.
        if (tname == FriendRoom_Control.instacne.friendInfo.selectMans)
        {
            return true;
        }
        return false;
    }
    //예쁘다고 칭찬하기 버튼을 누른 경우.
    #endregion
    public void request_BeautyCall()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);

        //선언후 다시 할당.
        CallBack = null;
        // Any previous callback is replaced, so only the next VALUE_APPEND reply runs
        // request_ToBeauty.
        CallBack = new delegatecallback(request_ToBeauty);
        Net_ST.I.Register(this);

        // The friend's nickname is sent with a trailing "|" and appended under the beauty_list
        // key.
        Net_ST.I.Call_PrivateValAppend("beauty_list", Friend_Inst.friendInfo.Nickname+"|");
    }

    void request_ToBeauty(object msg)
    {
        //이놈은 계속 남아있어서 문제되네.
        CallBack = null;

        // The model re-registers with Net_ST before sending the mail, so the MAIL_SAND reply
        // reaches Event.
        Net_ST.I.Register(this);
        Net_ST.I.Call_MailSand_Nick(Friend_Inst.friendInfo.Nickname, AManager.instance.basic.Nickname, "b:", string.Empty, "1");

        // The nickname is added to the local beauty list without waiting for the mail reply.
        AManager.GetManager().Userinfo.basic.Beauty_List.Add(Friend_Inst.friendInfo.Nickname);

        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        ScreenManager.Instance.EndLoading();
    }
    #endregion

    /// <summary>
    /// Only the component is destroyed; FriendRoom_Control destroys the GameObject.
    /// </summary>
    public void Release()
    {
        CallBack = null; 
        Destroy(this);
    }
}
