/*
 * Drives the castle main screen: it opens and closes its sibling UI through timed steps, shows the
 * daily attendance panel, spawns the event banner, and sends server packets whose replies open
 * other submenus. Open animates the UI in and pushes CATSLE onto the current scene's submenu
 * stack. Close animates the UI out, hides shared overlays and calls Release last. Each button
 * handler puts the user id into JSON and hands it, with a reply callback, to the shared
 * Server_Manager packet; that callback then starts the matching opener on the parent. Attendance
 * state is kept in PlayerPrefs by user id and date.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Jalrato;
using Newtonsoft.Json;
using System.IO;

public class Catsle_Model : MonoBehaviour_Event
{
    Catsle_UI UI;

	void Awake()
	{
        // Assumes a sibling object named UI under the same parent, and Open, Close and Release all
        // use this reference.
        UI = transform.parent.FindChild("UI").GetComponent<Catsle_UI>();
	}

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string _value = string.Empty;

        // Only VALUE_GET is accepted, and it does nothing; every other message type goes to the
        // server error handler.
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_GET:

                break;

            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    public IEnumerator Open(string msg = "")
    {
        if(UI != null)
        {
            UI.panel.alpha = 1.0f;
        }

        // When the current scene has queued panels, the castle panel is hidden and the story
        // opener starts instead; after yielding one frame the method still carries on with the
        // avatar and UI steps below.
        if(AManager.GetManager().SceneStack.Peek().queuePanel.Count > 0)
        {
            UI.panel.gameObject.SetActive(false);  // 해당 패널을 꺼줘야 한다. 
            StartCoroutine(Catsle_Control.instance.Parent.storyOpen());
            yield return 0;
        }

        if(Avata_Manager.instance != null)
        {
            Live2d_Manager.instance.Live2d_LoadAvatar();
            Avata_Manager.instance.Infomation_Open();
            Avata_Manager.instance.Target_Open();
            Avata_Manager.instance.TotalInfomation_Open();
        }

        // Saved Live2D data is applied one frame after the avatar panels open, and the menu
        // animates in only 0.2 seconds after that.
        yield return new WaitForEndOfFrame();

        Live2d_Manager.instance.load_SaveData();

        yield return new WaitForSeconds(0.2f);

        UI.UI_Open();
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.CATSLE);

        // With no target chosen the target list opens; attendance is checked only once a target is
        // set.
        if (AManager.instance.basic.target == ENUM_GROUP.TargetsName.None)
            TargetView.instacne.Clicked_TargetList();

        if (AManager.instance.basic.target != ENUM_GROUP.TargetsName.None)
            check_Attendance();
    }

    /// <summary>
    /// Shows the attendance panel at most once per calendar day for each user id. For example, if
    /// the stored id equals the current uId and the stored date is yesterday, comparing today with
    /// yesterday gives 1, so the date is rewritten and the panel loads; on the same day it gives 0
    /// and nothing happens. A different stored id, or no keys at all, resets both keys to the
    /// current user and today and shows the panel.
    /// </summary>
    public void check_Attendance()
    {
        if(!PlayerPrefs.HasKey("attendance") && !PlayerPrefs.HasKey("attendanceID") )
        {

            PlayerPrefs.SetString("attendanceID", GameManager.Instance.Userinfo.basic.uId);
            PlayerPrefs.SetString("attendance", DateTime.Now.ToShortDateString());
            StartCoroutine(load_Attendance());
        }
        else
        {
            string id = PlayerPrefs.GetString("attendanceID");
            string userid = GameManager.Instance.Userinfo.basic.uId;

            // 일치가 되면 Date를 가져온다 .
            if (userid.Equals(id))
            {
                // The date is written with ToShortDateString and read back with DateTime.Parse,
                // and both use the current culture.
                DateTime date = DateTime.Parse(PlayerPrefs.GetString("attendance"));
                int compare = DateTime.Compare(DateTime.Now.Date, date.Date);
                if (compare > 0)
                {
                    PlayerPrefs.SetString("attendance", DateTime.Now.ToShortDateString());
                    StartCoroutine(load_Attendance());
                }
            }
            else
            {
                
                PlayerPrefs.SetString("attendanceID", GameManager.Instance.Userinfo.basic.uId);
                PlayerPrefs.SetString("attendance", DateTime.Now.ToShortDateString());
                StartCoroutine(load_Attendance());
            }

           
        }

    }


    public IEnumerator load_Attendance()
    {
        // Adds the attendance prefab under the manager's Root object, then unloads unused assets;
        // the coroutine finishes in its first step.
        var resource = Resources.Load("Prefabs/Panel/Attendance Panel") as GameObject;
        NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, resource);
        Resources.UnloadUnusedAssets();
        yield break;
    }

    public IEnumerator OpenBanner()
    {
        // The banner is created only while no EventObject instance exists, so repeated calls do
        // not stack panels; it sits 11 units below the castle control's origin.
        if(EventObject.instance == null)
        {
            GameObject go = Resources.Load<GameObject>("Prefabs/Panel/Event Panel");
            GameObject child = NGUITools.AddChild(Catsle_Control.instance.gameObject, go);
            child.transform.localPosition = VVector3.GetVector3(0, -11, 0);
            Resources.UnloadUnusedAssets();
        }
        yield return null;
    }

    /// <summary>
    /// Order matters here: the menu animates out first, overlays are hidden during the waits, and
    /// Release runs last because it clears UI and destroys that component.
    /// </summary>
    public IEnumerator Close()
    {
        UI.UI_Closed();
        if(EventObject.instance != null)
            EventObject.instance.gameObject.SetActive(false);

        yield return new WaitForEndOfFrame();

        Debug.Log("캐슬 종료. ");
        yield return new WaitForSeconds(0.15f);

        if (Catsle_Control.instance.Parent.TopInfo.topInfoAnim)
            Catsle_Control.instance.Parent.TopInfo.topInfoAnim.MoveOut();  // 탑 정보 UI 닫기.

        // 공지 UI도 닫자.
        AManager.GetManager().noticeMessage.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.40f);

        Release();
    }

    public void onClick_Option()
    {
        Catsle_Control.instance.Parent.StartCoroutine("optionOpen");
    }

    public void onClick_MyRoom()
    {
        Dictionary<string, string> Value;
        string pacJson;

        // The request body is a one-entry JSON object holding the user id; the shared packet is
        // re-created with this reply callback before the send coroutine starts.
        Value = new Dictionary<string, string>();
        Value.Add("uId", AManager.instance.uid);
        pacJson = JsonConvert.SerializeObject(Value, Formatting.Indented);

        Server_Manager.instance.packet.Create(PACKET_NAME.MYROOM, pacJson, Recived_MyRoom);
        StartCoroutine(Server_Manager.instance.C2S_SendPacket(Server_Manager.instance.packet));
            
    }

    public void onClick_Story()
    {
        Dictionary<string, string> Value;
        string pacJson;

        Value = new Dictionary<string, string>();
        Value.Add("uId", AManager.instance.uid);
        pacJson = JsonConvert.SerializeObject(Value, Formatting.Indented);

        Server_Manager.instance.packet.Create(PACKET_NAME.MAIN_STORY, pacJson, Recived_Story);
        StartCoroutine(Server_Manager.instance.C2S_SendPacket(Server_Manager.instance.packet));
    }

    public void onClick_SNS()
    {
        Dictionary<string, string> Value;
        string pacJson;

        Value = new Dictionary<string, string>();
        Value.Add("uId", AManager.instance.uid);
        pacJson = JsonConvert.SerializeObject(Value, Formatting.Indented);

        Server_Manager.instance.packet.Create(PACKET_NAME.SNS, pacJson, Recived_SNS);
        StartCoroutine(Server_Manager.instance.C2S_SendPacket(Server_Manager.instance.packet));
    }

    public void onClick_PresentBox()
    {
        Dictionary<string, string> Value;
        string pacJson;

        Value = new Dictionary<string, string>();
        Value.Add("uId", AManager.instance.uid);
        pacJson = JsonConvert.SerializeObject(Value, Formatting.Indented);

        Server_Manager.instance.packet.Create(PACKET_NAME.SNS, pacJson, Recived_PresentBox);
        StartCoroutine(Server_Manager.instance.C2S_SendPacket(Server_Manager.instance.packet));
    }

    void Recived_MyRoom(string data)  // 서버에서 MyRoom 이라는 문자열을 받아서 열어준다. 
    {
        // JSON 까볼 필요도 없이 온 순간 MyRoom이 열린다. 
        StartCoroutine(Catsle_Control.instance.Parent.myroomOpen(true));
    }

    void Recived_Story(string data)  // 서버에서 Story 이라는 문자열을 받아서 열어준다. 
    {
        // JSON 까볼 필요도 없이 온 순간 Story가 열린다. 
        StartCoroutine(Catsle_Control.instance.Parent.storyOpen());
    }

    void Recived_SNS(string data)  // 서버에서 SNS 이라는 문자열을 받아서 열어준다. 
    {
        // JSON 까볼 필요도 없이 온 순간 SNS가 열린다. 
        StartCoroutine(Catsle_Control.instance.Parent.SNSOpen());
    }

    /// <summary>
    /// Unlike the other replies, this one passes the raw reply string on to the present box opener.
    /// </summary>
    void Recived_PresentBox(string data)  // 서버에서 PresentBox 이라는 문자열을 받아서 열어준다.  
    {
        // JSON 까볼 필요도 없이 온 순간 PresentBox 열린다. 
        StartCoroutine(Catsle_Control.instance.Parent.PresentBoxOpen(data));
    }

    public void Release()
    {
        

        // UI is null after an earlier Release, so this check keeps a second call from failing.
        if (UI != null)
        {
            UI.Release();
        }
        
        UI = null;
    }

}
