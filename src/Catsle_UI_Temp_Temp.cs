/*
 * Builds a menu's labels and buttons. Awake finds four buttons by child path and binds them to
 * handlers by method name, and Start fills every label with common text and loads a random
 * background from an asset bundle. Most handlers start a named coroutine on the manager's base UI.
 * Release removes the bound handlers and destroys only this component.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

class Catsle_UI_Temp_Temp : MonoBehaviour
{
    public enum E_MENUSTATE
    {
        _CHARACTER,
        _FRIEND,
        _MAIL,
        _MYROOM,
        _STORY,
        _OPTION,
        _HELP,
        _END
    }
    /// <summary>
    /// Label and image references set in the Inspector; SetLabel and LoadImage write to them
    /// directly.
    /// </summary>
    [System.Serializable]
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

        public UISprite effect;
        public UITexture BG;
    }

    public UIPanel panel
    {
        get;
        set;
    }

    UIButton cuponButton;
    UIButton noticeButton;
    UIButton eventButton;
    UIButton rankButton;
    UIButton optionButton;

    public Catsle_Model MODEL
    {
        get;
        set;
    }

    public List<GameObject> buttonObjList;

    public NGUILink gui;

    void Awake()
    {
        panel = transform.GetComponent<UIPanel>();
        // MODEL is a sibling named "MODEL" under the same parent, so this component must sit
        // beside it.
        MODEL = transform.parent.FindChild("MODEL").GetComponent<Catsle_Model>();

        cuponButton = transform.FindChild("button/cupon/cupon Button").GetComponent<UIButton>();
        noticeButton = transform.FindChild("button/notice/notice Button").GetComponent<UIButton>();
        rankButton = transform.FindChild("button/ranking/rank Button").GetComponent<UIButton>();
        optionButton = transform.FindChild("button/option/option Button").GetComponent<UIButton>();

        // EventDelegate finds each handler by its string name, so renaming an onClicked_ method
        // breaks the binding for its button.
        cuponButton.onClick.Add(new EventDelegate(this, "onClicked_Cupon"));
        noticeButton.onClick.Add(new EventDelegate(this, "onClicked_Notice"));
        rankButton.onClick.Add(new EventDelegate(this, "onClicked_Rank"));
        optionButton.onClick.Add(new EventDelegate(this, "onClicked_Option"));
    }

    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/Catsle_UI_Temp");
        SetLabel();
        SetImage();
    }
    /// <summary>
    /// Every field of gui must be assigned, as each is written without a null check.
    /// </summary>
    void SetLabel()
    {   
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
    void SetImage()
    {
        // Random.Range with int bounds excludes the maximum, so the index runs from 0 to 4; for
        // example, index 2 loads "BG/bg_10.unity3d" from the documents path.
        string[] arr = new string[5] { "main_bg", "bg_04", "bg_10", "bg_48", "bg_21" };
        int random = UnityEngine.Random.Range(0, arr.Length);
        
        string folder = "BG/";
        string file = AManager.getPathForDocumentsFile(folder + arr[random] + ".unity3d");
        Debug.logger.Log(file);

        // Passing arr[0] means the effect sprite is shown only when the loaded texture is named
        // like the first entry.
        StartCoroutine(LoadImage(file, arr[0]));
    }

    private IEnumerator LoadImage(string file, string first)
    {
        // The WWW object is read only after it has finished loading.
        using (WWW www = new WWW(file))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
            }
            else
            {
                // The main asset is cast to a texture, and Unload(false) frees the bundle while
                // keeping the loaded texture.
                gui.BG.mainTexture = www.assetBundle.mainAsset as Texture;
                www.assetBundle.Unload(false);
            }
        }
        if (gui.BG.mainTexture.name.Equals(first))
            gui.effect.gameObject.SetActive(true);
        else
            gui.effect.gameObject.SetActive(false);
    }

    public void UI_Open()
    {
        Debug.logger.Log("UI_Open");
    }

    public void UI_Closed()
    {

    }
    #region Button Event
    /// Option Button Event
    public void onClick_Option()
    {
        // The coroutine is started by name on baseUI, so a coroutine method called optionOpen must
        // exist on that component's type.
        AManager.GetManager().baseUI.StartCoroutine("optionOpen");
    }
    /// MyRoom Button Event
    public void onClick_MyRoom()
    {
        // The true argument is passed through to the myroomOpen coroutine.
        AManager.GetManager().baseUI.StartCoroutine("myroomOpen", true);
    }
    /// Story Button Event
    public void onClick_Story()
    {
        AManager.GetManager().baseUI.StartCoroutine("storyOpen");
    }

    /// SNS Button Event
    public void onClick_SNS()
    {
        AManager.GetManager().baseUI.StartCoroutine("SNSOpen");
    }
    /// PresentBox Button Event
    public void onClick_PresentBox()
    {
        AManager.GetManager().baseUI.StartCoroutine("PresentBoxOpen", string.Empty);
    }
    /// Help Menu Open  Event
    public void onClicked_Help()
    {
        (AManager.GetManager().baseUI as GamePlay_Base).Open_Help(ENUM_GROUP.SUBMENU.CATSLE);
    }
    /// Cupon Menu Open
    void onClicked_Cupon()
    {
        // Camera collider input is delayed for 0.2 seconds. The panel is created only when no
        // CouponObject instance exists, so repeated taps don't stack copies.
        AManager.instance.cameraColliderDelay(0.2f);

        if (CouponObject.instance == null)
        {
            GameObject obj = Resources.Load("Prefabs/Panel/Coupon Panel") as GameObject;
            // The panel prefab is added as a child of the manager's Root object.
            NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, obj);
        }
    }

    /// NoticeList Open
    void onClicked_Notice()
    {
        Application.OpenURL("http://community.example/notice");
    }

    void onClicked_Event()
    {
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
    #endregion

    public void Release()
    {
        // Clears the handlers bound in Awake before dropping the references.
        cuponButton.onClick.Clear();
        noticeButton.onClick.Clear();
        rankButton.onClick.Clear();
        optionButton.onClick.Clear();

        // The chained assignment sets all five button fields to null in one statement.
        cuponButton
            = noticeButton
            = eventButton
            = rankButton
            = optionButton
            = null;

        panel = null;
        MODEL = null;

        // Destroys only this component; its GameObject and the buttons stay in the scene.
        Destroy(this);
    }
}
