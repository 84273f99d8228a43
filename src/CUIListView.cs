using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List view for NGUI rows. The owner sets OnUpdateItem and OnGetItemCount, then calls Init and
/// Reset. Rows are copies of one template object, kept in m_listItem in index order and reused
/// by later Resets. Each row is filled by OnUpdateItem(index, row).
/// </summary>
public class CUIListView : MonoBehaviour
{
    public delegate void UpdateItem(int index, GameObject go);
    public delegate int GetItemCount();

    public UpdateItem OnUpdateItem;
    public GetItemCount OnGetItemCount;

    /// <summary>
    /// The row to copy. When none is set, Init takes the first child of the content and hides it.
    /// </summary>
    public GameObject m_ItemTemplate;

    /// <summary>
    /// Parent of the rows. Defaults to this object.
    /// </summary>
    public Transform m_Content;

    /// <summary>
    /// Vertical lists place rows downward along y; horizontal lists place them rightward along x.
    /// </summary>
    public bool m_IsVertical = true;

    /// <summary>
    /// Distance between one row and the next. If it is 0 or less, Init uses the template widget's
    /// height (or width in a horizontal list), or DEFAULT_ITEM_SIZE if there is no widget.
    /// </summary>
    public float m_ItemSize = 0f;

    public const float DEFAULT_ITEM_SIZE = 100f;

    public LinkedList<CListViewItem> m_listItem = new LinkedList<CListViewItem>();

    // Every row this view has made. An owner can take a node out of m_listItem (BBS_Control does
    // this when a slot is removed); the next Reset then destroys that node's row.
    private List<GameObject> m_madeRows = new List<GameObject>();

    private bool m_isInit = false;
    private Vector3 m_origin = Vector3.zero;

    /// <summary>
    /// Finds the template, the content and the row size. Calling it again does nothing, so rows
    /// already made are kept.
    /// </summary>
    public void Init()
    {
        if (m_listItem == null)
        {
            m_listItem = new LinkedList<CListViewItem>();
        }
        if (m_madeRows == null)
        {
            m_madeRows = new List<GameObject>();
        }

        if (m_isInit)
        {
            return;
        }

        if (m_Content == null)
        {
            m_Content = transform;
        }

        if (m_ItemTemplate == null && m_Content.childCount > 0)
        {
            m_ItemTemplate = m_Content.GetChild(0).gameObject;
        }

        if (m_ItemTemplate == null)
        {
            Debug.LogWarning("CUIListView.Init : no row template under " + name);
            return;
        }

        m_origin = m_ItemTemplate.transform.localPosition;

        // A template that sits among the rows is hidden, so only its copies show.
        if (m_ItemTemplate.transform.parent == m_Content)
        {
            m_ItemTemplate.SetActive(false);
        }

        if (m_ItemSize <= 0f)
        {
            UIWidget widget = m_ItemTemplate.GetComponent<UIWidget>();
            if (widget != null)
            {
                m_ItemSize = m_IsVertical ? widget.height : widget.width;
            }
            if (m_ItemSize <= 0f)
            {
                m_ItemSize = DEFAULT_ITEM_SIZE;
            }
        }

        m_isInit = true;
    }

    /// <summary>
    /// Gets the count from OnGetItemCount and makes or destroys rows until there is one row per
    /// index. Then it numbers the rows 0..count-1, places them, shows them and fills each one.
    /// </summary>
    public void Reset()
    {
        Init();

        int count = (OnGetItemCount != null) ? OnGetItemCount() : 0;
        if (count < 0)
        {
            count = 0;
        }

        // Rows the owner took out of the list are destroyed.
        for (int i = m_madeRows.Count - 1; i >= 0; i--)
        {
            GameObject row = m_madeRows[i];
            if (row == null)
            {
                m_madeRows.RemoveAt(i);
                continue;
            }
            if (FindNode(row) == null)
            {
                m_madeRows.RemoveAt(i);
                Destroy(row);
            }
        }

        while (m_listItem.Count > count)
        {
            CListViewItem last = m_listItem.Last.Value;
            m_listItem.RemoveLast();
            if (last.m_GameObject != null)
            {
                m_madeRows.Remove(last.m_GameObject);
                Destroy(last.m_GameObject);
            }
        }

        while (m_listItem.Count < count)
        {
            GameObject row = MakeRow();
            if (row == null)
            {
                break;
            }
            CListViewItem item = new CListViewItem();
            item.m_Index = m_listItem.Count;
            item.m_GameObject = row;
            m_listItem.AddLast(item);
        }

        int index = 0;
        foreach (CListViewItem item in m_listItem)
        {
            item.m_Index = index;
            if (item.m_GameObject != null)
            {
                Place(item.m_GameObject, index);
                item.m_GameObject.SetActive(true);
            }
            index++;
        }

        Refresh();

        UIScrollView scrollView = GetComponentInParent<UIScrollView>();
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Fills every row again by calling OnUpdateItem with the row's index. It does not check
    /// the count.
    /// </summary>
    public void Refresh()
    {
        if (OnUpdateItem == null || m_listItem == null)
        {
            return;
        }

        foreach (CListViewItem item in m_listItem)
        {
            if (item.m_GameObject != null)
            {
                OnUpdateItem(item.m_Index, item.m_GameObject);
            }
        }
    }

    /// <summary>
    /// Destroys every row this view made, empties the list and drops the callbacks. The template
    /// is kept.
    /// </summary>
    public void Release()
    {
        if (m_madeRows != null)
        {
            for (int i = 0; i < m_madeRows.Count; i++)
            {
                if (m_madeRows[i] != null)
                {
                    Destroy(m_madeRows[i]);
                }
            }
            m_madeRows.Clear();
        }

        if (m_listItem != null)
        {
            m_listItem.Clear();
        }

        OnUpdateItem = null;
        OnGetItemCount = null;
        m_isInit = false;
    }

    private GameObject MakeRow()
    {
        if (m_ItemTemplate == null)
        {
            return null;
        }

        GameObject row = NGUITools.AddChild(m_Content.gameObject, m_ItemTemplate);
        row.name = m_ItemTemplate.name + " " + m_madeRows.Count;
        m_madeRows.Add(row);
        return row;
    }

    private void Place(GameObject row, int index)
    {
        Vector3 pos = m_origin;
        if (m_IsVertical)
        {
            pos.y -= m_ItemSize * index;
        }
        else
        {
            pos.x += m_ItemSize * index;
        }
        row.transform.localPosition = pos;
    }

    private LinkedListNode<CListViewItem> FindNode(GameObject row)
    {
        LinkedListNode<CListViewItem> node = m_listItem.First;
        while (node != null)
        {
            if (node.Value.m_GameObject == row)
            {
                return node;
            }
            node = node.Next;
        }
        return null;
    }
}
