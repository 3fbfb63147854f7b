using UnityEngine;

/// <summary>
/// Item 类型
/// </summary>
public class CListViewItem
{
    // 数字
    public int m_Index;
    public GameObject m_GameObject;
}
