/*
 * Fills a list view with server rows taken from DataManager. StartListView and ListRefresh build
 * the indices 0 to limitNum-1, hook up the callbacks, and then call Init or Refresh. For each row,
 * OnUpdateItem copies text from parallel lists at that index. It shows a PNG saved under the
 * server name if one exists, and otherwise uses the matching image_array entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CListViewTest : MonoBehaviour
{
    public CUIListView m_ListView;

    public DataManager dataManager;
    public SaveLoadManager saveLoadManager;

    public List<int> m_ItemList = new List<int>();

    public void StartListView()
    {
        // The list view only uses the count of these indices.
        for (int i = 0; i < dataManager.limitNum; i++)
        {
            m_ItemList.Add(i);
        }

        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;

        m_ListView.Init();
    }

    public void ListRefresh()
    {
        // The list is cleared first so that refreshing does not stack a second run of indices and
        // double the count.
        m_ItemList.Clear();

        for (int i = 0; i < dataManager.limitNum; i++)
        {
            m_ItemList.Add(i);
        }

        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;

        m_ListView.Refresh();
    }

    // 리스트뷰 갱신
    public void OnUpdateItem(int index, GameObject go)
    {
        CListViewTestItem addItem = go.GetComponent<CListViewTestItem>();

        addItem.m_Label.text = dataManager.servername_list[index];
        addItem.m_country.text = dataManager.country_list[index];
        addItem.m_capacity.text = "Capacity : " + dataManager.playercount_list[index];
        addItem.m_status.text = dataManager.status_list[index] + "\n" + dataManager.uptime_list[index] + " Uptime";

        // 저장된 텍스처가 있다
        if (File.Exists(Application.persistentDataPath + "/" + addItem.m_Label.text.Replace("/", "_")))
        {
            saveLoadManager.LoadTextureFromFile(addItem.m_Label.text);
            // loaded_texture is a shared field that the call above has just filled.
            addItem.m_texture.mainTexture = saveLoadManager.loaded_texture;
        }
        // 저장된 텍스처가 없다
        else
        {
            GetMyImage(addItem.m_Label.text, addItem.m_texture);
        }
    }

    // 이게 핵심!!
    // 이미지 찾으면서 순회하는!!
    public void GetMyImage(string _name, UITexture _txr)
    {
        // The texture is cleared first so that a reused row shows no stale image when no name
        // matches.
        _txr.mainTexture = null;

        for (int i = 0; i < dataManager.limitNum; i++)
        {
            // The loop does not break, so if names repeat, the last match wins.
            if (_name == dataManager.servername_list[i])
            {
                _txr.mainTexture = dataManager.image_array[i];
            }
        }
    }

    public int OnGetItemCount()
    {
        return m_ItemList.Count;
    }
}
