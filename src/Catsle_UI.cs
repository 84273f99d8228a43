/*
 * Builds and drives the castle menu view. Awake finds child objects by fixed paths, caches their
 * NguiAnim and UIButton components and wires the click handlers; Start then sets up the ad
 * integration and fills the button labels from the common text table. Catsle_Model calls UI_Open
 * and UI_Closed to slide every cached menu animation and the ad panel in or out, and calls Release
 * when closing. Most menu actions start named coroutines on the manager's baseUI, and the ad
 * corner toggles a fold-out list of three offerwall buttons.
 */
using UnityEngine;
using System;

using Jalrato;
using Stage;

class Catsle_UI : MonoBehaviour {

    #region UI 관련
    UIButton cuponButton;
    UIButton noticeButton;
    UIButton eventButton;
    UIButton rankButton;
    UIButton optionButton;

    /// <summary>
    /// Serializable so its label references can be assigned in the inspector; SetLabel writes to
    /// every one, so each must be linked.
    /// </summary>
    [Serializable]
    public class NGUILink
    {
        public UILabel buttonCoupon;
        public UILabel buttonNotice;
        public UILabel buttonAchieve;
        public UILabel buttonRanking;
        public UILabel buttonOption;
        public UILabel buttonMail;
        public UILabel buttonStory;
        public UILabel buttonMyroom;
        public UILabel buttonFriend;
        public UILabel buttonHelp;
    }

    public NGUILink gui;

    #endregion

    #region 광고 관련


    UIButton adMenuButton;
    UIButton adListFoldButton;

    NguiAnim adMenuAnim;
    NguiAnim adPanelAnim;

    public UIPanel panel
    { get; set; }


    public Catsle_Model MODEL
    { get; set; }

    #endregion


    /// <summary>
    /// Three offerwall buttons in item order; in Awake, index i is wired to onClicked_Ad_i.
    /// </summary>
    UIButton[] adButtons;

    void Awake()
    {
        panel = transform.GetComponent<UIPanel>();
        MODEL = transform.parent.FindChild("MODEL").GetComponent<Catsle_Model>();

        // Every FindChild path below must match the prefab hierarchy exactly; if a child is
        // renamed, GetComponent is called on a null transform and Awake throws at that point.
        var anim = transform.FindChild("button/present/present Button").GetComponent<NguiAnim>();
        var anim2 = transform.FindChild("button/sns/sns Button").GetComponent<NguiAnim>();
        var anim3 = transform.FindChild("button/story/story Button").GetComponent<NguiAnim>();
        var anim4 = transform.FindChild("button/myroom/myroom Button").GetComponent<NguiAnim>();
        var anim5 = transform.FindChild("button/Shop/Button_Shop").GetComponent<NguiAnim>();
        var anim7 = transform.FindChild("button/cupon/cupon Button").GetComponent<NguiAnim>();
        var anim8 = transform.FindChild("button/notice/notice Button").GetComponent<NguiAnim>();
        var anim6 = transform.FindChild("button/ranking/rank Button").GetComponent<NguiAnim>();
        var anim9 = transform.FindChild("button/option/option Button").GetComponent<NguiAnim>();
        var anim10 = transform.FindChild("button/help").GetComponent<NguiAnim>();
        var anim11 = transform.FindChild("bg").GetComponent<NguiAnim>();

        // Open and close loop over this array, so an animation left out of it will not move with
        // the menu.
        menuAnims = new NguiAnim[] { anim, anim2, anim3, anim4, anim5, anim7, anim8, anim6, anim9, anim10, anim11 };

        cuponButton = transform.FindChild("button/cupon/cupon Button").GetComponent<UIButton>();
        noticeButton = transform.FindChild("button/notice/notice Button").GetComponent<UIButton>();
        rankButton = transform.FindChild("button/ranking/rank Button").GetComponent<UIButton>();
        optionButton = transform.FindChild("button/option/option Button").GetComponent<UIButton>();

        // An NGUI EventDelegate built from a target and a method name finds the handler by name,
        // so renaming these private methods breaks the link.
        cuponButton.onClick.Add(new EventDelegate(this, "onClicked_Cupon"));
        noticeButton.onClick.Add(new EventDelegate(this, "onClicked_Notice")); 
        rankButton.onClick.Add(new EventDelegate(this, "onClicked_Rank")); 
        optionButton.onClick.Add(new EventDelegate(this, "onClicked_Option"));


        // 광고 버튼 초기화
        adMenuButton = transform.FindChild("AdButton Panel/Menu Button root/Menu Button")
            .GetComponent<UIButton>();
        adMenuButton.onClick.Add(new EventDelegate(this, "onClicked_AdMenu"));

        adListFoldButton = transform.FindChild("AdButton Panel/list round root/Button Fold")
            .GetComponent<UIButton>();
        adListFoldButton.onClick.Add(new EventDelegate(this, "onClick_AdListFold"));

        adPanelAnim = transform.FindChild("AdButton Panel").GetComponent<NguiAnim>();
        adMenuAnim = transform.FindChild("AdButton Panel/list round root").GetComponent<NguiAnim>();

        // 광고 버튼 리스트 초기화
        adButtons = new UIButton[] 
        {
            transform.FindChild("AdButton Panel/list round root/item_0").GetComponent<UIButton>(),
            transform.FindChild("AdButton Panel/list round root/item_1").GetComponent<UIButton>(),
            transform.FindChild("AdButton Panel/list round root/item_2").GetComponent<UIButton>()
        };        


        adButtons[0].onClick.Add(new EventDelegate(this, "onClicked_Ad_0"));
        adButtons[1].onClick.Add(new EventDelegate(this, "onClicked_Ad_1"));
        adButtons[2].onClick.Add(new EventDelegate(this, "onClicked_Ad_2"));
    }

    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/Catsle_UI");

