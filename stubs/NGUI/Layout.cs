// Stand-in for NGUI (Tasharen NGUI 3.x): UIGrid (lays its children out in cells), UIScrollView
// (ResetPosition) and UISpriteAnimation (cycles a UISprite through its atlas' sprites).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    /// <summary>Cells per line before wrapping (0 = one line).</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Inactive children take no cell.</summary>
    public bool hideInactive = true;
    /// <summary>Set to reposition on the next Update.</summary>
    public bool repositionNow;

    protected virtual void Start() { Reposition(); }

    protected virtual void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>The children that take a cell, in layout order.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform tr = transform;
        for (int i = 0; i < tr.childCount; i++)
        {
            Transform t = tr.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    /// <summary>Places the children in cells from the top-left: x grows right, y grows down.</summary>
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;

    UIPanel mPanel;
    Vector3 mStartPos;
    Vector2 mStartOffset;
    bool mCaptured;

    public UIPanel panel { get { Capture(); return mPanel; } }

    protected virtual void Awake() { Capture(); }

    void Capture()
    {
        if (mCaptured) return;
        mCaptured = true;
        mPanel = GetComponent<UIPanel>();
        mStartPos = transform.localPosition;
        if (mPanel != null) mStartOffset = mPanel.clipOffset;
    }

    /// <summary>Scrolls back to the start (the position and clip offset it had when created).</summary>
    public void ResetPosition()
    {
        Capture();
        transform.localPosition = mStartPos;
        if (mPanel != null) mPanel.clipOffset = mStartOffset;
    }

    /// <summary>Scrolls by relative: the content moves, the clip region follows the other way.</summary>
    public void MoveRelative(Vector3 relative)
    {
        Capture();
        transform.localPosition = transform.localPosition + relative;
        if (mPanel != null) mPanel.clipOffset = new Vector2(mPanel.clipOffset.x - relative.x, mPanel.clipOffset.y - relative.y);
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public bool loop = true;

    string mPrefix = "";
    UISprite mSprite;
    List<string> mNames = new List<string>();
    int mIndex;
    float mDelta;
    bool mActive = true;

    public bool isPlaying { get { return mActive; } }
    public int frames { get { return mNames.Count; } }

    /// <summary>Sprites of the atlas whose name contains this prefix are the frames.</summary>
    public string namePrefix
    {
        get { return mPrefix; }
        set
        {
            if (mPrefix == value) return;
            mPrefix = value ?? "";
            RebuildSpriteList();
        }
    }

    protected virtual void Start() { RebuildSpriteList(); }

    protected virtual void Update()
    {
        if (!mActive || mNames.Count < 2 || framesPerSecond <= 0 || mSprite == null) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mActive && mDelta >= rate)
        {
            mDelta -= rate;
            if (++mIndex >= mNames.Count)
            {
                mIndex = 0;
                mActive = loop;
            }
            if (mActive) mSprite.spriteName = mNames[mIndex];
        }
    }

    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mNames.Clear();
        if (mSprite != null && mSprite.atlas != null) mNames.AddRange(mSprite.atlas.GetListOfSprites(mPrefix));
        mIndex = 0;
    }

    public void Play() { mActive = true; }

    public void Pause() { mActive = false; }

    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        if (mSprite != null && mNames.Count > 0) mSprite.spriteName = mNames[0];
    }
}
