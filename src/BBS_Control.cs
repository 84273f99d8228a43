/*
 * Drives a tabbed message-board panel whose memo, beauty and present tabs each show a UIPanel
 * holding a list view. Awake finds the panels, list views and tab buttons by hierarchy path and
 * attaches a fresh BBS_MODEL to the "MODEL" child, and Start slides the board in and opens the
 * present tab. Each tab handler records the tab in thisTab, hides the other panels and builds its
 * list from the counts held by Present_Control.instance. The Remove_* methods unlink a slot's node
 * from its list view, reset the view and pop the submenu. The static instance is how BBS_MODEL and
 * other code reach the board, until Release clears it and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BBS_Control : MonoBehaviour 
{
    /// <summary>
    /// The selected tab; NONE is the first member, so it is also the field's default value.
    /// </summary>
    enum TabPos
    {
        NONE,
        MEMO,
        GREETING,
        BEAUTY,
        PRESENT
    }
    #region PROPERTY
    /// <summary>
    /// Because this starts as NONE, the onClicked_Present call in Start is never swallowed by the
    /// same-tab guard.
    /// </summary>
    TabPos thisTab;
    //서재 이동 애니메이션
    NguiAnim anim;

    //쪽지 함
    UIPanel MemoPanel;
    //예뻐요 함
    UIPanel BeautyPanel;
    UIPanel PresentPanel;
    
    
    //쪽지 리스트뷰
    CListViewTest memoView;
    //인사이력 리스트뷰
    CListViewTest greetingView;
    //예뻐요 리스트뷰
    CListViewTest beautyView;

    //선물함 리스트뷰
    public CListViewpresent presentView;


    UIToggle toggle;
    

    //탭 버튼――
    public UIButton memoButton;
    public UIButton greetingButton;
    public UIButton beautyButton;
    public UIButton presentButton;

    //토클 노티스 라벨
    public UILabel[] toggleNoticeLabels;

    /// <summary>
    /// Overwritten by every Awake and cleared by Release, so only the most recently awakened board
    /// is reachable through it.
    /// </summary>
    public static BBS_Control instance = null;
    public BBS_MODEL MODEL { get; set; }
    #endregion

    #region MonoBehaviour
    void Awake()
    {
        instance = this;

        anim = transform.GetComponent<NguiAnim>();

        //패널
        MemoPanel = transform.FindChild("UI/Memo Panel").GetComponent<UIPanel>();
        PresentPanel = transform.FindChild("UI/Present Panel").GetComponent<UIPanel>();

        //피드리스트뷰.
        memoView = MemoPanel.transform.FindChild("grid").GetComponent<CListViewTest>();
        presentView = PresentPanel.transform.FindChild("grid").GetComponent<CListViewpresent>();

        BeautyPanel = transform.FindChild("UI/Beauty Panel").GetComponent<UIPanel>();
        beautyView = BeautyPanel.transform.FindChild("grid").GetComponent<CListViewTest>();
        

        memoButton = transform.FindChild("UI/Tab Buttons/memo button").GetComponent<UIButton>();
        beautyButton = transform.FindChild("UI/Tab Buttons/beauty button").GetComponent<UIButton>();
        presentButton = transform.FindChild("UI/Tab Buttons/present button").GetComponent<UIButton>();

        // Memo and beauty are bound by method-name strings, so renaming those handlers means
        // updating these strings too. Present is bound to a direct delegate.
        memoButton.onClick.Add(new EventDelegate(this, "onClicked_Memo"));
        beautyButton.onClick.Add(new EventDelegate(this, "onClicked_Beauty"));
        presentButton.onClick.Add(new EventDelegate(onClicked_Present));

        // The toggle comes from the present button, so Open switches the present tab's toggle on.
        toggle = presentButton.GetComponent<UIToggle>();



        // AddComponent attaches a new BBS_MODEL each time Awake runs. Its replies reach the board
        // through BBS_Control.instance.
        MODEL = transform.FindChild("MODEL").gameObject.AddComponent<BBS_MODEL>();
    }
    void Start()
    {
        gameObject.SetActive(true);
        anim.MoveIn();
        onClicked_Present();
    }
    #endregion

    #region UI CONTROLS

    //오픈
    public void Open()
    {
        // The second argument to Set asks the toggle to notify its listeners of the change.
        toggle.Set(true, true);
    }

    public IEnumerator Close()
    {
        Debug.Log("BBS를 닫습니다.");
        // Resetting to NONE means the next click on any tab passes the same-tab guard and rebuilds
        // that tab.
        thisTab = TabPos.NONE;
        anim.MoveOut();
        // The 0.3 s wait lets the move-out animation play before the object is deactivated. This
        // only happens when the caller runs Close with StartCoroutine.
        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
    }

    public void onClicked_Memo()
    {
        // This call comes before the same-tab guard, so a repeated click on the open tab still
        // triggers it.
        AManager.instance.cameraColliderDelay(0.5f);
        Debug.Log("친구쪽지 클릭.");
        if (thisTab == TabPos.MEMO)
        {
            //열려진 상태에서 또누르는거?
            return;

        }
        thisTab = TabPos.MEMO;

        // Alpha is zeroed before deactivating the panel, so it starts invisible the next time it
        // is shown.
        BeautyPanel.alpha = 0;
        BeautyPanel.gameObject.SetActive(false);

        PresentPanel.alpha = 0;
        PresentPanel.gameObject.SetActive(false);

        if (MemoPanel != null)
        {
            MemoPanel.gameObject.SetActive(true);
            // Create returns early once the view already holds items. Reopening the tab therefore
            // keeps the old slot count, even if memoList has grown since then.
            memoView.Create(Present_Control.instance.memoList.Count);  
            memoView.anim.MoveIn();
        }

        try
        {
            // Any exception from marking memos read is logged and swallowed, so the memo tab still
            // finishes opening.
            instance.MODEL.check_MemoRead();
        }
        catch(System.Exception e)
        {
            Debug.LogError(e.Message);
        }
        
    }
    /// <summary>
    /// No greeting panel is wired up here, so this handler hides all three panels and shows
    /// nothing.
    /// </summary>
    public void onClicked_Greeting()
    {
        AManager.instance.cameraColliderDelay(0.5f);
        Debug.Log("인사이력 클릭.");
        if (thisTab == TabPos.GREETING)
        {
            //열려진 상태에서 또누르는거?
            return;

        }
        thisTab = TabPos.GREETING;

        MemoPanel.alpha = 0;
        MemoPanel.gameObject.SetActive(false);

        BeautyPanel.alpha = 0;
        BeautyPanel.gameObject.SetActive(false);

        PresentPanel.alpha = 0;
        PresentPanel.gameObject.SetActive(false);
    }
    public void onClicked_Beauty()
    {
        AManager.instance.cameraColliderDelay(0.5f);
        Debug.Log("예뻐요 클릭.");
        if (thisTab == TabPos.BEAUTY)
        {
            //열려진 상태에서 또누르는거?
            return;

        }
        thisTab = TabPos.BEAUTY;

        MemoPanel.alpha = 0;
        MemoPanel.gameObject.SetActive(false);

        PresentPanel.alpha = 0;
        PresentPanel.gameObject.SetActive(false);

        if (BeautyPanel != null)
        {
            BeautyPanel.gameObject.SetActive(true);
            beautyView.Create(Present_Control.instance.beautyList.Count);
            beautyView.anim.MoveIn();
        }
    }
    public void onClicked_Present()
    {
        AManager.instance.cameraColliderDelay(0.5f);
        Debug.Log("선물 클릭");
        if (thisTab == TabPos.PRESENT)
        {
            //열려진 상태에서 또누르는거?
            return;

        }
        thisTab = TabPos.PRESENT;

        MemoPanel.alpha = 0;
        MemoPanel.gameObject.SetActive(false);

        BeautyPanel.alpha = 0;
        BeautyPanel.gameObject.SetActive(false);

        if (PresentPanel != null)
        {
            PresentPanel.gameObject.SetActive(true);
            // When headerItems is null the list is not built, but the move-in animation still
            // plays on the existing view.
            if (Present_Control.instance.headerItems != null)
            {
                presentView.Create(Present_Control.instance.headerItems.Count);
            }
            
            presentView.anim.MoveIn();
        }
    }
    /// <summary>
    /// 탭버튼 위의 토클 안내문구
    /// 0번은 선물함, 1번은 예뻐요, 2번은 인사, 3번은 메모.
    /// </summary>
    void setNotice(int _label)
    {
        // Every label is hidden before one is shown, so at most one notice is visible. An index
        // outside the array throws IndexOutOfRangeException.
        for (int i = 0; i < toggleNoticeLabels.Length; i++)
        {
            toggleNoticeLabels[i].gameObject.SetActive(false);
        }
        toggleNoticeLabels[_label].gameObject.SetActive(true);
    }
    ///친구방을 찾는 코루틴
    public IEnumerator RndFriendRoom(string _nick)
    {
        // The room is created only when no FriendRoom_Control exists; otherwise the coroutine does
        // nothing and the nickname is ignored.
        if(FriendRoom_Control.instacne == null)
        {
            GameObject temp = Resources.Load("Prefabs/Panel/FriendRoom Panel") as GameObject;
            // AddChild instantiates the prefab under this board's parent. The new control's Awake
            // sets FriendRoom_Control.instacne.
            NGUITools.AddChild(transform.parent.gameObject, temp);
            Resources.UnloadUnusedAssets();
            yield return new WaitForEndOfFrame();
            FriendRoom_Control.instacne.transform.localScale = Vector3.one;
            // This only sends the request. The reply handler in FriendRoom_Model fills in the
            // friend's data and opens the room.
            FriendRoom_Control.instacne.MODEL.get_FriendInfo(_nick);
        }
    }

    /// <summary>
    /// 선물함 슬롯 제거.
    /// </summary>
    public void Remove_ItemSlot(PresentSlotObject slot)
    {
        // The loop removes every node whose m_Index equals the slot's index, not just the first
        // one. For indices 0,1,2 with slotindex 1, the list becomes 0,2.
        slot.gameObject.SetActive(false);
        LinkedListNode<CListViewItem> temp = presentView.m_ListView.m_listItem.First;
        while (temp != null)
        {
            if (temp.Value.m_Index == slot.slotindex)
            {
                // The next node is taken before Remove, because a LinkedListNode that has been
                // removed no longer links to the rest of the list.
                LinkedListNode<CListViewItem> idxRemove = temp;
                temp = temp.Next;
                presentView.m_ListView.m_listItem.Remove(idxRemove);
            }
            else
            {
                temp = temp.Next;
            }
        }
        try
        {
            // If the reset throws, the error is only logged, and the submenu is still popped
            // below.
            presentView.m_ListView.Reset();
        }
        catch (System.Exception e)
        { Debug.Log(e.Message); }
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }
    /// <summary>
    /// 쪽지 슬롯 제거
    /// </summary>
    public void Remove_MemoSlot(SNS_BBS_MemoSlot slot)
    {
        LinkedListNode<CListViewItem> temp = memoView.m_ListView.m_listItem.First;
        while (temp != null)
        {
            if (temp.Value.m_Index == slot.slotindex)
            {
                LinkedListNode<CListViewItem> idxRemove = temp;
                temp = temp.Next;
                memoView.m_ListView.m_listItem.Remove(idxRemove);
            }
            else
            {
                temp = temp.Next;
            }
        }
        try
        {
            memoView.m_ListView.Reset();
        }
        catch(System.Exception e)
        { Debug.Log(e.Message);}

        // Here the slot is hidden after the list reset, whereas Remove_ItemSlot hides it before
        // walking the list.
        slot.gameObject.SetActive(false);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    public void Remove_BeautySlot(SNS_BBS_BeautySlot slot)
    {
        LinkedListNode<CListViewItem> temp = beautyView.m_ListView.m_listItem.First;
        while (temp != null)
        {
            if (temp.Value.m_Index == slot.slotindex)
            {
                LinkedListNode<CListViewItem> idxRemove = temp;
                temp = temp.Next;
                beautyView.m_ListView.m_listItem.Remove(idxRemove);
            }
            else
            {
                temp = temp.Next;
            }
        }
        try
        {
            beautyView.m_ListView.Reset();
        }
        catch (System.Exception e)
        { Debug.Log(e.Message); }

        slot.gameObject.SetActive(false);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    #endregion
    #region 객체 메모리 해제.
    /// <summary>
    /// Tears the board down field by field. The Release calls on the list views destroy those
    /// components along with their own CUIListView.
    /// </summary>
    public void Release()
    {
        instance = null;
        anim = null;

        //드로워 화면들 다 찢어발기기
        MemoPanel = null;
        BeautyPanel = null;
                    
        // Each view is null-checked because greetingView is never assigned in Awake.
        if (memoView != null)
        {
            memoView.Release();
        }
        if (greetingView != null)
        {
            greetingView.Release();
        }
        if (beautyView != null)
        {
            beautyView.Release();
        }

        memoView = null;
        greetingView = null;
        beautyView = null;

        // This empties the array's entries but leaves the array itself, and its length, in place.
        for (int i = 0; i < toggleNoticeLabels.Length; i++)
        {
            toggleNoticeLabels[i] = null;
        }

        if (memoButton != null)
        {
            memoButton.onClick.Clear();
        }
        if (greetingButton != null)
        {
            greetingButton.onClick.Clear();
        }
        if (beautyButton != null)
        {
            beautyButton.onClick.Clear();
        }
        // The tab buttons' onClick lists were cleared above first, so the destroyed board is no
        // longer referenced by their callbacks.
        memoButton = greetingButton = beautyButton = null;
        toggle = null;
         
        // Destroying the component and then its GameObject removes the whole board; both calls
        // take effect at the end of the frame.
        Destroy(this);
        Destroy(gameObject);
    }
    #endregion
}
