/*
 * Keeps the bookmarked server names in bookmark_list and mirrors them in ObscuredPrefs, one key
 * per server made of the server name plus "bookmark". AddListCollection fills the list from the
 * saved keys and then builds the list view. OnOffBookmark toggles the selected server, updating
 * the sprite, the list and the key together before refreshing the view.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class BookmarkManager : MonoBehaviour
{

    public DataManager dataManager;
    public ListBookmarkTest listBookmark; //관심목록리스트
    public List<string> bookmark_list = new List<string>();
    public UISprite bookmark;   //북마크 (관심목록)
    //저장된 북마크를 불러와 관심목록을 만든다.
    public void AddListCollection()
    {
        for (int i = 0; i < dataManager.servername_list.Count; i++)
        {
            // Only the key's presence counts; the stored value is never read.
            if (ObscuredPrefs.HasKey(dataManager.servername_list[i] + "bookmark"))
            {
                bookmark_list.Add(dataManager.servername_list[i]);
            }
        }
        listBookmark.BookmarkListView();
    }
    //새로 불러온 서버의 북마크가 체크되어있는지 판별한다.
    public void CheckBookmarkList()
    {
        if(bookmark_list.Contains(dataManager.selectCurrent))
        {
            bookmark.spriteName = "bookmark_on";
        } else
        {
            bookmark.spriteName = "bookmark_off";
        }
    }

    /// <summary>
    /// List membership of dataManager.selectCurrent decides the direction, which keeps the sprite,
    /// the list and the saved key in step.
    /// </summary>
    public void OnOffBookmark()
    {
        if(!bookmark_list.Contains(dataManager.selectCurrent))
        {//비활성일때 누르면
            bookmark.spriteName = "bookmark_on";
            //리스트에 현재 서버이름키를 넣는다.
            bookmark_list.Add(dataManager.selectCurrent);
            //저장
            ObscuredPrefs.SetInt(dataManager.selectCurrent + "bookmark", 1);
        } else
        {   //북마크 활성화일때 누르면
            //리스트에서 현재서버이름키를 Remove한다.
            bookmark.spriteName = "bookmark_off";
            bookmark_list.Remove(dataManager.selectCurrent);
            ObscuredPrefs.DeleteKey(dataManager.selectCurrent + "bookmark");
        }
        

        listBookmark.ListRefresh(); //관심목록 리프레쉬.
    }
}
