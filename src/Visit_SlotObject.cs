/*
 * Shows a single found player with request, visit and memo buttons. Start sets the captions, binds
 * the buttons and then hides the object, which stays hidden until something activates it. Write
 * sets only the nickname. A friend request goes through a confirmation popup to
 * SNSManager.instance.MODEL, and a visit loads the FriendRoom panel prefab and asks it for that
 * player's data.
 */
using UnityEngine;
using System.Collections;

public class Visit_SlotObject : SNS_SlotBase
{
    public CListViewTest.SNSSlotType thisSlotType;

    public UIButton ReqFriButton;
    public UIButton VisitButton;
    public UIButton MemoButton;

    // 	Start is called before the first frame update
    void Start()
    {
        SetLabel();
        ReqFriButton.onClick.Add(new EventDelegate(onClicked_RequestButton));
        VisitButton.onClick.Add(new EventDelegate(onClicked_VisitButton));
        MemoButton.onClick.Add(new EventDelegate(onClicked_MemoButton));
        // Start does not run again when the object is reactivated, so the handlers are added only
        // once.
        gameObject.SetActive(false);
    }


    void SetLabel()
    {
        gui.timeName.text = AManager.instance.get_CommonText(243);

        gui.buttonVisit.text = AManager.instance.get_CommonText(54);
        gui.buttonMemo.text = AManager.instance.get_CommonText(56);
        gui.buttonRequest.text = AManager.instance.get_CommonText(51);
    }

    public void Write(string nick)
    {
        UnityEngine.Debug.Log("슬롯 호출.");
        gui.nick.text = nick;
    }

    // 친구리스트에서 친구 신청 ok
    private void onClicked_RequestButton()
    {
        UnityEngine.Debug.Log("친구 신청");
        PopupManager.instance.AddPopup(
                            AManager.instance.get_CommonText(51),//"친구 신청",
                            gui.nick.text + AManager.instance.get_CommonText(96),//" 님에게\n 친구신청을 보내시겠습니까?",
                            ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                            new EventDelegate(pressed_FriendReq),
                            null);
    }

    private void pressed_FriendReq()
    {
        AManager.instance.cameraColliderDelay(0.3f);
        // Sends the request for the shown nickname through the model and pops the submenu without
        // waiting for a reply.
        SNSManager.instance.MODEL.Request_RequestFriend(gui.nick.text);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    // 친구 리스트에서 방문
    private void onClicked_VisitButton()
    {
        UnityEngine.Debug.Log("방문클릭");
        AManager.instance.cameraColliderDelay(0.5f);
        StartCoroutine(loadFriendroom(gui.nick.text));

    }

    private IEnumerator loadFriendroom(string nick)
    {
        // If a friend room panel already exists, the visit does nothing.
        if (FriendRoom_Control.instacne == null)
        {
            GameObject obj = Resources.Load("Prefabs/Panel/FriendRoom Panel") as GameObject;
            NGUITools.AddChild(transform.root.gameObject, obj);
            Resources.UnloadUnusedAssets();

            // The new panel gets until the end of the frame before FriendRoom_Control.instacne is
            // read.
            yield return new WaitForEndOfFrame();

            FriendRoom_Control.instacne.transform.localScale = Vector3.one;
            FriendRoom_Control.instacne.MODEL.get_FriendInfo(nick);
        }
    }

    private void onClicked_MemoButton()
    {
        UnityEngine.Debug.Log("쪽지 보내기");
        AManager.instance.cameraColliderDelay(0.2f);

        // With no memo panel open, the click only logs and delays the camera collider.
        if (Memo_Control.instance != null)
        {
            Memo_Control.instance.toNick(gui.nick.text);
        }
    }

    void OnDestroy()
    {
        ReqFriButton = null;
        VisitButton = null;
        MemoButton = null;
        Destroy(this);
    }
}
