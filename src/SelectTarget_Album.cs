/*
 * Builds the album thumbnails for the target selected on SelectTarget and shows one image
 * full-size. OnEnable rebuilds only when SelectTarget.Instance.selectTarget differs from the
 * target last built. Setting takes a list from CheckImage (five story chapters then three ending
 * chapters, -1 where locked) and hands one value to each AlbumItem. OpenImage turns a value into a
 * BG or Ending bundle path and loads it through the LoadImage coroutine; OnClickClose hides the
 * view and rewinds its tweens. SelectTarget.Instance must exist whenever this component is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectTarget_Album : MonoBehaviour
{
    public static SelectTarget_Album Instance;

    [System.Serializable]
    public class NGUILink
    {
        public UITexture image;
    }

    /// <summary>
    /// Starts as None, so the first OnEnable builds unless SelectTarget's target is also None.
    /// </summary>
    ENUM_GROUP.TargetsName selectTarget;
    public List<GameObject> thumbObjList;
    public GameObject panelImage;

    public NGUILink gui;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
        selectTarget = ENUM_GROUP.TargetsName.None;
    }

    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, this.name + "/SelectTarget_Album");
    }

    void OnEnable()
    {
        if (selectTarget != SelectTarget.Instance.selectTarget)
        {
            Setting();
        }
    }

    /// <summary>
    /// Setting
    /// </summary>
    public void Setting()
    {
        selectTarget =SelectTarget.Instance.selectTarget;

        List<int> chapterIndex = CheckImage(selectTarget);

        // CheckImage returns eight values, so thumbObjList may hold at most eight items.
        for (int i = 0; i < thumbObjList.Count; i++)
        {
            AlbumItem item = thumbObjList[i].GetComponent<AlbumItem>();
            item.chapterIndex = chapterIndex[i];
            item.Setting();
        }
    }

    /// <summary>
    /// Example: Jang with clearChap {0,1,2} and no endings gives [1,2,-1,-1,-1,-1,-1,-1]. Any seen
    /// ending unlocks all five story images. Han and Kang return only -1.
    /// </summary>
    private List<int> CheckImage(ENUM_GROUP.TargetsName target)
    {
        List<int> chapterIndex = new List<int>();

        int[] chap = null;
        switch (target)
        {
            case ENUM_GROUP.TargetsName.Jang:

                chap = new int[] { 1, 2, 3, 5, 7 };

                break;
            case ENUM_GROUP.TargetsName.Phil:

                chap = new int[] { 1, 3, 4, 5, 7 };
                break;
            case ENUM_GROUP.TargetsName.Im:

                chap = new int[] { 1, 2, 4, 5, 6 };
                break;
            case ENUM_GROUP.TargetsName.Ban:

                chap = new int[] { 1, 2, 3, 5, 6 };
                break;
            case ENUM_GROUP.TargetsName.Han:
            case ENUM_GROUP.TargetsName.Kang:
                chap = new int[] {
                    -1, -1, -1, -1, -1
                };

                break;
        }



        UserInfomation_CinemaLevel.Cinmelevel targetLevel = AManager.instance.cinemaLevel.Level[target];

        for (int i = 0; i < chap.Length; i++)
        {
            // Once endingChap has entries, each story chapter is kept whatever clearChap holds.
            if (targetLevel.endingChap.Count > 0)
            {
            }
            else if (targetLevel.clearChap.Contains(chap[i]))
            {
                Debug.logger.Log(target +" / clear : " + chap[i]);
                
            }
            else
            {
                chap[i] = -1;
            }           

            chapterIndex.Add(chap[i]);
        }

        // Endings show only if endingChap contains them, and OpenImage maps 9, 11 and 13 to the
        // bad, normal and happy images.
        int[] endingchap = new int[] { 9, 11, 13 };
        for (int i = 0; i < endingchap.Length; i++)
        {
            
            if (targetLevel.endingChap.Count >0)
            {
                if (targetLevel.endingChap.Contains(endingchap[i]))
                {
                    Debug.logger.Log(target + " / ClearEnding : " + endingchap[i]);
                }else{
                    endingchap[i] = -1;
                }
            }
            else
            {
                endingchap[i] = -1;
            }
            chapterIndex.Add(endingchap[i]);

        }

        return chapterIndex;
    }

    /// <summary>
    /// Opens the image.
    /// </summary>
    /// <param name="chapterIndex">Chapter index.</param>
    public void OpenImage(int chapterIndex) {
        // The panel opens and a submenu is pushed even for -1, but nothing is loaded. Values above
        // 8 choose an ending; values 1 to 8 choose BG/<target>_cs_chap<n>.
        panelImage.SetActive(true);
        string target = SelectTarget.Instance.selectTarget.ToString().ToLower();

        string path = string.Empty;
        string fileName = string.Empty ;

        if (chapterIndex > 0)
        {
            if (chapterIndex > 8)
            {
                path = "Ending/";
                switch (chapterIndex)
                {
                    case 9:
                        fileName = target + "_bad";
                        break;
                    case 11:
                        fileName = target + "_normal";
                        break;
                    case 13:
                        fileName = target + "_happy";
                        break;
                }
            }
            else
            {
                path = "BG/";
                fileName = target + "_cs_chap" + chapterIndex.ToString();
            }

            fileName = AManager.getPathForDocumentsFile(path + fileName + ".unity3d");
            Debug.logger.Log(fileName);

            StartCoroutine(LoadImage(fileName));
        }

        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.COLLECTION_ENDINGSCREEN);
    }

    private IEnumerator LoadImage(string fileName)
    {
        // Waits for the download to finish before reading the bundle.
        using (WWW bundle = new WWW(fileName))
        {
            yield return bundle;
            if (!string.IsNullOrEmpty(bundle.error))
            {
                Debug.LogError("Error");
            }
            else
            {
                Texture jangBG = bundle.assetBundle.mainAsset as Texture;
                gui.image.mainTexture = jangBG;
                bundle.assetBundle.Unload(false);
            }
        }
    }

    /// <summary>
    /// Raises the on click close event.
    /// </summary>
    public void OnClickClose(){
        panelImage.SetActive(false);
        // The texture is cleared and both tweens are rewound and enabled so that they replay the
        // next time the image opens.
        gui.image.mainTexture = null;        
        TweenAlpha ta = panelImage.GetComponent<TweenAlpha>();
        ta.ResetToBeginning();
        ta.enabled = true;

        TweenScale ts = gui.image.GetComponent<TweenScale>();
        ts.ResetToBeginning();
        ts.enabled = true;
    }
}
