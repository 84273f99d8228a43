using UnityEngine;

/// <summary>
/// Marks an AF_SPRITE_ANI as drawn in NGUI mode and holds its NGUI depth. AF_SPRITE_ANI.SetNgui
/// adds or removes this component, and SetDepth sets the depth.
/// </summary>
public class AF_NGUI : MonoBehaviour
{
    public int depth;
}
