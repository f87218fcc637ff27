// The start: the host's part of the game (what the engine, the scenes and the device would do), and no more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The game's own assembly. FindType searches it first, so a name in the tables resolves to a
	/// game class before any class of EngineHost's assembly.
	/// </summary>
	static readonly Assembly _game = typeof(MainSystemManager).Assembly;

	// libfaketime in the machine's multiarch folder (/usr/lib/<architecture>-linux-gnu/faketime), whatever the architecture.
	static readonly string FakeTime = Directory.Exists("/usr/lib") ? Directory.GetDirectories("/usr/lib").Select(d => Path.Combine(d, "faketime", "libfaketime.so.1")).FirstOrDefault(File.Exists) : null;

	/// <summary>
	/// Returns the child's exit code when it relaunches under the device clock. Otherwise it builds
	/// the first scene (args[0], or "Intro") and hands each input line to Command until "quit", the
	/// end of input or EngineHost.QuitRequested.
	/// </summary>
	public static int Main(string[] args)
	{
		// The variable marks the child: WithDeviceClock sets it, so the child skips this branch
		// and the relaunch happens at most once. Without libfaketime the game runs here on the
		// real clock.
		if (Environment.GetEnvironmentVariable("FAKETIME_TIMESTAMP_FILE") == null && FakeTime != null)
			return WithDeviceClock(args);
		// UTF-8 without a byte-order mark both ways, so non-ASCII texts such as the Korean labels
		// pass through the pipes unchanged and no BOM bytes lead the output.
		Console.OutputEncoding = new UTF8Encoding(false);
		Console.InputEncoding = new UTF8Encoding(false);
		Start(args.Length > 0 ? args[0] : "Intro");
		string line;
		// QuitRequested is tested before each read, so a quit the game asks for during a command
		// ends the loop without waiting for another line.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// "quit" ends the session only as the whole line, spaces aside; Command never receives
			// it.
			if (line.Trim() == "quit") break;
			Command(line);
		}
		return 0;
	}

	/// <summary>
	/// Runs the game again as a child whose wall clock (DateTime.Now) follows the game clock, as a device's would while
	/// frames run without sleeping: libfaketime shifts the clock by the offset the engine writes to a file.
	/// </summary>
	static int WithDeviceClock(string[] args)
	{
		// "+0" means no shift, so the child starts on the real time until the offset is first
		// rewritten.
		string clock = Path.GetTempFileName();
		File.WriteAllText(clock, "+0");
		string[] command = Environment.GetCommandLineArgs();
		var psi = new System.Diagnostics.ProcessStartInfo(Environment.ProcessPath) { UseShellExecute = false };
		// Under the dotnet host, ProcessPath is the dotnet executable and GetCommandLineArgs()[0]
		// is the program's assembly, so that path must come first; a native executable takes the
		// arguments directly.
		if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet") psi.ArgumentList.Add(command[0]);
		foreach (string a in args) psi.ArgumentList.Add(a);
		// LD_PRELOAD loads libfaketime into the child. FAKETIME_NO_CACHE makes it reread the file
		// on every clock call, so each new offset takes effect at once. DONT_FAKE_MONOTONIC leaves
		// the monotonic clock real, so only the wall clock moves.
		psi.Environment["LD_PRELOAD"] = FakeTime;
		psi.Environment["FAKETIME_TIMESTAMP_FILE"] = clock;
		psi.Environment["FAKETIME_NO_CACHE"] = "1";
		psi.Environment["DONT_FAKE_MONOTONIC"] = "1";
		using (var child = System.Diagnostics.Process.Start(psi))
		{
			// The child reads the file for its whole run, so it is deleted only after the child
			// exits.
			child.WaitForExit();
			File.Delete(clock);
			return child.ExitCode;
		}
	}

	/// <summary>Sets the scene table and builds the first scene.</summary>
	public static void Start(string firstScene)
	{
		// Gives EngineHost the builder for later scene loads; it is set before any scene exists.
		EngineHost.SceneBuilder = BuildScene;
		// A value starting with a digit is an array length, e.g. "BGManager.bgs", "4" gives
		// ArrayLengths["BGManager.bgs"] = 4. Any other value, such as "prefab:PopupBase,UIPanel",
		// is stored verbatim as the field's contents. Path entries like "Result/AlbumResult" land
		// here too, and Prefabs applies them. A repeated key keeps its last value.
		foreach (string[] entry in SceneTable)
			if (char.IsDigit(entry[1][0])) EngineHost.ArrayLengths[entry[0]] = int.Parse(entry[1]);
			else EngineHost.FieldContents[entry[0]] = entry[1];
		// Each part gets "parent:" plus the panel's object field, e.g. "SettingPopup.BackMusic_ON"
		// becomes "parent:boxes0". Because this runs after the scene table, it replaces any table
		// contents stored under the same key.
		foreach (string[] panel in Panels)
			foreach (string part in panel.Skip(2)) EngineHost.FieldContents[panel[0] + "." + part] = "parent:" + panel[1];
		// The first scene is built only once both tables are filled, because building it creates
		// the game's components.
		BuildScene(firstScene);
	}

	/// <summary>
	/// The scene table, what the scenes and prefabs give ("Class.field"): the length of a serialized array, or the
	/// components of a GameObject field's object ("prefab:" when the field holds a prefab that is instantiated,
	/// "active:" when the scene holds that object active); "Screen/child/path" -> the components of that child of a screen's template ("inactive": held inactive);
	/// a game-class field's own child: "inactive" and/or "name:X" (its name in the prefab, last); a GameObject field's object
	/// also "name:X", "parent:P" (under child P), "text:T" (the text of the part listed before it) and "child:C" (the parts after it are on C, an inactive child); a number for an int field.
	/// </summary>
	static readonly string[][] SceneTable =
	{
		new[] { "BGManager.bgs", "4" },
		new[] { "PopupManager._goPopupBase", "prefab:PopupBase,UIPanel" },
		new[] { "PopupManager._goPopupPrice", "prefab:PopupPrice,UIPanel" },
		new[] { "PopupManager._goPopupInput", "prefab:PopupInput,UIPanel" },
		new[] { "PopupManager._goPopupImage", "prefab:PopupImage,UIPanel" },
		new[] { "PopupManager._goPopupClause", "prefab:PopupClause,UIPanel" },
		new[] { "PopupManager._goPopupAppQuit", "prefab:PopupAppQuit,UIPanel" },
		new[] { "PopupManager._goPopupMusicianInfo", "prefab:PopupMusicianInfo,UIPanel" },
		new[] { "PopupManager._goPopupMusicianInfoMyRoom", "prefab:PopupMusicianInfo,UIPanel" },
		new[] { "PopupManager._goPopupInfo", "prefab:PopupInfo,UIPanel" },
		// main screens
		new[] { "MainInfo.texts", "4" },
		new[] { "MainInfo.settingPopup", "inactive" },
		new[] { "SettingPopup.boxes", "3" },
		new[] { "SettingPopup.boxes2", "LanguageBox" },
		new[] { "SettingPopup.tapSprite", "3" },
		new[] { "SettingPopup.tapText", "3" },
		new[] { "SettingPopup.Graphic_text", "3" },
		new[] { "SettingPopup.gamecenterIcon", "2" },
		new[] { "SettingPopup._goHelpPage", "4" },
		new[] { "SettingPopup._goHelpPage0", "parent:_goHelp,UnityEngine.TextMesh,text:[help page 1]" },
		new[] { "SettingPopup._goHelpPage1", "parent:_goHelp,UnityEngine.TextMesh,text:[help page 2]" },
		new[] { "SettingPopup._goHelpPage2", "parent:_goHelp,UnityEngine.TextMesh,text:[help page 3]" },
		new[] { "SettingPopup._goHelpPage3", "parent:_goHelp,UnityEngine.TextMesh,text:[help page 4]" },
		new[] { "BottomInfo.equalizers", "4" },
		new[] { "BottomInfo.homeEqualizers", "4" },
		new[] { "Album.TapBT", "3" },
		new[] { "Album.TapBT_Text", "3" },
		new[] { "Album._arrApplySkin", "5" },
		new[] { "Album._uiTutorial", "UITutorial" },
		new[] { "UITutorial.TutorialList", "9" },
		new[] { "UITutorial.TutorialList0", "active:" },
		new[] { "UITutorial.TutorialList8", "name:Skin" },
		new[] { "UITutorial.text_Arr", "8" },
		new[] { "UITutorial.text_Arr0", "parent:TutorialList0" },
		new[] { "UITutorial.text_Arr1", "parent:TutorialList1" },
		new[] { "UITutorial.text_Arr2", "parent:TutorialList2" },
		new[] { "UITutorial.text_Arr3", "parent:TutorialList3" },
		new[] { "UITutorial.text_Arr4", "parent:TutorialList4" },
		new[] { "UITutorial.text_Arr5", "parent:TutorialList5" },
		new[] { "UITutorial.text_Arr6", "parent:TutorialList6" },
		new[] { "UITutorial.text_Arr7", "parent:TutorialList7" },
		new[] { "UITutorial.goShop_text", "parent:TutorialList7" },
		new[] { "DiskController.disks", "4" },
		new[] { "DiskController.modeCount", "3" },
		new[] { "KeyEffect.keyTextures", "3" },
		new[] { "PopupMultiPlay.difficulty_text", "3" },
		new[] { "AlbumSongBox._goNew", "UnityEngine.TextMesh,text:NEW" },
		new[] { "AlbumSongBox._goLock", "UnityEngine.TextMesh,text:LOCK" },
		new[] { "AlbumSongBox._goBuy", "UnityEngine.TextMesh,text:BUY" },
		new[] { "ChargePopup.buttons", "5" },
		new[] { "ChargePopup.texts", "4" },
		new[] { "ChargePopup.purchaseBoxes", "6" },
		new[] { "BGM.arrayClip", "2" },
		new[] { "EffectSound.arrayClip", "21" },
		// play
		new[] { "Result/AlbumResult", "inactive,AlbumResult" }, new[] { "Result/MultiResult", "inactive,MultiResult" },	// the game turns on the one it shows (Init)
		new[] { "Ready_Album/ReadyAnimation/SongInfo", "SongInfoUI" }, new[] { "Ready_Album/ReadyAnimation/Rank", "RankUI" }, new[] { "Ready_Album/ReadyAnimation/Graph", "GraphUI" },
		new[] { "RankUI.ranks", "5" }, new[] { "Graph.pointObj", "5" }, new[] { "Graph.lineObj", "4" },
		new[] { "RankUI.ranks0", "active:" }, new[] { "RankUI.ranks1", "active:" }, new[] { "RankUI.ranks2", "active:" }, new[] { "RankUI.ranks3", "active:" }, new[] { "RankUI.ranks4", "active:" },
		new[] { "Music.bpms", "10" },
		new[] { "Music.bpms0", "UnityEngine.TextMesh,text:[bpm bar]" }, new[] { "Music.bpms1", "UnityEngine.TextMesh,text:[bpm bar]" }, new[] { "Music.bpms2", "UnityEngine.TextMesh,text:[bpm bar]" }, new[] { "Music.bpms3", "UnityEngine.TextMesh,text:[bpm bar]" }, new[] { "Music.bpms4", "UnityEngine.TextMesh,text:[bpm bar]" }, new[] { "Music.bpms5", "UnityEngine.TextMesh,text:[bpm bar]" }, new[] { "Music.bpms6", "UnityEngine.TextMesh,text:[bpm bar]" }, new[] { "Music.bpms7", "UnityEngine.TextMesh,text:[bpm bar]" }, new[] { "Music.bpms8", "UnityEngine.TextMesh,text:[bpm bar]" }, new[] { "Music.bpms9", "UnityEngine.TextMesh,text:[bpm bar]" },
		new[] { "Graph.pointObj0", "UnityEngine.TextMesh,text:[point]" }, new[] { "Graph.pointObj1", "UnityEngine.TextMesh,text:[point]" }, new[] { "Graph.pointObj2", "UnityEngine.TextMesh,text:[point]" }, new[] { "Graph.pointObj3", "UnityEngine.TextMesh,text:[point]" }, new[] { "Graph.pointObj4", "UnityEngine.TextMesh,text:[point]" },
		new[] { "GameLoad.circles", "2" }, new[] { "NoteGame.autoTrack", "7" }, new[] { "NoteGame.feverAnimations", "4" }, new[] { "NoteGame.noteSprites", "5" },
		new[] { "NoteGame.pausePopup", "PausePopup" }, new[] { "NoteGame.failPopup", "inactive" },
		new[] { "NoteGame.scoreNumber", "name:scoreNumber" }, new[] { "AlbumResult.texts", "7" },
		new[] { "PopupBuyMusic.music", "name:music" },
		new[] { "NoteGame.tutorial", "UnityEngine.TextMesh,text:[first game tutorial]" }, new[] { "NoteGame.readyObject", "UnityEngine.TextMesh,text:[ready 3 2 1]" },
		new[] { "PausePopup._goNoteSpeed", "active:" }, new[] { "PausePopup._goBtnPlayAgain", "active:" }, new[] { "PausePopup._goBtnResume", "active:" }, new[] { "PausePopup._goBtnQuit", "active:" },
		new[] { "FailPopup._goPlayAgain", "active:" }, new[] { "FailPopup._goQuit", "active:" },
		// the tutorials of songs 1001 and 1243 on the ready screen: a page a text
		new[] { "Ready.readyUITutorial", "inactive" }, new[] { "Ready.consumableItemTutorial", "inactive" },
		new[] { "ReadyUITutorial.TutorialList", "9" }, new[] { "ReadyUITutorial.TutorialList0", "active:" }, new[] { "ReadyUITutorial.text_List", "9" },
		new[] { "ReadyUITutorial.text_List0", "parent:TutorialList0" }, new[] { "ReadyUITutorial.text_List1", "parent:TutorialList1" }, new[] { "ReadyUITutorial.text_List2", "parent:TutorialList2" }, new[] { "ReadyUITutorial.text_List3", "parent:TutorialList3" }, new[] { "ReadyUITutorial.text_List4", "parent:TutorialList4" }, new[] { "ReadyUITutorial.text_List5", "parent:TutorialList5" }, new[] { "ReadyUITutorial.text_List6", "parent:TutorialList6" }, new[] { "ReadyUITutorial.text_List7", "parent:TutorialList7" }, new[] { "ReadyUITutorial.text_List8", "parent:TutorialList8" },
		new[] { "ConsumableItemTutorial.TutorialList", "7" }, new[] { "ConsumableItemTutorial.TutorialList0", "active:" }, new[] { "ConsumableItemTutorial.text_List", "7" },
		new[] { "ConsumableItemTutorial.text_List0", "parent:TutorialList0" }, new[] { "ConsumableItemTutorial.text_List1", "parent:TutorialList1" }, new[] { "ConsumableItemTutorial.text_List2", "parent:TutorialList2" }, new[] { "ConsumableItemTutorial.text_List3", "parent:TutorialList3" }, new[] { "ConsumableItemTutorial.text_List4", "parent:TutorialList4" }, new[] { "ConsumableItemTutorial.text_List5", "parent:TutorialList5" }, new[] { "ConsumableItemTutorial.text_List6", "parent:TutorialList6" },
		// shop
		new[] { "PopupManager._goPopupVipInfo", "prefab:PopupVipInfo,UIPanel" },
		new[] { "MainInfo.chargePopup", "inactive,name:ChargePopup" }, new[] { "ChargePopup.freeDiaPopup", "name:FreeDiaPopup" },
		new[] { "EventPopup.purchaseBoxes", "3" },
		new[] { "Ready_Album/ConsumableItem", "ConsumableItem" },
		new[] { "ConsumableItem.item_life", "UnityEngine.TextMesh,text:ON" }, new[] { "ConsumableItem.item_perfect", "UnityEngine.TextMesh,text:ON" },
		new[] { "NoteGame.consumable_life", "parent:consumable_item,UnityEngine.TextMesh,text:[life item]" }, new[] { "NoteGame.consumable_perfect", "parent:consumable_item,UnityEngine.TextMesh,text:[perfect item]" },
		// versus
		new[] { "PopupMultiPlay.cost_sprite", "3" }, new[] { "PopupMultiPlay.cost_text", "3" },
		new[] { "PopupMultiPlay.diskEffect", "3" },
		new[] { "GameLoad.multi_falg_sprite", "2" }, new[] { "GameLoad.multi_tiers_sprite", "2" },
		new[] { "GameLoad.multi_nicname", "2" }, new[] { "GameLoad.winpoint_text", "2" },
		new[] { "NoteGame.multiScoreText", "2" }, new[] { "NoteGame.multiRankText", "2" },
		new[] { "NoteGame.multiFalgSprite", "2" }, new[] { "NoteGame.multiTiersSprite", "2" },
		new[] { "NoteGame.multiScoreText0", "parent:multiObj,text:0" }, new[] { "NoteGame.multiScoreText1", "parent:multiObj,text:0" },
		new[] { "NoteGame.multiRankText0", "parent:multiObj" }, new[] { "NoteGame.multiRankText1", "parent:multiObj" },
		new[] { "NoteGame._multiLosePopup", "inactive" },
		new[] { "MultiResult.flagSprites", "2" }, new[] { "MultiResult.scoreTexts", "2" },
		new[] { "MultiResult.gradeAnimations", "2" }, new[] { "MultiResult.gradeSprites", "2" },
		new[] { "MultiResult.allComboAnimations", "2" }, new[] { "MultiResult.nickNameTexts", "2" },
		new[] { "MultiResult.winPointTexts", "2" }, new[] { "MultiResult.tiersSprites", "2" },
		// notices, preview, boast
		new[] { "Notice.Tab_Arr", "3" }, new[] { "Notice.movePageBugtton_Obj", "UnityEngine.TextMesh,text:[< page >]" },
		new[] { "Notice.Tab_Arr0", "UnityEngine.TextMesh,text:[tab 1],child:ON,UnityEngine.TextMesh,text:[on]" }, new[] { "Notice.Tab_Arr1", "UnityEngine.TextMesh,text:[tab 2],child:ON,UnityEngine.TextMesh,text:[on]" }, new[] { "Notice.Tab_Arr2", "UnityEngine.TextMesh,text:[tab 3],child:ON,UnityEngine.TextMesh,text:[on]" },
		new[] { "Music.downLoadButton", "UnityEngine.TextMesh,text:[preview download]" },
		new[] { "Notice.sprite_Obj", "active:" },
		new[] { "MainInfo/Tip", "Tip" },
		new[] { "GraphUI.graphScreenShot", "inactive" }, new[] { "GraphScreenShot.music", "name:music" }, new[] { "Ready_Album/FacebookBoastPopup", "FacebookBoastPopup" },
	};

	/// <summary>The parts of a tab or panel, under the object the game shows and hides: { class, that object's field, the parts' fields }.</summary>
	static readonly string[][] Panels =
	{
		new[] { "SettingPopup", "boxes0", "BackMusic_ON", "BackMusic_OFF", "BackMusic_ON_text", "BackMusic_OFF_text", "_textBGM", "_textEffectSound",
			"NoticeAlarm_ON", "NoticeAlarm_OFF", "NoticeAlarm_ON_text", "NoticeAlarm_OFF_text", "syncButton", "curSyncText", "minSyncText", "maxSyncText" },
		new[] { "SettingPopup", "boxes1", "Graphic_text0", "Graphic_text1", "Graphic_text2", "GraphicQuality_LOW", "GraphicQuality_MEDIUM", "GraphicQuality_HIGH",
			"GraphicQuality_LOW_text", "GraphicQuality_MEDIUM_text", "GraphicQuality_HIGH_text", "GraphicEffect_ON", "GraphicEffect_OFF", "GraphicEffect_ON_text",
			"GraphicEffect_OFF_text", "ScreenRotation_ON", "ScreenRotation_OFF", "ScreenRotation_ON_text", "ScreenRotation_OFF_text" },
		new[] { "SettingPopup", "boxes2", "versionText", "idText", "_textGameCenterLogin", "_textFacebookLogin", "_goBtnGameExit", "reviewButton", "gamecenterIcon0", "gamecenterIcon1" },
		new[] { "ChargePopup", "contentsBG", "purchaseBoxes0", "purchaseBoxes1", "purchaseBoxes2", "purchaseBoxes3", "purchaseBoxes4", "purchaseBoxes5" },
		new[] { "PopupClause", "_goContent_L", "_lableTitle_L", "_labelContent_L", "_labelNextPage_L" },
		new[] { "PopupClause", "_goContent_R", "_lableTitle_R", "_labelContent_R", "_labelNextPage_R" },
		new[] { "PopupClause", "_goContent_C", "_lableTitle_C", "_labelContent_C", "_labelNextPage_C" },
	};

	/// <summary>
	/// Returns null when neither assembly has the name.
	/// </summary>
	static Type FindType(string name) { return _game.GetType(name) ?? typeof(EngineHost).Assembly.GetType(name); }

	/// <summary>
	/// The new object is left inactive by Holding; whoever makes it decides when it wakes.
	/// </summary>
	static GameObject Make(string name, params string[] components) { return Holding(new GameObject(name), components); }

	/// <summary>The object, inactive, with those components.</summary>
	static GameObject Holding(GameObject go, IEnumerable<string> components)
	{
		// Deactivating first keeps every component's startup code from running until all
		// components are on the object and the caller activates it.
		go.SetActive(false);
		foreach (string c in components) go.AddComponent(FindType(c));
		return go;
	}

	/// <summary>What the scenes of the build hold: one object per class, named after it.</summary>
	public static void BuildScene(string scene)
	{
		// Every object made here is collected, so all of them can be activated together at the
		// end.
		var roots = new List<GameObject>();
		// The "ObroRel0.1ver" scene gets the fixed set of managers, each an object named after its
		// one component. Any other scene name gets one object holding the class of that name.
		if (scene == "ObroRel0.1ver")
		{
			foreach (string name in new[] { "PopupManager", "CNetwork", "BGManager", "EffectSound", "Indicator", "Mask", "GameCenter",
				"BillingAction", "AudioAction", "FaceBookAction", "AdMob", "MultiPlayAction", "TouchAction", "LifeCycle", "NativeManager" })
				roots.Add(Make(name, name));
			// The music player: the AudioSource plus BGM on one object, which the screen prints as
			// "BGMAudio: [sound ...]".
			roots.Add(Make("BGMAudio", "UnityEngine.AudioSource", "BGM"));
			roots[roots.Count - 1].GetComponent<AudioSource>().loop = true;	// the music source loops
			roots.Add(Make("FPS", "FPSDisplay"));
			GameObject manager = Make("MainSystemManager", "MainSystemManager");
			MainSystemManager msm = manager.GetComponent<MainSystemManager>();
			// The manager starts with the INTRO template and indexes the templates from Prefabs by
			// PREFAB_INDEX.
			msm.startPrefabIndex = MainSystemManager.PREFAB_INDEX.INTRO;
			msm.arrayPrefab = Prefabs();
			roots.Add(manager);
		}
		else
			roots.Add(Make(scene, scene));
		if (scene == "CameraMove") roots.Add(Make("Point"));	// the object the camera follows
		// Activation comes last, so each root's startup code can already find the others.
		foreach (GameObject go in roots) go.SetActive(true);
	}

	/// <summary>One template per PREFAB_INDEX, in its order, holding that screen's root class.</summary>
	static GameObject[] Prefabs()
	{
		// Each row is a template name followed by its components. The array index is the
		// PREFAB_INDEX value, so rows must stay in the enum's order. A row with only a name, such
		// as "Stage", gives an empty template. "Ready_Album" holds Ready, and "Result" holds
		// GameResult.
		string[][] table =
		{
			new[] { "None" }, new[] { "CI", "CI" }, new[] { "Load", "Load", "LoadGauge" }, new[] { "Title" },
			new[] { "MainInfo", "MainInfo" }, new[] { "BottomInfo", "BottomInfo" }, new[] { "Album", "Album" },
			new[] { "Stage" }, new[] { "Arcade" }, new[] { "Battle" }, new[] { "Ready_Stage" }, new[] { "Ready_Arcade" },
			new[] { "Ready_Pk" }, new[] { "Ready_Toss" }, new[] { "Ready_Album", "Ready" }, new[] { "GameLoad", "GameLoad", "GameLoader" },
			new[] { "NoteGame", "NoteGame" }, new[] { "Result", "GameResult" }, new[] { "CardStore" }, new[] { "Popup" },
			new[] { "TutorialPopup" }, new[] { "LoginPopup" },
		};
		var prefabs = new GameObject[table.Length];
		// The child paths looked up below must already exist in the objects CreateAsset returns.
		for (int i = 0; i < table.Length; i++) prefabs[i] = Holding(EngineHost.CreateAsset(table[i][0]), table[i].Skip(1));
		// Only table entries with a "/" in the key are handled here: the part before the first "/"
		// names a template, and the rest is a child path in it.
		foreach (string[] entry in SceneTable.Where(e => e[0].Contains('/')))
		{
			// Splits at the first "/" only, e.g. "Ready_Album/ReadyAnimation/SongInfo" gives
			// "Ready_Album" and "ReadyAnimation/SongInfo".
			string[] path = entry[0].Split('/', 2);
			GameObject child = prefabs.First(p => p.name == path[0]).transform.Find(path[1]).gameObject;
			// Items apply in order: "inactive" deactivates the child, and anything else is added
			// as a component. For example, "inactive,AlbumResult" deactivates Result/AlbumResult
			// and then adds AlbumResult.
			foreach (string c in entry[1].Split(','))
				if (c == "inactive") child.SetActive(false);
				else child.AddComponent(FindType(c));
		}
		return prefabs;
	}

	/// <summary>One typed command: wait S, down K, up K, press K, type TEXT, send Type Method [arg], screen.</summary>
	public static void Command(string line)
	{
		// Splitting into at most four words keeps the last one whole: "send Album SetDiff 1" gives
		// send, Album, SetDiff, 1, while "send X M a b" passes "a b" as the argument. Removing
		// empty entries keeps repeated spaces from making empty words.
		string[] w = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and "#" lines are skipped without echo. Every other line is echoed after ">
		// ", so each command's output follows its own line.
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		Console.WriteLine("> " + line.Trim());
		switch (w[0])
		{
			// The invariant culture makes "0.5" parse the same under any locale.
			case "wait": EngineHost.Run(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
			// Each key change is followed by one frame so the game sees it.
			case "down": Input.HostKeyDown(Key(w[1])); EngineHost.Step(); break;
			case "up": Input.HostKeyUp(Key(w[1])); EngineHost.Step(); break;
			// The press puts the key's down and up in separate frames.
			case "press": Input.HostKeyDown(Key(w[1])); EngineHost.Step(); Input.HostKeyUp(Key(w[1])); EngineHost.Step(); break;
			case "type":
				// Without an open keyboard, "type" only runs one frame.
				if (TouchScreenKeyboard.HostCurrent != null)
				{
					// Everything after "type " is the text, e.g. "type BRIDE" gives "BRIDE". A
					// bare "type" gives an empty text, and setting done closes the keyboard with
					// it.
					TouchScreenKeyboard.HostCurrent.text = line.Trim().Length > 5 ? line.Trim().Substring(5) : "";
					TouchScreenKeyboard.HostCurrent.done = true;
				}
				EngineHost.Step();
				break;
			// The method is empty when missing, and the argument is null when missing.
			case "send": Send(w[1], w.Length > 2 ? w[2] : "", w.Length > 3 ? w[3] : null); break;
			case "screen": Screen(); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>
	/// Case-insensitive, so "escape" and "Escape" both work; an unknown key name throws.
	/// </summary>
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	/// <summary>What a tapped button does: call Method on each active instance of component Type.</summary>
	static void Send(string typeName, string method, string arg)
	{
		// The part after "@" is a GameObject.Find path.
		string[] at = typeName.Split('@', 2);	// "Type@path": only the one on the object at that path
		Type type = FindType(at[0]);
		// An unknown type gives no targets, so it ends with the "no active" message.
		var targets = type == null ? new UnityEngine.Object[0] : UnityEngine.Object.FindObjectsOfType(type);
		// Only components on the object at that path are kept.
		if (at.Length > 1) targets = targets.OfType<Component>().Where(c => c.gameObject == GameObject.Find(at[1])).ToArray();
		if (targets.Length == 0) { Console.WriteLine("send: no active " + typeName); return; }
		// Targets are called in turn. The first one without the method prints the message and
		// stops the loop, so the later targets are not called.
		foreach (MonoBehaviour mb in targets.OfType<MonoBehaviour>())
			if (!EngineHost.CallMethod(mb, method, arg)) { Console.WriteLine("send: no method " + typeName + "." + method); return; }
	}

	/// <summary>Prints the texts, sprite names, playing sounds and cameras of the active objects, by object path.</summary>
	static void Screen()
	{
		// The display size is printed first, so a change of graphics quality shows up in the dump.
		Console.WriteLine("[display " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + "]");
		// Only active roots are printed, each path starting at the root's name. ToArray takes a
		// snapshot of the list first.
		foreach (GameObject root in EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToArray())
			Print(root, root.name);
	}

	static void Print(GameObject go, string path)
	{
		// Each component yields at most one text, and the first matching branch wins. Sprites
		// count only with a name and sounds only while playing; a playing source without a clip
		// prints "[sound]".
		foreach (Component c in go.GetComponents<Component>())
		{
			string text = null;
			if (c is TextMesh tm) text = tm.text;
			else if (c is UILabel ul) text = ul.text;
			else if (c is tk2dTextMesh tt) text = tt.text;
			else if (c is UnityEngine.UI.Text ut) text = ut.text;
			else if (c is tk2dBaseSprite sp && !string.IsNullOrEmpty(sp.spriteName)) text = "[sprite " + sp.spriteName + "]";
			else if (c is UISprite us && !string.IsNullOrEmpty(us.spriteName)) text = "[sprite " + us.spriteName + "]";
			else if (c is AudioSource au && au.isPlaying) text = "[sound" + (au.clip != null ? " " + au.clip.name : "") + "]";
			else if (c is tk2dCamera cam) text = FormattableString.Invariant($"[camera {go.transform.position.x}, {go.transform.position.y}, {go.transform.position.z}, {cam.CameraSettings.orthographicPixelsPerMeter} pixels per meter]");
			// Newlines are escaped so each component stays on one output line of "path: text"; an
			// empty text prints nothing.
			if (!string.IsNullOrEmpty(text)) Console.WriteLine(path + ": " + text.Replace("\n", "\\n"));
		}
		// Only children active themselves are visited, so an inactive child hides its whole
		// subtree. Paths join with "/", e.g. "MainInfo(Clone)/texts0".
		foreach (Transform child in go.transform)
			if (child.gameObject.activeSelf) Print(child.gameObject, path + "/" + child.name);
	}
}
