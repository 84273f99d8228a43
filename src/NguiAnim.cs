/*
 * Animates an NGUI widget in and out using position, alpha, scale and zoom tweens, each turned on
 * separately by its own settings object. Awake runs Init, which records the widget's home local
 * position and puts it in the start state for every enabled in-effect. MoveIn and MoveOut run the
 * move tween, then call the fade, scale and zoom steps in a fixed order. Every step copies its
 * curve, time and delay from its settings into an NGUI tweener. isState ends up reflecting the
 * last enabled effect that ran: true after an in-effect, false after an out-effect.
 */
using UnityEngine;

public class NguiAnim : NguiAnimSystem
{	
    /// <summary>
    /// Home local position recorded by Init; move-in always ends here.
    /// </summary>
    public Vector3 oriVec3;
	
	// 무브 인,아웃
	public nMoveIn		nGUIMoveIn;
	/// <summary>
	/// Its fromPosition is the exit target, taken into the parent's local space in MoveOut.
	/// </summary>
	public nMoveOut		nGUIMoveOut;
	// 페이드 인,아웃
	public nFadeIn		nGUIFadeIn;
	public nFadeOut		nGUIFadeOut;
	// 스케일 인,아웃
	public nScaleIn		nGUIScaleIn;
	public nScaleOut	nGUIScaleOut;
	// 줌 인,아웃
	public nZoomIn		nGUIZoomIn;
	/// <summary>
	/// Its scale is also applied in Init, so a zoom-out object starts at that scale.
	/// </summary>
	public nZoomOut		nGUIZoomOut;
	
	// 색깔 변경
	public nColorIn		nColorIn;
    
	// 상태
	public bool	isState;
	void Awake()
	{
		Init();
	}
	
	/// <summary>
	/// 각각의 UGUI 를 인아웃 시킬 준비
	/// </summary>
	public void Init()
	{
		// Captured before any repositioning below; calling Init again while the widget is
		// displaced would store the displaced spot as home.
		oriVec3 = transform.localPosition;
		// The widget starts at the move-in source object's world position so MoveIn can slide it
		// home.
		if( nGUIMoveIn.Enable )
		{
			transform.position = nGUIMoveIn.fromPosition.position;
		}
		
		// Scale-in and zoom-in both grow from nothing, so the widget starts invisible at zero
		// scale.
		if( nGUIScaleIn.Enable || nGUIZoomIn.Enable )
		{
			transform.localScale = Vector3.zero;
		}
		
		if( nGUIFadeIn.Enable )
		{
			// A zero-duration tween to alpha 0 hides the widget immediately.
			TweenAlpha.Begin( gameObject, 0, 0 );
		}
		
		// Runs after the zero-scale step, so if both are enabled the zoom-out scale wins.
		if( nGUIZoomOut.Enable )
		{
			transform.localScale = nGUIZoomOut.scale;
		}
	}
	
	/// <summary>
	/// 들어오기
	/// </summary>
	public override void MoveIn()
	{
		// With move-in disabled the widget stays where it is and only the remaining effects run.
		if( nGUIMoveIn.Enable )
		{
			nGUIMoveIn.tween = TweenPosition.Begin( gameObject, 1f, Vector3.zero );
			// Begin's target is overwritten here; the tween runs from the fromPosition object's
			// position, taken into the parent's local space, to the saved local position.
			nGUIMoveIn.tween.from = transform.parent != null ? transform.parent.InverseTransformPoint( nGUIMoveIn.fromPosition.position ) : nGUIMoveIn.fromPosition.position;
			// Ends at the position recorded in Init, e.g. a widget saved at (0, 120, 0) slides
			// from the source object's point back to (0, 120, 0).
			nGUIMoveIn.tween.to = oriVec3;
			nGUIMoveIn.tween.animationCurve = nGUIMoveIn.curve;
			nGUIMoveIn.tween.duration = nGUIMoveIn.Time;
			nGUIMoveIn.tween.delay = nGUIMoveIn.Delay;
			nGUIMoveIn.tween.PlayForward();
			
			isState = true;
		}
		FadeIn();
		ScaleIn();
		ZoomIn();
	}

	/// <summary>
	/// 나가기
	/// </summary>
	public override void MoveOut()
	{
		// Mirrors MoveIn, but leaves from the current position instead of the home position, so an
		// interrupted move-in still exits without a jump.
		if( nGUIMoveOut.Enable )
		{
			nGUIMoveOut.tween = TweenPosition.Begin<TweenPosition>( gameObject, 1f );
			nGUIMoveOut.tween.from = transform.localPosition;
			// The exit target is a world position turned into the parent's local space, because
			// TweenPosition works in local coordinates; without a parent the world position is
			// used as-is.
			nGUIMoveOut.tween.to = transform.parent != null ? transform.parent.InverseTransformPoint( nGUIMoveOut.fromPosition.position ) : nGUIMoveOut.fromPosition.position;
			// Only the exit move sets steeperCurves.
			nGUIMoveOut.tween.steeperCurves = true;
			nGUIMoveOut.tween.animationCurve = nGUIMoveOut.curve;
			nGUIMoveOut.tween.duration = nGUIMoveOut.Time;
			nGUIMoveOut.tween.delay = nGUIMoveOut.Delay;
			nGUIMoveOut.tween.Play();
			
			isState = false;
		}
		FadeOut();
		ScaleOut();
		ZoomOut();
	}
	
