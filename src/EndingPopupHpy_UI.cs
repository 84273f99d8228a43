/*
 * Lets the user choose between the happy route (chapter 18) and the true route (chapter 19). Awake
 * reads the user's lovly value once and shows it beside each route's threshold. Each toggle change
 * enables the select button only when that route's threshold is met. On select, the target's
 * cinema entry is moved to the chosen chapter at scene 0, serialized and sent to the server, and
 * the matching model callback is left in OpenBook to finish when the reply arrives.
 */
using System.Collections;
using UnityEngine;

public class EndingPopupHpy_UI : MonoBehaviour {

	//----------------------------
	//Local Variable
	//----------------------------
	UIButton backBtn;
	UIButton selectBtn;
	UIToggle happyToggle;
	UIToggle trueToggle;

	/// <summary>
	/// Compared with &lt; against nowValue, so an exact match qualifies: with 70 needed, a lovly of
	/// 70 allows the happy route and 69 does not.
	/// </summary>
	int needHappyValue = 70;
	int needTrueValue = 95;

	NguiAnim uiAnim;

	//유저 러블리 수치
	int nowValue;
	UILabel happyLabel;
	UILabel trueLabel;


	private EndingPopupHpy_Model MODEL { get { return EndingPopupHpy_Manager.instance.MODEL; } }

	void Awake()
	{
		// Read once, so a change to lovly while the popup is open is not reflected.
		nowValue = AManager.instance.targetLevel.lovly;

		backBtn = transform.FindChild("button/back").GetComponent<UIButton>();
		selectBtn = transform.FindChild("button/select").GetComponent<UIButton>();
		happyToggle = transform.FindChild("route/happy").GetComponent<UIToggle>();
		trueToggle = transform.FindChild("route/true").GetComponent<UIToggle>();
		// Stays disabled until a toggle handler has judged a route.
		selectBtn.isEnabled = false;

		// Each handler checks only its own route's threshold, not the toggle's value, so the
		// button state follows whichever handler ran last.
		happyToggle.onChange.Add(new EventDelegate(onToggleSelect_Happy));
		trueToggle.onChange.Add(new EventDelegate(onToggleSelect_Normal));

		backBtn.onClick.Add(new EventDelegate(onClicked_Back));
		selectBtn.onClick.Add(new EventDelegate(onClicked_Select));

		// Both toggles use the same child layout: the need label shows the threshold and the now
		// label shows the user's value.
		happyToggle.transform.FindChild("enable/need/need txt Sprite/Label").GetComponent<UILabel>().text = needHappyValue.ToString();
		trueToggle.transform.FindChild("enable/need/need txt Sprite/Label").GetComponent<UILabel>().text = needTrueValue.ToString();

		happyLabel = happyToggle.transform.FindChild("enable/need/now txt Sprite/Label").GetComponent<UILabel>();
		happyLabel.text = nowValue.ToString();

		trueLabel = trueToggle.transform.FindChild("enable/need/now txt Sprite/Label").GetComponent<UILabel>();
		trueLabel.text = nowValue.ToString();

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

	void onToggleSelect_Happy()
	{
		// Example: with lovly 60, selecting happy disables the button and turns the value red;
		// with 75, it is enabled and white.
		if (nowValue < needHappyValue)
		{
			selectBtn.isEnabled = false;
			selectBtn.SetState(UIButtonColor.State.Disabled, false);
			happyLabel.color = Color.red;
		}
		else
		{
			selectBtn.isEnabled = true;
			selectBtn.SetState(UIButtonColor.State.Normal, true);
			happyLabel.color = Color.white;
		}
	}
	void onToggleSelect_Normal()
	{
		if (nowValue < needTrueValue)
		{
			selectBtn.isEnabled = false;
			selectBtn.SetState(UIButtonColor.State.Disabled, false);
			trueLabel.color = Color.red;
		}
		else
		{
			selectBtn.isEnabled = true;
			selectBtn.SetState(UIButtonColor.State.Normal, true);
			trueLabel.color = Color.white;
		}
	}

	void onClicked_Select()
	{
		Debug.Log("선택버튼 클릭");
		AManager.instance.cameraColliderDelay(1f);

		// The threshold is checked again here, so a short value shows the 469/470 common-text
		// popup and nothing is sent.
		if (happyToggle.value)
		{//18챕터로

			if (nowValue < needHappyValue)
			{
				PopupManager.instance.AddPopup(AManager.instance.get_CommonText(469), AManager.instance.get_CommonText(470), ENUM_GROUP.POPUPTYPE.OK, null, null);
				return;
			}
			// The current target's entry is edited and assigned back to the same index before
			// serialization, so the JSON carries chapter 18 at scene 0.
			UserInfomation_CinemaLevel.Cinmelevel tempData = AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target];
			tempData.playChap = 18;
			tempData.playScene = 0;
			AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = tempData;

			string json = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
			// Must be set before the call so that the model's Event can run it when the server
			// answers.
			MODEL.OpenBook = MODEL.OpenBook_Happy;
			//마지막 선택한 cinem data를 서버로 보냄
			Net_ST.I.Register(MODEL);
			Net_ST.I.Call_PrivateValSet("cinema", json);

		}
		else if (trueToggle.value)
		{//19챕터로

			if (nowValue < needTrueValue)
			{
				PopupManager.instance.AddPopup(AManager.instance.get_CommonText(469), AManager.instance.get_CommonText(470), ENUM_GROUP.POPUPTYPE.OK, null, null);
				return;
			}
			UserInfomation_CinemaLevel.Cinmelevel tempData = AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target];
			tempData.playChap = 19;
			tempData.playScene = 0;
			AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = tempData;

			string json = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
			MODEL.OpenBook = MODEL.OpenBook_True;
			//마지막 선택한 cinem data를 서버로 보냄
			Net_ST.I.Register(MODEL);
			Net_ST.I.Call_PrivateValSet("cinema", json);
		}
	}

	/// <summary>
	/// Drops references and removes only this component. The GameObject itself stays.
	/// </summary>
	public void Release() {

		backBtn = null;
		selectBtn = null;
		happyToggle = null;
		trueToggle = null;
		uiAnim = null;

		Destroy(this);
	}
}
