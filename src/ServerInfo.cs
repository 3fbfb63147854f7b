/*
 * Fills the shared detail page for the server whose name is this object's UILabel text, reading
 * the parallel lists held by DataManager. Awake finds the managers and labels by scene object name
 * and subscribes to DataManager.BackToPage, which OnDestroy removes. MatchInfo counts clicks on
 * the shared DataManager, writes the matching server's fields into the labels, refreshes bookmark
 * state, loads the banner and opens the page. The banner comes from a saved file when one exists,
 * and otherwise from DataManager.image_array.
 */
using UnityEngine;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;

public class ServerInfo : MonoBehaviour {

	public UITextList textList;
	public ButtonImage myButtonImage;

	DataManager dataManager;
	ButtonEvents buttonEvents;
	BookmarkManager bookmarkManager;
	SaveLoadManager saveLoadManager;
	UITexture pageTexture;

	public string myServerName;
	
	public UILabel myServer;
	public UILabel myDescription;
	public UILabel myStatus;
	public UILabel myUptime;
	public UILabel myVersion;
	public UILabel myCapacity;
	public UILabel myIp;
	public UILabel myPort;

	void Awake () {
		// GameObject.Find only sees active objects, so each named object must be active at Awake,
		// or the GetComponent call on null throws.
		myButtonImage = GetComponentInParent<ButtonImage>();
		textList = GameObject.Find("Chat Area").GetComponent<UITextList>();
		dataManager = GameObject.Find("-- DataManager --").GetComponent<DataManager>();
		bookmarkManager = GameObject.Find("-- BookmarkManager --").GetComponent<BookmarkManager>();
		buttonEvents = GameObject.Find("Panel(Page)").GetComponent<ButtonEvents>();
		saveLoadManager = GameObject.Find("-- SaveLoadManager --").GetComponent<SaveLoadManager>();
		pageTexture = GameObject.Find("Sprite(Page_Banner)").GetComponent<UITexture>();

		myServer = GameObject.Find("Label(Server)").GetComponent<UILabel>();
		myDescription = GameObject.Find("Label(Description)").GetComponent<UILabel>();
		myStatus = GameObject.Find("Label(Status)").GetComponent<UILabel>();
		myUptime = GameObject.Find("Label(Uptime)").GetComponent<UILabel>();
		myIp = GameObject.Find("Label(IP)").GetComponent<UILabel>();
		myPort = GameObject.Find("Label(Port)").GetComponent<UILabel>();
		myVersion = GameObject.Find("Label(Version)").GetComponent<UILabel>();
		myCapacity = GameObject.Find("Label(Capacity)").GetComponent<UILabel>();

		// Subscribes through a static event; OnDestroy removes the handler.
		DataManager.BackToPage += BackToPage;
	}

	void OnDestroy () {
		DataManager.BackToPage -= BackToPage;
	}

	public void MatchInfo () {
		
		// The counter lives on DataManager, so it is shared by every ServerInfo. Clicks 5, 10, 15
		// and so on trigger the ad path.
		dataManager.clickCount++;
		if(dataManager.clickCount % 5 == 0 ) {
			FreeLoadingPage();
		}

		myServerName = GetComponent<UILabel>().text;
		myServer.text = myServerName;
		dataManager.selectCurrent = myServerName;
		
		// The loop does not break and clears textList on each match, so with duplicate names the
		// last match fills the page. Values are wrapped in bold tags for the labels.
		for (int i = 0; i < dataManager.servername_list.Count; i++) {
			if(myServerName == dataManager.servername_list[i]) {
				textList.Clear();
				textList.scrollValue = 0.0f;
				textList.Add(dataManager.description_list[i]);
				myStatus.text = "Status \n[b]" + dataManager.status_list[i] + "[/b]";
				myUptime.text = "Uptime \n[b]" + dataManager.uptime_list[i] + "[/b]";
				myIp.text = "IP \n[b]" + dataManager.ip_list[i] + "[/b]";
				myPort.text = "Port \n[b]" + dataManager.port_list[i] + "[/b]";
				myVersion.text = "Version \n[b]" + dataManager.version_list[i] + "[/b]";
				myCapacity.text = "Capacity \n[b]" + dataManager.playercount_list[i] + "[/b]";
			}
		}

		bookmarkManager.CheckBookmarkList();
		LoadBannerImage(myServerName);
		OpenPage ();
	}

	/// <summary>
	/// Turns the input blocker on for one second, then the method invoked by name shows the
	/// interstitial and turns the blocker off. With ALLP stored, nothing happens.
	/// </summary>
	void FreeLoadingPage () {

		if(!ObscuredPrefs.HasKey("ALLP")) {
			dataManager.noTouchArea.SetActive(true);
			Invoke("OnPlayAdmobInterstitial", 1.0f);
		}
	}

	void OnPlayAdmobInterstitial () {
		AppLovin.ShowInterstitial();
		dataManager.noTouchArea.SetActive(false);
	}

	public void OpenPage () {
		buttonEvents.OpenPage ();
	}
	
	public void BackToPage () {
		buttonEvents.OpenPage ();
	}

	void LoadBannerImage (string _name) {
		
		// The saved file name replaces "/" with "_" so it stays a single file under
		// persistentDataPath; "A/B" becomes "A_B". LoadTextureFromFile is given the raw name.
		if(File.Exists(Application.persistentDataPath + "/" + _name.Replace("/", "_")))	// 만약 받은 이미지가 있다면 로드해서 보여줌
		{
			saveLoadManager.LoadTextureFromFile(_name);
			pageTexture.mainTexture = saveLoadManager.loaded_texture;
		}
		else
		{
			GetMyImage(_name, pageTexture);
		}
	}

	public void GetMyImage (string _name, UITexture _txr) {
		// The texture is cleared first, so it stays empty when no name matches. With duplicate
		// names, the last match wins.
		_txr.mainTexture = null;
		for (int i = 0; i < dataManager.limitNum; i++) {
			if(_name == dataManager.servername_list[i]) {
				_txr.mainTexture = dataManager.image_array[i];
			}
		}
	}

}
