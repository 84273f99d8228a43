/*
 * Runs looping idle animations on a sprite as soon as it starts. Scale, side, alpha, up-down,
 * rotation and color loops are each enabled separately and get their own NGUI tweener. Start calls
 * Play, which copies each loop's from, to, time, delay and curve into its tweener and starts it.
 * Every loop except rotation ping-pongs. Rotation either loops continuously or plays once and
 * restarts itself after a random pause through waitRotation. Stop puts the scale, side, alpha,
 * up-down and rotation tweens back at their start.
 */
using UnityEngine;
using System;

public class NguiAnimObject : NguiAnimSpriteLoopSystem
{
	
	// 스케일 루프
	public nScaleLoop ScaleLoop;
	// 좌우루프
	public nSideLoop SideLoop;
	// 투명도 루프
	public nAlphaLoop AlphaLoop;
	// 상하루프
	public nUpDownLoop UpDownLoop;
	// 회전 루프
	public nRotationLoop RotationLoop;
	// 색깔 루프
	public nColorLoop ColorLoop;
	
	/// <summary>
	/// Play runs automatically on Start, so loops begin without any outside call.
	/// </summary>
	void Start()
	{
		Play();
	}
	
	public void Play()
	{
		if( ScaleLoop.Enable )
		{
			// The target given to Begin is replaced by the configured from and to right after, in
			// this block and in the blocks below.
			ScaleLoop.tween = TweenScale.Begin( gameObject, 1f, new Vector3( 0, 0, 0 ) );
			ScaleLoop.tween.from = ScaleLoop.from;
			ScaleLoop.tween.to = ScaleLoop.to;
			ScaleLoop.tween.duration = ScaleLoop.Time;
			ScaleLoop.tween.delay = ScaleLoop.Delay;
			ScaleLoop.tween.animationCurve = ScaleLoop.curve;
			// PingPong swings back and forth between from and to; for example from scale 1 to 1.1
			// pulses the sprite.
			ScaleLoop.tween.style = UITweener.Style.PingPong;
			ScaleLoop.tween.Play();
		}
		
		if( SideLoop.Enable )
		{
			SideLoop.tween = TweenPosition.Begin( gameObject, 1f, new Vector3( 0, 0, 0 ) );
			SideLoop.tween.from = SideLoop.from;
			SideLoop.tween.to = SideLoop.to;
			SideLoop.tween.duration = SideLoop.Time;
			SideLoop.tween.delay = SideLoop.Delay;
			SideLoop.tween.animationCurve = SideLoop.curve;
			SideLoop.tween.style = UITweener.Style.PingPong;
			SideLoop.tween.PlayForward();
		}
		
		if( AlphaLoop.Enable )
		{
			AlphaLoop.tween = TweenAlpha.Begin( gameObject, 1f, 1f );
			AlphaLoop.tween.from = AlphaLoop.from;
			AlphaLoop.tween.to = AlphaLoop.to;
			AlphaLoop.tween.duration = AlphaLoop.Time;
			AlphaLoop.tween.delay = AlphaLoop.Delay;
			AlphaLoop.tween.animationCurve = AlphaLoop.curve;
			AlphaLoop.tween.style = UITweener.Style.PingPong;
			AlphaLoop.tween.PlayForward();
		}
		
		if( UpDownLoop.Enable )
		{
			UpDownLoop.tween = TweenPosition.Begin( gameObject, 1f, new Vector3( 0, 0, 0 ) );
			UpDownLoop.tween.from = UpDownLoop.from;
			UpDownLoop.tween.to = UpDownLoop.to;
			UpDownLoop.tween.duration = UpDownLoop.Time;
			UpDownLoop.tween.delay = UpDownLoop.Delay;
			UpDownLoop.tween.animationCurve = UpDownLoop.curve;
			UpDownLoop.tween.style = UITweener.Style.PingPong;
			UpDownLoop.tween.PlayForward();		
		}
		
		if( RotationLoop.Enable )
		{
			RotationLoop.tween = TweenRotation.Begin( gameObject, 1f, Quaternion.identity );
			RotationLoop.tween.from = RotationLoop.from;
			RotationLoop.tween.to = RotationLoop.to;
			RotationLoop.tween.duration = RotationLoop.Time;
			RotationLoop.tween.delay = RotationLoop.Delay;
			RotationLoop.tween.animationCurve = RotationLoop.curve;
			
			// With isWaitPlay the rotation runs once per cycle, and waitRotation restarts it,
			// which leaves a gap between spins.
			if( RotationLoop.isWaitPlay == true )
			{
				RotationLoop.tween.style = UITweener.Style.Once;
				// The callback is bound by the string "waitRotation", so renaming that method
				// would break the restart without any compile error.
				RotationLoop.tween.AddOnFinished( new EventDelegate( this, "waitRotation" ) );
			}
			else
			{
				// Without a wait the rotation restarts from its start value at once and repeats
				// with no pause.
				RotationLoop.tween.style = UITweener.Style.Loop;
			}

			RotationLoop.tween.PlayForward();
		}
		
		if( ColorLoop.Enable )
		{
			ColorLoop.tween = TweenColor.Begin( gameObject, 1f, Color.blue );
			ColorLoop.tween.from = ColorLoop.from;
			ColorLoop.tween.to = ColorLoop.to;
			ColorLoop.tween.duration = ColorLoop.Time;
			ColorLoop.tween.delay = ColorLoop.Delay;
			ColorLoop.tween.animationCurve = ColorLoop.curve;
			ColorLoop.tween.style = UITweener.Style.PingPong;
			ColorLoop.tween.PlayForward();
		}
	}
	
	/// <summary>
	/// Only enabled loops are touched, because disabled loops never got a tween assigned in Play.
	/// </summary>
	public void Stop()
	{
		if( ScaleLoop.Enable )
		{
			ScaleLoop.tween.ResetToBeginning();
		}
		
		if( SideLoop.Enable )
		{
			SideLoop.tween.ResetToBeginning();
		}
		
		if( AlphaLoop.Enable )
		{
			AlphaLoop.tween.ResetToBeginning();
		}
		
		if( UpDownLoop.Enable )
		{
			UpDownLoop.tween.ResetToBeginning();
		}
		
		if( RotationLoop.Enable )
		{
			RotationLoop.tween.ResetToBeginning();
		}
	}
	
	/// <summary>
	/// Called when a one-shot rotation finishes; it rewinds the tween and replays it after a new
	/// delay.
	/// </summary>
	public void waitRotation()
	{
		RotationLoop.tween.ResetToBeginning();
		// A fresh random delay between 0.5 and 3.2 seconds is chosen for each cycle, e.g. 1.7 s,
		// so the pauses between spins vary.
		RotationLoop.tween.delay = UnityEngine.Random.Range( 0.5f, 3.2f );
		RotationLoop.tween.PlayForward();
	}
}
