/*
 * Sends one request when the object starts and logs whatever string comes back through the
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Server_Test : MonoBehaviour
{
    private IEnumerator Start()
    {
        // Built field by field instead of through Create, so the url is set directly and not taken
        // from Rooturl.
        PacketHeader packet = new PacketHeader();
        packet.packetName = PACKET_NAME.LOGIN;
        packet.jsondata = "11111";
        packet.url = "http://naver.com";
        packet.CallBack = Recived;

        yield return StartCoroutine(Server_Manager.instance.C2S_SendPacket(packet));
    }

    void Update()
    {
        
    }

    private void Recived(string data)
    {
        Debug.Log("서버에서 데이터가 왔어요." + data);
    }


}
