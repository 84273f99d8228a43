/*
 * Drives a panel with two tabs, one listing incoming friend requests and one for waiting friends.
 * Awake finds the request sub-panel and tab button by child path, Open shows the panel and selects
 * the request tab, and Close slides everything out before hiding it. thisTabName tracks the shown
 * tab so repeated clicks on it do nothing.
 */
using UnityEngine;
using System.Collections;

public class Wait_Control : SubPanel
{
    /// <summary>
    /// Set in Awake and cleared in Release, so it refers to the most recently awoken instance.
    /// </summary>
    public static Wait_Control instance;

    private enum TabName
    {
        None,
        Request,
        Wait
    }

    private TabName thisTabName;

    public UIPanel panel;
    public NguiAnim anim;
    public UIPanel RequestPanel;
    public UIPanel WaitPanel;
    public CListViewTest RequestView;
    public CListViewTest WaitView;
    public UIToggle toggle;

    private NguiAnim requestAnim;

    private UIButton requestTabButton;

    [System.Serializable]
    public class NGUILink
    {
        public UILabel buttonRequest;
    }
    public NGUILink gui;

    void Awake()
    {
        instance = this;
        // These child paths must match the scene hierarchy; any RequestPanel set in the inspector
        // is replaced by the panel on this child.
        requestAnim = transform.FindChild("WaitFriend Panel").GetComponent<NguiAnim>();
        RequestPanel = requestAnim.GetComponent<UIPanel>();
        requestTabButton = transform.FindChild("Tab/friend request button").GetComponent<UIButton>();
        // EventDelegate looks up onClicked_Request by name, so that method must keep this name for
        // the tab button to work.
        requestTabButton.onClick.Add(new EventDelegate(this, "onClicked_Request"));
        requestAnim.gameObject.SetActive(true);
    }

    void Start()
    {
        SetLabel();
    }

    void SetLabel()
    {
        gui.buttonRequest.text = AManager.instance.get_CommonText(51);
    }

    public override void Open()
    {
        // A missing panel or anim is logged, but Open still goes on to the toggle and the request
        // tab.
        if (panel == null || anim == null)
        {
            Debug.LogError("데이터가 널입니다.");
        }
        if (panel != null)
        {
            panel.gameObject.SetActive(true);
        }
        if (anim != null)
        {
            anim.MoveIn();
        }
        toggle.Set(true, true);
        onClicked_Request();
        Debug.Log("대기 친구 리스트.");
    }

    public override IEnumerator Close()
    {
        // Resetting to None lets the next Open select the request tab again; otherwise
        // onClicked_Request would return early because the tab was still Request.
        thisTabName = TabName.None;
        anim.MoveOut();
        if (requestAnim.isState)
        {
            requestAnim.MoveOut();
        }
        // Waits 0.3 seconds for the move-out animations before deactivating the panel.
        yield return new WaitForSeconds(0.3f);
        panel.gameObject.SetActive(false);
    }

    public void onClicked_Request()
    {
        Debug.Log("친구 신청 탭.");
        if (thisTabName == TabName.Request) return;
        thisTabName = TabName.Request;
        if (RequestPanel != null)
        {
            RequestPanel.gameObject.SetActive(true);
            // One row per entry in SNSManager's request list; the wait list below is created with
            // zero rows.
            RequestView.Create(SNSManager.instance.requestFriendList.Count);
            if (!requestAnim.isState)
            {
                requestAnim.MoveIn();
            }
        }
    }

    public void onClicked_Wait()
    {
        Debug.Log("대기친구 탭");
        if (thisTabName == TabName.Wait) return;
        thisTabName = TabName.Wait;
        if (WaitPanel != null)
        {
            WaitPanel.gameObject.SetActive(true);
            WaitView.Create(0);
        }
        if (requestAnim.isState)
        {
            requestAnim.MoveOut();
        }
        RequestPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the tab button's click handlers before destroying this component and its GameObject.
    /// </summary>
    public override void Release()
    {
        instance = null;
        panel = null;
        anim = null;
        if (RequestView != null)
        {
            RequestView.Release();
        }
        if (WaitView != null)
        {
            WaitView.Release();
        }
        RequestPanel = null;
        WaitPanel = null;
        RequestView = null;
        WaitView = null;
        toggle = null;
        if (requestTabButton != null)
        {
            requestTabButton.onClick.Clear();
        }
        Destroy(this);
        Destroy(gameObject);
    }
}