	protected override void FadeIn()
	{
		if( nGUIFadeIn.Enable )
		{
			// Fades from fully transparent up to the configured alpha.
			nGUIFadeIn.tween = TweenAlpha.Begin<TweenAlpha>( transform.gameObject, 1f );
			nGUIFadeIn.tween.from = 0;
			nGUIFadeIn.tween.to = nGUIFadeIn.Alpha;
			nGUIFadeIn.tween.animationCurve = nGUIFadeIn.curve;
			nGUIFadeIn.tween.duration = nGUIFadeIn.Time;
			nGUIFadeIn.tween.delay = nGUIFadeIn.Delay;
			nGUIFadeIn.tween.Play();
			isState = true;
		}
	}
	
	protected override void FadeOut()
	{
		if( nGUIFadeOut.Enable )
		{
			nGUIFadeOut.tween = TweenAlpha.Begin<TweenAlpha>( transform.gameObject, 1f );
			// The fade-out starts at the fade-in's target alpha, e.g. from 1 down to the
			// fade-out's alpha of 0.
			nGUIFadeOut.tween.from = nGUIFadeIn.Alpha;
			nGUIFadeOut.tween.to = nGUIFadeOut.Alpha;
			nGUIFadeOut.tween.animationCurve = nGUIFadeOut.curve;
			nGUIFadeOut.tween.duration = nGUIFadeOut.Time;
			nGUIFadeOut.tween.delay = nGUIFadeOut.Delay;
			nGUIFadeOut.tween.Play();
			isState = false;
		}
	}
	
	protected override void ScaleIn()
	{
		if( nGUIScaleIn.Enable )
		{
			// Scale is zeroed before the tween is set up, so scale-in always grows from nothing
			// even after an interrupted exit.
			transform.localScale = Vector3.zero;
			nGUIScaleIn.tween = TweenScale.Begin<TweenScale>( transform.gameObject, 1f );
			nGUIScaleIn.tween.from = Vector3.zero;
			nGUIScaleIn.tween.to = Vector3.one;
			nGUIScaleIn.tween.animationCurve = nGUIScaleIn.curve;
			nGUIScaleIn.tween.duration = nGUIScaleIn.Time;
			nGUIScaleIn.tween.delay = nGUIScaleIn.Delay;
			isState = true;
		}
	}
	
	protected override void ScaleOut()
	{
		if( nGUIScaleOut.Enable )
		{
			nGUIScaleOut.tween = TweenScale.Begin<TweenScale>( transform.gameObject, 1f );
			// Starts from the current scale, so an exit during scale-in shrinks from wherever the
			// widget has reached.
			nGUIScaleOut.tween.from = transform.localScale;
			nGUIScaleOut.tween.to = Vector3.zero;
			nGUIScaleOut.tween.animationCurve = nGUIScaleOut.curve;
			nGUIScaleOut.tween.duration = nGUIScaleOut.Time;
			nGUIScaleOut.tween.delay = nGUIScaleOut.Delay;
			isState = false;
		}
	}
	
	
	public override void ZoomIn()
	{
		if( nGUIZoomIn.Enable )
		{
			nGUIScaleIn.tween = TweenScale.Begin<TweenScale>( transform.gameObject, 1f );
			// Zoom tweens run from the current scale to the configured zoom scale instead of from
			// a fixed start.
			nGUIScaleIn.tween.from = transform.localScale;
			nGUIScaleIn.tween.to = nGUIZoomIn.scale;
			nGUIScaleIn.tween.animationCurve = nGUIZoomIn.curve;
			nGUIScaleIn.tween.duration = nGUIZoomIn.Time;
			nGUIScaleIn.tween.delay = nGUIZoomIn.Delay;
			isState = true;
		}
	}

	public override void ZoomOut()
	{
		if( nGUIZoomOut.Enable )
		{
			nGUIScaleIn.tween = TweenScale.Begin<TweenScale>( transform.gameObject, 1f );
			nGUIScaleIn.tween.from = transform.localScale;
			nGUIScaleIn.tween.to = nGUIZoomOut.scale;
			nGUIScaleIn.tween.animationCurve = nGUIZoomOut.curve;
			nGUIScaleIn.tween.duration = nGUIZoomOut.Time;
			nGUIScaleIn.tween.delay = nGUIZoomOut.Delay;
			isState = false;
		}
	}
    void OnDestroy()
    {
    }
    public override void Release()
    {
    }
}
