/*
 * At start, fills the voice credits panel. The title and four role headings come from the common
 * text table, and each heading's value label is filled by index from a fixed array.
 */
using UnityEngine;
using System;


public class CreditVoice : MonoBehaviour
{
    [Serializable]
    public class NGUILink
    {
        public UILabel title;

        public UILabel[] target;
        public UILabel[] targetValue;
    }

    public NGUILink gui;

	private void Start ()
	{
        Debug.logger.Log(JalratoDebug.START, name + "/CreditVoice");
        SetLabel();
	}

    private void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(458);

        // The same heading ids, in the same order, as the story credits panel.
        gui.target[0].text = AManager.instance.get_CommonText(268);
        gui.target[1].text = AManager.instance.get_CommonText(271);
        gui.target[2].text = AManager.instance.get_CommonText(270);
        gui.target[3].text = AManager.instance.get_CommonText(269);

        // targetValue may hold at most four labels, paired by index with target.
        string[] _val = new string[] { "강도윤", "윤서준", "최하린", "임태오" };
        for (int i = 0; i < gui.targetValue.Length; i++)
        {
            gui.targetValue[i].text = _val[i];
        }

    }
	
}
