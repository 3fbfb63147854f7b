/*
 * Switches the visible one of three UI panels by swapping their world positions, and sets the tab
 * sprites to match. Awake finds the panels by name and records their starting positions as three
 * slots, with slot 0 being where the shown panel sits. Each ChangePage method moves its panel into
 * slot 0 and spreads the others over the remaining slots. The first two methods also store the
 * choice in dataManager.n_point, which ClosePage reads to return to the Main or Bookmark page.
 */
using UnityEngine;

public class ButtonEvents : MonoBehaviour {

    public DataManager dataManager;

    Animator myAni;

    public UISprite serversSp;
    public UISprite bookmarkSp;
    public UISprite howtoSp;

    /// <summary>
    /// Holds the Main, Bookmark and HowTo panels, in that order.
    /// </summary>
    GameObject[] ui_page = new GameObject[3];
    public Vector3[] ui_page_tr = new Vector3[3]; 


    void Awake()
    {
        myAni = gameObject.GetComponent<Animator>();

        ui_page[0] = GameObject.Find("Panel(Main_Page)");
        ui_page[1] = GameObject.Find("Panel(Bookmark_Page)");
        ui_page[2] = GameObject.Find("Panel(HowTo_Page)");

        // These positions are captured before any page change moves a panel, so later calls treat
        // them as fixed slots.
        ui_page_tr[0] = ui_page[0].transform.position;
        ui_page_tr[1] = ui_page[1].transform.position;
        ui_page_tr[2] = ui_page[2].transform.position;
    }

    public void OpenPage()
    {
        myAni.SetBool("openPage", true);
    }

    public void ClosePage()
    {
        myAni.SetBool("openPage", false);

        // An n_point of 0 returns to the Main page, and any other value returns to the Bookmark
        // page.
        if (dataManager.n_point == 0)
        {
            ChangePageTest1();
        }
        else
        {
            ChangePageTest2();
        }
    }



    public void ChangePageTest1()
    {
        dataManager.n_point = 0;
        dataManager.pageBackBtn.SetActive(false);

        // Panels are only moved when Main is not already in slot 0, so repeated taps change
        // nothing.
        if (ui_page[0].transform.position != ui_page_tr[0])
        {
            ui_page[0].transform.position = ui_page_tr[0];
            ui_page[1].transform.position = ui_page_tr[1];
            ui_page[2].transform.position = ui_page_tr[2];

            serversSp.spriteName = "Servers";
            bookmarkSp.spriteName = "Bookmarks_off";
            howtoSp.spriteName = "How to_off";
        }
    }

    public void ChangePageTest2()
    {
        dataManager.n_point = 1;
        dataManager.pageBackBtn.SetActive(false);

        if (ui_page[1].transform.position != ui_page_tr[0])
        {
            ui_page[1].transform.position = ui_page_tr[0];
            // Main and Bookmark trade slots, and HowTo stays in slot 2.
            ui_page[0].transform.position = ui_page_tr[1];
            ui_page[2].transform.position = ui_page_tr[2];

            serversSp.spriteName = "Servers_off";
            bookmarkSp.spriteName = "Bookmarks";
            howtoSp.spriteName = "How to_off";
        }
    }

    public void ChangePageTest3()
    {
        // This method leaves n_point unchanged, so a later ClosePage returns to whichever of the
        // first two pages was last chosen.
        if (ui_page[2].transform.position != ui_page_tr[0])
        {
            ui_page[2].transform.position = ui_page_tr[0];
            ui_page[0].transform.position = ui_page_tr[2];
            ui_page[1].transform.position = ui_page_tr[1];

            serversSp.spriteName = "Servers_off";
            bookmarkSp.spriteName = "Bookmarks_off";
            howtoSp.spriteName = "How to";
        }

    }

}
