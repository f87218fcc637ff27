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
	static readonly Assembly _game = typeof(MainSystemManager).Assembly;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = new UTF8Encoding(false);
		Console.InputEncoding = new UTF8Encoding(false);
		Start(args.Length > 0 ? args[0] : "Intro");
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			Command(line);
		}
		return 0;
	}

	/// <summary>Sets the scene table and builds the first scene.</summary>
	public static void Start(string firstScene)
	{
		EngineHost.SceneBuilder = BuildScene;
		foreach (string[] entry in SceneTable)
			if (char.IsDigit(entry[1][0])) EngineHost.ArrayLengths[entry[0]] = int.Parse(entry[1]);
			else EngineHost.FieldContents[entry[0]] = entry[1];
		BuildScene(firstScene);
	}

	/// <summary>
	/// The scene table, what the scenes and prefabs give ("Class.field"): the length of a serialized array, or the
	/// components of a GameObject field's object ("prefab:" when the field holds a prefab that is instantiated).
	/// </summary>
	static readonly string[][] SceneTable =
	{
		new[] { "MainSystemManager.arrayPrefab", "22" },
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
	};

	static Type T(string name) { return _game.GetType(name) ?? typeof(EngineHost).Assembly.GetType(name); }

	static GameObject Make(string name, params string[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (string c in components)
			if (T(c) != null) go.AddComponent(T(c));
		return go;
	}

	/// <summary>What the scenes of the build hold: one object per class, named after it.</summary>
	public static void BuildScene(string scene)
	{
		var roots = new List<GameObject>();
		if (scene == "ObroRel0.1ver")
		{
			foreach (string name in new[] { "PopupManager", "CNetwork", "BGManager", "EffectSound", "Indicator", "Mask", "GameCenter",
				"BillingAction", "AudioAction", "FaceBookAction", "AdMob", "MultiPlayAction", "TouchAction", "LifeCycle", "NativeManager" })
				roots.Add(Make(name, name));
			roots.Add(Make("BGMAudio", "BGM"));
			roots.Add(Make("FPS", "FPSDisplay"));
			GameObject manager = Make("MainSystemManager", "MainSystemManager");
			MainSystemManager msm = manager.GetComponent<MainSystemManager>();
			msm.startPrefabIndex = MainSystemManager.PREFAB_INDEX.INTRO;
			msm.arrayPrefab = Prefabs();
			roots.Add(manager);
		}
		else
			roots.Add(Make(scene, scene));
		foreach (GameObject go in roots) go.SetActive(true);
	}

	/// <summary>One template per PREFAB_INDEX, in its order, holding that screen's root class.</summary>
	static GameObject[] Prefabs()
	{
		string[][] table =
		{
			new[] { "None" }, new[] { "CI", "CI" }, new[] { "Load", "Load", "LoadGauge" }, new[] { "Title" },
			new[] { "MainInfo", "MainInfo" }, new[] { "BottomInfo", "BottomInfo" }, new[] { "Album", "Album" },
			new[] { "Stage" }, new[] { "Arcade" }, new[] { "Battle" }, new[] { "Ready_Stage" }, new[] { "Ready_Arcade" },
			new[] { "Ready_Pk" }, new[] { "Ready_Toss" }, new[] { "Ready_Album", "Ready" }, new[] { "GameLoad", "GameLoad", "GameLoader" },
			new[] { "NoteGame", "NoteGame" }, new[] { "GameResult", "GameResult" }, new[] { "CardStore" }, new[] { "Popup" },
			new[] { "TutorialPopup" }, new[] { "LoginPopup" },
		};
		var prefabs = new GameObject[table.Length];
		for (int i = 0; i < table.Length; i++)
		{
			GameObject go = EngineHost.CreateAsset(table[i][0]);
			go.SetActive(false);
			foreach (string c in table[i].Skip(1))
				if (T(c) != null) go.AddComponent(T(c));
			prefabs[i] = go;
		}
		GameObject result = prefabs[(int)MainSystemManager.PREFAB_INDEX.RESULT];
		foreach (string child in new[] { "AlbumResult", "MultiResult" })
		{
			GameObject go = EngineHost.CreateAsset(child);
			if (T(child) != null) go.AddComponent(T(child));
			go.transform.SetParent(result.transform, false);
		}
		return prefabs;
	}

	/// <summary>One typed command: wait S, down K, up K, press K, type TEXT, send Type Method [arg], screen.</summary>
	public static void Command(string line)
	{
		string[] w = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		Console.WriteLine("> " + line.Trim());
		switch (w[0])
		{
			case "wait": EngineHost.Run(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
			case "down": Input.HostKeyDown(Key(w[1])); EngineHost.Step(); break;
			case "up": Input.HostKeyUp(Key(w[1])); EngineHost.Step(); break;
			case "press": Input.HostKeyDown(Key(w[1])); EngineHost.Step(); Input.HostKeyUp(Key(w[1])); EngineHost.Step(); break;
			case "type":
				if (TouchScreenKeyboard.HostCurrent != null)
				{
					TouchScreenKeyboard.HostCurrent.text = line.Trim().Length > 5 ? line.Trim().Substring(5) : "";
					TouchScreenKeyboard.HostCurrent.done = true;
				}
				EngineHost.Step();
				break;
			case "send": Send(w[1], w.Length > 2 ? w[2] : "", w.Length > 3 ? w[3] : null); break;
			case "screen": Screen(); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	/// <summary>What a tapped button does: call Method on each active instance of component Type.</summary>
	static void Send(string typeName, string method, string arg)
	{
		Type type = T(typeName);
		var targets = type == null ? new UnityEngine.Object[0] : UnityEngine.Object.FindObjectsOfType(type);
		if (targets.Length == 0) { Console.WriteLine("send: no active " + typeName); return; }
		foreach (Component c in targets.OfType<Component>())
		{
			MethodInfo m = null;
			for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == method).OrderBy(x => Math.Abs(x.GetParameters().Length - (arg == null ? 0 : 1))).FirstOrDefault();
			if (m == null) { Console.WriteLine("send: no method " + typeName + "." + method); return; }
			object[] a = m.GetParameters().Select(p => Arg(p.ParameterType, arg, c)).ToArray();
			try
			{
				object r = m.Invoke(c, a);
				if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (Exception e) { EngineHost.LogException(e); }
		}
	}

	static object Arg(Type type, string arg, Component c)
	{
		if (type == typeof(string)) return arg;
		if (type.IsEnum) return Enum.Parse(type, arg, true);
		if (type == typeof(int) || type == typeof(long) || type == typeof(float) || type == typeof(bool) || type == typeof(byte))
			return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
		if (typeof(Component).IsAssignableFrom(type)) return c.GetComponent(type);
		return null;
	}

	/// <summary>Prints the texts and sprite names of the active objects, by object path.</summary>
	static void Screen()
	{
		foreach (GameObject root in EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToArray())
			Print(root, root.name);
	}

	static void Print(GameObject go, string path)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			string text = null;
			if (c is TextMesh tm) text = tm.text;
			else if (c is UILabel ul) text = ul.text;
			else if (c is tk2dTextMesh tt) text = tt.text;
			else if (c is UnityEngine.UI.Text ut) text = ut.text;
			else if (c is tk2dBaseSprite sp && !string.IsNullOrEmpty(sp.spriteName)) text = "[sprite " + sp.spriteName + "]";
			else if (c is UISprite us && !string.IsNullOrEmpty(us.spriteName)) text = "[sprite " + us.spriteName + "]";
			if (!string.IsNullOrEmpty(text)) Console.WriteLine(path + ": " + text.Replace("\n", "\\n"));
		}
		foreach (Transform child in go.transform)
			if (child.gameObject.activeSelf) Print(child.gameObject, path + "/" + child.name);
	}
}
