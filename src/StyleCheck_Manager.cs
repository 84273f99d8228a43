/*
 * Coordinates the style check panel. Awake registers the singleton and takes the model and view
 * components already on the "Model" and "UI" children, and Start pushes the style-check submenu.
 * set_Style stores the style mission and passes its style type to the model before opening. Closed
 * and QuickClosed both end in Release, which clears the singleton and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StyleCheck_Manager : MonoBehaviour
{
    public static StyleCheck_Manager instance;

    public StyleCheck_Model MODEL { get; set; }
    public StyleCheck_UI UI { get; set; }

    public UserInfomation_Mission.StyleInfo thisStyle { get; set; }

    void Awake()
    {
        instance = this;
        // GetComponent rather than AddComponent, so both components must already exist on these
        // children.
        MODEL = transform.FindChild("Model").GetComponent<StyleCheck_Model>();
        UI = transform.FindChild("UI").GetComponent<StyleCheck_UI>();
    }

    void Start()
    {
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.MISSIONSTYLECHECK);
    }

    /// <summary>
    /// 스타일 체크 미션을 로드할 때 셋팅 
    /// </summary>
    /// <param name="p"></param>
    public IEnumerator set_Style(UserInfomation_Mission.StyleInfo p)
    {
        thisStyle = p;
        MODEL.set_Style(thisStyle.styletype);

        // Open is started without waiting, so this coroutine ends on the next frame while the
        // panel is still opening.
        StartCoroutine(Open());
        yield return null;
    }

    public IEnumerator Open()
    {
        yield return StartCoroutine(MODEL.Open());
    }

    public IEnumerator QuickClosed()
    {
        yield return StartCoroutine(MODEL.quickClosed());
        Release();
    }
    public IEnumerator Closed()
    {
        yield return StartCoroutine(MODEL.Closed());

        yield return new WaitForEndOfFrame();
        Release();
    }
    void Release()
    {
        instance = null;
        MODEL.Release();
        MODEL = null;
        UI.Release();
        UI = null;
        Destroy(this);
        Destroy(this.gameObject);
    }
}
