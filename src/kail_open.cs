/*
 * Sets up the Kail character data in two chained server writes. Open_Kail creates the Kail cinema
 * level, registers with Net_ST and sends the serialized cinemalevel as "cinema". Event runs
 * CallBack on a VALUE_SET or ARRAY_VALUE_SET reply: the first reply runs MissionCreate, which
 * creates the Kail checklist and sends "mission". The second reply runs Done; other message types
 * go to Server_ErrorMsg.
 */
using UnityEngine;

public class kail_open : MonoBehaviour_Event {
    private delegate void delegatecallback();
    delegatecallback CallBack;

    public override void Event(MSG_TYPE _msg_type, object _msg) {
        MSG_TYPE msg_type = _msg_type;
        switch (msg_type) {
            case MSG_TYPE.VALUE_SET:
            case MSG_TYPE.ARRAY_VALUE_SET:
                if (CallBack != null)
                {
                    CallBack();
                }
                break;
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    public void Open_Kail() { 
        //초기화 해줌
        AManager.GetManager().Userinfo.cinemalevel.create_Kail();
        string t_str = AManager.JsonSerialize(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);

        CallBack = null;
        CallBack = new delegatecallback(MissionCreate);

        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("cinema", t_str);
    }

    public void MissionCreate()
    {
        AManager.GetManager().Userinfo.mission.create_KailCheckList();
        string t_str = AManager.JsonSerialize(AManager.GetManager().Userinfo.mission, AManager.MISSION_PATH);

        CallBack = null;
        CallBack = new delegatecallback(Done);

        Net_ST.I.Call_PrivateValSet("mission", t_str);
    }

    private void Done()
    {
        Debug.Log("=== 카일 캐릭터가 생성되었습니다. 미션/스타일체크 정보 포함됨. ===");
    }
}
