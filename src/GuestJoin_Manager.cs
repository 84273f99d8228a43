using UnityEngine;
using System.Collections;
using ENUM_GROUP;


/// <summary>
/// 게스트 가입 패널 매니져
/// </summary>
public class GuestJoin_Manager : MonoBehaviour
{
	#region Property

	/// 싱글톤
	static public GuestJoin_Manager instance = null;

	/// 네트워크 관장 객체 참조
	public GuestJoin_Model MODEL { get; set; }
	/// UI 제어 객체 참조
	public GuestJoin_UI UI { get; set; }
	/// 간편가입 버튼
	public GameObject buttonEasyLogin;

	/// <summary>
	/// NGUI 라벨 구조체
	/// </summary>
	[System.Serializable]
	public class NGUILink
	{
		/// <summary>
		/// Assigned in the inspector. SetLabel and Start use them without null checks.
		/// </summary>
		public UILabel title;
		public UILabel id;
		public UILabel pw;
		public UILabel toggleName;
		public UILabel buttonCreate;
		public UILabel buttonSeekPW;
		public UILabel buttonLogin;
		public UIInput inputID;
		public UIInput inputPW;
		public UIToggle toggleSave;
	}
	public NGUILink gui;

	#endregion // Property
	#region Life

	/// <summary>
	/// 인스턴스 참조, 모델 및 뷰 생성
	/// </summary>
	void Awake()
	{
		// Cleared in Release. GuestCreate_UI checks it to avoid loading a second panel.
		instance = this;

		// Needs children named "Model" and "UI". Components are added at runtime.
		MODEL = transform.FindChild("Model").gameObject.AddComponent<GuestJoin_Model>();
		UI = transform.FindChild("UI").gameObject.AddComponent<GuestJoin_UI>();
		
		buttonEasyLogin.SetActive(false);
        
	}

	/// <summary>
	/// 입장 연출
	/// </summary>
	/// <returns></returns>
	IEnumerator Start()
	{
		(AManager.GetManager().baseUI as Title).JoinSelect_View(false);
		// Pushed so the current scene's stack records this submenu.
		AManager.GetManager().SceneStack.Peek().Push(SUBMENU.GuestLogin);

		// Waits 0.1 seconds before opening.
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(Open());
		SetLabel();
		// The save toggle is turned on only when guest_save is stored and above 0.
		if (PlayerPrefs.HasKey("guest_save") && PlayerPrefs.GetInt("guest_save") > 0)
			gui.toggleSave.Set(true, true);
	}

	/// <summary>
	/// NGUI 라벨 적용
	/// </summary>
	void SetLabel()
	{
		gui.title.text = AManager.instance.get_CommonText(348);
		gui.id.text = AManager.instance.get_CommonText(337);
		gui.pw.text = AManager.instance.get_CommonText(336);

		gui.buttonCreate.text = AManager.instance.get_CommonText(136);
		gui.buttonSeekPW.text = AManager.instance.get_CommonText(346);
		gui.buttonLogin.text  = AManager.instance.get_CommonText(347);

		// Fields are prefilled only when both id and password are stored. Otherwise placeholders
		// are shown.
		if (PlayerPrefs.HasKey("guest_id") && PlayerPrefs.HasKey("guest_pw"))
		{
			gui.inputID.value = PlayerPrefs.GetString("guest_id");
			gui.inputPW.value = PlayerPrefs.GetString("guest_pw");
		}
		else
		{
			gui.inputID.defaultText = AManager.instance.get_CommonText(337);
			gui.inputPW.defaultText = AManager.instance.get_CommonText(336);
		}
		// Built from the id and password labels, then joined with " & " and followed by common
		// text 258.
		gui.toggleName.text = gui.id.text + " & " + gui.pw.text + AManager.instance.get_CommonText(258);
	}

	/// <summary>
	/// 입장
	/// </summary>
	/// <returns></returns>
	public IEnumerator Open()
	{
		yield return StartCoroutine(MODEL.Open());
	}
	/// <summary>
	/// 퇴장
	/// </summary>
	/// <returns></returns>
	public IEnumerator Closed()
	{
		(AManager.GetManager().baseUI as Title).SetStartButton(true);
		// Release runs only after the close animation finishes.
		yield return StartCoroutine(MODEL.Closed());
		Release();
	}

    /// <summary>
    /// 간편 로그인 버튼 클릭 처리
    /// </summary>
    public void OnClickEasyLogin()
    {
        Debug.logger.Log("OnClickEasyLogin : " + PlayerPrefs.GetString("guest_uid"));
    }    

	#endregion // Life
	#region Release
	/// <summary>
	/// 해당 객체 해제 함수
	/// </summary>
	public void Release()
	{
		instance = null;

		MODEL.Release();	MODEL = null;
		UI.Release();		UI = null;

		Destroy(this);
		// Destroys the whole panel object, including the Model and UI children.
		Destroy(gameObject);
	}
	#endregion // Release    
}
