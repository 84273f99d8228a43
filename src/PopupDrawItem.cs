/*
 * Fills one prize row of the draw popup. Setting writes the slot name, an x-prefixed amount ("x10"
 * for AddValue 10) and the icon sprite, which is sized pixel-perfect and then scaled to 0.4.
 */
using System;
using PathologicalGames;
using UnityEngine;

class PopupDrawItem : MonoBehaviour {

    public ItemSlotInfo infoItem;

    [Serializable]public class NGUILink
    {
        public UILabel name;
        public UILabel amount;
        public UISprite icon;
    }

    public NGUILink gui;

    public void Setting()
    {
        SetLabel();
        SetImage();
    }

    void SetLabel()
    {
        gui.name.text = infoItem.Name;
        gui.amount.text = "x" + infoItem.AddValue.ToString();
    }

    void SetImage()
    {
        gui.icon.spriteName = infoItem.IconName;
        gui.icon.MakePixelPerfect();
        gui.icon.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
    }
}
