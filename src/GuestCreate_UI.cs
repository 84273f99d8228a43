/*
 * Guest sign-up form built on NGUI. Awake finds the inputs and buttons by child path, wires the
 * buttons, and hides every field except the ID and its check button. The check button validates
 * the ID and asks the server whether it exists; the model's reply can call SubAnims to reveal the
 * rest of the form. The send button validates the passwords and answer and asks for confirmation,
 * after which Request_CreateID sends the join request that the model handles.
 */
using UnityEngine;
using System.Collections;
using ENUM_GROUP;


public class GuestCreate_UI : MonoBehaviour
{
    #region Property
	/// UI들
	public UIInput idInput;
	public UIInput pwInput_1;
	private UIInput pwInput_2;
	private UIInput answerInput;
	private UIPopupList popupList;
	private UIButton closedBtn;
	private UIButton checkBtn;
	private UIButton sendBtn;

    /// NGUI 애니매이션 컨트롤러
    private NguiAnim panelAnim;

    /// Nguill UI들의 인스턴스 참조 배열
    private GameObject[] uiObjects;
    /// <summary>
	/// 참조 인스턴스
    /// </summary>
    private GuestCreate_Model MODEL { get { return GuestCreate_Manager.instance.MODEL; } }


    public string getId { get { return idInput.value; } }

    #endregion //Property

	#region Life

	void Awake()
	{
		#region Ngui 초기화

		// Child paths must match the prefab hierarchy; if a child is missing, FindChild returns
		// null and GetComponent throws.
		idInput = transform.FindChild("Inputs/id/id").GetComponent<UIInput>();
		pwInput_1 = transform.FindChild("Inputs/1st pw/1st password").GetComponent<UIInput>();
		pwInput_2 = transform.FindChild("Inputs/2st pw/2st password").GetComponent<UIInput>();
		answerInput = transform.FindChild("Inputs/answer/answer").GetComponent<UIInput>();
		popupList = transform.FindChild("Inputs/quest list/Quest List").GetComponent<UIPopupList>();
        closedBtn = transform.FindChild("buttons/closed").GetComponent<UIButton>();
        checkBtn  = transform.FindChild("buttons/check").GetComponent<UIButton>();
		sendBtn = transform.FindChild("buttons/ok/ok").GetComponent<UIButton>();

        closedBtn.onClick.Add(new EventDelegate(this.onClicked_Closed));
        checkBtn.onClick.Add(new EventDelegate(this.onClicked_Check));
        sendBtn.onClick.Add(new EventDelegate(this.onClicked_Send));

        panelAnim = GetComponent<NguiAnim>();

        // Parents of the password, answer, question list and send fields. All start hidden, so
        // only the ID step shows until SubAnims turns them on.
        uiObjects = new GameObject[6];
		uiObjects[0] = pwInput_1.transform.parent.gameObject;
		uiObjects[1] = pwInput_2.transform.parent.gameObject;
		uiObjects[2] = answerInput.transform.parent.gameObject;
		uiObjects[3] = popupList.transform.parent.gameObject;
		uiObjects[4] = answerInput.transform.parent.gameObject;
		uiObjects[5] = sendBtn.transform.parent.gameObject;

        for (int i = 0; i < uiObjects.Length; i++)
        {
            uiObjects[i].SetActive(false);
        }

		sendBtn.transform.parent.gameObject.SetActive(false);
		#endregion
	}

	#endregion
	#region public

    /// <summary>
    /// 초기화 함수
    /// </summary>
    /// <returns></returns>
	public IEnumerator uiOpen()
	{
		panelAnim.MoveIn();
        yield break;
	}

	void onClicked_Check()
	{   
        string account = idInput.value;
        // Length is counted in bytes of the platform's default encoding, so the 2 to 10 range
        // depends on it. In a single-byte encoding, "a" (1 byte) fails and "abc12" (5 bytes)
        // passes.
        int str_str = System.Text.Encoding.Default.GetByteCount(account);

        if (str_str < 2 || str_str > 10)
        {
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(174) , POPUPTYPE.OK, null, null);
            return;
        }

