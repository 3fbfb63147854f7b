/*
 * Holds the labels and the texture that fill one list row.
 */
using UnityEngine;

public class CListViewTestItem : MonoBehaviour {

    public UILabel m_Label;
    public UILabel m_country;
    public UILabel m_capacity;
    public UILabel m_status;

    public UITexture m_texture;

}
