// Stand-in for the Unity engine's platform services (Debug, PlayerPrefs, Application, Screen, SystemInfo, Input, TouchScreenKeyboard, GUI, Caching), headless.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + Text(message)); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + Text(message)); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	// Kept in <persistentDataPath>/PlayerPrefs.json, read on first use and written on each change.
	public static class PlayerPrefs
	{
		static string _loadedFrom;
		static Dictionary<string, int> _ints;
		static Dictionary<string, string> _strings;

		class Store
		{
			public Dictionary<string, int> ints { get; set; }
			public Dictionary<string, string> strings { get; set; }
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static void Load()
		{
			string path = FilePath;
			if (_loadedFrom == path) return;
			_loadedFrom = path;
			Store store = null;
			if (File.Exists(path)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
			_ints = store?.ints ?? new Dictionary<string, int>();
			_strings = store?.strings ?? new Dictionary<string, string>();
		}

		internal static void Save()
		{
			Load();
			Store store = new Store { ints = _ints, strings = _strings };
			File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
		}

		static void Set<T>(Dictionary<string, T> into, string key, T value)
		{
			_ints.Remove(key);
			_strings.Remove(key);
			into[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Load(); Set(_ints, key, value); }
		public static void SetString(string key, string value) { Load(); Set(_strings, key, value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { Load(); int v; return _ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { Load(); string v; return _strings.TryGetValue(key, out v) ? v : defaultValue; }
	}

	public static class Application
	{
		public static string dataPath { get { return Path.Combine(EngineHost.RepoRoot, "Assets"); } }

		// $GAME_HOME, else ~/.obrorel-game; made when asked for.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_HOME");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".obrorel-game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// $GAME_LANGUAGE names a SystemLanguage; English when unset or unknown.
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				string value = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
				if (!string.IsNullOrEmpty(value) && Enum.TryParse(value.Trim(), true, out language)) return language;
				return SystemLanguage.English;
			}
		}

		/// <summary>
		/// Always reports Android, unlike Unity, which reports the platform the player actually
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }

		/// <summary>
		/// Only prints the address to the console; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			EngineHost.Quit();
		}
	}

	public static class Screen
	{
		static int _width = 1920;
		static int _height = 1080;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }

		// The display's own resolution, which SetResolution does not change.
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		/// <summary>
		/// The fullscreen argument is ignored here, while Unity also applies the fullscreen mode.
		/// The new size shows only in width and height, not in currentResolution.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			_width = width;
			_height = height;
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Both device strings are fixed in this stub; Unity reports the real device model and
		/// operating system.
		/// </summary>
		public static string deviceModel { get { return "Headless Device"; } }
		public static string operatingSystem { get { return "Android OS 8.0.0 / API-26"; } }
	}

	// Input comes only from the host (Host* members); the host calls HostEndFrame at the end of each frame.
	public static class Input
	{
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

		// No mouse and no touch screen: the host types keys.
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Vector3 mousePosition { get { return new Vector3(0f, 0f, 0f); } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		// Host API (stand-in only).
		public static void HostKeyDown(KeyCode key) { if (_held.Add(key)) _down.Add(key); }
		public static void HostKeyUp(KeyCode key) { if (_held.Remove(key)) _up.Add(key); }

		// Ends the frame: keys and buttons stay held, this frame's down / up flags are cleared.
		internal static void HostEndFrame()
		{
			_down.Clear();
			_up.Clear();
		}
	}

	public class TouchScreenKeyboard
	{
		// The keyboard last opened; the host types into it and sets done.
		public static TouchScreenKeyboard HostCurrent;

		public string text { get; set; }
		public bool done { get; set; }

		TouchScreenKeyboard(string text) { this.text = text; }

		/// <summary>
		/// Every argument but the initial text is ignored, and nothing is shown on screen. Unity
		/// opens the system keyboard with these options.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			HostCurrent = new TouchScreenKeyboard(text);
			return HostCurrent;
		}
	}

	public static class GUI
	{
		// Nothing is drawn: no button is ever clicked, no text is typed.
		public static bool Button(Rect position, string text) { return false; }
		public static string TextArea(Rect position, string text) { return text; }
	}

	public static class Caching
	{
		public static bool enabled { get; set; } = true;
		public static bool ready { get { return true; } }
	}
}
