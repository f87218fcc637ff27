using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>Starts the program as the README does (the example host), types commands, returns what it printed.</summary>
public static class GameProcess
{
	public static string NewHome()
	{
		string home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		return home;
	}

	static string RepoRoot([CallerFilePath] string here = "") { return Path.GetDirectoryName(Path.GetDirectoryName(here)); }

	public static string Run(string home, string commands, Dictionary<string, string> env = null, string scene = null)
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
		using (Process p = Process.Start(psi))
		{
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(commands.Replace("\r", ""));
			p.StandardInput.Close();
			if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(output.IsCompleted ? output.Result : ""); }
			return output.Result;
		}
	}
}
