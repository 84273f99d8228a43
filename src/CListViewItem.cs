using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a list row index with its on-screen object.
/// </summary>
public class CListViewItem {
    public int m_Index;
    public GameObject m_GameObject;

    public CListViewItem() {
    }
} // End of class CListViewItem