        // The ad integration is initialised before the labels are set, so AdIntegrated.instance
        // must exist by the time Start runs.
        AdIntegrated.instance.InitAll();

        SetLabel();
    }

    void SetLabel()
    {
        // Each label takes one entry from the common text table by its index.
        gui.buttonCoupon.text = AManager.instance.get_CommonText(374);
        gui.buttonNotice.text = AManager.instance.get_CommonText(0);
        gui.buttonAchieve.text = AManager.instance.get_CommonText(198);
        gui.buttonRanking.text = AManager.instance.get_CommonText(199);
        gui.buttonOption.text = AManager.instance.get_CommonText(200);
        gui.buttonMail.text = AManager.instance.get_CommonText(201);
        gui.buttonStory.text = AManager.instance.get_CommonText(4);
        gui.buttonMyroom.text = AManager.instance.get_CommonText(5);
        gui.buttonFriend.text = AManager.instance.get_CommonText(202);
        gui.buttonHelp.text = AManager.instance.get_CommonText(373);
    }

    NguiAnim[] menuAnims
    { get; set; }

    public void UI_Open()
    {
        // This null check covers calls made after Release, which sets menuAnims to null.
        if (menuAnims != null)
        {
            for (int i = 0; i < menuAnims.Length; i++)
                menuAnims[i].MoveIn();
        }

        if (adPanelAnim != null)
            adPanelAnim.MoveIn();
    }

    public void UI_Closed()
    {
        if (menuAnims != null)
        {

            for (int i = 0; i < menuAnims.Length; i++)
                menuAnims[i].MoveOut();
        }
            
        if (adPanelAnim != null)
            adPanelAnim.MoveOut();
    }

    // 옵션
    public void onClick_Option()
    {
        // String-based StartCoroutine looks up the coroutine on baseUI by name, so baseUI must
        // define optionOpen; the handlers below work the same way, and some pass one argument.
        AManager.GetManager().baseUI.StartCoroutine("optionOpen");
    }

    // 내방
    public void onClick_MyRoom()
    {
        // ShopOpen의 파라미터가 true이면 내방으로 바로 이동
        AManager.GetManager().baseUI.StartCoroutine("myroomOpen", true);
    }

    // 상점
    public void onClick_Shop()
    {

        Debug.logger.Log("onClick_Shop");

        // ShopOpen의 파라미터가 true이면 상점으로 바로 이동
        AManager.GetManager().baseUI.StartCoroutine("ShopOpen", true);
    }

    // 스토리
    public void onClick_Story()
    {
        AManager.GetManager().baseUI.StartCoroutine("storyOpen");
    }

    // 사생할
    public void onClick_SNS()
    {
        AManager.GetManager().baseUI.StartCoroutine("SNSOpen");
    }

    // 선물함
    public void onClick_PresentBox()
    {
        // An empty string is passed here, where the model's present-box reply passes the server
        // data.
        AManager.GetManager().baseUI.StartCoroutine("PresentBoxOpen", string.Empty);
    }

    // 도움말
    public void onClicked_Help()
    {
        (AManager.GetManager().baseUI as GamePlay_Base).Open_Help(ENUM_GROUP.SUBMENU.CATSLE);
    }


    void onClicked_Cupon()
    {
        // Camera collider input is delayed for 0.2 seconds, and the coupon panel is added only if
        // none is already open.
        AManager.instance.cameraColliderDelay(0.2f);
        if (CouponObject.instance == null)
        {
            var resource = Resources.Load("Prefabs/Panel/Coupon Panel") as GameObject;
            NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, resource);
        }
            
    }

    void onClicked_Notice()
    {
        // Opens an external notice page in the system browser.
        Application.OpenURL("http://community.example/notice");
    }

    void onClicked_Event()
    {
        // Shows the platform's achievements screen through Unity's Social API.
        Social.ShowAchievementsUI();
    }

    void onClicked_Rank()
    {
        AManager.GetManager().baseUI.StartCoroutine("rankOpen");
    }

    void onClicked_Option()
    {
        AManager.GetManager().baseUI.StartCoroutine("optionOpen");
    }




  
    void onClicked_AdMenu()
    {

        Debug.Log("onClicked_AdMenu() called");


        // isState decides the direction: when it is set the list moves out, otherwise it moves in,
        // so each click flips the list.
        if (adMenuAnim.isState)
        {
            adMenuAnim.MoveOut();
        }
        else
        {
            adMenuAnim.MoveIn();
        }
    }

    void onClick_AdListFold()
    {
        Debug.Log("onClick_AdListFold() called");
        // The fold button only closes the list, whatever state it is in.
        adMenuAnim.MoveOut();
    }

    void onClicked_Ad_0()
    {
        Debug.Log("onClicked_Ad_0() called");

        // Each of the three item handlers opens a different offerwall through AdIntegrated.
        AdIntegrated.instance.ShowIGAWorksOfferwall();
    }

    void onClicked_Ad_1()
    {
        Debug.Log("onClicked_Ad_1() called");

        AdIntegrated.instance.ShowNASOfferwall();
    }

    void onClicked_Ad_2()
    {
        Debug.Log("onClicked_Ad_2() called");

        AdIntegrated.instance.ShowTNKOfferwall();
    }

    #region ETC

    public void Release()
    {
        #region UI 관련

        // Only references are cleared and click delegates emptied here; no animation plays, which
        // is why Close runs UI_Closed before this.
        if (menuAnims != null)
        {
            for (int i = 0; i < menuAnims.Length; i++)
            {
                menuAnims[i] = null;
            }
                
        }

        menuAnims = null;

        cuponButton.onClick.Clear();
        noticeButton.onClick.Clear();
        rankButton.onClick.Clear();
        optionButton.onClick.Clear();

        #endregion


        #region 광고 관련

        adMenuButton.onClick.Clear();
        adListFoldButton.onClick.Clear();
        cuponButton = noticeButton = eventButton = rankButton = optionButton = adMenuButton = null;
        adListFoldButton = null;

        if (adButtons != null)
        {
            for (int i = 0; i < adButtons.Length; i++)
            {
                // Each button's delegates are cleared before its reference is dropped, so it no
                // longer calls into this component.
                adButtons[i].onClick.Clear();
                adButtons[i] = null;
            }
        }

        adButtons = null;

        #endregion


        #region MONO 공용 관련
        panel = null;
        MODEL = null;

        // Destroys only this component; the UI game object and its children remain.
        Destroy(this);

        #endregion

    }

    #endregion
}
