using UnityEngine;

/// <summary>
/// Hooks that panel animators override; the defaults do nothing.
/// </summary>
public class NguiAnimSystem : MonoBehaviour
{
	// 들어오기
	public virtual void MoveIn(){}
	// 페이드인
	protected virtual void FadeIn(){}
	// 스케일인
	protected virtual void ScaleIn(){}

	// 나가기
	public virtual void MoveOut(){}
	// 페이드 아웃
	protected virtual void FadeOut(){}
	// 스케일 아웃
	protected virtual void ScaleOut(){}

	// 확대 하기
	public virtual void ZoomIn(){}
	// 확대 아웃
	public virtual void ZoomOut(){}
	// 색 변화
	public virtual void ColorIn(){}
	// 로드 릴리즈
	public virtual void Release(){}
}
