/*
 * Adapter that feeds a CUIListView. It keeps a placeholder list whose length is the item count,
 * and it fills each row's GameObject in OnUpdateItem from the shared data list that matches
 * slotType. Create builds the view once, and its rows slide in from x=1000 with staggered delays.
 * Reset<T> rebuilds the count from any list, and Release destroys the view together with this
 * component.
 */
using UnityEngine;
using System.Collections.Generic;


public class CListViewTest : MonoBehaviour 
{
    /// <summary>
    /// Selects which data source and slot component OnUpdateItem uses. This must be set before the
    /// list view asks for rows.
    /// </summary>
    public enum SNSSlotType
    {
        GamFriend_slot,
        BBS__memo,
        BBS_hello,
        BBS_beauty,
        Find_Friend,
        Request_request,
        Request_wait,
    }

    public SNSSlotType slotType;
    public CUIListView m_ListView;
    public int Count;


    public GameObject item;
    public NguiAnim anim;

    /// <summary>
    /// The same prefab reference is repeated here. Only the list's Count matters, through
    /// OnGetItemCount.
    /// </summary>
    List<GameObject> m_ItemList = new List<GameObject>();

    public void Create(int cnt = 0)
    {
        // Once the view holds items, later Create calls are ignored. A call with cnt 0 leaves the
        // list empty, so the next call builds it again.
        if (m_ItemList.Count > 0)
        {
            return;
        }
        if(anim!= null)
        {
            anim.gameObject.transform.GetComponent<UIPanel>().alpha = 0;
        }
        
        Debug.Log(" 슬롯 생성.");
        Count = cnt;
        for (int i = 0; i < Count; i++)
        {
            m_ItemList.Add(item);
        }

        // The callbacks are assigned before Init and Reset, so the view can query the count and
        // fill rows during them.
        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;
        m_ListView.Init();
        m_ListView.Reset();

        int temp = 0;
        foreach (CListViewItem e in m_ListView.m_listItem)
        {
            e.m_GameObject.transform.localPosition = VVector3.GetVector3(1000, e.m_GameObject.transform.localPosition.y, 0);
            // Each row takes 0.43 s to tween back to x=0, keeping its y. The fifth row (temp 4)
            // starts after 4 × 0.04 = 0.16 s.
            TweenPosition tween1 = TweenPosition.Begin(e.m_GameObject, 0.43f, VVector3.GetVector3(0, e.m_GameObject.transform.localPosition.y, 0));
            tween1.delay = (temp++) * 0.04f;
        }
       

    }


    /// <summary>
    /// index is the row's position in the data list chosen by slotType and must be within that
    /// list's bounds. Slot types without a case, such as Find_Friend, leave the row as it is.
    /// </summary>
    public void OnUpdateItem(int index, GameObject go)
    {
        switch (slotType)
        {
            case SNSSlotType.GamFriend_slot:
                SNS_GameFriend_Slot tempGameFriend = go.GetComponent<SNS_GameFriend_Slot>();
                tempGameFriend.set_Data(SNSManager.instance.friendList[index], ref index);
                break;
            case SNSSlotType.BBS__memo:
                BBS_MemoInfo tempInfo;
                tempInfo = new BBS_MemoInfo();
                // The memo slot gets its row index so that Remove_MemoSlot can match it against
                // m_Index later.
                tempInfo.index = index;
                tempInfo.uid = Present_Control.instance.memoList[index].mailId;
                tempInfo.Nick = Present_Control.instance.memoList[index].fromNick;
                tempInfo.datetime = Present_Control.instance.memoList[index].Date;
                tempInfo.msg = Present_Control.instance.memoList[index].msg;

                SNS_BBS_MemoSlot temp = go.GetComponent<SNS_BBS_MemoSlot>();
                temp.set_Data(ref tempInfo);
                break;
            case SNSSlotType.BBS_hello:
                BBS_HelloInfo tempInfo2;
                tempInfo2 = new BBS_HelloInfo();
                // Hello rows get no index, unlike memo and beauty rows.
                tempInfo2.uid = Present_Control.instance.helloList[index].mailId;
                tempInfo2.Nick = Present_Control.instance.helloList[index].fromNick;
                tempInfo2.datetime = Present_Control.instance.helloList[index].Date;
                tempInfo2.msg = "님이 인사를 보내왔습니다.";

                SNS_BBS_HelloSlot temp2 = go.GetComponent<SNS_BBS_HelloSlot>();
                temp2.set_Data(ref tempInfo2);
                break;
            case SNSSlotType.BBS_beauty:
                BBS_BeautyInfo tempInfo3;
                tempInfo3 = new BBS_BeautyInfo();
                tempInfo3.uid = Present_Control.instance.beautyList[index].mailId;
                tempInfo3.Nick = Present_Control.instance.beautyList[index].fromNick;
                tempInfo3.datetime = Present_Control.instance.beautyList[index].Date;
                tempInfo3.cnt = Present_Control.instance.beautyList[index].cnt;
                tempInfo3.isread = Present_Control.instance.beautyList[index].isRead;
                tempInfo3.msg = "님이 예뻐요를 누르셨습니다. ";
                tempInfo3.index = index;
                
                SNS_BBS_BeautySlot temp3 = go.GetComponent<SNS_BBS_BeautySlot>();
                // The beauty slot receives the index both inside the info and as a separate
                // argument.
                temp3.set_Data(ref tempInfo3, index);
                

                break;
            case SNSSlotType.Request_request:
                SNS_Wait_FriendSlot requestslot = go.GetComponent<SNS_Wait_FriendSlot>();
                requestslot.set_Data(SNSManager.instance.requestFriendList[index], ref index);
                break;
            case SNSSlotType.Request_wait:
                Request_friend wait = new Request_friend();
                // Random.Range with integer bounds excludes the maximum, so the nickname's number
                // runs from 0 to 999 and changes each time the row is refreshed.
                wait.Nick = "유저 "+Random.Range(0, 1000).ToString();
                SNS_Wait_FriendSlot waitslot = go.GetComponent<SNS_Wait_FriendSlot>();
                waitslot.set_Data(wait, ref index);
                break;

            default:
                break;
        }

    }


    /// <summary>
    /// Only infos.Count is used. Any failure during the rebuild is logged as a warning, which can
    /// leave the view half-reset.
    /// </summary>
    public void Reset<T>(ref List<T> infos)
    {
        try
        {
            m_ItemList.Clear();
            for (int i = 0; i < infos.Count; i++)
            {
                m_ItemList.Add(item);
            }
            m_ListView.Init();
            m_ListView.Reset();
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }


    public int OnGetItemCount()
    {
        return m_ItemList.Count;
    }


    /// <summary>
    /// The list is nulled after clearing, so calling Create or Reset after Release would throw.
    /// </summary>
    public void Release()
    {
        if (m_ListView != null) { m_ListView.Release(); }
        m_ListView = null;
        m_ItemList.Clear();
        m_ItemList = null; 
        anim = null;

        Destroy(this);
    }
}
