/*
 * Loads server listings from a bundled SQLite database into parallel string lists and a texture
 * array, and drives the list view, the purchase popup and page navigation around them. Awake keeps
 * one persistent instance, subscribes AddAllList to the purchase event and calls GetCount, which
 * picks a row limit from stored purchase keys and passes it through GetData to GetServerInfo.
 * GetServerInfo rebuilds every list in row order, so index i names the same server in each list
 * and in image_array. Add5List and AddAllList raise the limit and reload. YieldAddList then waits
 * frame by frame until the list size reaches the limit before it closes the popup and reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.IO;

public class DataManager : MonoBehaviour {

	public static DataManager instance;
	
	public BookmarkManager bookmarkManager;
	public CListViewTest listViewTest;
	public ButtonEvents buttonEvents;
	public string selectCurrent;
	public GameObject loading_view;
	public int limitNum;
	public GameObject noTouchArea;
	public GameObject pageBackBtn;

	/* slideBar */
	public UISlider uiSlider;
	private float slideBarValue = 0.0f;
	float limitNormalize = 0.0f;
	float progressValue = 0f;

	int progressNum = 0;
	int copyprogressNum = 0;
	int compareProgressNum = 0;
	int skipSubtractNum = 0;
	public int data_count;
	/* Popup View */
	public UIPanel mainScrollFrame;
	public GameObject popupPanel;
	public GameObject fiveBt;
	public GameObject fiftyBt;
	public GameObject showBt;
	public int clickCount;

	public GameObject tapBarPanel;
	public GameObject connectPopupPanel;
	public int max_data_count = 868;
	public int n_point;

	private string description;

	void Awake()
	{
		// Forces a 2:3 portrait fullscreen resolution with height = width*3/2; for example, width
		// 720 gives height 1080.
		Screen.SetResolution(Screen.width, (Screen.width*3)/2, true);
		Application.targetFrameRate = 60;

        //if instance doesn't already have a value.
        if (instance != null && instance != this)
        {
            //if another instance already exists, it destroys itself.
            Destroy(this.gameObject);
        }
        else
        {
            //the first instance remains through the scenes.
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

		GameBillingManagerExample.AddAllPurchase += AddAllList;

		GetCount();

        AppLovinInit();
	}

    void AppLovinInit()
    {
        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        AppLovin.InitializeSdk();
        AppLovin.PreloadInterstitial();
    }

	void GetCount()
	{
		// Default limit is 20 rows and FIVEP raises it to 70. ALLP is checked last, so it
		// overrides both with max_data_count (868 unless set in the inspector).
		data_count = 20;

		if(ObscuredPrefs.HasKey("FIVEP")) {
			fiveBt.SetActive(false);
			data_count = 70;
		}
		if(ObscuredPrefs.HasKey("ALLP")) {
			showBt.SetActive(false);
			mainScrollFrame.bottomAnchor.absolute = 80;
			data_count = max_data_count;
		}

		GetData(data_count);

	}

	public void GetData(int _limit)
	{
		// limitNum is read by GetServerInfo as the SQL row limit and by YieldAddList as the target
		// count, so it must be set before the reload.
		limitNum = _limit;
		GetServerInfo();
		bookmarkManager.AddListCollection();
	}

	public List<string> servername_list = new List<string>(); 
	public List<string> description_list = new List<string>(); 
	public List<string> country_list = new List<string>(); 
	public List<string> imagename_list = new List<string>(); 
	public List<string> ip_list = new List<string>(); 
	public List<string> playercount_list = new List<string>(); 
	public List<string> port_list = new List<string>(); 
	public List<string> status_list = new List<string>(); 
	public List<string> uptime_list = new List<string>(); 
	public List<string> version_list = new List<string>(); 
	public string queryClassName = "ServerDataTest";

	DataTable _data;

	void GetServerInfo()
	{
		RSC.Load("Textures");

		string database_dir = Application.persistentDataPath + "/MServerData.db";

		// On first run the database is copied from a Resources TextAsset to a real file path for
		// the SQLite open call. Later runs reuse that copy and never overwrite it.
		if (!File.Exists(database_dir)) {
			TextAsset bindata = Resources.Load("MServerData.db") as TextAsset;
			File.WriteAllBytes(database_dir, bindata.bytes);
		}

		SqliteDatabase sqlDB = new SqliteDatabase();

		sqlDB.Open(database_dir);
		_data = sqlDB.ExecuteQuery("select * from ZSERVERDATA LIMIT " + limitNum);
		sqlDB.Close();

		// Every call clears and refills the lists, so a higher limit rebuilds them from row 0
		// rather than appending.
		servername_list.Clear();
		description_list.Clear();
		country_list.Clear();
		imagename_list.Clear();
		status_list.Clear();
		uptime_list.Clear();
		ip_list.Clear();
		port_list.Clear();
		version_list.Clear();
		playercount_list.Clear();

		for( int i = 0; i < _data.Rows.Count; i++ ) {
			DataRow r = _data.Rows[i];

			servername_list.Add(r["ZSERVERNAME"].ToString());
			description_list.Add(r["ZSERVER_DESCRIPTION"].ToString());
			country_list.Add(r["ZCOUNTRY"].ToString());

			// Only the first extension found among .png, .jpg and .jpeg is stripped, so
			// "castle.png" becomes "castle". A name with none of them is kept as it is.
			if(r["ZUNITYIMAGENAME"].ToString().Contains(".png")) {
				imagename_list.Add(r["ZUNITYIMAGENAME"].ToString().Replace(".png", string.Empty));
			}
			else if(r["ZUNITYIMAGENAME"].ToString().Contains(".jpg")) {
				imagename_list.Add(r["ZUNITYIMAGENAME"].ToString().Replace(".jpg", string.Empty));
			}
			else {
				imagename_list.Add(r["ZUNITYIMAGENAME"].ToString().Replace(".jpeg", string.Empty));
			}

			ip_list.Add(r["ZIP"].ToString());
			playercount_list.Add(r["ZPLAYERCOUNT"].ToString());
			port_list.Add(r["ZPORT"].ToString());
			status_list.Add(r["ZSTATUS"].ToString());
			uptime_list.Add(r["ZUPTIME"].ToString());
			version_list.Add(r["ZVERSION"].ToString());
		}


		// image_array is indexed in step with imagename_list, so image_array[i] is the banner for
		// servername_list[i]. ServerInfo.GetMyImage relies on this.
		image_array = new Texture[imagename_list.Count];
		for (int i = 0; i < imagename_list.Count; i++) {
			image_array[i] = RSC.Get(imagename_list[i]);
		}

		// The list view starts only after all lists are filled, since it reads them by index.
		listViewTest.StartListView();

		tapBarPanel.SetActive(true);

	}

	public Texture[] image_array;

	/// <summary>
	/// Buttons for purchases already stored are hidden first; FIFTYP hides both the five and fifty
	/// buttons. The popup's visibility is then flipped.
	/// </summary>
	public void OnOffPopupView () {
		if(ObscuredPrefs.HasKey("FIVEP")) {
			fiveBt.SetActive(false);
		}
		if(ObscuredPrefs.HasKey("FIFTYP")) {
			fiveBt.SetActive(false);
			fiftyBt.SetActive(false);
		}
		if(ObscuredPrefs.HasKey("ALLP")) {
			showBt.SetActive(false);
			mainScrollFrame.bottomAnchor.absolute = 80;
		}
		
		if (popupPanel.activeSelf) {
			popupPanel.SetActive(false);
		} else {
			popupPanel.SetActive(true);
		}
	}

	int addListNum;
	public void Add5List()
	{
		// Adds 50 rows on top of the current limit, so 20 becomes 70. addListNum keeps the 50 for
		// the message in YieldAddList.
		limitNum += 50;
		addListNum = 50;

		GetServerInfo();
		listViewTest.ListRefresh();
		StartCoroutine("YieldAddList");
	}
	
	public void AddAllList()
	{
		// addListNum is left unchanged here. When ALLP is stored, YieldAddList shows "All Servers
		// Added" and does not read it.
		limitNum = max_data_count;
		GetServerInfo();
		listViewTest.ListRefresh();
		StartCoroutine("YieldAddList");

	}

	/// <summary>
	/// Started by its string name, so renaming this method breaks both StartCoroutine calls.
	/// noTouchArea blocks input until the list count equals limitNum.
	/// </summary>
	IEnumerator YieldAddList()
	{
		noTouchArea.SetActive(true);
		
		while (true) 
		{
			yield return null;

			if(servername_list.Count == limitNum) {
				// OnOffPopupView flips visibility, so this hides the popup only when it is
				// currently shown.
				OnOffPopupView(); // off
				noTouchArea.SetActive(false);

				// The message depends on the stored keys: with neither ALLP nor FIVEP it is
				// "Purchase Success"; with FIVEP but no FIFTYP it is "Ad Watched"; with both it is
				// "Purchase Success"; with ALLP it is "All Servers Added".
				if(!ObscuredPrefs.HasKey("ALLP")) {
					if(!ObscuredPrefs.HasKey("FIVEP")) {
						AndroidMessage.Create("Purchase Success", addListNum.ToString() + " Servers Added");
					} else if(!ObscuredPrefs.HasKey("FIFTYP")) {
						AndroidMessage.Create("Ad Watched", addListNum.ToString() + " Servers Added");
					} else {
						AndroidMessage.Create("Purchase Success", addListNum.ToString() + " Servers Added");
					}

				} else {
					AndroidMessage.Create("Purchase Success", "All Servers Added");
				}

				break;
			}
		}
	}

	public void OnOffConnectPopup () {
		if (connectPopupPanel.activeSelf) {
			connectPopupPanel.SetActive(false);
		} else {
			connectPopupPanel.SetActive(true);
		}
	}

	public void RateUs()
	{
		Application.OpenURL("http://store-link.example/rate");
	}
	
	public void HowtoConnect()
	{
		// Closes the connect popup and the current page, switches to the third page, then shows
		// the back button that OnClickBackPage hides again.
		OnOffConnectPopup ();
		buttonEvents.ClosePage ();
		buttonEvents.ChangePageTest3 ();
		pageBackBtn.SetActive (true);
	}
	
	public void ViewTutorials()
	{

	}
	// 페이지 돌아가기
	public delegate void BackToPageDelegate();
	/// <summary>
	/// Static storage lets ServerInfo instances subscribe without a reference to this object. The
	/// custom add and remove keep invocation private to this class.
	/// </summary>
	private static BackToPageDelegate backToPage;

	public static event BackToPageDelegate BackToPage
	{
		add { backToPage += value; }
		remove { backToPage -= value; }
	}

	/// <summary>
	/// Calls every subscriber of BackToPage; with no subscribers backToPage is null and the call throws.
	/// </summary>
	public void OnClickBackPage()
	{
		backToPage();
		pageBackBtn.SetActive (false);
	}

	
	void Update () {
		// The Escape key, which is the back button on Android, quits the app.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
}
