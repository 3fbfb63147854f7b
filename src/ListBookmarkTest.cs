/*
 * Supplies rows for a CUIListView, which takes its row count from OnGetItemCount and has
 * OnUpdateItem fill each row; m_ItemList only provides that count, one entry per bookmark. Each
 * row shows a bookmarked server name and fills country, capacity and status by matching that name
 * in dataManager's parallel lists. Its thumbnail comes from a saved file if one exists, otherwise
 * from dataManager.image_array.
 */
using UnityEngine;
using System.Collections.Generic;
using BestHTTP;
using System.IO;

public class ListBookmarkTest : MonoBehaviour
{
    public CUIListView m_ListView;
    public DataManager dataManager;
    public BookmarkManager bookmarkManager;
    public SaveLoadManager saveLoadManager;
    public int data_count;    //전체 서버 리스트 개수

    public List<int> m_ItemList = new List<int>();

    public void BookmarkListView()
    {
        for (int i = 0; i < bookmarkManager.bookmark_list.Count; ++i)
        {//지정한 만큼의 리스트 동적생성.
            m_ItemList.Add(i);
        }
        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;
        m_ListView.Init();
    }
    public void ListRefresh()
    {
        // Cleared first so the count matches bookmark_list after an add or remove.
        m_ItemList.Clear();
     
        for (int i = 0; i < bookmarkManager.bookmark_list.Count; ++i)
        {//지정한 만큼의 리스트 동적생성.
            m_ItemList.Add(i);
        }
        m_ListView.OnUpdateItem = OnUpdateItem;
        m_ListView.OnGetItemCount = OnGetItemCount;
        m_ListView.Refresh();
    }
    public void OnUpdateItem(int index, GameObject go)
    {
        CListViewTestItem comp = go.GetComponent<CListViewTestItem>();
        // The row index reads bookmark_list directly, so m_ItemList and bookmark_list must have
        // the same length.
        comp.m_Label.text = bookmarkManager.bookmark_list[index];  //리스트에 값 (우리의 경우 서버이름)을 텍스트로 넣어준다.
        //나라&인원수&상태 체크~
        for (int j = 0; j < dataManager.servername_list.Count; j++)
        {
            if (comp.m_Label.text == dataManager.servername_list[j])
            {
                comp.m_country.text = dataManager.country_list[j];
                comp.m_capacity.text ="Capacity : "+ dataManager.playercount_list[j];
                comp.m_status.text = dataManager.status_list[j]+"\n"+ dataManager.uptime_list[j]+" Uptime";
            }
        }
        //썸네일 넣어 주기.
        // 파일이 있으면 로컬 저장소에서 텍스쳐를 불러온다.
        if (File.Exists(Application.persistentDataPath + "/" + comp.m_Label.text.Replace("/", "_")))
        {   //각리스트의 엘리먼트의 이름=각서버의 파일 이름
            saveLoadManager.LoadTextureFromFile(comp.m_Label.text);  //각 파일별 텍스쳐를 loaded_texture 에저장
            comp.m_texture.mainTexture=saveLoadManager.loaded_texture;// 그텍스쳐를 넣어줌.
        } else {
            // 사진이 없으면 dataManager의 이미지를 넣어줌.
            GetMyImage(comp.m_Label.text, comp.m_texture);
        }
    }
    public void GetMyImage (string _name, UITexture _txr)
    {
        // Cleared first so a reused row for a server with no image shows nothing; only the first
        // limitNum entries are searched.
        _txr.mainTexture = null;
        for(int i=0; i<dataManager.limitNum; i++)
        {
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
