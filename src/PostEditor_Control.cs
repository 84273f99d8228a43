/*
 * Sends the different kinds of mail (hello, beauty, memo, items, packages) through
 * Net_ST.Call_MailSand_Nick. A caller fills the matching public struct and then calls the matching
 * Request_ method. Each request registers this object with Net_ST, so the server reply arrives in
 * Event. The mail kind is marked by a prefix on the title: "h:", "b:", "m:" or "i:". The last
 * argument carries item data in "idx:cnt" form, "1" for beauty, or a package list. Beauty is the
 * only chained request: its mail result triggers a private-value append, and the reply to that
 * append ends the chain.
 */
using UnityEngine;

public class PostEditor_Control : MonoBehaviour_Event {

	
    /// <summary>
    /// Type of the continuation stored in CallBack; Event calls it with the raw reply.
    /// </summary>
    private delegate void delegatecallback(object _msg);

	// 인사하기 구조체
	public struct	Send_Hello
	{
		/// <summary>
		/// Nick of the recipient, passed as the first argument of the mail call.
		/// </summary>
		public string to_Nick;
		public string title;
		
		/// <summary>
		/// These ToString overrides format the fields in Korean for logs.
		/// </summary>
		public override string ToString()
		{
			return string.Format( "인사하기 받을닉:{0} , 타이틀 :{1} ",to_Nick , title );
		}
	}
	// 예뻐요 구조체
	public struct	Send_Beauty
	{
		public string to_Nick;
		public string title;
		
		public override string ToString()
		{
			return string.Format( "예뻐요 받을닉 :{0} , 타이틀: {1}",to_Nick , title );
		}
	}
	// 메모 구조체
	public struct	Send_Memo
	{
		public string to_Nick;
		public string msg;
		
		public override string ToString()
		{
			return string.Format( "쪽지 받을닉 : {0} , 내용:{1}", to_Nick, msg );
		}
	}
	// 일반 아이템 구조체
	public struct	Send_ItemNormal
	{
		public string to_Nick;
		public string title;
		public string idx;				// 아이템 인트값 
		public string cnt;				// 전송 수량
		
		
		public override string ToString()
		{
			return string.Format( "일반아이템 받을닉:{0} , 타이틀:{1} , 아이템:{2} , 수량:{3}", to_Nick, title, idx, cnt );
		}
	}
	// 파츠 아이템 구조체
	public struct	Send_ItemParts
	{
		public string to_Nick;
		public string title;
		public string idx;				// 아이템 인트값 
		public string cnt;				// 전송 수량
		
		public override string ToString()
		{
			return string.Format( "파츠아이템 받을닉:{0} , 타이틀:{1} , 아이템:{2} , 수량:{3}", to_Nick, title, idx, cnt );
		}
	}
	
	
	// 인사하기
	public Send_Hello		send_hello;
	// 예뻐요
	public Send_Beauty		send_beauty;
	// 쪽지
	public Send_Memo		send_memo;
	// 일반아이템
	public Send_ItemNormal	send_itemnormal;
	// 파츠 아이템
	public Send_ItemParts	send_itemparts;

    /// <summary>
    /// Next step of a chained request, or null. Only the beauty chain sets it, and each step clears
    /// it before it sets the next one.
    /// </summary>
    private delegatecallback CallBack;

    /// <summary>
    /// Filled by the caller before Request_Package; str_list is sent unchanged as the item
    /// argument.
    /// </summary>
    public Send_Package send_package;

    public struct Send_Package
    {
        public string to_Nick;
        public string title;
        public string message;
        public string str_list;
    }

    /// <summary>
    /// 이벤트 받는곳
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string strMsg = string.Empty;

