using System;
using UnityEngine;

/// <summary>
/// NguiAnimObject scale loop: ping-pong between from and to.
/// Inspector settings block; the effect runs only when Enable is set.
/// </summary>
[Serializable]
public class nScaleLoop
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

    public Vector3 from;

    public Vector3 to;

    /// <summary>
    /// The tween last started for this block (set by the animator).
    /// </summary>
    public TweenScale tween;
}
