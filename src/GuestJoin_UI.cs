/*
 * Guest login panel: it finds its buttons and inputs under fixed child paths, wires the click
 * handlers, and starts login, guest creation, password change or closing. Login either sends the
 * stored uid directly or asks the server to find the uid for the typed id, with MODEL registered
 * to Net_ST before each request. The model reads idInput, pwInput and getId and toggles the login
 * button through SetLoginButton.
 */
using System;
using UnityEngine;
using System.Collections;

public class GuestJoin_UI : MonoBehaviour
{
  public UIInput idInput;
  /// <summary>
  /// Assigned in Awake; the model hashes its value for the login request and may save it.
  /// </summary>
  public UIInput pwInput { get; set; }
  UIButton loginBtn;
  UIButton createBtn;
  UIButton pwChangeBtn;
  UIButton closedBtn;

  NguiAnim uiAnim;

  GuestJoin_Model MODEL { get { return GuestJoin_Manager.instance.MODEL; } }

  /// <summary>
  /// Read by the model when it builds the basic user info.
  /// </summary>
  public string getId { get { return idInput.value; } }
  //-------------------------------------

  void Awake()
  {
    loginBtn = transform.FindChild("buttons/login").GetComponent<UIButton>();
    createBtn = transform.FindChild("buttons/create").GetComponent<UIButton>();
    pwChangeBtn = transform.FindChild("buttons/pwchange").GetComponent<UIButton>();
    closedBtn = transform.FindChild("buttons/closed").GetComponent<UIButton>();

    loginBtn.onClick.Add(new EventDelegate(onClicked_Login));
    createBtn.onClick.Add(new EventDelegate(onClicked_Create));
    pwChangeBtn.onClick.Add(new EventDelegate(onClicked_pwChange));
    closedBtn.onClick.Add(new EventDelegate(onClicked_Closed));

    idInput = transform.FindChild("inputs/id").GetComponent<UIInput>();
    pwInput = transform.FindChild("inputs/password").GetComponent<UIInput>();

    uiAnim = transform.GetComponent<NguiAnim>();
  }

  public IEnumerator uiOpen()
  {
    uiAnim.MoveIn();
    yield break;
  }

  void onClicked_Login()// 게스트 로그인 버튼 ( if guset , then let's make password. )
  {
    Debug.logger.Log(JalratoDebug.FUNC, "onClicked_Login : " + idInput.value);
    // Returns only when both fields are empty; a single empty field still sends a request.
    if (string.IsNullOrEmpty(idInput.value) && string.IsNullOrEmpty(pwInput.value))
      return;

    // The button stays disabled until a model error path or wrong-password reply re-enables it.
    SetLoginButton(false);
    ScreenManager.Instance.StartLoading(E_LOADING._ICON);

    var id_value = idInput.value;
    var pw_value = pwInput.value;

    //=====================================이하 게스트 로그인 로직.======================================.
    if (PlayerPrefs.HasKey("guest_uid"))
    {
      if (PlayerPrefs.HasKey("guest_id") && PlayerPrefs.HasKey("guest_pw"))
      {
        if (id_value.Equals(PlayerPrefs.GetString("guest_id")) && pw_value.Equals(PlayerPrefs.GetString("guest_pw")))
        {
          AManager.instance.uid = PlayerPrefs.GetString("guest_uid");
          AdIntegrated.instance.UId = AManager.instance.uid;
          Net_ST.I.Register(MODEL);
          Net_ST.I.Call_Login(AManager.instance.uid, Net_ST.I.GetHash(pw_value).ToString(), "android_free");
        }
        else
        {
          Net_ST.I.Register(MODEL);
          Net_ST.I.Call_Findid(string.Empty, idInput.value);
        }
      }
      else
      {
        Net_ST.I.Register(MODEL);
        Net_ST.I.Call_Findid(string.Empty, idInput.value);
      }
    }
    else
    {
      Net_ST.I.Register(MODEL);
      Net_ST.I.Call_Findid(string.Empty, id_value);
    }
  }

  void onClicked_Create() // CreateButton 누를시. if you click guset/create. we'll make guest id, pw.
  {
    AManager.instance.SystemCam_Lock(0.5f);
    // Chinese users get the guest create panel directly, and all other languages see the policy
    // panel first.
    if (GameManager.Instance.selectLang == SystemLanguage.Chinese)
    {
      StartCoroutine(CallGuestCreate());
    }
    else
    {
      StartCoroutine(load_PoliyPanel());
    }
  }

  IEnumerator load_PoliyPanel()
  {
    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    var panel = Resources.Load<GameObject>("Prefabs/Panel/Policy Panel");
    NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, panel);
    yield return new WaitForEndOfFrame();
    Resources.UnloadUnusedAssets();
    // Policy_Manager.instance is used only after waiting a frame once the panel is instantiated.
    Policy_Manager.instance.transform.localPosition = VVector3.GetVector3(0f, 0f, 0f);
    Policy_Manager.instance.setType(Policy_Manager.OpenType.GUEST_LOGIN);
    yield return StartCoroutine(Policy_Manager.instance.Open());
  }

  IEnumerator CallGuestCreate()
  {
    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    var panel = Resources.Load<GameObject>("Prefabs/Guest Create Panel");
    NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, panel);
    yield return new WaitForEndOfFrame();
    Resources.UnloadUnusedAssets();
  }

  void onClicked_pwChange() // 비밀번호 변경
  {
    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    AManager.instance.SystemCam_Lock(0.5f);
    // The panel is created only while no GuestPWCh_Manager exists, which prevents duplicates; its
    // Release sets instance back to null.
    if (GuestPWCh_Manager.instance == null)
    {
      var panel = Resources.Load<GameObject>("Prefabs/Guest PW Change Panel");
      NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, panel);
      Resources.UnloadUnusedAssets();
    }
  }

  public void SetLoginButton(bool onoff) // 로그인 버튼 끄기.
  {
    loginBtn.enabled = onoff;
  }

  void onClicked_Closed() // 게스트 로그인 끄기!
  {
    AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
  }

  public IEnumerator uiClosed()
  {
    uiAnim.MoveOut();
    // Waits for the move-out animation before the caller continues.
    yield return new WaitForSeconds(0.3f);
  }

  /// <summary>
  /// Removes the click handlers and references, then destroys this component; the GameObject stays.
  /// </summary>
  public void Release()
  {
    loginBtn.onClick.Clear();
    createBtn.onClick.Clear();
    pwChangeBtn.onClick.Clear();

    loginBtn = null;
    createBtn = null;
    pwChangeBtn = null;

    uiAnim = null;

    GameObject.Destroy(this);
  }
}
