// Stand-in for NGUI (Tasharen NGUI 3.x): the widgets (UIRect, UIWidget, UISprite, UITexture,
// UILabel), UIPanel and UIAtlas. They hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    Color mColor = Color.white;
    int mWidth = 100;
    int mHeight = 100;
    int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    public int width { get { return mWidth; } set { mWidth = Math.Max(2, value); } }
    public int height { get { return mHeight; } set { mHeight = Math.Max(2, value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>Texture the widget draws with; UITexture holds its own, UISprite uses its atlas'.</summary>
    public virtual Texture mainTexture { get { return null; } set { } }

    /// <summary>Sizes the widget to its source image (sprite or texture) when that is known.</summary>
    public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
}

public class UISprite : UIBasicSprite
{
    UIAtlas mAtlas;
    string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

    public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } set { } }

    public override void MakePixelPerfect()
    {
        UISpriteData sp = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sp == null) return;
        width = sp.width;
        height = sp.height;
    }
}

public class UITexture : UIBasicSprite
{
    Texture mTexture;
    Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public Rect uvRect { get { return mRect; } set { mRect = value; } }

    public override void MakePixelPerfect()
    {
        if (mTexture == null) return;
        width = mTexture.width;
        height = mTexture.height;
    }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIPanel : UIRect
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    float mAlpha = 1f;
    int mDepth;

    public Clipping clipping = Clipping.None;
    /// <summary>Clip region: centre (x, y) and size (z = width, w = height).</summary>
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    /// <summary>Size of the clip region when clipping, else the screen's size.</summary>
    public Vector2 GetViewSize()
    {
        if (clipping != Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
        return new Vector2(Screen.width, Screen.height);
    }
}

/// <summary>One sprite of an atlas: its name and size in pixels.</summary>
public class UISpriteData
{
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public Texture texture;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData sp in spriteList)
            if (sp != null && sp.name == name) return sp;
        return null;
    }

    /// <summary>Names of the sprites whose name contains match (all when match is empty), sorted.</summary>
    public List<string> GetListOfSprites(string match)
    {
        List<string> list = new List<string>();
        foreach (UISpriteData sp in spriteList)
            if (sp != null && (string.IsNullOrEmpty(match) || sp.name.Contains(match))) list.Add(sp.name);
        list.Sort(string.CompareOrdinal);
        return list;
    }
}
