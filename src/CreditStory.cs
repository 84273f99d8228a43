/*
 * At start, fills the story credits panel. The title, subtitle and four role headings come from
 * fixed common text ids. The matching value labels are filled by index from a fixed array.
 */
using UnityEngine;
using System;


public class CreditStory : MonoBehaviour
{
    [Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel subTitle;

        public UILabel[] target;
        public UILabel[] targetValue;
    }

    public NGUILink gui;

	private void Start ()
	{
        Debug.logger.Log(JalratoDebug.START, name + "/CreditStory");
        SetLabel();
	}

    private void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(500);
        gui.subTitle.text = AManager.instance.get_CommonText(280);

        // The heading ids run 268, 271, 270, 269, so the heading order differs from numeric id
        // order.
        gui.target[0].text = AManager.instance.get_CommonText(268);
        gui.target[1].text = AManager.instance.get_CommonText(271);
        gui.target[2].text = AManager.instance.get_CommonText(270);
        gui.target[3].text = AManager.instance.get_CommonText(269);

        // targetValue may hold at most four labels. Each value pairs with the heading at the same
        // index.
        string[] _val = new string[] { "한가람", "한가람", "오나래", "오나래" };
        for (int i = 0; i < gui.targetValue.Length; i++)
        {
            gui.targetValue[i].text = _val[i];
        }

    }
	
}
