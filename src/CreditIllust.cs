/*
 * Fills the illustration credits panel when it starts. Each section heading comes from AManager's
 * common text table, and each section's value labels get fixed strings. Most sections write one
 * string into every label. The ending and cut sections assign strings by index from fixed arrays.
 */
using UnityEngine;
using System;

public class CreditIllust : MonoBehaviour
{
    /// <summary>
    /// Each section pairs a heading label with an inspector-set array of value labels.
    /// </summary>
    [Serializable]
    public class NGUILink
    {
        public UILabel title;

        public UILabel character;
        public UILabel[] characterValue;

        public UILabel poster;
        public UILabel[] posterValue;

        public UILabel ending;
        public UILabel[] endingValue;

        public UILabel cut;
        public UILabel[] cutValue;

        public UILabel bg;
        public UILabel[] bgValue;

        public UILabel ani;
        public UILabel[] aniValue;

    }

    public NGUILink gui;

	private void Start ()
	{
        Debug.logger.Log(JalratoDebug.START, name + "/CreditIllust");
        SetLabel();
	}

    private void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(457);

        gui.character.text = AManager.instance.get_CommonText(283);
        for (int i = 0; i < gui.characterValue.Length; i++)
        {
            gui.characterValue[i].text = "Rn.";
        }


        gui.poster.text = AManager.instance.get_CommonText(284);
        for (int i = 0; i < gui.posterValue.Length; i++)
        {
            gui.posterValue[i].text = "모루";
        }

        gui.ending.text = AManager.instance.get_CommonText(285);
        // The loop runs over endingValue.Length, so that array may hold at most seven labels. More
        // would throw IndexOutOfRangeException.
        string[] _valEnding = new string[]{"D.venna","Pollux","LumiA","모루","소라","ttobi","Rn."};
        for (int i = 0; i < gui.endingValue.Length; i++)
        {
            gui.endingValue[i].text = _valEnding[i];
        }

        gui.cut.text = AManager.instance.get_CommonText(286);
        // cutValue may hold at most four labels, for the same reason.
        string[] _valCut = new string[]{"D.venna","하늘", "도도", "피노"};
        for (int i = 0; i < gui.cutValue.Length; i++)
        {
            gui.cutValue[i].text = _valCut[i];
        }

        gui.bg.text = AManager.instance.get_CommonText(287);
        for (int i = 0; i < gui.bgValue.Length; i++)
        {
            gui.bgValue[i].text = "Hollo_";
        }

        gui.ani.text = AManager.instance.get_CommonText(498);
        for (int i = 0; i < gui.aniValue.Length; i++)
        {
            gui.aniValue[i].text = "Hollo_";
        }
    }
	
}
