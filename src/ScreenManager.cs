/*
 * Owns the full-screen cover shown during network work and the connection-status icons.
 * StartLoading and EndLoading show and hide the cover at once, and LinkManager brackets each
 * request with them. Loading toggles the same cover with a 0.3 s alpha fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Async.Contents;
using NetWorkEngine.NetWork;

public class ScreenManager : MonoBehaviour 
{
    public static ScreenManager Instance;

    public GameObject panelObj; //Network 작업 수행중에 ScreenCover되는 Panel
    public GameObject bgObj; //단순 로딩 화면 => 게임 첫 로딩시만 사용

    #region class attirubte
    [Serializable]
    public class NGUILink
    {
        public UILabel msg; //현재 배치되지 않음
        public UISprite icon;
        public UISprite[] errorIcons; //네트워크 연결상태를 표시
        public UITexture bg;
    }
    public NGUILink gui;
    #endregion
    void Awake()
    {
        Instance = this;
        panelObj.SetActive(false);

        // All status icons start hidden; SetErrorIcon only turns them on.
        for (int i = 0; i < gui.errorIcons.Length; i++) { gui.errorIcons[i].gameObject.SetActive(false); }
    }

    // Use this for initialization
    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name);
    }
    /// <summary>
    /// Does nothing if the cover is already up, so a second call keeps the first call's icon and
    /// background. Only whether imageFile is empty matters; its text is unused here.
    /// </summary>
    public void StartLoading(E_LOADING type = E_LOADING._ICON, string imageFile = null)
    {
        if (panelObj.activeInHierarchy == false)
        {
            panelObj.SetActive(true);

            if (type == E_LOADING._NONE)
            {
                gui.icon.gameObject.SetActive(false);
            }
            else
            {
                gui.icon.gameObject.SetActive(true);
            }

            if (string.IsNullOrEmpty(imageFile) == false)
            {
                bgObj.SetActive(true);
            }
            else
            {
                bgObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fades out if the cover is active, otherwise activates it and fades in. Example: at 60 fps
    /// alpha moves about 0.056 a frame, so a fade takes about 18 frames before alpha is snapped to
    /// 0 or 1.
    /// </summary>
    IEnumerator Loading()
    {
        UIPanel p = panelObj.GetComponent<UIPanel>();
        float duration = 0.3f;
        if (panelObj.activeInHierarchy == true)
        {
            while (p.alpha > 0)
            {
                p.alpha -= (Time.deltaTime / duration);
                yield return null;
            }
            p.alpha = 0;
            panelObj.SetActive(false);
        }
        else
        {
            panelObj.SetActive(true);
            while (p.alpha < 1)
            {
                p.alpha += (Time.deltaTime / duration);
                yield return null;
            }
            p.alpha = 1;
        }
        yield return null;
    }
    /// <summary>
    /// A call with the cover already hidden only logs.
    /// </summary>
    public void EndLoading()
    {
        if (panelObj.activeInHierarchy == true)
        {
            panelObj.SetActive(false);
        }
        else
        {
            Debug.logger.Log("잘못된 EndLoading 호출중");
        }
    }

    /// <summary>
    /// Maps disconnect, connecting and connected to icons 0, 1 and 2; any other type falls back to
    /// 0. Nothing here hides an icon, so several can stay on.
    /// </summary>
    public void SetErrorIcon(MSG_TYPE type)
    {
        int index = 0;
        switch (type)
        {
            case MSG_TYPE.SOCKET_DISCONNECT: index = 0; break;
            case MSG_TYPE.SOCKET_CONNECTING: index = 1; break;
            case MSG_TYPE.SOCKET_CONNECTED: index = 2; break;
        }
         gui.errorIcons[index].gameObject.SetActive(true);
    }
}
