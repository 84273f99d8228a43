/*
 * Route choice popup with bad, normal and happy routes and lovly thresholds of 0, 21 and 81. Awake
 * reads the user's value once, wires the toggles and buttons, and shows placeholders. Start fills
 * all fixed captions through SetLabel. Each toggle handler sets the select button's state and,
 * while its toggle is on, shows the route name, the need value and the user's value as
 * percentages. On select, the chosen chapter (8, 10 or 12) is saved and sent, OpenBook is set for
 * the reply, and the route index is passed straight to StoryMenu.
 */
using System.Collections;
using UnityEngine;

public class RoutePopup_UI : MonoBehaviour {

	/// <summary>
	/// Inspector-assigned label references. SetLabel writes the fixed captions, and the toggle
	/// handlers update routeType, needValue and nowValue.
	/// </summary>
	[System.Serializable]
	public class NGUILink
	{
		public UILabel title;
		public UILabel ment;
		public UILabel routeType;
		public UILabel ending;
		public UILabel need;
		public UILabel needValue;
		public UILabel now;
		public UILabel nowValue;
		/// <summary>
		/// These are arrays so that one route caption can appear on several labels. SetLabel gives
		/// every element the same text, and an empty array is simply skipped.
		/// </summary>
		public UILabel[] buttonBad;
		public UILabel[] buttonNormal;
		public UILabel[] buttonHappy;
		public UILabel buttonCancel;
		public UILabel buttonOk;
	}

	//----------------------------
	//Local Variable
	//----------------------------
	UIButton backBtn;
	UIButton selectBtn;
	UIToggle badToggle;
	UIToggle normalToggle;
	UIToggle happyToggle;

	//루트 비교수치
	int needBadValue = 0;
	int needNormalValue = 21;
	int needHappyValue =81;
	NguiAnim uiAnim;

	//유저 러블리 수치
	int nowValue;

	/// <summary>
	/// Must be assigned in the inspector, because Awake hides it unconditionally.
	/// </summary>
	public GameObject testLovelyObj;

	public NGUILink gui;

	private RoutePopup_Model MODEL { get { return RoutePopup_Manager.instance.MODEL; } }

	void Awake()
	{
		testLovelyObj.SetActive(false);

		// Read once. Only OnClickTestLovely changes it afterwards.
		nowValue = AManager.instance.targetLevel.lovly;

		backBtn = transform.FindChild("Button/back").GetComponent<UIButton>();
		selectBtn = transform.FindChild("Button/select").GetComponent<UIButton>();
		badToggle = transform.FindChild("Route/Grid/Bad").GetComponent<UIToggle>();
		normalToggle = transform.FindChild("Route/Grid/Normal").GetComponent<UIToggle>();
		happyToggle = transform.FindChild("Route/Grid/Happy").GetComponent<UIToggle>();
		selectBtn.isEnabled = false;

		badToggle.onChange.Add(new EventDelegate(onToggleSelect_Bad));
		normalToggle.onChange.Add(new EventDelegate(onToggleSelect_Normal));
		happyToggle.onChange.Add(new EventDelegate(onToggleSelect_Happy));

		backBtn.onClick.Add(new EventDelegate(onClicked_Back));
		selectBtn.onClick.Add(new EventDelegate(onClicked_Select));

		// Placeholders until a toggle handler writes a route's values.
		gui.needValue.text = "---";
		gui.nowValue.text = "---";

		uiAnim = transform.GetComponent<NguiAnim>();
	}

	void Start () {
		// Runs after Awake, so the placeholders are in place before the captions are localized.
		Debug.logger.Log(JalratoDebug.START, gameObject.name + "/RoutePopup_UI");
		SetLabel();
	}

	void SetLabel () {
		gui.title.text = AManager.instance.get_CommonText(471);
		gui.ment.text = AManager.instance.get_CommonText(483);
		// Left empty until a route toggle is chosen.
		gui.routeType.text = string.Empty;
		gui.ending.text = AManager.instance.get_CommonText(324);
		gui.need.text = AManager.instance.get_CommonText(481);
		gui.now.text = AManager.instance.get_CommonText(482);
		for (int i = 0; i < gui.buttonBad.Length; i++) {
			// Each button caption is two common texts joined with no separator.
			gui.buttonBad[i].text = AManager.instance.get_CommonText(327) + AManager.instance.get_CommonText(480);
		}
		for (int i = 0; i < gui.buttonNormal.Length; i++) {
			gui.buttonNormal[i].text = AManager.instance.get_CommonText(326) + AManager.instance.get_CommonText(480);
		}
		for (int i = 0; i < gui.buttonHappy.Length; i++) {
			gui.buttonHappy[i].text = AManager.instance.get_CommonText(325) + AManager.instance.get_CommonText(480);
		}
		gui.buttonCancel.text = AManager.instance.get_CommonText(308);
		gui.buttonOk.text = AManager.instance.get_CommonText(317);
	}

