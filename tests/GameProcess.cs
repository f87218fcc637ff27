using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using ServerStandIn;

/// <summary>Starts the program as the README does (the example host), types commands, returns what it printed; and what the tests share.</summary>
public static class GameProcess
{
	public const string OnlineLogin = "wait 5\nsend Load OnStart\nwait 3\n";
	public const string OfflineLogin = "wait 5\nsend Load OnOffLineConnect\nwait 3\n";

	/// <summary>The 3-key EASY chart of every song, all on time: a note each 0.5 s from 2 s on D J K, then D held from 8 s.</summary>
	public static readonly string[] AllOnTime =
		{ "2 press D", "2.5 press J", "3 press K", "3.5 press D", "4 press J", "4.5 press K", "5 press D", "5.5 press J", "6 press K", "6.5 press D", "7 press J", "7.5 press K", "8 down D", "9.6 up D" };

	public static string NewHome()
	{
		string home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		return home;
	}

	/// <summary>The device's storage from an earlier session: a profile written as the game writes it.</summary>
	public static string HomeWithProfile(Action<CustomInfo> change, string prefs = "")
	{
		string home = NewHome();
		var info = new CustomInfo { nickname = "Guest7", diamond = 20, disc = 5, list_skin = new List<int> { 0, 0, 0, 0, 0 } };
		change(info);
		File.WriteAllText(Path.Combine(home, "custom_info.json.txt"), O2Util.Encrypt(MomoJson.Stringify(info)));
		WritePrefs(home, "{ \"ints\": { " + prefs + "\"UITutorialComplete\": 1 } }");
		return home;
	}

	public static string RepoRoot([CallerFilePath] string here = "") { return Path.GetDirectoryName(Path.GetDirectoryName(here)); }

	public static string Prefs(string home) { return File.ReadAllText(Path.Combine(home, "PlayerPrefs.json")); }

	public static void WritePrefs(string home, string json) { File.WriteAllText(Path.Combine(home, "PlayerPrefs.json"), json); }

	/// <summary>What the n-th "screen" command printed.</summary>
	public static string Screen(string output, int n) { return output.Split("> screen")[n].Split("\n> ")[0]; }

	public static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>The server stand-in, in this process, on a free port.</summary>
	public static GameServer StartServer() { return new GameServer(FreePort()); }

	/// <summary>The environment of a game that logs in to the server, as the player given ("id|Nickname", the device's answer) or player1.</summary>
	public static Dictionary<string, string> Online(GameServer server, string player = null)
	{
		var env = new Dictionary<string, string> { ["GAME_SERVER"] = "http://127.0.0.1:" + server.Port };
		if (player != null) env["GAME_PLAYER"] = player;
		return env;
	}

	/// <summary>"T command" at T s after the music start (frame start; GameResume logs it), a key going down on that frame;
	/// frame is the frame count where these commands begin.</summary>
	public static string At(int frame, int start, params string[] timed)
	{
		var s = new StringBuilder();
		foreach (string[] w in timed.Select(t => t.Split(' ', 2)))
		{
			bool key = Regex.IsMatch(w[1], "^(press|down|up) ");
			int at = start + (int)Math.Round(double.Parse(w[0], CultureInfo.InvariantCulture) * 60) - (key ? 1 : 0);
			if (at > frame) s.Append(string.Format(CultureInfo.InvariantCulture, "wait {0:0.#####}\n", (at - frame) / 60.0));
			frame = Math.Max(frame, at) + (w[1].StartsWith("press") ? 2 : key ? 1 : 0);
			s.Append(w[1] + "\n");
		}
		return s.ToString();
	}

	static Process Start(string home, Dictionary<string, string> env, string scene)
	{
		string exe = Path.Combine(AppContext.BaseDirectory, "Example.dll");
		var psi = new ProcessStartInfo("dotnet", "\"" + exe + "\"" + (scene == null ? "" : " " + scene))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
			WorkingDirectory = RepoRoot(),
		};
		psi.Environment["GAME_HOME"] = home;
		psi.Environment["GAME_LANGUAGE"] = "English";
		psi.Environment.Remove("GAME_SERVER");
		if (env != null)
			foreach (var pair in env) psi.Environment[pair.Key] = pair.Value;
		return Process.Start(psi);
	}

	public static string Run(string home, string commands, Dictionary<string, string> env = null, string scene = null)
	{
		using (Process p = Start(home, env, scene))
		{
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(commands.Replace("\r", ""));
			p.StandardInput.Close();
			if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(output.IsCompleted ? output.Result : ""); }
			return output.Result;
		}
	}

	/// <summary>Types the first commands, waits until the program has run them, lets something happen elsewhere, then types the rest.</summary>
	public static string Run(string home, string first, Action between, string rest, Dictionary<string, string> env)
	{
		using (Process p = Start(home, env, null))
		{
			StringBuilder output = new StringBuilder();
			p.StandardInput.Write(first + "wait 0\n");
			p.StandardInput.Flush();
			for (string line; (line = p.StandardOutput.ReadLine()) != "> wait 0";)
				output.AppendLine(line ?? throw new EndOfStreamException(output.ToString()));
			between();
			p.StandardInput.Write(rest);
			p.StandardInput.Close();
			output.Append(p.StandardOutput.ReadToEnd());
			p.WaitForExit();
			return output.ToString();
		}
	}
}
