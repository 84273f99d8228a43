/*
 * Drives a mission outfit-check panel through NguiAnim show and hide steps. Open slides in the
 * target, menu, check button and background. Clicked_Checkd hides the mask, and after a second
 * shows either a success result with sound, camera animation and a play button, or a failure
 * result with pass and shop buttons. CheckItem returns false, so the failure result is the one
 * shown. The cinema and shop buttons store a MovePanel callback. Close hides what is shown, runs
 * that callback if set, and releases the panel.
 */
using UnityEngine;
using System.Collections;

public class MissionAvatarCheck_Manager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in Release; the most recently awakened panel wins.
    /// </summary>
    public static MissionAvatarCheck_Manager instance;
	public  NguiAnim targetAnim;
	public	NguiAnim menuAnim;
	public	NguiAnim checkBtnAnim;
	public	NguiAnim playBtnAnim;
	public	NguiAnim completeAnim;
	public	NguiAnim maskAnim;
	public	NguiAnim passBtnAnim;
	public	NguiAnim goShopBtnAnim;
	public	NguiAnim backgroundAnim;

	delegate void delegateGoCinema();
	/// <summary>
	/// Action to run during Close; while null, Close only hides and releases.
	/// </summary>
	delegateGoCinema MovePanel = null;

    #region Unity Function
    // Use this for initialization
    void Awake() { 
        instance = this;
	}

	void Start(){
		MovePanel = null;
		// The mask slides in at start and slides out when the check begins.
		maskAnim.MoveIn ();
	}
	#endregion

	public void Open(){
		targetAnim.MoveIn ();
		menuAnim.MoveIn ();
		checkBtnAnim.MoveIn ();
		backgroundAnim.MoveIn ();
	}

	public IEnumerator Close(){
		// 움직이지 않은 경우 함수 무시
		if (targetAnim.isState == true)targetAnim.MoveOut ();
		if (menuAnim.isState == true)menuAnim.MoveOut ();
		if (playBtnAnim.isState == true)playBtnAnim.MoveOut ();
		if (completeAnim.isState == true)completeAnim.MoveOut ();
		if (goShopBtnAnim.isState == true) goShopBtnAnim.MoveOut ();
		if (passBtnAnim.isState == true)passBtnAnim.MoveOut ();
		if (backgroundAnim.isState == true)backgroundAnim.MoveOut ();

		// Gives the move-out animations 0.35 s before the callback runs.
		yield return new WaitForSeconds (0.35f);

		if (MovePanel != null) {
			MovePanel ();
			// Waits one more second after the callback before releasing.
			yield return new WaitForSeconds (1.0f);
		}

		Release ();
	}

    /// <summary>
    /// 드레스 체크 해보자.
    /// </summary>
    public void Clicked_Checkd()
    {
		Debug.Log ("체크 시작.");
		
		if (checkBtnAnim.isState == true)checkBtnAnim.MoveOut ();
		maskAnim.MoveOut ();
		StartCoroutine (MaskOpen ());
    }
	// 마스크가 열리는 것을 임시로
	IEnumerator MaskOpen(){
		yield return new WaitForSeconds (1.0f);
		if(CheckItem()){
			completeAnim.MoveIn(); 
			yield return new WaitForSeconds(0.2f);
			// Needs a "Texture" child with an AudioSource under the complete panel, and an
			// Animation on "UI Root/Camera".
			completeAnim.transform.FindChild("Texture").GetComponent<AudioSource>().Play();
			GameObject.Find("UI Root/Camera").transform.GetComponent<Animation>().Play();
			yield return new WaitForSeconds(0.3f);
			playBtnAnim.MoveIn();
		} else {
			completeAnim.MoveIn();
			yield return new WaitForSeconds(0.35f);
			passBtnAnim.MoveIn();
			goShopBtnAnim.MoveIn();
		}
	}
	// 아이템을 체크하는 함수가 들어가고 체크가 맞으면 잘 됐다고 표시,
	// 부족하다면 조각 지급이나 다른 무언가가 진행됨.
	// 지금은 조각지급이 안됬다는 조건.
	bool CheckItem(){
		return false;
	}
    /// <summary>
    /// 시네마를 보러 가자.
    /// </summary>
    public void Clicked_GoCinema()
    {
        Debug.Log("시네마 진행");
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
		// MovePanel only runs when Close is later run as a coroutine.
		MovePanel = new delegateGoCinema (goCinema);
    }

	void goCinema(){
		// Starts the coroutine by its name string, so "SwitchScene" must match a coroutine on the
		// manager.
		AManager.GetManager().StartCoroutine("SwitchScene", ENUM_GROUP.SCENE_NAME.FIELD);
	}

    /// <summary>
    /// 코인으로 패스하자.
    /// </summary>
    public void Clicked_CoinPassed()
    {
		Debug.Log ("코인으로 패스하기.");
    }

    /// <summary>
    ///  상점 가서 결제하자 Go?
    /// </summary>
    public void Clicked_GoShop()
    {
		Debug.Log ("드레스상점 가기");

		MovePanel = new delegateGoCinema (GoShop);
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
		// 여기서 팝업시킨 다음 이동
    }

	void GoShop(){
		Debug.Log ("드레스룸으로 가자.");
		// 스토리 / 하임으로 이동
		StartCoroutine (StoryMenu.instance.MissionToClose ());
		// baseUI must be a GamePlay_Base; otherwise the as cast gives null and the call throws.
		StartCoroutine ((AManager.GetManager ().baseUI as GamePlay_Base).myroomOpen (false));
	}

	public void Release(){
		instance = null;
		maskAnim = null;
		targetAnim = null;
		menuAnim = null;
		checkBtnAnim = null;
		playBtnAnim = null;
		completeAnim = null;
		passBtnAnim = null;
		goShopBtnAnim = null;
		MovePanel = null;
		backgroundAnim = null;
		Destroy (this);
		// A MissingReferenceException from destroying the GameObject is caught and ignored.
		try
		{
			Destroy(this.gameObject);
		}
		catch (UnityEngine.MissingReferenceException) {
		}
		
	}
}
