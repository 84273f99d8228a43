using System;
using UnityEngine;

/// <summary>
/// NguiAnim move-in: slides the panel from fromPosition's world position back to the local position saved by Init.
/// Inspector settings block; the effect runs only when Enable is set.
/// </summary>
[Serializable]
public class nMoveIn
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
    /// Where the panel starts; NguiAnim.Init puts the panel there when Enable is set.
    /// </summary>
    public Transform fromPosition;

    /// <summary>
    /// The tween last started for this block (set by the animator).
    /// </summary>
    public TweenPosition tween;
}
