using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buy-confirm popup for a shop item or an inventory extension. It is spawned from the shop's pool
/// under GameManager's "Root". Open shows the message and the item. Yes runs the caller's handlers
/// (BuyItem, BuyInventory) and then closes; No only closes. If Open gets no handlers, Yes just
/// closes the popup, which then only informs.
/// </summary>
public class PopupItem : MonoBehaviour
{
    public static PopupItem Instance;

    [Serializable]
    public class NGUILink
    {
        public UILabel message;
        public UILabel itemName;
        public UILabel description;
        public UILabel price;
        public UISprite icon;
        public UIButton yesButton;
        public UIButton noButton;
    }
    public NGUILink gui;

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

    public void Open(string msg, ItemSlotInfo item, List<EventDelegate> onYes)
    {
        Show(msg, item.Name, item.Description, item.Price, item.IconName, onYes);
    }

    public void Open(string msg, PartsSlotInfo part, List<EventDelegate> onYes)
    {
        Show(msg, part.Name, part.Description, part.Price, part.iconName, onYes);
    }

    void Show(string msg, string itemName, string description, string price, string iconName, List<EventDelegate> onYes)
    {
        gameObject.SetActive(true);

        if (gui == null)
        {
            return;
        }

        if (gui.message != null) gui.message.text = msg;
        if (gui.itemName != null) gui.itemName.text = itemName;
        if (gui.description != null) gui.description.text = description;
        if (gui.price != null) gui.price.text = price;
        if (gui.icon != null) gui.icon.spriteName = iconName;

        if (gui.yesButton != null)
        {
            gui.yesButton.onClick.Clear();
            if (onYes != null)
            {
                for (int i = 0; i < onYes.Count; i++)
                {
                    gui.yesButton.onClick.Add(onYes[i]);
                }
            }
            gui.yesButton.onClick.Add(new EventDelegate(Close));
        }

        if (gui.noButton != null)
        {
            gui.noButton.onClick.Clear();
            gui.noButton.onClick.Add(new EventDelegate(Close));
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
