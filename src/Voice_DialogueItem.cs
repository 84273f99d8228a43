/*
 * Shows one voice line with the user's character name filled in, and plays its voice file through
 * SelectTarget when clicked.
 */
using UnityEngine;

class Voice_DialogueItem : MonoBehaviour
{
    public InfoTargetStoryVoice info;
    public NGUILink gui;
    [System.Serializable]
    public class NGUILink
    {
        public UILabel dialogue;
    }

    public void Setting()
    {
        SetLabel();
    }

    void SetLabel()
    {
        if (info.dialogue.Contains("%u"))
            info.dialogue = info.dialogue.Replace("%u", AManager.GetManager().Userinfo.basic.Charactername);
        gui.dialogue.text = info.dialogue;
    }

    public void OnClick()
    {
        SelectTarget.Instance.PlayVoice(info.voiceFile);
    }
}