        if (idInput.value != string.Empty)
        {
            if (MODEL.IsValidStr(idInput.value))
            {
                
                // The loading icon stays until the model's Event ends it on the reply. MODEL is
                // registered before the lookup is sent.
                ScreenManager.Instance.StartLoading(E_LOADING._ICON, null);

		        Net_ST.I.Register(MODEL);
		        Net_ST.I.Call_Findid(string.Empty /*Android_or_ios*/, idInput.value);
		    }
            else
            {
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), " "+AManager.instance.get_CommonText(192) , POPUPTYPE.OK, null, null);
            }
	    }
	    else
	    {
		    PopupManager.instance.AddPopup(AManager.instance.get_CommonText(136), " "+AManager.instance.get_CommonText(133), POPUPTYPE.OK, null, null);
	    }
	}

    /// <summary>
    /// 로그인 버튼에 할당되어있는 등록버튼 이벤트처리부분
    /// </summary>
	void onClicked_Send()
	{
        Debug.Log("========================  확인버튼 클릭  ========================");
       
		AManager.instance.SystemCam_Lock(0.5f);
		// Passwords must be non-empty and identical, then 6 to 8 characters long: "abc123" passes,
		// "abc12" fails. Both failures show the same message.
		if (pwInput_1.value == string.Empty || pwInput_2.value == string.Empty || pwInput_1.value != pwInput_2.value)
		{
			PopupManager.instance.AddPopup(AManager.instance.get_CommonText(136), AManager.instance.get_CommonText(131), POPUPTYPE.OK, null, null);
			return;
		}
		else
		{
		    // 비밀번호 길이 조정
		    if(pwInput_1.value.Equals(pwInput_2.value))
		    {
		        if(pwInput_1.value.Length < 6 || pwInput_1.value.Length > 8 )
		        {
		             PopupManager.instance.AddPopup(AManager.instance.get_CommonText(136), AManager.instance.get_CommonText(131), POPUPTYPE.OK, null, null);
		            return;
		        }
		    }
		    
		}
		// The security answer must be filled in; the question itself comes from popupList.
		if (answerInput.value == string.Empty)
		{
			PopupManager.instance.AddPopup(AManager.instance.get_CommonText(136), AManager.instance.get_CommonText(138), POPUPTYPE.OK, null, null);
			return;
		}
		// Nothing is sent until the user confirms, which calls Request_CreateID.
		PopupManager.instance.AddPopup(AManager.instance.get_CommonText(136), AManager.instance.get_CommonText(132), POPUPTYPE.OK_CANCEL, new EventDelegate(Request_CreateID), null);
	}
	
    /// <summary>
    /// 닫기 버튼 이벤트 처리
    /// </summary>
    void onClicked_Closed()
    {
        Debug.Log("========================  닫기 버튼 클릭  ========================");
        
        AManager.instance.SystemCam_Lock(0.5f);
		AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);
    }

    public IEnumerator load_guestLoginPanel()
    {
        // Loads and attaches the guest login panel under Root only when none exists. It waits for
        // the end of the frame, then unloads assets that are no longer referenced.
        if(GuestJoin_Manager.instance == null)
        {
            GameObject GuestLogin_Panel = Resources.Load<GameObject>("Prefabs/Guest Login Panel");
            NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, GuestLogin_Panel);    
            yield return new WaitForEndOfFrame();
            Resources.UnloadUnusedAssets();
        }
    }
    
	void Request_CreateID()
	{
        Debug.Log("==============가입 요청==============");
		AManager.instance.cameraColliderDelay(1.0f);

		string platform = "google";
		string push_id = string.Empty;

		// The password is sent as GetHash of the first field, the same hash the JOIN reply handler
		// uses to log in. The push ID is sent empty here; Create_Account later stores the
		// registration ID in the app_ver value.
		Net_ST.I.Call_Join(idInput.value, Net_ST.I.GetHash(pwInput_1.value).ToString(), string.Empty, popupList.value, answerInput.value, platform, push_id);
	}

    public void SubAnims()
    {
        AManager.instance.SystemCam_Lock(0.5f);
        // Reveals every hidden field and the send button, and hides the check button so the ID
        // cannot be checked again.
        for(int i = 0; i < uiObjects.Length; i++)
        {
            uiObjects[i].SetActive(true);
        }        
        sendBtn.gameObject.SetActive(true);
        checkBtn.gameObject.SetActive(false);
    }

	#endregion
    #region Life Public

    /// <summary>
    /// 유아이 닫기
    /// </summary>
    /// <returns></returns>
    public IEnumerator uiClosed()
    {
        panelAnim.MoveOut();
        // Waits 0.3 seconds so the move-out animation can play before the caller continues.
        yield return new WaitForSeconds(0.3f);
    }
    
    #endregion Life Public

    #region Release
    /// <summary>
    /// 유아이 해제 함수
    /// </summary>
    public void Release()
    {
		idInput    = null;
		pwInput_1  = null;
		pwInput_2  = null;
		answerInput = null;
		popupList   = null;
		closedBtn   = null;
		checkBtn    = null;
		sendBtn     = null;

		// Clears every reference before destroying only this component; the GameObject stays.
		for (int i = 0; i < uiObjects.Length; i++)
		{
			uiObjects[i] = null;
		}
		uiObjects = null;

		panelAnim = null;

        Destroy(this); 
    }

	#endregion // Release
}
