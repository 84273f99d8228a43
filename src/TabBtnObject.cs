/*
 * Represents one item category tab button. Awake caches the labels shown in the enabled and
 * disabled states, and the toggle. Open stores the item type, writes the same localized name into
 * both labels, shows the tab, and can select it at once through Item_Manager. Clicks also go to
 * Item_Manager.Call_Tab, which receives this tab object. Close unchecks the tab and hides it.
 */
using UnityEngine;

public class TabBtnObject : MonoBehaviour
{
    public TabInfo tabInfo;
    UILabel enablelabel;
    UILabel disablelabel;
    public UIToggle toggle;

    void Awake() {
        // Both child paths must exist; the enabled and disabled looks each carry their own label.
        enablelabel = transform.FindChild("enable/Label").GetComponent<UILabel>();
        disablelabel = transform.FindChild("disable/Label").GetComponent<UILabel>();
        toggle = transform.GetComponent<UIToggle>();
    }

    /// <summary>
    /// With tabopen the tab is also selected right away, as if it had been clicked.
    /// </summary>
    public void Open(ENUM_GROUP.ITEMTYPE type, bool tabopen = false)
    {
        tabInfo.type = type;
        string atlasName = "icon_" + type.ToString().ToLower();
        Debug.logger.Log(JalratoDebug.FUNC, "Open : " + type + "/" + tabopen);
        // Each listed type puts one common text into both labels, e.g. TOPS uses text 253 for
        // both. A type not listed leaves the labels as they were.
        switch (type)
        {
            case ENUM_GROUP.ITEMTYPE.BOTTOM:
                enablelabel.text = AManager.instance.get_CommonText(254);
                disablelabel.text = AManager.instance.get_CommonText(254);
                break;
            case ENUM_GROUP.ITEMTYPE.TOPS:
                enablelabel.text = AManager.instance.get_CommonText(253);
                disablelabel.text = AManager.instance.get_CommonText(253);
                break;
            case ENUM_GROUP.ITEMTYPE.ETC:
                enablelabel.text = AManager.instance.get_CommonText(26);
                disablelabel.text = AManager.instance.get_CommonText(26);
                break;
            case ENUM_GROUP.ITEMTYPE.HAIR:
                enablelabel.text = AManager.instance.get_CommonText(252);
                disablelabel.text = AManager.instance.get_CommonText(252);
                break;
            case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY:
                enablelabel.text = AManager.instance.get_CommonText(257);
                disablelabel.text = AManager.instance.get_CommonText(257);
                break;
            case ENUM_GROUP.ITEMTYPE.LEFT_HAND:
                enablelabel.text = AManager.instance.get_CommonText(255);
                disablelabel.text = AManager.instance.get_CommonText(255);
                break;
            case ENUM_GROUP.ITEMTYPE.RIGHT_HAND:
                enablelabel.text = AManager.instance.get_CommonText(256);
                disablelabel.text = AManager.instance.get_CommonText(256);
                break;
        }
        gameObject.SetActive(true);
        // Selection happens after activation, so Item_Manager gets a tab that is already visible.
        if (tabopen)
        {
            Item_Manager.instance.Call_Tab(this);
        }
    }

    // 탭 닫음
    public void Close()
    {
        // The tab is unchecked before it is hidden, so it does not stay selected while inactive.
        toggle.Set(false, true);
        gameObject.SetActive(false);
    }

    // 탭 클리킹
    public void Clicked()
    {
        // Clicks are handed to Item_Manager, which receives this tab object.
        Item_Manager.instance.Call_Tab(this);
    }

    /// <summary>
    /// Drops the cached references when the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        toggle = null;
        disablelabel = null;
        enablelabel = null;
        Destroy(this);
    }
}
