/*
 * One chapter entry. Setting writes its label, resets its toggle and locks or unlocks it from
 * isOpen, and clicking an open chapter asks SelectTarget_Voice to list its dialogues.
 */
using UnityEngine;

class Voice_ChapterItem : MonoBehaviour
{
    public int chapterIndex;
    public bool isOpen;
    public NGUILink gui;
    [System.Serializable]
    public class NGUILink
    {
        public UILabel[] name;
        public UISprite locker;
    }

    public void Setting()
    {
        SetLabel();
        GetComponent<UIToggle>().Set(false, true);

        if (isOpen)
        {
            gui.locker.gameObject.SetActive(false);
            GetComponent<UIToggle>().enabled = true;
        }
        else
        {
            GetComponent<UIToggle>().enabled = false;
            // A closed chapter 0 has its toggle disabled but shows no lock sprite.
            if (chapterIndex == 0)
                gui.locker.gameObject.SetActive(false);
            else
                gui.locker.gameObject.SetActive(true);
        }
    }

    void SetLabel()
    {
        string chapterReadable;
        if (chapterIndex>0)
        {
            // Index 0 reads "Prologue" and others read "Scene N", so index 3 gives "Scene 3"; both
            // labels get the same text.
            chapterReadable = "Scene "+chapterIndex;
            gui.name[1].text = chapterReadable;
        }
        else
        {
            chapterReadable = "Prologue";
            gui.name[1].text = chapterReadable;
        }
        gui.name[0].text = chapterReadable;
    }
    
    public void OnClickChapter(GameObject obj)
    {
        bool state = obj.GetComponent<UIToggle>().value;

        // Acts only when the toggle turns on for an open chapter.
        if (state == true && isOpen)
        {
            Debug.logger.Log("OnClickChapter : " + chapterIndex);
            SelectTarget_Voice.Instance.SetVoice(chapterIndex,isOpen);
        }
    }
}
