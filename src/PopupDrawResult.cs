/*
 * Fills the result panel from an ItemSlotInfo and shows it; OK hides it again and sets PopupDraw's
 * isOk flag.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows the item a shop draw (PopupDraw) gave: name, description and icon. OK closes it.
/// </summary>
public class PopupDrawResult : MonoBehaviour
{
    public static PopupDrawResult Instance;

    [Serializable]
    public class NGUILink
    {
        public UILabel itemName;
        public UILabel description;
        public UISprite icon;
        public UIButton okButton;
    }
    public NGUILink gui;

    public ItemSlotInfo info;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Open(ItemSlotInfo info)
    {
        this.info = info;
        gameObject.SetActive(true);

        // Without the link object the panel is shown unfilled and OK gets no handler.
        if (gui == null)
        {
            return;
        }

        if (gui.itemName != null) gui.itemName.text = info.Name;
        if (gui.description != null) gui.description.text = info.Description;
        if (gui.icon != null) gui.icon.spriteName = info.IconName;

        if (gui.okButton != null)
        {
            // Clearing first keeps repeated Opens from stacking Close handlers on the button.
            gui.okButton.onClick.Clear();
            gui.okButton.onClick.Add(new EventDelegate(Close));
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        // PopupDraw.Instance must exist here, or Close throws after hiding the panel.
        PopupDraw.Instance.isOk = true;
    }
}
