// Stand-in for the in-game log console component (a developer tool on the GameManager object).
// Only its Behaviour.enabled is used (GameManager.Awake). It is a global type on purpose
// (THIRDPARTY.md 1.3-3): in every assembly that references the stand-ins, an unqualified
// "Console" now means this component, so other code writes System.Console in full.

using UnityEngine;

public class Console : MonoBehaviour
{
}
