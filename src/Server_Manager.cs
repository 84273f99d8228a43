/*
 * Runs a request coroutine for a PacketHeader as a scene-wide singleton component. The caller
 * builds a header, either directly or through PacketHeader.Create, which asks this class for the
 * root URL and a per-name suffix. C2S_SendPacket keeps a copy of the header for requestPacket to
 * replay, normalizes the URL, waits one frame and then passes a string to the header's callback.
 * The singleton and the lazily created Packet_Model are both cleared in OnDestroy.
 */
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Random = UnityEngine.Random;
using ICSharpCode.SharpZipLib.Zip;
using esLibrary;

public class Server_Manager : MonoBehaviour
{
    /// <summary>
    /// Cached singleton. OnDestroy clears it, so the next access searches the scene or creates the
    /// object again.
    /// </summary>
    private static Server_Manager s_instance = null;
    public string Rooturl;

    public PacketHeader packet = new PacketHeader();
    /// <summary>
    /// Copy of the last packet passed to C2S_SendPacket. requestPacket replays it.
    /// </summary>
    private PacketHeader backupPacket;
    private Packet_Model packetmodel;
    private float TIMEOUT = 8f;

    private string encode;
    private string decode;

    private string Encode
    {
        get { return encode; }
        // The setter stores the AES.Encode result, so reading the property returns the encoded
        // text, not the assigned value.
        set { encode = AES.Encode(value); }
    }
    private string Decode
    {
        get { return decode; }
        set { decode = AES.Decode(value); }
    }

    public static Server_Manager instance
    {
        get
        {
            // Looks for an existing component in the scene first and creates a new GameObject only
            // when none is found.
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(Server_Manager)) as Server_Manager;
            }
            if (s_instance == null)
            {
                GameObject instance = new GameObject("Server_Manager");
                s_instance = instance.AddComponent(typeof(Server_Manager)) as Server_Manager;
            }
            return s_instance;
        }
    }
    public Packet_Model Packetmodel
    {
        get
        {
            // Created on first access and reused until it is replaced or cleared.
            if(packetmodel == null)
            {
                packetmodel = new Packet_Model();
            }
            return packetmodel;
        }
        set
        {
            packetmodel = value;
        }
    }

    private void requestPacket()
    {
        Debug.Log("패킷 재전송 :" + backupPacket.packetName);
        StartCoroutine(C2S_SendPacket(backupPacket));
    }

    /// <summary>
    /// PacketHeader is a struct, so this method works on a copy and its URL edits never reach the
    /// caller.
    /// </summary>
    public IEnumerator C2S_SendPacket(PacketHeader packet)
    {
        // Logs the error and continues with the packet anyway.
        if(packet.packetName == 0)
        {
            Debug.LogError("패킷 정보가 없습니다.");
        }

        // Saved before the URL is normalized, so a retry starts from the URL as it was given.
        backupPacket = packet;

        WWWForm form = new WWWForm();
        form.AddField("data", packet.jsondata);

        //url에러 예방 조치
        string url = packet.url.Replace(".kr//", ".kr/");
        // Replace changes every occurrence; for example, "a.kr//login" becomes "a.kr/login".
        packet.url = url.Replace(".8000//", ".8000/");

        var header = new Hashtable();
        header.Add("authorization", AManager.Authorization);
        float sum = 0f;

        var wait = new WaitForEndOfFrame();
        // Yields once, so the callback runs after the end of a frame, never during the call that
        // starts the coroutine.
        yield return wait;

        string temp = "냐하하하하";

        // Error_Check returns false for any input, so the callback branch is always taken.
        if(Error_Check(temp))
        {
            Debug.LogError("에러 데쓰네요.");
            yield break;
        }
        else
        {
            Debug.Log("정상적으로 데이터를 받았습니다.");
            if (packet.CallBack != null)
            {
                packet.CallBack.Invoke(temp);
            }
        }
    }
    public bool Error_Check(string msg)
    {
        return false;
    }
    public string GetUrl(PACKET_NAME pName)
    {
        string msg = string.Empty;
        // Every case breaks without assigning, so the result is the empty string for all names.
        switch (pName)
        {
            case PACKET_NAME.LOGIN:
                break;
            case PACKET_NAME.SNS:
                break;
            case PACKET_NAME.TARGETSWITCH_TARGETA:
                break;
            case PACKET_NAME.TARGETSWITCH_TARGETB:
                break;
            case PACKET_NAME.TARGETSWITCH_TARGETC:
                break;
            case PACKET_NAME.TARGETSWITCH_TARGETD:
                break;
        }
        return msg;
    }

    void Update()
    {
            
    }


    private void OnDestroy()
    {
        packetmodel = null;
        s_instance = null;
    }



}
