/*
 * Controls a download panel: Awake publishes the singleton, hides the panel and zeroes the
 * progress bar, and Open fills the title and message labels from the common text table before
 * showing it.
 */
using UnityEngine;
using UnityEngine.UI;
using DocsPin;

public class DownLoadManager : MonoBehaviour
{
    public static DownLoadManager Instance;

    public GameObject panelObj;

    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel msg;
        public UILabel count;
        public UILabel progressMsg;
        public UILabel ver;

        public UIProgressBar progress;
    }

    public NGUILink gui;

    void Awake()
    {
        Instance = this;
        panelObj.SetActive(false);
        // gui must be wired in the inspector, because Awake dereferences gui.progress directly.
        gui.progress.value = 0;
    }
    // Use this for initialization
    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, this.name);
    }
    
    void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(476);

        gui.msg.text = AManager.instance.get_CommonText(477);
    }

    public void Open()
    {
        SetLabel();
        panelObj.SetActive(true);
    }
}
