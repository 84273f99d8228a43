using UnityEngine;

/// <summary>
/// Loop hooks left empty for subclasses to override.
/// </summary>
public class NguiAnimSpriteLoopSystem : MonoBehaviour
{
	// 좌우 루프
	public virtual void SideLoop(){}
	// 상하 루프
	public virtual void UpDownLoop(){}
	// 스케일 루프
	public virtual void ScaleLoop(){}
	// 에일파 루프
	public virtual void AlphaLoop(){}
}
