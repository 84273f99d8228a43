/*
 * Coupon entry popup. On Awake it becomes the static instance and registers with Net_ST.I for
 * events. Start fills the localized labels, slides the popup in and pushes COUPON onto the current
 * scene-stack entry. Clicking use sends the input text, passed through Net_ST.I.CPC, to
 * Call_UseCoupon, and the server's answer arrives later in Event as a COUPON message. Closing
 * requests SubMenuPop. Closed slides the popup out and calls Release after 0.2 seconds.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;
using Net;


public class CouponObject : MonoBehaviour_Event
{
	public static CouponObject instance;
	
	public GameObject m_top_message;
	
	public GameObject m_connect_message;

    public GameObject m_exit_message;

    public UIButton closedButton;

    /// <summary>
    /// Inspector-wired labels and the coupon input field, filled from the common text table.
    /// </summary>
    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel ment;
        public UILabel info;
        public UILabel buttonOk;
        public UIInput inputCoupon;
    }

    public NGUILink gui;

    
	private void Awake()
	{
		instance = this;
        // anim must be set here, because Start calls MoveIn on it.
        anim = GetComponent<NguiAnim>();
        Net_ST.I.Register(this);
	}
	
	private void Start()
	{
        Debug.logger.Log(JalratoDebug.START, name + "/CouponObject");
        SetLabel();
		anim.MoveIn();

        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.COUPON);
	}

    private void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(210);
        gui.ment.text = AManager.instance.get_CommonText(211);
        gui.info.text = AManager.instance.get_CommonText(213);
        gui.buttonOk.text = AManager.instance.get_CommonText(13);
        gui.inputCoupon.defaultText = AManager.instance.get_CommonText(212);
    }

    NguiAnim anim;


	public IEnumerator Closed()
	{
		// Camera collider input is delayed for 0.3 s, a little longer than the 0.2 s wait before
		// Release.
		AManager.instance.cameraColliderDelay(0.3f);
		anim.MoveOut();
		
		yield return new WaitForSeconds(0.2f);
		
		Release();
	}

    /// <summary>
    /// Returns an empty string when the object is null or any step throws, such as a missing
    /// UIInput. This means Call_UseCoupon always receives a string.
    /// </summary>
    private string GetLabel(GameObject _val)
	{
		
		try{
			if( _val==null )
			{
				return string.Empty;
			}
		return Net_ST.I.CPC( _val.GetComponent<UIInput>().value );
		}catch{
			return string.Empty;
		}
	}

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        switch (_msg_type)
        {
            // Hacking-detection and connection-break messages arrive here but are ignored by this
            // popup.
            case MSG_TYPE.DETECT_HACKING:
                break;
            case MSG_TYPE.CONNECT_BREAK:
                break;
            case MSG_TYPE.COUPON:
                Debug.Log("[쿠폰]:" + ((MSG_paser)_msg).GetText());
                // The first token of the reply picks the result popup. Any token not listed below
                // shows nothing.
                string value = ((MSG_paser)_msg).NextTocken();
                switch (value)
                {
                    case "fake":
                        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(214), AManager.instance.get_CommonText(215), ENUM_GROUP.POPUPTYPE.OK, null, null);
                        break;
                    case "used":
                        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(214), AManager.instance.get_CommonText(402), ENUM_GROUP.POPUPTYPE.OK, null, null);
                        break;
                    case "already_pre":
                        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(214), AManager.instance.get_CommonText(450), ENUM_GROUP.POPUPTYPE.OK, null, null);
                        break;
                    case "already_etc":
                        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(214), AManager.instance.get_CommonText(451), ENUM_GROUP.POPUPTYPE.OK, null, null);
                        break;
                    case "success":
                        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(217), AManager.instance.get_CommonText(401), ENUM_GROUP.POPUPTYPE.OK, null, null);
                        break;
                }

                break;
        }
    }
    

    public void Click_UseCoupon(GameObject _val_1)
    {
        Net_ST.I.Call_UseCoupon(GetLabel(_val_1));
    }

    public void onClicked_Closed()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

	/// <summary>
	/// Clears the static instance and view references, then destroys both the component and its
	/// GameObject.
	/// </summary>
	public void Release()
	{
		instance = null;

        m_top_message = null;

        m_connect_message = null;

        m_exit_message = null;


        Destroy(this);
        Destroy(gameObject);
	}
}
