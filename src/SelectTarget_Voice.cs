/*
 * Lists the selected target's voice lines as two pooled lists: chapters, then the dialogues of one
 * chapter. When enabled with a different target than last time, it respawns 14 chapter items, each
 * open if the chapter is cleared or is an ending chapter. Clicking an open chapter calls SetVoice,
 * which respawns that chapter's dialogue items. Both rebuilds show a loading icon while they run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using System;

public class SelectTarget_Voice : MonoBehaviour
{
    public enum E_TYPE
    {
        _CHAPTER,
        _DIALOGUE,
        _END
    }
    public static SelectTarget_Voice Instance;
    /// <summary>
    /// The target the lists were last built for. None from Awake forces the first build unless
    /// SelectTarget's selection is also None.
    /// </summary>
    private ENUM_GROUP.TargetsName selectTarget;
    public List<GameObject> grid;
    public List<GameObject> scrollView;
    public List<GameObject> thumbObjList;
    /// <summary>
    /// poolList, grid and scrollView are indexed by E_TYPE, so element 0 is for chapters and
    /// element 1 for dialogues.
    /// </summary>
    public SpawnPool[] poolList;

    public NGUILink gui;

    public class InfoVoice
    {
        public int index;
        public string dialogue;
        public string fileName;
    }
    [System.Serializable]
    public class NGUILink
    {

    }
    void Awake()
    {
        Instance = this;
        selectTarget = ENUM_GROUP.TargetsName.None;
    }
    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/SelectTarget_Voice");
    }
    void OnEnable()
    {
        if (selectTarget != SelectTarget.Instance.selectTarget)
            Setting();
    }
    public void Setting()
    {
        selectTarget = SelectTarget.Instance.selectTarget;
        StartCoroutine(CreateChapter());
        // Dialogues from the previous target are cleared right away; by this point the chapter
        // coroutine has already run up to its first yield.
        poolList[(int)E_TYPE._DIALOGUE].DespawnAll();
    }
    IEnumerator CreateChapter()
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON, null);
        yield return null;
        int chapterCount = 14;
        List<bool> openList = CheckCinemaLevel(selectTarget);
        // Despawning first lets the pool reuse items instead of adding 14 more on each rebuild.
        poolList[(int)E_TYPE._CHAPTER].DespawnAll();
        for(int i=0; i< chapterCount; i++)
        {
            Transform trans = poolList[(int)E_TYPE._CHAPTER].Spawn("ChapterItem");
            trans.parent = grid[(int)E_TYPE._CHAPTER].transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;

            Voice_ChapterItem item = trans.GetComponent<Voice_ChapterItem>();
            item.chapterIndex = i;
            item.isOpen = openList[i];
            item.Setting();
        }
        // The first chapter's toggle is switched on by default.
        grid[(int)E_TYPE._CHAPTER].GetComponent<UIGrid>().GetChild(0).GetComponent<UIToggle>().Set(true, true);
        grid[(int)E_TYPE._CHAPTER].GetComponent<UIGrid>().Reposition();
        scrollView[(int)E_TYPE._CHAPTER].GetComponent<UIScrollView>().ResetPosition();

        yield return null;
        ScreenManager.Instance.EndLoading();
    }

    List<bool> CheckCinemaLevel(ENUM_GROUP.TargetsName target)
    {
        List<bool> list = new List<bool>();
        UserInfomation_CinemaLevel.Cinmelevel info = AManager.instance.cinemaLevel.Level[target];
        for (int i = 0, max = 14; i < max; i++)
        {
            bool isOpen = false;
            // A chapter opens if it appears in either list; for example, clearChap {0, 1} and
            // endingChap {5} give true at 0, 1 and 5 and false elsewhere.
            if (info.clearChap.Contains(i) || info.endingChap.Contains(i))
            {
                Debug.logger.Log(target + " / clear or ending : " + i);
                isOpen = true;
            }
            list.Add(isOpen);
        }
        return list;
    }

    public void SetVoice(int chapterIndex, bool isOpen)
    {
        StartCoroutine(CreateVoice(chapterIndex, isOpen));
    }

    IEnumerator CreateVoice(int chapterIndex, bool isOpen)
    {
        ScreenManager.Instance.StartLoading(E_LOADING._ICON, null);
        List<InfoTargetStoryVoice> selectList = DataManager.Instance.target.GetVoice(selectTarget, chapterIndex);
        poolList[(int)E_TYPE._DIALOGUE].DespawnAll();
        Debug.logger.Log(isOpen);
        // For a locked chapter nothing is spawned, so the dialogue list is left empty but is still
        // repositioned.
        if(isOpen)
        {
            for (int i = 0; i < selectList.Count; i++)
            {
                Transform trans = poolList[(int)E_TYPE._DIALOGUE].Spawn("DialogueItem");
                trans.parent = grid[(int)E_TYPE._DIALOGUE].transform;
                trans.localPosition = Vector3.zero;
                trans.localRotation = Quaternion.identity;
                trans.localScale = Vector3.one;

                Voice_DialogueItem item = trans.GetComponent<Voice_DialogueItem>();
                item.info = selectList[i];
                item.Setting();
            }
        }
        grid[(int)E_TYPE._DIALOGUE].GetComponent<UIGrid>().Reposition();
        scrollView[(int)E_TYPE._DIALOGUE].GetComponent<UIScrollView>().ResetPosition();

        yield return null;
        ScreenManager.Instance.EndLoading();
    }
}
