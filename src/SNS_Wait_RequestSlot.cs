/*
 * Shows one friend request the player has sent, with a cancel button. Awake finds its labels,
 * slider, texture and button by child path and binds the button. set_Data fills in the nickname
 * and date, and the OK of the cancel popup only pops the current submenu. Release clears the
 * references and destroys the component.
 */
using UnityEngine;

public class SNS_Wait_RequestSlot : MonoBehaviour {
    public UILabel nickLabel;
    public UILabel dateLabel;
    public UISlider loveSlider;

    public UITexture shapshotTexture;

    public UILabel requestdateLabel;
    

    public UIButton cancelButton;

    // Use this for initialization
    void Awake()
    {
        // Each path must exist under this object, or the chained GetComponent call throws during
        // Awake.
        nickLabel = transform.FindChild("User Infomation/User Label/Nick").GetComponent<UILabel>();
        dateLabel = transform.FindChild("User Infomation/User Label/Date").GetComponent<UILabel>();
        requestdateLabel = transform.FindChild("User Infomation/request date lable").GetComponent<UILabel>();
        loveSlider = transform.FindChild("User Infomation/lovely Slider").GetComponent<UISlider>();
        shapshotTexture = transform.FindChild("User Infomation/Target").GetComponent<UITexture>();

        cancelButton = transform.FindChild("Buttons/cancel Button").GetComponent<UIButton>();

        // Clearing first leaves onClicked_Cancel as the only click handler.
        cancelButton.onClick.Clear();
        cancelButton.onClick.Add(new EventDelegate(onClicked_Cancel));
    }

    /// <summary>
    /// Writes only the nickname and the request date into nickLabel and dateLabel; requestdateLabel
    /// and loveSlider are not touched here.
    /// </summary>
    public void set_Data(Request_friend info)
    {
        nickLabel.text = info.Nick;
        dateLabel.text = info.requestdate;
    }

    private void onClicked_Cancel()
    {
        UnityEngine.Debug.Log("친구요청 취소 클릭");
        // The nickname in the popup is read back from nickLabel, so set_Data must run before a
        // click.
        PopupManager.instance.AddPopup(
                                AManager.instance.get_CommonText(61),//"친구 요청 취소",
                                "(" + nickLabel.text + ") " + AManager.instance.get_CommonText(105),//"님에게 보낸 친구 요청을 취소 하시겠습니까?",
                                ENUM_GROUP.POPUPTYPE.OK_CANCEL,
                                new EventDelegate(Send_Cancel),
                                null);
    }

  
    #region Send
    private void Send_Cancel()
    {
        UnityEngine.Debug.Log("친구 요청 취소.");
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

   

    #endregion

    /// <summary>
    /// Clears the button's click list before releasing it, then destroys only this component.
    /// </summary>
    public void Release()
    {
        nickLabel = null;
        dateLabel = null;
        requestdateLabel = null;
        loveSlider = null;
        shapshotTexture = null;

        cancelButton.onClick.Clear();
        cancelButton = null;

        Destroy(this);
    }
}
