using System;
using UnityEngine;

/// <summary>
/// NguiAnim zoom-in: scale from the current scale to scale. The tween goes in nGUIScaleIn.tween, so this block's own tween field is never set.
/// Inspector settings block; the effect runs only when Enable is set.
/// </summary>
[Serializable]
public class nZoomIn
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
    /// Scale at the end of the zoom.
    /// </summary>
    public Vector3 scale;

    /// <summary>
    /// The tween last started for this block (set by the animator).
    /// </summary>
    public TweenScale tween;
}
