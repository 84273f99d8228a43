/*
 * Configures one album entry for a chapter index. Setting starts a coroutine that writes the
 * caption and picks the sprite, and a click asks SelectTarget_Album to open that chapter. An index
 * of 0 or below is shown as locked, 1 to 8 are cut scenes, and 9, 11 and 13 are the three endings.
 * The sprite name is prefixed with the current SelectTarget value in lowercase, so chapterIndex
 * must be set before Setting is called.
 */
using System;
using System.Collections;
using UnityEngine;

internal class AlbumItem : MonoBehaviour
{
	/// <summary>
	/// Zero or negative means locked; above 8, only 9, 11 and 13 get their own text and sprite.
	/// </summary>
	public int chapterIndex;

    [Serializable]
    public class NGUILink
    {
        public UILabel name;
        public UISprite locker;
        public UISprite image;
    }

    public NGUILink gui;

	public void Setting()
	{
		base.StartCoroutine(this.Setting_C());
	}

	/// <summary>
	/// There is no yield before yield break, so StartCoroutine runs both steps at once, inside the
	/// Setting call.
	/// </summary>
	private IEnumerator Setting_C()
	{
		this.SetLabel();
		this.SetImage();
		yield break;
	}

    private void SetLabel()
    {
        if (this.chapterIndex > 0)
        {
            if (this.chapterIndex > 8)
            {
                // Indexes above 8 other than 9, 11 and 13 match no case, so the label keeps the
                // text and color it already had; the ending cases also leave the color unchanged.
                switch (this.chapterIndex)
                {
                    case 9:
                        this.gui.name.text = "BAD END";
                        break;
                    case 11:
                        this.gui.name.text = "NORMAL END";
                        break;
                    case 13:
                        this.gui.name.text = "HAPPY END";
                        break;
                }
            }
            else
            {
                this.gui.name.text = "CUT SCENE " + this.chapterIndex;
                this.gui.name.color = Color.white;
            }
        }
        else
        {
            this.gui.name.text = "LOCK";
            this.gui.name.color = Color.gray;
        }
    }

    private void SetImage()
    {
        // With a selectTarget value named Foo the prefix is "foo", so chapter 3 uses sprite
        // "foo_cs3" and chapter 11 uses "foo_normal_icon".
        string arg = SelectTarget.Instance.selectTarget.ToString().ToLower();
        string text = string.Empty;
        if (this.chapterIndex > 0)
        {
            if (this.chapterIndex > 8)
            {
                switch (this.chapterIndex)
                {
                    case 9:
                        text = arg + "_bad_icon";
                        break;
                    case 11:
                        text = arg + "_normal_icon";
                        break;
                    case 13:
                        text = arg + "_happy_icon";
                        break;
                }
            }
            else
            {
                text = arg + "_cs" + this.chapterIndex;
            }
            this.gui.image.spriteName = text;
            this.gui.locker.gameObject.SetActive(false);
            this.gui.image.gameObject.SetActive(true);
            // The collider is what receives the click, so only unlocked entries can reach OnClick.
            base.GetComponent<Collider>().enabled  = (true);
        }
        else
        {
            this.gui.locker.gameObject.SetActive(true);
            this.gui.image.gameObject.SetActive(false);
            base.GetComponent<Collider>().enabled = (false);
        }
    }

    private void OnClick()
    {
        Debug.logger.Log("OnClick : " + this.chapterIndex + " / " + this.gui.image.mainTexture.name);
        // Passes the raw chapter index, not the sprite name, to the album screen.
        SelectTarget_Album.Instance.OpenImage(this.chapterIndex);
    }
}
