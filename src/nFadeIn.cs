using System;
using UnityEngine;

/// <summary>
/// NguiAnim fade-in: alpha from 0 to Alpha. nFadeOut also starts from this Alpha.
/// Inspector settings block; the effect runs only when Enable is set.
/// </summary>
[Serializable]
public class nFadeIn
{
    public bool Enable;

    /// <summary>
    /// Duration in seconds (tween.duration).
    /// </summary>
    public float Time;

    /// <summary>
    /// Seconds before the tween starts (tween.delay).
    /// </summary>
    public float Delay;

    /// <summary>
    /// The tween's curve. Linear unless the Inspector sets another.
    /// </summary>
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

    /// <summary>
    /// Alpha at the end of the fade-in.
    /// </summary>
    public float Alpha;

    /// <summary>
    /// The tween last started for this block (set by the animator).
    /// </summary>
    public TweenAlpha tween;
}
