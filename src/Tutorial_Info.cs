/*
 * Focus and arrow positions, arrow rotation, npc x position and scale, and message text for one
 * tutorial step.
 */
using UnityEngine;

public struct Tutorial_Info
{
    public Vector2 focusVec2;
    public Vector2 arrowposVec2;
    public Vector3 arrowRotation;
    public float npcPosX;
    public Vector3 npcScale;
    public string msg;
}
