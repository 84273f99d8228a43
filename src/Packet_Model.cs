/*
 * Carries one request's name, form data, target URL and reply callback, and hands replies to the
 * current UI screen by casting the manager's baseUI to that screen's type.
 */
using UnityEngine;
public struct PacketHeader
{
    public PACKET_NAME packetName;  //외부에서 셋팅을한다.

    public string url;              // 외부에서 기본url+뒤에지롤만 붙여넣으면된다.
    public string jsondata;         // 외부에서 정보를 데이터로 전달한다.
    public delegate void DelegateRecived(string data);
    public DelegateRecived CallBack;

    /// <summary>
    /// Sets all four fields. GetUrl returns an empty string for every listed name, so the url ends
    /// up equal to Rooturl.
    /// </summary>
    public void Create(PACKET_NAME _name, string _json, DelegateRecived _call)
    {
        packetName = _name;
        url = Server_Manager.instance.Rooturl + Server_Manager.instance.GetUrl(packetName);
        jsondata = _json;
        CallBack = _call;
    }

}

public class Packet_Model
{


    //패킷리시브 타면 보내주는 함수들
    public void Recived_Catsle(string msg)
    {
        // The as-cast gives null when baseUI is not a GamePlay_Base, and the next call then throws
        // a NullReferenceException.
        Debug.Log("리시브받음 :  메인 로비 입장.");
        (AManager.GetManager().baseUI as GamePlay_Base).Server_Recived(msg);
    }
    public void Recived_Login(string msg)
    {
        Debug.LogError("Recived_Login");
        (AManager.GetManager().baseUI as Title).Server_Recived(msg);
    }
    public void Recived_Join(string msg)
    {
    }
}
