/*
 * At start, sets the sound credits heading from the common text table and writes fixed source
 * strings into value[0] through value[2]. The value array therefore needs at least three labels.
 */
using UnityEngine;
using System;

public class CreditSound : MonoBehaviour
{
    [Serializable]
    public class NGUILink
    {
        public UILabel title;

        public UILabel[] value;
    }

    public NGUILink gui;

	private void Start ()
	{
        Debug.logger.Log(JalratoDebug.START, name + "/CreditSound");
        SetLabel();
	}

    private void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(499);
        gui.value[0].text = "on-jin.com";
        gui.value[1].text = "www.freemusicloops.co.uk";
        gui.value[2].text = "pocket-se.info";
    }
	
}
