using System;
using UnityEngine;

/// <summary>
/// NguiAnim zoom-out: the panel starts at scale (NguiAnim.Init) and zooms from the current scale to scale. The tween goes in nGUIScaleIn.tween.
/// Inspector settings block; the effect runs only when Enable is set.
/// </summary>
[Serializable]
public class nZoomOut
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
    /// Start and end scale of the zoom-out.
    /// </summary>
    public Vector3 scale;

    /// <summary>
    /// The tween last started for this block (set by the animator).
    /// </summary>
    public TweenScale tween;
}
