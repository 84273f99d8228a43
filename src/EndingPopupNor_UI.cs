/*
 * Lets the user choose between the normal route (chapter 16) and the fine route (chapter 17). Only
 * the fine route has a lovly threshold. Awake shows the user's value, marks it red when it falls
 * short, and wires the toggles and buttons. On select, the target's cinema entry is set to the
 * chosen chapter at scene 0, serialized and sent to the server, and the model's OpenBook holds the
 * chapter opener for the reply.
 */
using System.Collections;
using UnityEngine;

public class EndingPopupNor_UI : MonoBehaviour {

	//----------------------------
	//Local Variable
	//----------------------------
	UIButton backBtn;
	UIButton selectBtn;
	UIToggle fineToggle;
	UIToggle normalToggle;

	int needNormalValue ;
	/// <summary>
	/// Compared with &lt;, so a lovly of exactly 50 qualifies for the fine route and 49 does not.
	/// </summary>
	int needFineValue = 50;

	NguiAnim uiAnim;

	//유저 러블리 수치
	int nowValue;

	private EndingPopupNor_Model MODEL { get { return EndingPopupNor_Manager.instance.MODEL; } }

	void Awake()
	{
		// Read once at Awake, and used both for the labels and for every threshold check.
		nowValue = AManager.instance.targetLevel.lovly;

		backBtn = transform.FindChild("button/back").GetComponent<UIButton>();
		selectBtn = transform.FindChild("button/select").GetComponent<UIButton>();
		fineToggle = transform.FindChild("route/fine").GetComponent<UIToggle>();
		normalToggle = transform.FindChild("route/normal").GetComponent<UIToggle>();
		selectBtn.isEnabled = false;

		fineToggle.onChange.Add(new EventDelegate(onToggleSelect_Happy));
		normalToggle.onChange.Add(new EventDelegate(onToggleSelect_Normal));

		backBtn.onClick.Add(new EventDelegate(onClicked_Back));
		selectBtn.onClick.Add(new EventDelegate(onClicked_Select));

		fineToggle.transform.FindChild("enable/need/need txt Sprite/Label").GetComponent<UILabel>().text = needFineValue.ToString();
		// The normal route has no threshold, so "--" is shown instead of a number.
		normalToggle.transform.FindChild("enable/need/need txt Sprite/Label").GetComponent<UILabel>().text = "--";

		var fineLabel = fineToggle.transform.FindChild("enable/need/now txt Sprite/Label").GetComponent<UILabel>();
		fineLabel.text = nowValue.ToString();

		var noramlLabel = normalToggle.transform.FindChild("enable/need/now txt Sprite/Label").GetComponent<UILabel>();
		noramlLabel.text = nowValue.ToString();

		// 좋은 엔딩 보상 받기로 눌렀는데, 값이 없을 때는 빨간 색으로 표시.
		if(nowValue < needFineValue)
		{
			// Set only here. The toggle handlers change the button state but never this color.
			fineLabel.color = Color.red;
		}

		uiAnim = transform.GetComponent<NguiAnim>();
	}

	//----------------------------
	//Animation Method
	//----------------------------
	public void uiOpen() {
		if (uiAnim != null)
		{
			uiAnim.MoveIn();
		}
	}

	public IEnumerator uiClosed() {
		uiAnim.MoveOut();
		yield return new WaitForSeconds(0.3f);
	}

	//----------------------------
	//Call Method
	//----------------------------
	void onClicked_Back()
	{
		Debug.Log("백버튼 클릭.");
		AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
		AManager.instance.cameraColliderDelay(1f);
	}

	/// <summary>
	/// Wired to the fine toggle: for example, a lovly of 30 keeps select disabled and a lovly of 50
	/// enables it.
	/// </summary>
	void onToggleSelect_Happy()
	{
		if (nowValue < needFineValue)
		{
			selectBtn.isEnabled = false;
			selectBtn.SetState(UIButtonColor.State.Disabled, false);
		}
		else
		{
			selectBtn.isEnabled = true;
			selectBtn.SetState(UIButtonColor.State.Normal, true);
		}
	}
	void onToggleSelect_Normal()
	{
		// Always enables select, since the normal route requires no value.
		selectBtn.isEnabled = true;
		selectBtn.SetState(UIButtonColor.State.Normal, true);
	}

	void onClicked_Select()
	{
		Debug.Log("선택버튼 클릭");
		AManager.instance.cameraColliderDelay(1f);

		// The fine route is checked first. If neither toggle is on, nothing is saved or sent.
		if (fineToggle.value)
		{

			// Repeats the threshold check so a short value shows the 469/470 popup instead of
			// sending.
			if (nowValue < needFineValue)
			{
				PopupManager.instance.AddPopup(AManager.instance.get_CommonText(469), AManager.instance.get_CommonText(470), ENUM_GROUP.POPUPTYPE.OK, null, null);
				return;
			}
			UserInfomation_CinemaLevel.Cinmelevel tempData = AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target];
			tempData.playChap = 17;
			tempData.playScene = 0;
			AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = tempData;

			string json = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
			MODEL.OpenBook = MODEL.OpenBook_Fine;

			//마지막 선택한 cinem data를 서버로 보냄
			Net_ST.I.Register(MODEL);
			Net_ST.I.Call_PrivateValSet("cinema", json);

		}
		else if (normalToggle.value)
		{
			// This branch has no value check, so chapter 16 is always reachable.
			UserInfomation_CinemaLevel.Cinmelevel tempData = AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target];
			tempData.playChap = 16;
			tempData.playScene = 0;
			AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = tempData;

			string json = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
			MODEL.OpenBook = MODEL.OpenBook_Normal;
			//마지막 선택한 cinem data를 서버로 보냄
			Net_ST.I.Register(MODEL);
			Net_ST.I.Call_PrivateValSet("cinema", json);
		}
	}

	public void Release() {

		backBtn = null;
		selectBtn = null;
		fineToggle = null;
		normalToggle = null;
		uiAnim = null;

		Destroy(this);
	}
}
