/*
 * Acts as the single gateway between game screens and the network singleton Net_ST. Link accepts
 * one request at a time. When the gate is open and the socket is connected, it closes the gate,
 * raises the loading cover through WaitResponse, stores the caller's callback and maps the
 * MSG_TYPE and dictionary entries onto the matching Net_ST call. Every reply comes through Event,
 * which reopens the gate. Error and socket-state messages are answered there with popups or icons,
 * and all others go to the stored callback. Start registers with Net_ST before first opening the
 * gate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetWorkEngine.NetWork;
using NetWorkEngine.Single;
using NetWorkEngine.Contents.Common;
using NetWorkEngine.Async.Msg;

public class LinkManager : MonoBehaviour_Event 
{
    /// <summary>
    /// Set in Awake; the last LinkManager to wake is the one reachable here.
    /// </summary>
    public static LinkManager Instance;

    #region CallBack
    // 다른 리스너들때문에 뜨는 에러로그 방지를 위해 사용한다.
    private CallBack CallBackMethod;
    public delegate void CallBack(object msg);
    #endregion

    #region attribute 
    /// <summary>
    /// Holds the latest message from Event, which is what the callback receives.
    /// </summary>
    private object recieveMsg = null;

    //중복 메시지 처리 방지, 네트워크 처리결과를 받기 전까지는 클릭을 막는다.
    private bool isOk = false;
    #endregion


    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name);
        SetRegister();

        isOk = true;
        /** Important **/
        // 다수의 컴포넌트가 Register를 시도하므로
        // 가장 먼저 호출되는 Start에서 수행하여야 이중등록이 안된다.
    }

    #region call Network Method
    public void SetRegister()
    {
        Net_ST.I.Register(this);
    }

    //Server 이벤트 리스너를 제거한다.
    public void Exit()
    {
        Net_ST.I.Exit();
    }

    //네트워크 상태를 반환한다.
    public SOCKET_STATE GetState()
    {
        return Net_ST.I.Get_State();
    }
    #endregion
    //MSG_TYPE를 이용해서 수행할 네트워크 작업을 결정하며 Method 인자로 넣어준 함수에서
    //처리결과를 받을 수 있다.
    public void Link(MSG_TYPE linkType, Dictionary<string, string> dict = null, CallBack call = null)
    {
        // Logs the request type and the callback's target type and method, or none.
        Debug.logger.Log(JalratoDebug.CLIENT,linkType + " / Next Action : "+ (call != null ? call.Target.GetType() +"=>" +call.Method.Name : "none"));
        //isOk : CallBack 중복을 방지, 불필요한 단말기 자원 낭비
        //GetState() == SOCKET_STATE.CONNECTED : 서버가 연결되고 LOGIN_PASS 다음 단계부터 시행되는 로직이다.
        if(dict != null)
        {
            foreach(KeyValuePair<string, string> val in dict)
            {
                Debug.logger.Log(val);
            }
        }

        // A refused request is dropped silently. Nothing is sent, the callback is not stored and
        // no cover appears, so the caller gets no reply.
        if(isOk == false || GetState() != SOCKET_STATE.CONNECTED)
        {
            return;
        }
        // Cleared before dispatch and set again in Event (or at once when nothing is sent), so
        // exactly one request is outstanding at a time; any server message, including socket
        // state changes, reopens the gate.
        isOk = false;
        // WaitResponse runs to its first yield at once, so the cover is up before anything is sent
        // and comes down on the frame after Event sets isOk.
        StartCoroutine(WaitResponse());
        // Stored before dispatch so the reply cannot reach the previous caller's callback. It is
        // not cleared after use, so later unhandled messages reach it too until the next accepted
        // Link replaces it.
        CallBackMethod = call;

        

        // Each case reads fixed keys from dict, so dict must be non-null for all but the key-less
        // types. A missing key throws from the indexer after the gate is closed, leaving the cover
        // up until any server message arrives. A type with no case sends nothing and also leaves
        // the gate closed.
        switch (linkType)
        {
            case MSG_TYPE.NOTICE_1: Net_ST.I.Call_Notice_1(); break;
            case MSG_TYPE.NOTICE_2: Net_ST.I.Call_Notice_2(); break;
            case MSG_TYPE.EVENT_LIST: Net_ST.I.Call_EVENT_LIST(); break;
            case MSG_TYPE.PUBLIC_VALUE: Net_ST.I.Call_PublicValue(dict["V_Name"]); break;
            case MSG_TYPE.JOIN: Net_ST.I.Call_Join(dict["ID"], dict["PW"], dict["SID"], dict["PW_Question"], dict["PW_Answer"], dict["Store"], dict["Referer"]); break;
            case MSG_TYPE.LOGIN: Net_ST.I.Call_Login(dict["ID"], dict["PW"], dict["PushType"]); break;
            case MSG_TYPE.SOCIAL_LINK: Net_ST.I.Call_SocialLink(dict["ID"]); break;
            case MSG_TYPE.LOGIN_SOCIAL: Net_ST.I.Call_SocialLogin(dict["Type"], dict["ID"], dict["Token"], dict["PushType"]); break;
            case MSG_TYPE.LOGIN_LOSTPASS: Net_ST.I.Call_LostPassLogin(dict["ID"], dict["Token"], dict["PushType"]); break;
            case MSG_TYPE.LOGOUT: Net_ST.I.Call_Logout(); break;
            case MSG_TYPE.FRIEND_CHECK: Net_ST.I.Call_SocialFriendCheck(dict["Friends"]); break;

            case MSG_TYPE.VALUE_GET_NICK: Net_ST.I.Call_PrivateValGet_Nick(dict["Name"], dict["Nick"]); break;
            case MSG_TYPE.VALUE_GET: Net_ST.I.Call_PrivateValGet(dict["V_Name"]); break;
            case MSG_TYPE.VALUE_SET:
                // "Order" takes precedence over the V_Name/Value pair when both are present; with
                // neither, nothing is sent and the gate is reopened at once.
                if (dict.ContainsKey("Order")) {
                    Net_ST.I.Call_PrivateValSet(dict["Order"]); break;
                } else if (dict.ContainsKey("V_Name") && dict.ContainsKey("Value")) {
                    Net_ST.I.Call_PrivateValSet(dict["V_Name"], dict["Value"]); break;
                } else {
                    Debug.logger.Log("No Key"); isOk = true; break;
                }

            case MSG_TYPE.VALUE_ADD: Net_ST.I.Call_PrivateValAdd(dict["V_Name"], dict["Value"]); break;
            case MSG_TYPE.VALUE_APPEND: Net_ST.I.Call_PrivateValAppend(dict["V_Name"], dict["Value"]); break;
            case MSG_TYPE.ARRAY_VALUE_GET: Net_ST.I.Call_ArrayValGet(dict["Ar_Name"], dict["V_Name"]); break;
            case MSG_TYPE.ARRAY_VALUE_SET: Net_ST.I.Call_ArrayValSet(dict["Ar_Name"], dict["V_Name"], dict["Value"]); break;

            // int.Parse throws FormatException or OverflowException on a non-numeric or
            // out-of-range Value.
            case MSG_TYPE.LOG_ADD: Net_ST.I.Call_LogAdd(dict["V_Name"], int.Parse(dict["Value"])); break;
            case MSG_TYPE.LOG_Mid: Net_ST.I.Call_LogMid(dict["V_Name"], int.Parse(dict["Value"])); break;
            case MSG_TYPE.LOG_MAX: Net_ST.I.Call_LogMax(dict["V_Name"], int.Parse(dict["Value"])); break;

            case MSG_TYPE.MAIL_SAND: Net_ST.I.Call_MailSand(dict["FriendIndex"], dict["Sender"], dict["Title"], dict["Msg"], dict["Item"]); break;
            case MSG_TYPE.MAIL_LIST: Net_ST.I.Call_MailList(dict["StartPos"], dict["Count"]); break;
            case MSG_TYPE.MAIL_GET: Net_ST.I.Call_MailGet(dict["Mail_ID"]); break;
            case MSG_TYPE.MAIL_READ: Net_ST.I.Call_MailRead(dict["Mail_ID"]); break;
            case MSG_TYPE.MAIL_DEL: Net_ST.I.Call_MailDel(dict["Mail_ID"]); break;

            case MSG_TYPE.PUSH: Net_ST.I.Call_Push(dict["FriendIndex"], dict["Delay"], dict["Msg"]); break;

            case MSG_TYPE.FIND_ID: Net_ST.I.Call_Findid(dict["SID"], dict["ID"]); break;
            case MSG_TYPE.PARENT: Net_ST.I.Call_Parent(dict["Nick"]); break;

            //결제 관련
            case MSG_TYPE.PAY_LOG: Net_ST.I.Call_PayLog(dict["Name"], int.Parse(dict["Money"]), dict["Sign"], dict["Desc1"], dict["Desc2"], dict["PayLoad"]); break;
            case MSG_TYPE.EXIST: Net_ST.I.Call_Exist(dict["Name"],dict["Value"]); break;

            case MSG_TYPE.COUPON: Net_ST.I.Call_UseCoupon(dict["Coupon"]); break;

            case MSG_TYPE.RANK_MSG:
                {
                    // Count is optional; without it the rank request carries the type alone.
                    if (!dict.ContainsKey("Count")) { Net_ST.I.Call_RankInfo(dict["Type"]); }
                    else { Net_ST.I.Call_RankInfo(dict["Type"], dict["Count"]); }
                }
                break;

            //가챠
            case MSG_TYPE.GACHA_MSG: { Net_ST.I.Call_GachaInfo(dict["Type"]); }break;
            case MSG_TYPE.GACHA: { Net_ST.I.Call_GachaUse(dict["Type"]); } break;

            //친구시스템
            case MSG_TYPE.FRIEND_FIND: Net_ST.I.Friend_find(dict["Nick"]); break;
            case MSG_TYPE.FRIEND_MY_LIST: Net_ST.I.Friend_my_list(); break;
            case MSG_TYPE.FRIEND_SAND: Net_ST.I.Friend_sand(dict["Nick"]); break;
            case MSG_TYPE.FRIEND_REQ_LIST: Net_ST.I.Friend_req_list(); break;
            case MSG_TYPE.FRIEND_MAX_ADD: Net_ST.I.Friend_max_add(dict["Value"]); break;
            case MSG_TYPE.FRIEND_ACCEPT: Net_ST.I.Friend_accept(dict["Nick"]); break;
            case MSG_TYPE.FRIEND_DENIED: Net_ST.I.Friend_denied(dict["Nick"]); break;
            case MSG_TYPE.FRIEND_DELETE: Net_ST.I.Friend_delete(dict["Nick"]); break;
            case MSG_TYPE.FRIEND_MSG: Net_ST.I.Friend_msg(dict["Nick"]); break;
            case MSG_TYPE.RAND_NICK: Net_ST.I.Random_nick(); break;

            //기타
            case MSG_TYPE.KILL_ME: Net_ST.I.KILL_ME(dict["Msg"]); break;
        }
    }

    /// <summary>
    /// Polls isOk once per frame; only one request is outstanding, so one reply ends it.
    /// </summary>
    IEnumerator WaitResponse()
    {
        ScreenManager.Instance.StartLoading();
        while (isOk == false)
        {
            yield return null;
        }

        ScreenManager.Instance.EndLoading();
    }
    #region Network EventListner
    /// <summary>
    /// The gate reopens before the switch, so any message ends the loading cover and lets the next
    /// Link through.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        Debug.logger.Log(JalratoDebug.SERVER, _msg_type + " / " + _msg.ToString());
        isOk = true;
        recieveMsg = _msg;

        EventDelegate onOK = null;
        string msg = string.Empty;
        // Handled types never reach the callback, so a caller hears only about default-branch
        // replies. Fatal types show a popup whose OK leaves the screen, account errors show a
        // popup that keeps it, and socket states set an icon.
        switch (_msg_type)
        {
            //메시지 형식에 문제가 있는경우 전체적으로 문제가 생길 수 있으니
            //타이틀 화면으로 돌아간다.
            case MSG_TYPE.SERVER_MSG_BAD_CHUNK:
            case MSG_TYPE.SERVER_MSG_TYPE_NOT_FOUND:
            case MSG_TYPE.SERVER_MSG_EMPTY_PACKET:
            case MSG_TYPE.SERVER_MSG_SERVER_BUSY:
            case MSG_TYPE.SERVER_MSG_BLOCK_USER:
            case MSG_TYPE.SERVER_MSG_FAIL:  //알수없는 에러
            case MSG_TYPE.SERVER_MSG_LOGIN_FIRST: //로그인 순서 에러(대부분 버그)
            case MSG_TYPE.SERVER_MSG_REQ_INVALID_VAL://값 비정상
            case MSG_TYPE.SERVER_MSG_LOG_OUT_FIRST://로그아웃 후 시도
            case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL://이미 사용중인 변수
            case MSG_TYPE.SERVER_MSG_NO_PUSH_ID:
            case MSG_TYPE.SERVER_MSG_NO_OS_TYPE:
            case MSG_TYPE.SERVER_MSG_NO_TASK_PERMISSION:
            case MSG_TYPE.SERVER_MSG_SOCIAL_TOKENS_EXPIRE:
            case MSG_TYPE.NONE:
            case MSG_TYPE.SERVER_ALERT:
                     {
                         // The popup body is the raw enum name; OK returns to the title screen.
                         onOK = new EventDelegate(AManager.instance.GoTitle);
                         PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),//"기타"
                                                        _msg_type.ToString(),
                                                        ENUM_GROUP.POPUPTYPE.OK,
                                                        onOK);
                     }
                     break;
            //점검중인 경우 특별 메시지를 작성해준다.
            case MSG_TYPE.SERVER_MSG_DB_MAINTENANCE:
                     {
                         // Treats the message as MSG_paser and takes its next token as the reason
                         // text; OK quits the game.
                         string reason = ((MSG_paser)_msg).NextTocken();
                         onOK = new EventDelegate(GameManager.Instance.Quit);
                         PopupManager.instance.AddPopup( AManager.instance.get_CommonText(223),//"기타",
                                                        reason,
                                                        ENUM_GROUP.POPUPTYPE.OK,
                                                        onOK);
                     }
                     break;
            case MSG_TYPE.SERVER_MSG_DUPLICATE_LOGIN:
                    {
                        msg = AManager.instance.get_CommonText(464);//서버 메세지입니다.
                        onOK = new EventDelegate(GameManager.Instance.Quit);
                        PopupManager.instance.AddPopup( AManager.instance.get_CommonText(223),//"기타",
                                                        msg,
                                                        ENUM_GROUP.POPUPTYPE.OK,
                                                        onOK);
                    }
                    break;
            //계정정보, PassWord 불일치, 로그인에 실패가 아니므로 화면을 종료시키지 않는
            //기존의 오류 Popup 형식에 맞는다.
            case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
            case MSG_TYPE.SERVER_MSG_PASSWORD_WRONG:
                     // onOK stays null, so the popup only closes and the current screen remains.
                     switch (_msg_type)
                     {
                            case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID: msg = AManager.instance.get_CommonText(353); break;//"존재하지 않는 ID 입니다."
                            case MSG_TYPE.SERVER_MSG_PASSWORD_WRONG: msg = AManager.instance.get_CommonText(131); break;//"ID 또는 PassWrod 불일치"
                     }

                     PopupManager.instance.AddPopup( AManager.instance.get_CommonText(223),//"기타",
                                                    msg,
                                                    ENUM_GROUP.POPUPTYPE.OK,
                                                    onOK);
                     break;
            case MSG_TYPE.SOCKET_DISCONNECT:
            case MSG_TYPE.SOCKET_CONNECTING:
            // Connection changes only update the status icon; the gate was already reopened above.
            case MSG_TYPE.SOCKET_CONNECTED: ScreenManager.Instance.SetErrorIcon(_msg_type); break;
            default:
                    if (CallBackMethod != null)
                        CallBackMethod(recieveMsg);
                    break;
             
        }
    }
    #endregion 
}
