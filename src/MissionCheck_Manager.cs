/*
 * Sets up the mission stat-check screen. Awake registers the singleton, adds MissionCheck_Model
 * and MissionCheck_UI components to the "Model" and "UI" children, and pushes MISSIONSTATCHECK
 * onto the top scene-stack entry. Start fills the labels with common texts by id, then waits for
 * the model's Open. Closed waits for the model's close and then tears everything down through
 * Release.
 */
using UnityEngine;
using System.Collections;

public class MissionCheck_Manager : MonoBehaviour
{
	public static MissionCheck_Manager instance =null;

    public MissionCheck_Model MODEL { get; set; }

    public MissionCheck_UI UI { get; set; }
    /// <summary>
    /// Label references assigned in the inspector; statName needs at least four entries.
    /// </summary>
    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel[] statName;
        public UILabel needStat;
        public UILabel nowStat;
        public UILabel buttonBack;
        public UILabel buttonComplete;
    }

    public NGUILink gui;
	public bool isCheck = true;
	
    void Awake ()
    {
        instance = this;
        MODEL = transform.FindChild("Model").gameObject.AddComponent<MissionCheck_Model>();
        UI = transform.FindChild("UI").gameObject.AddComponent<MissionCheck_UI>();

        // Requires at least one entry on the scene stack when this object awakes.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.MISSIONSTATCHECK);
    }

    IEnumerator Start()
    {
        Debug.logger.Log(JalratoDebug.START, gameObject.name + "/MissionCheck_Manager");
        SetLabel();
        // Labels are filled before opening, so the panel shows text from the first frame.
        yield return StartCoroutine(Open());
    }

    void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(452);

        // stat name
        gui.statName[0].text = AManager.instance.get_CommonText(19);
        gui.statName[1].text = AManager.instance.get_CommonText(20);
        gui.statName[2].text = AManager.instance.get_CommonText(21);
        gui.statName[3].text = AManager.instance.get_CommonText(22);

        // btnName
        gui.needStat.text = AManager.instance.get_CommonText(331);
        gui.nowStat.text = AManager.instance.get_CommonText(47);
        gui.buttonBack.text = AManager.instance.get_CommonText(308);
        gui.buttonComplete.text = AManager.instance.get_CommonText(330);
    }

    public IEnumerator Open()
    {
        yield return StartCoroutine(MODEL.Open());
    }

    public IEnumerator Closed()
    {
        yield return StartCoroutine(MODEL.Closed());
        // Release runs only after the model's close coroutine finishes.
        Release();
    }
	
    public void Release()
    {
		instance =null;
        MODEL.Release();
        MODEL = null;
        
        // Releases the model first and then the UI, then destroys this component and its
        // GameObject.
        UI.Release();
        UI = null;
        Destroy(this);
        Destroy(gameObject);
    }
}
