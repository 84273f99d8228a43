public enum MSG_TYPE
{
    /// <summary>
    /// Negative codes sit below NONE, so a check like value &gt; NONE excludes them.
    /// </summary>
    DETECT_HACKING = -2,
    CONNECT_BREAK = -1,
    /// <summary>
    /// NONE is 0 and the rest count up implicitly, so inserting one renumbers every later code up
    /// to KILL_ME.
    /// </summary>
    NONE,
    /// <summary>
    /// These run 1 to 3, while SOCKET_STATE runs 0 to 2, so a direct cast is off by one.
    /// </summary>
    SOCKET_DISCONNECT,
    SOCKET_CONNECTING,
    SOCKET_CONNECTED,

    NOTICE_1,
    NOTICE_2,

    EVENT_LIST,
    PUBLIC_VALUE,
    JOIN,       // 조인 성공 실패로 나뉨
    LOGIN,      // step 1
    SOCIAL_LINK,    // step 2
    LOGIN_SOCIAL,   // step 3
    LOGIN_LOSTPASS, // step 3
    LOGOUT,
    FRIEND_CHECK,
    VALUE_GET_NICK,
    VALUE_GET,
    VALUE_SET,
    VALUE_ADD,
    VALUE_APPEND,
    ARRAY_VALUE_GET,
    ARRAY_VALUE_SET,
    LOG_ADD,
    LOG_Mid,
    LOG_MAX,

    MAIL_SAND,      // 우편 보내기
    MAIL_LIST,      // 메시지 리스트
    MAIL_GET,       // 메일 아이템 획득
    MAIL_READ,      // 메일 읽기
    MAIL_DEL,       // 삭제
    PUSH,           // 푸쉬 아이디 등록
    FIND_ID,        // 아이디 찾기
    PARENT,         // 보호자 인증
    PAY_LOG,        // 결재 로그
    EXIST,          // 존재 유무 
    COUPON,         // 쿠폰사용
    RANK_MSG,       // 랭킹순위 리스트
    RANK,           // 랭킹번호
    GACHA_MSG,      // 가챠 아이템 뽑기
    GACHA,          // 가챠 로그 보기
    FRIEND_FIND,    // 해당 아이디로 친구 찾기
    FRIEND_MY_LIST, // 친구 리스트
    FRIEND_SAND,    // 친구 요청, 어프루브(상대방 정보, 상대방이 보낸 메세지)
    FRIEND_REQ_LIST,
    FRIEND_MAX_ADD,
    FRIEND_ACCEPT,
    FRIEND_DENIED,
    FRIEND_DELETE,
    FRIEND_MSG,
    RAND_NICK,
    /// <summary>
    /// KILL_ME is 50; codes 51 to 99 stay free before SERVER_CONNECT pins 100.
    /// </summary>
    KILL_ME,

    SERVER_CONNECT = 100,
    SERVER_NOTFOUND,
    SERVER_ALERT,

    // 서버 예외처리 메시지
    SERVER_MSG_BAD_CHUNK = 1000,
    /// <summary>
    /// Error codes are pinned explicitly; 1006 to 1009 and 1021 to 1099 are unassigned.
    /// </summary>
    SERVER_MSG_TYPE_NOT_FOUND = 1001,
    SERVER_MSG_EMPTY_PACKET = 1002,
    SERVER_MSG_SERVER_BUSY = 1003,
    SERVER_MSG_DUPLICATE_LOGIN = 1004,
    SERVER_MSG_BLOCK_USER = 1005,
    SERVER_MSG_FAIL = 1010,             //실패
    SERVER_MSG_LOGIN_FIRST = 1011,      //로그인 처리가 먼저 되어야 합니다.
    SERVER_MSG_REQ_INVALID_VAL = 1012,  //유효하지 않은 요청입니다. 닉네임 또는 소셜데이터를 확인하세요.
    SERVER_MSG_NOT_FOUND_ID = 1013,     //아이디를 찾을 수 없습니다. 아이디를 확인하세요.
    SERVER_MSG_LOG_OUT_FIRST = 1014,    //로그 아웃 처리를 먼저 해야합니다.
    SERVER_MSG_ALREADY_USE_VAL = 1015,  //이미 사용중인 값입니다
    SERVER_MSG_NO_PUSH_ID = 1016,       //푸쉬 ID를 찾지 못하였습니다. 푸쉬 ID를 확인해주세요.
    SERVER_MSG_NO_OS_TYPE = 1017,       //Mac인지? Windows 처리를 확인해 주세요
    SERVER_MSG_PASSWORD_WRONG = 1018,   //비밀번호 불일치
    SERVER_MSG_NO_TASK_PERMISSION = 1019,   // 해당 작업을 수행할 권한이 없습니다
    SERVER_MSG_SOCIAL_TOKENS_EXPIRE = 1020, //소셜 토큰 만료, 다시 로그인 처리필요

    /// <summary>
    /// Sits apart at 1100, outside the 1000 to 1020 error block.
    /// </summary>
    SERVER_MSG_DB_MAINTENANCE = 1100,
}
