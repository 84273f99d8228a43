// Stand-in for NGUI (Tasharen NGUI 3.x): UITweener and TweenAlpha / TweenPosition / TweenScale /
// TweenColor / TweenRotation. A playing tween moves its value from `from` to `to` over `duration`
// seconds of game time (Time.deltaTime, after `delay`), shaped by animationCurve. Once: stops at the
// end, disables itself and runs onFinished; Loop: starts over; PingPong: goes back and forth.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>The tween whose onFinished is running.</summary>
    public static UITweener current;

    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public AnimationCurve animationCurve = DefaultCurve();
    /// <summary>Kept as set; it shapes NGUI's built-in easing methods, which are not used here.</summary>
    public bool steeperCurves;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mDelayLeft;
    float mFactor;
    float mAmountPerDelta = 1000f;
    float mDuration;

    static AnimationCurve DefaultCurve()
    {
        return new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    }

    /// <summary>Change of tweenFactor per second; negative while playing in reverse.</summary>
    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                float a = duration > 0f ? 1f / duration : 1000f;
                mAmountPerDelta = mAmountPerDelta < 0f ? -a : a;
            }
            return mAmountPerDelta;
        }
    }

    /// <summary>Progress 0..1 (before the curve).</summary>
    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    protected virtual void Update()
    {
        // Always scaled game time here, with no ignoreTimeScale option; NGUI's tweens use unscaled
        // time by default (ignoreTimeScale is true), so when Time.timeScale is 0 NGUI keeps them
        // moving while this stub's tweens stand still.
        float delta = Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f) return;
            delta = -mDelayLeft;
            mDelayLeft = 0f;
        }

        float apd = amountPerDelta;
        mFactor += duration > 0f ? apd * delta : (apd < 0f ? -1f : 1f);

        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (duration <= 0f || (apd > 0f && mFactor >= 1f) || (apd < 0f && mFactor <= 0f)))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            UITweener prev = current;
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = prev; }
        }
        else Sample(mFactor, false);
    }

    /// <summary>Applies the value for factor (0..1) through animationCurve.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (animationCurve != null && animationCurve.length > 0) val = animationCurve.Evaluate(val);
        OnUpdate(val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play() { Play(true); }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Plays from where it is, forward or in reverse.</summary>
    public void Play(bool forward)
    {
        float a = Mathf.Abs(amountPerDelta);
        mAmountPerDelta = forward ? a : -a;
        // This stub only flips the direction and re-enables, so the value first moves on the next
        // frame's Update; NGUI's Play also runs Update once at the end of the call.
        if (!enabled)
        {
            mStarted = false;
            enabled = true;
        }
    }

    /// <summary>Back to the start of the current direction (from when forward), delay included.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
    public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

    /// <summary>
    /// Gets or adds a T on go and starts it afresh: Once, default curve, onFinished cleared,
    /// playing forward from the beginning.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.duration = duration;
        comp.mDuration = duration;
        comp.delay = delay;
        comp.mAmountPerDelta = duration > 0f ? 1f / duration : 1000f;
        comp.style = Style.Once;
        comp.animationCurve = DefaultCurve();
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }

    protected static float Lerp(float a, float b, float f) { return a + (b - a) * f; }

    protected static Vector3 Lerp(Vector3 a, Vector3 b, float f)
    {
        return new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
    }
}

/// <summary>Tweens the alpha of the UIRect (widget or panel) on its GameObject.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;
    float mAlpha = 1f;

    UIRect cachedRect
    {
        get
        {
            if (mRect == null) mRect = GetComponent<UIRect>();
            return mRect;
        }
    }

    public float value
    {
        get { UIRect r = cachedRect; return r != null ? r.alpha : mAlpha; }
        set { UIRect r = cachedRect; if (r != null) r.alpha = value; else mAlpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Tweens transform.localPosition (transform.position with worldSpace).</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.worldSpace = worldSpace;
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Tweens transform.localScale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Tweens transform.localRotation through Euler angles (from/to in degrees).</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(Lerp(from, to, factor)); }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Tweens the color of the UIWidget on its GameObject.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;
    Color mColor = Color.white;

    UIWidget cachedWidget
    {
        get
        {
            if (mWidget == null) mWidget = GetComponent<UIWidget>();
            return mWidget;
        }
    }

    public Color value
    {
        get { UIWidget w = cachedWidget; return w != null ? w.color : mColor; }
        set { UIWidget w = cachedWidget; if (w != null) w.color = value; else mColor = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = new Color(Lerp(from.r, to.r, factor), Lerp(from.g, to.g, factor), Lerp(from.b, to.b, factor), Lerp(from.a, to.a, factor));
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
