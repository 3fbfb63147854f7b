/*
 * Runs the whole app through the console player as a user would, checking widget texts, sprite
 * names, positions and captured console output. Each test builds the app scene on a fresh
 * temporary data folder, then sends the same tap and key commands that the player reads from
 * standard input. Calling Start again rebuilds the scene on the same data folder, so only what was
 * written to disk, through ObscuredPrefs or the database, survives it. Tests run one at a time
 * because the engine, the screen size, the billing answer and the console writer are static and
 * shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the app as the start builds it, on a fresh data folder, and taps as a user would.
public class AppTests : IDisposable
{
	/// <summary>
	/// Collects everything written to the console, Debug.Log included, so tests can assert on log
	/// lines such as the billing and dialog messages.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public AppTests()
	{
		// A new GUID folder per test keeps the copied database and saved prefs from leaking
		// between tests; Dispose deletes it afterwards.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "server-list-tests", Guid.NewGuid().ToString());
		// This flag is static, so a test that bought everything would leave later tests paid
		// unless it is reset here.
		GameBillingManagerExample.answersPaid = false;
		Console.SetOut(output);
		Start();
	}

	public void Dispose() => Directory.Delete(Application.persistentDataPath, true);

	// A start, or a restart on the same data folder.
	static void Start(string scene = null)
	{
		// This static outlives Engine.Reset, so it is cleared before every build, restarts
		// included.
		DataManager.instance = null;
		Player.Build(scene);
		Player.Frames();
	}

	static DataManager Data => DataManager.instance;
	static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
	static string Text(string name) => Find<UILabel>(name).text;
	static Vector3 Position(string name) => GameObject.Find(name).transform.position;
	static bool PageOpen => Find<Animator>("Panel(Page)").GetBool("openPage");

	/// <summary>
	/// Only active children count: the row template Item was built inactive and stays a child of
	/// the list, so it is skipped while its active clones are kept.
	/// </summary>
	static CListViewTestItem[] Rows(string list) => GameObject.Find(list).transform.children
		.Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<CListViewTestItem>()).ToArray();

	static string[] Names(string list) => Rows(list).Select(r => r.m_Label.text).ToArray();

	static void BuyAll()
	{
		GameBillingManagerExample.answersPaid = true;
		// Command takes the last word as the method and joins the rest, so the target here is the
		// object named -- InAppManager --.
		Player.Command("tap -- InAppManager -- PremiumAllPurchase");
	}

	[Fact]
	public void LaunchListsTwentyServersWithTheirBanners()
	{
		CListViewTestItem[] rows = Rows("Scroll View(Servers)");
		Assert.Equal(20, rows.Length);
		Assert.Equal(("Rusty Coast", "Canada", "Capacity : 50", "Offline\n94.1% Uptime", "banner2"),
			(rows[1].m_Label.text, rows[1].m_country.text, rows[1].m_capacity.text, rows[1].m_status.text, rows[1].m_texture.mainTexture.name));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "MServerData.db")));
		Assert.True(Data.tapBarPanel.activeSelf);
		// The 720 by 1280 default fails this check (720 * 3 / 2 = 1080), so it passes only once
		// the start has set a 2:3 resolution, and the camera aspect must match it.
		Assert.Equal(Screen.width * 3 / 2, Screen.height);
		Assert.Equal(2f / 3, Find<Camera>("Camera").aspect);
		Assert.Contains("Billing: connected", output.ToString());
		Assert.Contains("AppLovin: initialised", output.ToString());
		Assert.Contains("Vungle: initialised", output.ToString());
	}

	[Fact]
	public void SelectingAServerFillsAndOpensTheDetailPage()
	{
		// The target matches the row's Name label by its text, and MatchInfo is taken from the
		// first component on a matching object that has that method.
		Player.Command("tap Rusty Coast MatchInfo");

		Assert.Equal("Rusty Coast", Text("Label(Server)"));
		Assert.Equal("Status \n[b]Offline[/b]", Text("Label(Status)"));
		Assert.Equal("Uptime \n[b]94.1%[/b]", Text("Label(Uptime)"));
		Assert.Equal("IP \n[b]192.0.2.192[/b]", Text("Label(IP)"));
		Assert.Equal("Port \n[b]26763[/b]", Text("Label(Port)"));
		Assert.Equal("Version \n[b]1.2.2[/b]", Text("Label(Version)"));
		Assert.Equal("Capacity \n[b]50[/b]", Text("Label(Capacity)"));
		Assert.Equal("Rusty Coast is a friendly role-play server hosted in Canada.", Find<UITextList>("Chat Area").ToString());
		Assert.Equal("banner2", Find<UITexture>("Sprite(Page_Banner)").mainTexture.name);
		Assert.Equal("bookmark_off", Find<UISprite>("Sprite(Bookmark)").spriteName);
		Assert.True(PageOpen);
	}

	[Fact]
	public void BookmarksToggleBothWaysAndAreKeptInServerListOrder()
	{
		foreach (string server in new[] { "Rusty Coast", "Ivory Meadow" })
		{
			Player.Command("tap " + server + " MatchInfo");
			Player.Command("tap -- BookmarkManager -- OnOffBookmark");
		}
		Assert.Equal("bookmark_on", Find<UISprite>("Sprite(Bookmark)").spriteName);
		Assert.Equal(new[] { "Rusty Coast", "Ivory Meadow" }, Names("Scroll View(Bookmarks)"));
		CListViewTestItem row = Rows("Scroll View(Bookmarks)")[0];
		Assert.Equal(("Canada", "Capacity : 50", "banner2"), (row.m_country.text, row.m_capacity.text, row.m_texture.mainTexture.name));

		Start();
		Assert.Equal(new[] { "Ivory Meadow", "Rusty Coast" }, Names("Scroll View(Bookmarks)"));
		// Ivory Meadow now labels a row in both lists; Objects yields the main page before the
		// bookmark page, so the tap reaches the server list's row.
		Player.Command("tap Ivory Meadow MatchInfo");
		Assert.Equal("bookmark_on", Find<UISprite>("Sprite(Bookmark)").spriteName);
		Player.Command("tap -- BookmarkManager -- OnOffBookmark");
		Assert.Equal("bookmark_off", Find<UISprite>("Sprite(Bookmark)").spriteName);
		Assert.Equal(new[] { "Rusty Coast" }, Names("Scroll View(Bookmarks)"));
		// The key is the server name with bookmark appended, so Ivory Meadow gives Ivory
		// Meadowbookmark; turning the bookmark off removes the key entirely.
		Assert.False(ObscuredPrefs.HasKey("Ivory Meadowbookmark"));
	}

	[Fact]
	public void PagesSwapIntoTheOnScreenSlotAndClosingReturnsToTheLastList()
	{
		// The main page starts at the origin and the others at x 2 and 4, so a page at this
		// position is the one on screen.
		Vector3 onScreen = Position("Panel(Main_Page)");
		Player.Command("tap Panel(Page) ChangePageTest2");
		Assert.Equal(onScreen, Position("Panel(Bookmark_Page)"));
		Assert.Equal("Bookmarks", Find<UISprite>("Sprite(Bookmarks)").spriteName);
		Assert.Equal("Servers_off", Find<UISprite>("Sprite(Servers)").spriteName);

		Player.Command("tap Panel(Page) ChangePageTest3");
		Player.Command("tap Panel(Page) OpenPage");
		Assert.Equal(onScreen, Position("Panel(HowTo_Page)"));
		Assert.Equal("How to", Find<UISprite>("Sprite(HowTo)").spriteName);
		Assert.True(PageOpen);

		// Closing after HowTo was opened from the bookmarks tab brings back the bookmark page, not
		// HowTo.
		Player.Command("tap Panel(Page) ClosePage");
		Assert.False(PageOpen);
		Assert.Equal(onScreen, Position("Panel(Bookmark_Page)"));

		Player.Command("tap Panel(Page) ChangePageTest1");
		Player.Command("tap Panel(Page) ChangePageTest3");
		Player.Command("tap Panel(Page) ClosePage");
		Assert.Equal(onScreen, Position("Panel(Main_Page)"));
		Assert.Equal("Servers", Find<UISprite>("Sprite(Servers)").spriteName);
	}

	[Fact]
	public void PopupsToggleAndHowToConnectComesBackToTheDetailPage()
	{
		Player.Command("tap -- DataManager -- OnOffPopupView");
		Assert.True(Data.popupPanel.activeSelf);
		Player.Command("tap -- DataManager -- OnOffPopupView");
		Assert.False(Data.popupPanel.activeSelf);

		Player.Command("tap Ivory Meadow MatchInfo");
		Player.Command("tap -- DataManager -- OnOffConnectPopup");
		Assert.True(Data.connectPopupPanel.activeSelf);
		Player.Command("tap -- DataManager -- HowtoConnect");
		Assert.False(Data.connectPopupPanel.activeSelf);
		Assert.False(PageOpen);
		Assert.Equal(Position("Panel(HowTo_Page)"), Find<ButtonEvents>("Panel(Page)").ui_page_tr[0]);
		Assert.True(Data.pageBackBtn.activeSelf);

		Player.Command("tap -- DataManager -- OnClickBackPage");
		Assert.True(PageOpen);
		Assert.False(Data.pageBackBtn.activeSelf);
	}

	[Fact]
	public void WatchingAnAdAddsFiftyServersForGood()
	{
		Player.Command("tap -- DataManager -- OnOffPopupView");
		Player.Command("tap -- InAppManager -- Premium5Purchase");

		// Command runs 70 frames after the tap, enough for the ad's finish callback to fire; the
		// 20 starting rows plus 50 make 70.
		Assert.Equal(70, Names("Scroll View(Servers)").Length);
		Assert.True(ObscuredPrefs.HasKey("FIVEP"));
		Assert.False(Data.popupPanel.activeSelf);
		Assert.False(Data.noTouchArea.activeSelf);
		Assert.Contains("Dialog: Ad Watched / 50 Servers Added", output.ToString());

		Start();
		Assert.Equal(70, Names("Scroll View(Servers)").Length);
		Assert.False(Data.fiveBt.activeSelf);
	}

	[Fact]
	public void AllServersAreAddedOnlyWhenTheStoreAnswersPaid()
	{
		Player.Command("tap -- DataManager -- OnOffPopupView");
		Player.Command("tap -- InAppManager -- PremiumAllPurchase");
		Assert.False(ObscuredPrefs.HasKey("ALLP"));
		Assert.Equal(20, Names("Scroll View(Servers)").Length);
		Assert.True(Data.popupPanel.activeSelf);

		BuyAll();
		Assert.Equal(868, Names("Scroll View(Servers)").Length);
		Assert.False(Data.popupPanel.activeSelf);
		Assert.Contains("Dialog: Purchase Success / All Servers Added", output.ToString());

		Start();
		Assert.Equal(868, Names("Scroll View(Servers)").Length);
		Assert.False(Data.showBt.activeSelf);
		Assert.Equal(80, Data.mainScrollFrame.bottomAnchor.absolute);
	}

	[Fact]
	public void RateUsOpensTheStoreAddress()
	{
		Player.Command("tap -- DataManager -- RateUs");
		Assert.Contains("OpenURL http://store-link.example/rate", output.ToString());
	}

	[Fact]
	public void BackKeyQuits()
	{
		Player.Command("key Escape");
		// Engine.Frame clears the key at the end of each frame, so the app must react within the
		// first frame that Command runs.
		Assert.True(Engine.quit);
	}

	[Fact]
	public void SqliteViewerDrawsThePetRows()
	{
		Start("Main");
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "eng.db")));
		// Engine.drawn is cleared every frame, so this counts only the texts drawn by the last
		// frame's OnGUI.
		Assert.Equal(4, Engine.drawn.Count);
		Assert.Equal("2\n dog\n a loyal pet\n 7\n 30", Engine.drawn[1]);
	}

	[Fact]
	public void RotatorTurnsAtSpeedDegreesASecond()
	{
		Start("Rotator");
		// 70 frames of 1/60 second make 70/60 seconds, so at 5 degrees a second the angle is about
		// 5.833, compared to 3 decimals.
		Assert.Equal(5f * 70 / 60, GameObject.Find("Rotator").transform.eulerAngles.y, 3);
	}

	[Fact]
	public void ASavedBannerIsShownAtItsOwnSizeInPlaceOfTheBundledOne()
	{
		Find<SaveLoadManager>("-- SaveLoadManager --").SaveTextureToFile(new Texture2D(100, 50), "Rusty Coast");
		Player.Command("tap Rusty Coast MatchInfo");
		Texture banner = Find<UITexture>("Sprite(Page_Banner)").mainTexture;
		Assert.Equal((100, 50), (banner.width, banner.height));
		Player.Command("tap Rusty Coast MatchInfo");
		// A second selection keeps the very same texture object rather than loading the saved
		// banner again.
		Assert.Same(banner, Find<UITexture>("Sprite(Page_Banner)").mainTexture);

		Start();
		Assert.Equal(100, Rows("Scroll View(Servers)")[1].m_texture.mainTexture.width);
		Player.Command("tap -- SaveLoadManager -- RemoveTextureFiles");
		Start();
		// With the saved file removed, a restart falls back to the bundled banner.
		Assert.Equal("banner2", Rows("Scroll View(Servers)")[1].m_texture.mainTexture.name);
	}

	[Fact]
	public void HiddenIntReadsBackUnderARandomOffset()
	{
		var hidden = new HiddenInt(5);
		hidden.Value = 42;
		Assert.Equal(42, hidden.Value);
		// Reads the private field directly: the number it holds must differ from the 42 read back.
		Assert.NotEqual(42, typeof(HiddenInt).GetField("_value", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hidden));
	}

	[Fact]
	public void TheDatabaseIsCopiedOnlyWhenTheDataFolderHasNone()
	{
		// Edits the copy in the data folder; if a restart copied the bundled database again, the
		// edit would be lost and this test would fail.
		using (var db = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, "MServerData.db")))
		{
			db.Open();
			SqliteCommand update = db.CreateCommand();
			update.CommandText = "UPDATE ZSERVERDATA SET ZCOUNTRY = $country";
			update.Parameters.AddWithValue("$country", "Nowhere");
			update.ExecuteNonQuery();
		}
		Start();
		Assert.Equal("Nowhere", Rows("Scroll View(Servers)")[0].m_country.text);
	}

	[Fact]
	public void ANameThatMatchesNoServerLeavesTheBannerEmpty()
	{
		var banner = Find<UITexture>("Sprite(Page_Banner)");
		ServerInfo info = Find<ServerInfo>("Name");
		info.GetMyImage("Rusty Coast", banner);
		Assert.NotNull(banner.mainTexture);
		info.GetMyImage("No Such Server", banner);
		// A name with no match clears the banner rather than leaving the previous texture.
		Assert.Null(banner.mainTexture);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void EveryFifthSelectionShowsAnInterstitialUnlessAllIsBought(bool allBought)
	{
		// Output collects over the whole test, so the purchase's own lines are included too; only
		// the fifth selection may add an interstitial line.
		if (allBought) BuyAll();
		for (int i = 0; i < 4; i++) Player.Command("tap Rusty Coast MatchInfo");
		Assert.DoesNotContain("interstitial shown", output.ToString());
		Player.Command("tap Rusty Coast MatchInfo");
		Assert.Equal(!allBought, output.ToString().Contains("interstitial shown"));
	}
}
