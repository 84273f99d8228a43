/*
 * Asks the server for a random nickname and opens that player's room. onClicked_Random registers
 * this object with Net_ST before the request, and the RAND_NICK reply reaches Event, which ignores
 * every other message type.
 */
using UnityEngine;

public class Search_FriendButton : MonoBehaviour_Event {
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.RAND_NICK:
                recived_RandNick(_msg);
                break;
            default:
                break;
        }
    }
    #region 랜덤 방문

    //랜덤방문
    public void onClicked_Random()
    {
        AManager.instance.cameraColliderDelay(1.0f);
        Net_ST.I.Register(this);
        Net_ST.I.Random_nick();
    }

    #endregion

    private void recived_RandNick(object msg)
    {
        // An empty first token means no player was returned, and nothing is opened.
        string nick = (msg as MSG_paser).NextTocken();
        UnityEngine.Debug.Log("Nick:" + nick);
        if (nick == string.Empty)
            return;

        //당첨된 대상의 방을 방문 합니다.
        if (FriendRoom_Control.instacne == null)
        {
            // Runs only when no friend room panel exists. FriendRoom_Control.instacne is read
            // right after AddChild with no frame wait, so the new panel must set it during
            // instantiation.
            GameObject obj = Resources.Load("Prefabs/Panel/FriendRoom Panel") as GameObject;
            NGUITools.AddChild(SNSManager.instance.transform.parent.gameObject, obj);
            Resources.UnloadUnusedAssets();
            FriendRoom_Control.instacne.transform.localScale = Vector3.one;
            FriendRoom_Control.instacne.MODEL.get_FriendInfo(nick);
        }
    }
}
