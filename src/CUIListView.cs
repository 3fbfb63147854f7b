using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of rows cloned from m_ItemTemplate. Rows are reused, and built on the next frame, once the
/// item count is settled.
/// </summary>
public class CUIListView : MonoBehaviour
{
    public GameObject m_ItemTemplate;

    public Action<int, GameObject> OnUpdateItem;
    public Func<int> OnGetItemCount;

    List<CListViewItem> m_Items = new List<CListViewItem>();
    bool m_Dirty;

    public void Init()
    {
        Refresh();
    }

    public void Refresh()
    {
        m_Dirty = true;
    }

    void Update()
    {
        if (!m_Dirty)
        {
            return;
        }
        m_Dirty = false;

        // Rows are kept; only the end of the list grows or shrinks to the count.
        int count = OnGetItemCount();
        while (m_Items.Count < count)
        {
            CListViewItem item = new CListViewItem();
            item.m_Index = m_Items.Count;
            item.m_GameObject = Instantiate(m_ItemTemplate, transform);
            item.m_GameObject.SetActive(true);
            m_Items.Add(item);
        }
        while (m_Items.Count > count)
        {
            Destroy(m_Items[m_Items.Count - 1].m_GameObject);
            m_Items.RemoveAt(m_Items.Count - 1);
        }

        foreach (CListViewItem item in m_Items)
        {
            OnUpdateItem(item.m_Index, item.m_GameObject);
        }
    }
}
