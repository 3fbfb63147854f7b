/*
 * Finds and keeps the list item component on this object or a parent.
 */
using UnityEngine;

public class ButtonImage : MonoBehaviour {

    public CListViewTestItem myItem;

    void Awake()
    {
        myItem = gameObject.GetComponentInParent<CListViewTestItem>();
    }
}