	//----------------------------
	//Animation Method
	//----------------------------
	public void uiOpen() {
		if (uiAnim != null) {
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
	void onToggleSelect_Bad() {
		// Resets the color and always enables select, because the bad route needs no value.
		gui.nowValue.color = Color.white;
		if (badToggle.value)
		{
			gui.routeType.text = AManager.instance.get_CommonText(327);
			gui.needValue.text = needBadValue.ToString() + "%";
			gui.nowValue.text = nowValue.ToString().ToString() + "%";
		}
		selectBtn.isEnabled = true;
		selectBtn.SetState(UIButtonColor.State.Normal, true);
	}

	void onToggleSelect_Normal()
	{
		// The button state is set even when this toggle is being turned off, while the labels
		// change only while it is on. Example: with lovly 20, select is disabled and "20%" shows
		// in red against "21%".
		if (nowValue < needNormalValue)
		{
			selectBtn.isEnabled = false;
			selectBtn.SetState(UIButtonColor.State.Disabled, false);
			gui.nowValue.color = Color.red;
		}
		else
		{
			selectBtn.isEnabled = true;
			selectBtn.SetState(UIButtonColor.State.Normal, true);
			gui.nowValue.color = Color.white;
		}
		if (normalToggle.value)
		{
			gui.routeType.text = AManager.instance.get_CommonText(326);
			gui.needValue.text = needNormalValue.ToString() + "%";
			gui.nowValue.text = nowValue.ToString() + "%";
		}
	}

	void onToggleSelect_Happy()
	{
		// With 81 needed, a lovly of 80 disables select and shows red, and 81 enables it.
		if (nowValue < needHappyValue)
		{
			selectBtn.isEnabled = false;
			selectBtn.SetState(UIButtonColor.State.Disabled, false);
			gui.nowValue.color = Color.red;
		}
		else
		{
			selectBtn.isEnabled = true;
			selectBtn.SetState(UIButtonColor.State.Normal, true);
			gui.nowValue.color = Color.white;
		}
		if (happyToggle.value)
		{
			gui.routeType.text = AManager.instance.get_CommonText(325);
			gui.needValue.text = needHappyValue.ToString() + "%";
			gui.nowValue.text = nowValue.ToString() + "%";
		}
	}

	void onClicked_Select() {
		// Route index handed to StoryMenu: 0 for bad, 1 for normal, 2 for happy.
		int route = 0;
		Debug.Log("선택버튼 클릭");
		AManager.instance.cameraColliderDelay(1f);

		// Unlike the ending popups, no threshold is rechecked here. The final branch runs whenever
		// neither bad nor normal is on.
		if (badToggle.value)
		{//bad로
			// The entry for the current target is edited and assigned back to its index, so the
			// serialized data carries the chosen chapter at scene 0.
			UserInfomation_CinemaLevel.Cinmelevel tempData = AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target];
			tempData.playChap = 8;
			tempData.playScene = 0;
			AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = tempData;

			string json = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
			// Set before sending so that the model's Event can open chapter 8 when the reply
			// arrives.
			MODEL.OpenBook = MODEL.OpenBook_Bad;
			//마지막 선택한 cinem data를 서버로 보냄
			Net_ST.I.Register(MODEL);
			Net_ST.I.Call_PrivateValSet("cinema", json);
			route = 0;
		}
		else if (normalToggle.value)
		{//normal

			UserInfomation_CinemaLevel.Cinmelevel tempData = AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target];
			tempData.playChap = 10;
			tempData.playScene = 0;
			AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = tempData;

			string json = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
			MODEL.OpenBook = MODEL.OpenBook_Normal;
			//마지막 선택한 cinem data를 서버로 보냄
			Net_ST.I.Register(MODEL);
			Net_ST.I.Call_PrivateValSet("cinema", json);
			route = 1;
		}
		else
		{//happy

			UserInfomation_CinemaLevel.Cinmelevel tempData = AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target];
			tempData.playChap = 12;
			tempData.playScene = 0;
			AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = tempData;

			string json = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
			MODEL.OpenBook = MODEL.OpenBook_Happy;
			//마지막 선택한 cinem data를 서버로 보냄
			Net_ST.I.Register(MODEL);
			Net_ST.I.Call_PrivateValSet("cinema", json);
			route = 2;
		}
		// Runs right after sending, without waiting for the reply that triggers OpenBook.
		StoryMenu.instance.MODEL.SetRoute(route);

	}

	/// <summary>
	/// Drops references and removes only this component; the manager destroys the GameObject.
	/// </summary>
	public void Release() {

		backBtn = null;
		selectBtn = null;
		happyToggle = null;
		normalToggle = null;
		uiAnim = null;

		Destroy(this);
	}

	//테스트 용 검증.
	public void OnClickTestLovely(string value) {
		int tempValue = 0;
		if (int.TryParse(value, out tempValue)) {
			nowValue = tempValue;
			gui.nowValue.text = nowValue.ToString() + "%";
		}
	}
}
