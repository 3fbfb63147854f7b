// The start: does the engine's part. Builds a scene in code, wires the inspector fields, then runs
// frames and reads commands (tap TARGET METHOD, key Escape, show) from standard input.
using System;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.Examples;
using UnityEngine;

Player.Build(args.FirstOrDefault());
Player.Frames();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
	Player.Command(line);
}

public static class Player
{
	static GameObject root;

	// "Main" is the SQLite viewer, "Rotator" the rotator; anything else the app.
	public static void Build(string scene)
	{
		Engine.Reset();
		if (scene == "Main") new GameObject("Main").AddComponent<Main>();
		else if (scene == "Rotator") new GameObject("Rotator").AddComponent<ActRotatorExample>();
		else App();
	}

	// A little over a second of game time, so that Invoke and coroutines finish.
	public static void Frames()
	{
		for (int i = 0; i < 70 && !Engine.quit; i++) Engine.Frame();
	}

	public static void Command(string line)
	{
		string command = line.Trim();
		string[] words = command.Split(' ');
		try
		{
			if (words[0] == "tap" && words.Length > 2) Tap(string.Join(" ", words[1..^1]), words[^1]);
			else if (command == "key Escape") Engine.key = KeyCode.Escape;
			else if (command == "show") Show();
			else Console.WriteLine("unknown command: " + line);
			Frames();
		}
		catch (Exception e)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message);
		}
	}

	// What an NGUI button does: the public METHOD of the first component that has it, on an active
	// object named TARGET or a label that shows TARGET.
	static void Tap(string target, string method)
	{
		var found = Engine.Objects().Where(g => g.name == target || g.GetComponent<UILabel>()?.text == target).ToList();
		Component c = found.SelectMany(g => g.components).FirstOrDefault(x => x.GetType().GetMethod(method, Type.EmptyTypes) != null);
		if (found.Count == 0) Console.WriteLine("no active object or label: " + target);
		else if (c == null) Console.WriteLine("no method " + method + " on " + target);
		else c.GetType().GetMethod(method, Type.EmptyTypes).Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
	}

	static void Show()
	{
		Console.WriteLine("Screen " + Screen.width + "x" + Screen.height);
		foreach (GameObject g in Engine.Objects())
		{
			int depth = 0;
			for (Transform t = g.transform.parent; t != null; t = t.parent) depth++;
			string shown = string.Join("; ", g.components.Select(c => c.ToString()).Where(s => s != ""));
			Console.WriteLine(new string(' ', depth * 2) + g.name + (shown == "" ? "" : ": " + shown.Replace("\n", "\\n")));
		}
		foreach (string text in Engine.drawn) Console.WriteLine("GUI: " + text.Replace("\n", "\\n"));
	}

	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.SetParent((parent ?? root).transform);
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	// The app's scene, built under an inactive root so that every Awake runs with its fields set.
	static void App()
	{
		root = new GameObject("UI Root");
		root.SetActive(false);

		var data = Add<DataManager>("-- DataManager --");
		var bookmarks = Add<BookmarkManager>("-- BookmarkManager --");
		var saveLoad = Add<SaveLoadManager>("-- SaveLoadManager --");
		Add<InAppManager>("-- InAppManager --").dataManager = data;
		Add<VungleSupportMgr>("-- VungleSupportMgr --");
		var cam = Add<Camera>("Camera");
		cam.gameObject.AddComponent<ResolutionCam>().m_camera = cam;

		var page = Obj("Panel(Page)");
		page.AddComponent<Animator>();
		var events = page.AddComponent<ButtonEvents>();
		foreach (string label in new[] { "Label(Server)", "Label(Description)", "Label(Status)", "Label(Uptime)", "Label(IP)", "Label(Port)", "Label(Version)", "Label(Capacity)" })
		{
			Add<UILabel>(label, page);
		}
		Add<UITextList>("Chat Area", page);
		Add<UITexture>("Sprite(Page_Banner)", page);
		bookmarks.bookmark = Add<UISprite>("Sprite(Bookmark)", page);
		bookmarks.bookmark.spriteName = "bookmark_off";

		// The three pages at three positions, the main page on screen.
		var servers = Add<CListViewTest>("Scroll View(Servers)", Obj("Panel(Main_Page)"));
		var bookmarkPage = Obj("Panel(Bookmark_Page)");
		bookmarkPage.transform.position = new Vector3(2, 0, 0);
		var bookmarkList = Add<ListBookmarkTest>("Scroll View(Bookmarks)", bookmarkPage);
		Obj("Panel(HowTo_Page)").transform.position = new Vector3(4, 0, 0);
		servers.m_ListView = List(servers.gameObject);
		bookmarkList.m_ListView = List(bookmarkList.gameObject);

		var tapBar = Obj("Panel(TapBar)", null, false);
		events.serversSp = Add<UISprite>("Sprite(Servers)", tapBar);
		events.bookmarkSp = Add<UISprite>("Sprite(Bookmarks)", tapBar);
		events.howtoSp = Add<UISprite>("Sprite(HowTo)", tapBar);
		events.serversSp.spriteName = "Servers";
		events.bookmarkSp.spriteName = "Bookmarks_off";
		events.howtoSp.spriteName = "How to_off";

		data.popupPanel = Obj("Panel(Popup)", null, false);
		data.fiveBt = Obj("Button(Five)", data.popupPanel);
		data.fiftyBt = Obj("Button(Fifty)", data.popupPanel);
		data.showBt = Obj("Button(Show)", data.popupPanel);
		data.connectPopupPanel = Obj("Panel(ConnectPopup)", null, false);
		data.noTouchArea = Obj("NoTouchArea", null, false);
		data.pageBackBtn = Obj("Button(PageBack)", null, false);
		data.tapBarPanel = tapBar;
		data.mainScrollFrame = servers.gameObject.AddComponent<UIPanel>();
		data.bookmarkManager = bookmarks;
		data.listViewTest = servers;
		data.buttonEvents = events;
		events.dataManager = data;
		bookmarks.dataManager = data;
		bookmarks.listBookmark = bookmarkList;
		servers.dataManager = data;
		servers.saveLoadManager = saveLoad;
		bookmarkList.dataManager = data;
		bookmarkList.bookmarkManager = bookmarks;
		bookmarkList.saveLoadManager = saveLoad;

		root.SetActive(true);
	}

	// A list view with its row template: the item, a button above the name label, and the label
	// that ServerInfo sits on.
	static CUIListView List(GameObject list)
	{
		var item = Add<CListViewTestItem>("Item", list, false);
		var button = Obj("Button", item.gameObject);
		button.AddComponent<ButtonImage>();
		item.m_Label = Add<UILabel>("Name", button);
		item.m_Label.gameObject.AddComponent<ServerInfo>();
		item.m_country = Add<UILabel>("Country", item.gameObject);
		item.m_capacity = Add<UILabel>("Capacity", item.gameObject);
		item.m_status = Add<UILabel>("Status", item.gameObject);
		item.m_texture = Add<UITexture>("Banner", item.gameObject);
		var view = list.AddComponent<CUIListView>();
		view.m_ItemTemplate = item.gameObject;
		return view;
	}
}
