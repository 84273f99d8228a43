/*
 * Shows the terms and privacy agreement panel and handles the different ways a user can reach it.
 * Awake finds the OK button, two agreement toggles and two animators, and keeps the OK button
 * hidden at first. The caller must then call setType, which picks a behavior for the OK button.
 * When the panel is opened from options, the toggles are hidden and OK only closes the panel. In
 * the login flows both toggles must be checked before OK appears, and OK then runs
 * onClicked_PolicyOK. Open pushes the panel onto the submenu stack and animates it in. Closed
 * animates it out and Release destroys it.
 */
using UnityEngine;
using System.Collections;
using System;

public class Policy_Manager : MonoBehaviour
{
    /// <summary>
    /// Cleared to null in Release, so other code can tell whether the panel still exists.
    /// </summary>
    public static Policy_Manager instance = null;	// 인스턴스

    /// <summary>
    /// Animates the whole "UI" child; buttonAnim animates only the OK button.
    /// </summary>
    NguiAnim panelAnim;                             // UI애니메이션
    NguiAnim buttonAnim;

    UIButton okButton;                              // 선택완료 버튼
    UIToggle toggle1;                               // 토글 체크 확인
    UIToggle toggle2;
    UIButton toggleTouch_1;
    UIButton toggleTouch_2;

