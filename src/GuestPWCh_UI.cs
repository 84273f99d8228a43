/*
 * Drives the guest password-change panel in three steps: find by ID, answer the security question,
 * then enter the new password twice. Awake hides the later steps. active_answerInput and
 * active_pwInput each reveal the next step and lock the previous input's collider. After a
 * successful change, the OK popup pops two submenus. Start fills the labels with localized text.
 */
using System;
using System.Collections;
using UnityEngine;

public class GuestPWCh_UI : MonoBehaviour
{
  UIButton closedBtn;
  UIButton idBtn;
  UIButton answerBtn;
  UIButton changeBtn;

  UIInput idInput;
  UIInput answerInput;
  UIInput pw1Input;
  UIInput pw2Input;

  NguiAnim uiAnim;

  //--------------------------
  GuestPWCh_Model MODEL { get { return GuestPWCh_Manager.instance.MODEL; } }

  [Serializable]
  public class NGUILink
  {
    public UILabel title;
    public UILabel id, pwQuestion, pwAnswer, pwInfo, pw, pwCheck;
    public UILabel[] buttonOk;
    public UIInput inputID, inputAnswer, inputPW, inputPWCheck;
  }
  public NGUILink gui;
  void Awake()
  {
    uiAnim = transform.GetComponent<NguiAnim>();

    closedBtn = transform.FindChild("buttons/closed").GetComponent<UIButton>();
    idBtn = transform.FindChild("buttons/id find").GetComponent<UIButton>();
    answerBtn = transform.FindChild("buttons/answer").GetComponent<UIButton>();
    changeBtn = transform.FindChild("buttons/change").GetComponent<UIButton>();

    idBtn.onClick.Add(new EventDelegate(onClicked_idFind));
    answerBtn.onClick.Add(new EventDelegate(onClicked_answer));
    changeBtn.onClick.Add(new EventDelegate(onClicked_change));
    closedBtn.onClick.Add(new EventDelegate(onClicked_closed));

    idInput = transform.FindChild("inputs/id").GetComponent<UIInput>();
    answerInput = transform.FindChild("inputs/answer").GetComponent<UIInput>();
    pw1Input = transform.FindChild("inputs/1st password").GetComponent<UIInput>();
    pw2Input = transform.FindChild("inputs/2st password").GetComponent<UIInput>();

    // Only the ID step is visible at first.
    answerBtn.gameObject.SetActive(false); changeBtn.gameObject.SetActive(false);
    answerInput.gameObject.SetActive(false); pw1Input.gameObject.SetActive(false); pw2Input.gameObject.SetActive(false);
  }
  void Start()
  {
    SetLabel();
  }
  void SetLabel()
  {
    gui.title.text = AManager.instance.get_CommonText(137);
    gui.id.text = AManager.instance.get_CommonText(337);
    gui.pw.text = AManager.instance.get_CommonText(336);
    gui.pwCheck.text = AManager.instance.get_CommonText(339);
    gui.pwInfo.text = AManager.instance.get_CommonText(358);
    gui.pwAnswer.text = AManager.instance.get_CommonText(341);

    for (int i = 0; i < gui.buttonOk.Length; ++i)
    {
      gui.buttonOk[i].text = AManager.instance.get_CommonText(13);
    }

    gui.inputID.defaultText = AManager.instance.get_CommonText(337);
    gui.inputAnswer.defaultText = AManager.instance.get_CommonText(338);
    // The hint wraps "6~8" in two localized pieces, matching the length rule in onClicked_change.
    gui.inputPW.defaultText = AManager.instance.get_CommonText(336) + " " + AManager.instance.get_CommonText(496) + "6~8" + AManager.instance.get_CommonText(497);
    gui.inputPWCheck.defaultText = gui.inputPW.defaultText;
  }

  public IEnumerator uiOpen()
  {
    uiAnim.MoveIn();
    yield return new WaitForSeconds(0.3f);
  }

  public IEnumerator uiClosed()
  {
    uiAnim.MoveOut();
    yield return new WaitForSeconds(0.25f);
  }

  /// <summary>
  /// Disabling the ID collider stops edits after lookup, and the question text arrives as the
  /// parameter.
  /// </summary>
  public void active_answerInput(string quest)
  {
    idInput.GetComponent<Collider>().enabled = false;
    idBtn.gameObject.SetActive(false);
    answerBtn.gameObject.SetActive(true);
    answerInput.gameObject.SetActive(true);
    gui.pwQuestion.text = quest;
  }
  public void active_pwInput()
  {
    answerBtn.gameObject.SetActive(false);
    answerInput.GetComponent<Collider>().enabled = false;
    changeBtn.gameObject.SetActive(true);
    pw1Input.gameObject.SetActive(true);
    pw2Input.gameObject.SetActive(true);
  }

  public void change_success()
  {
    PopupManager.instance.AddPopup(AManager.instance.get_CommonText(137), AManager.instance.get_CommonText(141), ENUM_GROUP.POPUPTYPE.OK, new EventDelegate(onClicked_SuccessOK), null);
  }

  /// <summary>
  /// Ignores an empty ID and registers MODEL before the find request.
  /// </summary>
  void onClicked_idFind()
  {
    if (idInput.value == string.Empty)
      return;
    Net_ST.I.Register(MODEL);
    Net_ST.I.Call_Findid(string.Empty, idInput.value);
  }
  void onClicked_answer()
  {
    if (answerInput.value == string.Empty)
      return;
    // Sends the uid already held in AManager.instance, not the typed ID, along with the answer.
    Net_ST.I.Call_LostPassLogin(AManager.instance.uid, answerInput.value, "android_free");
  }
  /// <summary>
  /// The new password must be non-empty, match the confirm field and have 6 to 8 characters; e.g.
  /// "abc12" (5) is rejected and "abc123" passes. Only its hash is sent as the "password" value.
  /// </summary>
  void onClicked_change()
  {
    if (pw1Input.value == string.Empty)
      return;
    if(pw1Input.value != pw2Input.value)
    {
      PopupManager.instance.AddPopup(AManager.instance.get_CommonText(137), AManager.instance.get_CommonText(131), ENUM_GROUP.POPUPTYPE.OK, null, null);
      return;
    }
    if (pw1Input.value.Equals(pw2Input.value))
    {
      if (pw1Input.value.Length < 6 || pw1Input.value.Length > 8)
      {
        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(136), AManager.instance.get_CommonText(131), ENUM_GROUP.POPUPTYPE.OK, null, null);
        return;
      }
    }
    Net_ST.I.Call_PrivateValSet("password", Net_ST.I.GetHash(pw1Input.value).ToString());
  }
  void onClicked_closed()
  {
    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
  }
  /// <summary>
  /// Two pops close this panel and then the guest login panel beneath it.
  /// </summary>
  void onClicked_SuccessOK()
  {
    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW); // 현재창을 닫고
    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW); // 게스트 로그인 창을 닫는다.
  }

  /// <summary>
  /// Drops references and destroys only this component; button click handlers are not cleared here.
  /// </summary>
  public void Release()
  {
    closedBtn = null;
    idBtn = null; answerBtn = null; changeBtn = null;
    idInput = null; answerInput = null; pw1Input = null; pw2Input = null;
    uiAnim = null;

    GameObject.Destroy(this);
  }
}
