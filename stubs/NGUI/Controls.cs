// Stand-in for NGUI (Tasharen NGUI 3.x): the interactive controls (UIButton, UIToggle, UIInput,
// UIPopupList, UIProgressBar/UISlider, UIToggledObjects, UIEventListener, UIButtonMessage) and
// UICamera. They hold their values and run their EventDelegate lists on click / value change.
// A click arrives as the "OnClick" message, as NGUI's UICamera sends it; tests use
// UICamera.Click(go) (or call OnClick() on the component).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    protected State mState = State.Normal;

    public State state { get { return mState; } set { SetState(value, false); } }

    public virtual void SetState(State state, bool instant)
    {
        mState = state;
    }
}

public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    bool mClickable = true;

    /// <summary>A disabled button ignores clicks and shows its Disabled state.</summary>
    public bool isEnabled
    {
        get { return enabled && mClickable; }
        set
        {
            if (isEnabled == value) return;
            mClickable = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    /// <summary>Click: runs onClick when the button is enabled.</summary>
    public void OnClick()
    {
        if (!isEnabled) return;
        UIButton prev = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = prev; }
    }
}

public class UIToggle : UIWidgetContainer
{
    /// <summary>Enabled toggles, for grouping.</summary>
    public static List<UIToggle> list = new List<UIToggle>();
    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    /// <summary>Toggles sharing a non-zero group behave as radio buttons.</summary>
    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    /// <summary>Widget shown (alpha 1) while the toggle is on, hidden (alpha 0) while off.</summary>
    public UIWidget activeSprite;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;

    public bool value { get { return mIsActive; } set { Set(value, true); } }

    protected virtual void Awake()
    {
        mIsActive = startsActive;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    /// <summary>Changes the state; with notify, runs onChange when the state changed.</summary>
    public void Set(bool state, bool notify = true)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
        {
            foreach (UIToggle t in list.ToArray())
                if (t != this && t != null && t.group == group && t.mIsActive) t.Set(false, notify);
        }
        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (!notify) return;
        UIToggle prev = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = prev; }
    }

    /// <summary>Click: flips the state (an "on" toggle of a group stays on unless optionCanBeNone).</summary>
    public void OnClick()
    {
        if (!enabled) return;
        if (group != 0 && mIsActive && !optionCanBeNone) return;
        Set(!mIsActive, true);
    }
}

/// <summary>Shows the activate objects and hides the deactivate ones while its UIToggle is on.</summary>
public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    protected virtual void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
    }

    public void Toggle()
    {
        if (!enabled || UIToggle.current == null) return;
        bool val = UIToggle.current.value;
        foreach (GameObject go in activate) if (go != null) go.SetActive(val);
        foreach (GameObject go in deactivate) if (go != null) go.SetActive(!val);
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    /// <summary>0..1; a change runs onChange.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            UIProgressBar prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    /// <summary>Label that shows the value (or defaultText while the value is empty).</summary>
    public UILabel label;
    /// <summary>Maximum number of characters typed in (0 = no limit).</summary>
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";

    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value ?? ""; UpdateLabel(); }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (mValue == v) return;
            mValue = v;
            UpdateLabel();
            Run(onChange);
        }
    }

    /// <summary>Older name of value.</summary>
    public string text { get { return value; } set { this.value = value; } }

    /// <summary>Typing: appends text, keeping to characterLimit.</summary>
    public void Insert(string text)
    {
        string v = mValue + (text ?? "");
        if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
        value = v;
    }

    /// <summary>The Enter key: runs onSubmit.</summary>
    public void Submit()
    {
        Run(onSubmit);
    }

    void Run(List<EventDelegate> list)
    {
        UIInput prev = current;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = prev; }
    }

    void UpdateLabel()
    {
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mSelected;

    /// <summary>The selected item; a change runs onChange.</summary>
    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            UIPopupList prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }

    public void AddItem(string text) { items.Add(text); }

    public void Clear() { items.Clear(); }
}

/// <summary>Per-GameObject event delegates: UIEventListener.Get(go).onClick = ...</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public object parameter;
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onPress;
    public BoolDelegate onHover;
    public BoolDelegate onSelect;

    public void OnClick() { if (onClick != null) onClick(gameObject); }
    public void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    public void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    public void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    public void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

/// <summary>On click sends functionName (with this GameObject as argument) to target.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    public void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
    public void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        if (!includeChildren)
        {
            go.SendMessage(functionName, gameObject);
            return;
        }
        foreach (Transform t in go.GetComponentsInChildren<Transform>())
            t.gameObject.SendMessage(functionName, gameObject);
    }
}

/// <summary>
/// NGUI's input camera. There is no input here: UICamera.Click(go) does what a tap on go does,
/// sending it the OnClick message (UIButton, UIToggle, UIEventListener, UIButtonMessage react).
/// </summary>
public class UICamera : MonoBehaviour
{
    public static UICamera current;
    /// <summary>The object under the pointer (the last one clicked through Click).</summary>
    public static GameObject hoveredObject;

    /// <summary>Sends funcName (with obj) to go when go is active in the hierarchy.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        go.SendMessage(funcName, obj);
    }

    /// <summary>A tap on go: press, release, then OnClick.</summary>
    public static void Click(GameObject go)
    {
        hoveredObject = go;
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
    }
}
