/*
 * Sets up the guest account creation panel. Awake creates model and UI components on the Model and
 * UI children and pushes the GuestCreate submenu onto the top scene. Start fills the labels from
 * common text, waits briefly, then runs the model's open routine. Closed runs the model's close
 * routine and then Release, which tears the panel down.
 */
using UnityEngine;
using System.Collections;

public partial class GuestCreate_Manager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in Release, so it is null once the panel is released.
    /// </summary>
    public static GuestCreate_Manager instance = null;

    private GuestCreate_Model _MODEL = null;
    private GuestCreate_UI _UI = null;

    public GuestCreate_Model MODEL
    {
        get
        {
            return _MODEL;
        }
        set
        {
            _MODEL = value;
        }
    }

    public GuestCreate_UI UI
    {
        get
        {
            return _UI;
        }
        set
        {
            _UI = value;
        }
    }

    /// <summary>
    /// Inspector-assigned references to the panel's labels, inputs and question list.
    /// </summary>
    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel id;
        public UILabel pw;
        public UILabel pwCheck;
        public UILabel pwQuestion;
        public UILabel pwAnswer;
        public UILabel buttonCheck;
        public UILabel buttonOk;
        public UIInput inputID;
        public UIInput inputPW;
        public UIInput inputPWCheck;
        public UIInput inputAnswer;
        public UIPopupList popQeustion;
    }
    public NGUILink gui;
}

public partial class GuestCreate_Manager : MonoBehaviour
{
    void Awake()
    {
        instance = this;
        // Child objects named Model and UI must exist; otherwise FindChild returns null and the
        // chained call throws.
        MODEL = transform.FindChild("Model").gameObject.AddComponent<GuestCreate_Model>();
        UI = transform.FindChild("UI").gameObject.AddComponent<GuestCreate_UI>();
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.GuestCreate);
    }

    IEnumerator Start()
    {
        SetLabel();
        // Waits a tenth of a second after the labels are set before opening.
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(Open());
    }

    void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(136);
        gui.id.text = AManager.instance.get_CommonText(337);
        gui.pw.text = AManager.instance.get_CommonText(336);
        gui.pwCheck.text = AManager.instance.get_CommonText(339);
        gui.pwQuestion.text = AManager.instance.get_CommonText(340);
        gui.pwAnswer.text = AManager.instance.get_CommonText(338);
        gui.buttonCheck.text = AManager.instance.get_CommonText(356);
        gui.buttonOk.text = AManager.instance.get_CommonText(13);

        // Placeholder hints join the field name with a length-range text: 2~10 for the id and 6~8
        // for the password.
        gui.inputID.defaultText = AManager.instance.get_CommonText(337) + " " + AManager.instance.get_CommonText(496) + "2~10" + AManager.instance.get_CommonText(497);
        gui.inputPW.defaultText = AManager.instance.get_CommonText(336) + " " + AManager.instance.get_CommonText(496) + "6~8" + AManager.instance.get_CommonText(497);
        gui.inputPWCheck.defaultText = gui.inputPW.defaultText;
        gui.inputAnswer.defaultText = AManager.instance.get_CommonText(338);
        // Each question item is replaced by common text 387, 388 and so on. The list needs at
        // least one item, because the first one is selected.
        for (int i = 0; i < gui.popQeustion.items.Count; i++)
        {
            gui.popQeustion.items[i] = AManager.instance.get_CommonText(387+i);
        }
        gui.popQeustion.value = gui.popQeustion.items[0];
    }

    IEnumerator Open()
    {
        yield return StartCoroutine(MODEL.Open());
    }

    public IEnumerator Closed()
    {
        yield return StartCoroutine(MODEL.Closed());
        // Release sets MODEL to null, so a second Closed call fails at MODEL.Closed.
        Release();
    }

    public void Release()
    {
        // The static instance is cleared first. MODEL and UI are then released and dropped, and
        // finally both this component and its GameObject are destroyed.
        instance = null;
        MODEL.Release();
        MODEL = null;
        UI.Release();
        UI = null;
        Destroy(this);
        Destroy(gameObject);
    }
}