        switch (_msg_type)
        {
            // 갖가지 보냄 ㅋㅋ
            case MSG_TYPE.MAIL_SAND: if (CallBack != null) CallBack(_msg); break;
            // Nick 검색
            case MSG_TYPE.VALUE_GET_NICK:
                // A nick lookup reply is only logged: the full text, then the next token.
                Debug.Log(((MSG_paser)_msg).GetText());
                Debug.Log("타인 정보 요청:" + ((MSG_paser)_msg).NextTocken());
                break;
            // 밸류 값 요청
            case MSG_TYPE.VALUE_APPEND: Debug.Log("뷰티 리스트");
                // The reply to the beauty_list append reaches Recived_BeautyList here.
                if (CallBack != null) CallBack(_msg);
                break;


            // Unlisted message types go to the shared server error handler.
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }
    
	
    /// <summary>
    /// Hello mail leaves mailCount as it is; the other requests increase it before sending.
    /// </summary>
    public void Request_Hello()
    {
        Net_ST.I.Register(this);
        Net_ST.I.Call_MailSand_Nick(send_hello.to_Nick, AManager.instance.basic.Nickname, "h:" + send_hello.title, string.Empty, string.Empty);
    }
    public void Request_Beauty()
    {
        // The counter goes up as soon as the request is sent, without waiting for the reply.
        AManager.GetManager().Userinfo.mailCount++;
        CallBack = null;
        // Assigned before the send so that the mail reply moves on to the beauty_list step.
        CallBack = new delegatecallback (Request_BeautyList);
        Net_ST.I.Register(this);
        // The same nick and "b:" title are used, with "1" as the item argument.
        Net_ST.I.Call_MailSand_Nick(send_beauty.to_Nick, AManager.instance.basic.Nickname, "b:" + send_beauty.title, string.Empty, "1");
    }
    public void Request_Memo()
    {
        AManager.GetManager().Userinfo.mailCount++;
        Net_ST.I.Register(this);
        Net_ST.I.Call_MailSand_Nick(send_memo.to_Nick, AManager.instance.basic.Nickname, "m:" + send_memo.msg, string.Empty, string.Empty);
    }
    public void Request_ItemNormal()
    {
        AManager.GetManager().Userinfo.mailCount++;
        Net_ST.I.Register(this);
        // Item data is joined as index:count; for example idx "1203" and cnt "2" give "1203:2".
        Net_ST.I.Call_MailSand_Nick(send_itemnormal.to_Nick, AManager.instance.basic.Nickname, "i:" + send_itemnormal.title, string.Empty, send_itemnormal.idx + ":" + send_itemnormal.cnt);
    }
    public void Request_ItemParts()
    {
        AManager.GetManager().Userinfo.mailCount++;
        Net_ST.I.Register(this);
        Net_ST.I.Call_MailSand_Nick(send_itemparts.to_Nick, AManager.instance.basic.Nickname, "i:" + send_itemparts.title, string.Empty, send_itemparts.idx + ":" + send_itemparts.cnt);
    }

    public void Request_Package()
    {
        AManager.GetManager().Userinfo.mailCount++;
        Net_ST.I.Register(this);
        // Unlike the item requests, the package message fills the fourth argument, and str_list is
        // sent as is.
        Net_ST.I.Call_MailSand_Nick(send_package.to_Nick, AManager.instance.basic.Nickname, "i:" + send_package.title, send_package.message, send_package.str_list);
    }

    //===============================> 비밀변수 받아옴 <==========================================
    private void Request_BeautyList(object msg)
    {
        // Key of the private value the recipient's nick is appended to.
        string pluskey = "beauty_list";         // 비밀변수 키 겟
        CallBack = null;
        Debug.Log( (msg as MSG_paser).GetText() );
        // Set before the next call so the VALUE_APPEND reply ends the chain.
        CallBack = new delegatecallback(Recived_BeautyList);
        Net_ST.I.Register(this);
        // Appends the nick followed by "|"; for example "neo" becomes "neo|", which separates
        // entries in the stored list.
        Net_ST.I.Call_PrivateValAppend(pluskey, send_beauty.to_Nick + "|");
    }

    private void Recived_BeautyList(object msg)
    {
        // Ends the beauty chain, so later mail replies are no longer passed on.
        CallBack = null;
        Debug.Log((msg as MSG_paser).GetText());
    }
    private void Send_Done(object _msg)
    {
        Debug.Log("정상적으로 전송 되었습니다.");
    }
}
