/*
 * Only holds a reference to a CListViewTest list view and has no logic of its own.
 */
using UnityEngine;

public class SNS_Slot : MonoBehaviour {
    public CListViewTest slots = null;
}