    public NGUILink gui;
    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel policy;
        public UILabel policyText;
        public UILabel privateRule;
        public UILabel privateRuleText;
        public UILabel agree1;
        public UILabel agree2;
        public UILabel buttonOk;
    }

    //접속 경로
    public enum OpenType
    {
        GUEST_LOGIN,
        PLATFORM_LOGIN,
        OPTION,

    }
    /// <summary>
    /// Set by setType; onClicked_PolicyOK and BackBtn_Closed branch on it.
    /// </summary>
    public OpenType openType;

    void Awake()
    {
        instance = this;

        // These paths must exist under this object, or Awake fails before any listener is wired.
        okButton = transform.FindChild("UI/Buttons/ok Button").GetComponent<UIButton>();
        toggle1 = transform.FindChild("UI/Buttons/Toggle 1").GetComponent<UIToggle>();
        toggle2 = transform.FindChild("UI/Buttons/Toggle 2").GetComponent<UIToggle>();
        okButton.onClick.Add(new EventDelegate(onClicked_OK));
        toggle1.onChange.Add(new EventDelegate(onChange_Toggle1));
        toggle2.onChange.Add(new EventDelegate(onChange_Toggle2));
        panelAnim = transform.FindChild("UI").GetComponent<NguiAnim>();
        buttonAnim = okButton.GetComponent<NguiAnim>();
        // The OK button starts hidden, and only setType (options) or checkToggle (both boxes
        // ticked) shows it.
        buttonAnim.gameObject.SetActive(false);
    }
    
    void Start()
    {
        SetLabel();
        // The Title screen's start button is turned off while the policy panel is up; the
        // platform-login back path turns it on again.
        if ((AManager.GetManager().baseUI as Title) != null)
        {
            (AManager.GetManager().baseUI as Title).SetStartButton(false);
        }
        
    }
    void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(233);
        gui.policy.text = AManager.instance.get_CommonText(235);
        gui.privateRule.text = AManager.instance.get_CommonText(236);
        gui.agree1.text = AManager.instance.get_CommonText(318);
        // Both agreement checkboxes show the same common text.
        gui.agree2.text = gui.agree1.text;
        gui.buttonOk.text = AManager.instance.get_CommonText(13);
    }
    // 앞에서 타입만 설정 
    public void setType(OpenType type)
    {
        // Must be called after Awake, since it uses the toggles and button animator found there.
        openType = type;
        if (openType == OpenType.OPTION)
        {
            // 옵션에서 들어옴
            toggle1.gameObject.SetActive(false);
            // From options, agreeing is not needed, so the toggles are hidden and the OK button is
            // shown at once.
            toggle2.gameObject.SetActive(false);
            buttonAnim.MoveIn();
            buttonAnim.gameObject.SetActive(true);
        }
        else
        {
            // In the login flows the OK listener added in Awake is removed first, so a click runs
            // only onClicked_PolicyOK.
            okButton.onClick.Clear();
            okButton.onClick.Add(new EventDelegate(onClicked_PolicyOK));
        }
        
    }
    public IEnumerator Open()
    {
        // The submenu push comes before the animation, so the panel is already on the scene stack
        // while it slides in.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.POLIYING);
        // 애니메이션 들어옴
        panelAnim.MoveIn();
        // Ends the loading screen once the panel has started to animate in.
        ScreenManager.Instance.EndLoading();
        yield break;
    }
    // 가입동의 - 패널을 넘긴다 
    public void onClicked_PolicyOK()
    {
        AManager.instance.SystemCam_Lock(0.5f);
        if (AManager.instance != null)
        {
            //게스트로그인에서 들어와서 가입버튼 끝
            if (openType == OpenType.GUEST_LOGIN)
            {
                // For guest login the scene-stack entry pushed in Open is popped here, and the
                // guest creation panel then replaces this one.
                AManager.GetManager().SceneStack.Peek().Pop();
                StartCoroutine(load_GuestCreatePanel());

                // Started without waiting, so the new prefab loads while this panel plays its exit
                // animation.
                StartCoroutine(Closed());
            }
            //타이틀에서 번붠 가입동의 
            else
            {
                // For platform login, agreeing only closes the panel through the submenu stack.
                AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
            }

        }
    }
    // 프리팹 로딩
    IEnumerator load_GuestCreatePanel()
    {
        // The prefab is loaded from Resources and attached under the manager's "Root" child.
        GameObject o = Resources.Load<GameObject>("Prefabs/Guest Create Panel");
        NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, o);
        // Unloading waits for the end of the frame, after the new panel has been added.
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
    }

    // 토글 체크 확인
    void onChange_Toggle1()
    {
        checkToggle();
    }
    void onChange_Toggle2()
    {
        checkToggle();
    }
    /// <summary>
    /// OK handler used only in the options flow, since setType replaces it for the login flows.
    /// </summary>
    public void onClicked_OK()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    // 토글의 체크 값을 확인하여 버튼 표시 여부 결정
    void checkToggle()
    {
        // The OK button appears only when both boxes are ticked; unticking either one hides it
        // again.
        if (toggle1.value && toggle2.value)
        {
            buttonAnim.gameObject.SetActive(true);
            buttonAnim.MoveIn();
        }
        else
        {
            // The button is deactivated straight after MoveOut starts, so it disappears at once.
            buttonAnim.MoveOut();
            buttonAnim.gameObject.SetActive(false);
        }
    }
    // 뒤로 가기
    public IEnumerator BackBtn_Closed()
    {
        AManager.instance.SystemCam_Lock(0.5f);
        // Going back from guest login closes this panel and brings back the guest login panel.
        if (openType == OpenType.GUEST_LOGIN)
        {
            StartCoroutine(Closed());
            // The login panel is created only when none exists, so going back never makes a second
            // one.
            if (GuestJoin_Manager.instance == null)
            {
                GameObject o = Resources.Load<GameObject>("Prefabs/Guest Login Panel");
                NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, o);
                Resources.UnloadUnusedAssets();
            }
        }
        // 옵션에서 왔을때
        else if (openType == OpenType.OPTION)
        {
            // From options, going back just waits for the close to finish.
            yield return StartCoroutine(Closed());
        }
        // 계정이있는 사람들의 보안 정책 - 여기까지 왔을때 스타트 버튼 버튼 다시 활성
        else if (openType == OpenType.PLATFORM_LOGIN)
        {
            (AManager.GetManager().baseUI as Title).SetStartButton(true);
            // Turns the start button back on before closing, reversing what Start did.
            yield return StartCoroutine(Closed());
        }
    }
    // 퇴장
    public IEnumerator Closed()
    {
        AManager.instance.SystemCam_Lock(0.5f);
        panelAnim.MoveOut();
        buttonAnim.MoveOut();
        // The wait lets both exit animations play before the object is destroyed.
        yield return new WaitForSeconds(0.3f);

        Release();
    }

    // 완전 삭제
    public void Release()
    {
        // Clears the instance and the references, including the OK listeners, before both the
        // component and its object are destroyed.
        instance = null;
        // ui애니메이션
        panelAnim = buttonAnim = null;
        okButton.onClick.Clear();
        okButton = null;
        toggle1 = null;
        toggle2 = null;
        toggleTouch_1 = null;
        toggleTouch_2 = null;

        Destroy(this);
        Destroy(gameObject);
    }
}
