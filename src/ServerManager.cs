/*
 * Chooses which game server host to use. Start lists the two hosts in E_SERVER order, picks the
 * test or live one from GameManager.isTestAPK and sets isReady. OnClickServer picks again from the
 * server panel's buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerManager : MonoBehaviour 
{
    public static ServerManager Instance;
    public GameObject panelObj;
    public List<GameObject> serverObjList;
    public GameObject stateObj;

    List<string> URLList;
    public string serverURL;

    public bool isReady;//최초 서버로딩을 체크하는 플래그 화면전환시 서버를 UI로 표출해줌

    /// <summary>
    /// The values double as indices into URLList and serverObjList, so both lists must keep this
    /// order.
    /// </summary>
    public enum E_SERVER
    {
        _TEST, //테스트 서버
        _LIVE, //실서버
        _END
    }

    #region class attirubte
     [Serializable]
     public class NGUILink
     {
         public UILabel state; //서버 상태를 표기
     }

     public NGUILink gui;
    #endregion

    void Awake()
    {
        Instance = this;

        panelObj.SetActive(false);
        stateObj.SetActive(false);
        isReady = false;
    }

    void Start()
    {
        Debug.logger.Log(JalratoDebug.START,name);
        string[] array = { "alpha.gameserver.example", "main.gameserver.example" };
        URLList = new List<string>();
        for (int i = 0; i < array.Length; i++)
        {
            URLList.Add(array[i]);
        }

        if (GameManager.Instance.isTestAPK == true) { serverURL = URLList[(int)E_SERVER._TEST]; }
        else {serverURL = URLList[(int)E_SERVER._LIVE]; }
        isReady = true;
    }

    public void Open() { panelObj.SetActive(true); }
    void Close() { panelObj.SetActive(false); }

    public void OnClickServer(GameObject obj)
    {
        // If obj is not in serverObjList the index is -1 and the URLList lookup throws
        // ArgumentOutOfRangeException.
        int findedIndex = serverObjList.FindIndex(x => x.gameObject.Equals(obj));

        serverURL = URLList[findedIndex];

        // Any index other than 0 is labeled _LIVE.
        if (findedIndex == (int)E_SERVER._TEST) { gui.state.text = E_SERVER._TEST.ToString(); }
        else { gui.state.text = E_SERVER._LIVE.ToString(); }

        Close();
        stateObj.SetActive(true);
        isReady = true;
    }
}
