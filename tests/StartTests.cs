/*
 * Runs the game with no server through boot, the title, the quit popup and the terms popup, and
 * checks the printed output and the prefs saved in the run's home.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>Boot, the title and its quit popup, the terms (through the example host, as typed).</summary>
public class StartTests
{
	[Fact]
	public void BootShowsTheTitleAndSavesTheDeviceDefaults()
	{
		string home = GameProcess.NewHome();
		// Only waits are typed: after 5 s the title is showing.
		string output = GameProcess.Run(home, "wait 5\nscreen\nwait 0.5\nscreen\n");
		Assert.Contains("loading prefab - INTRO", output);
		Assert.Contains("change prefab - LOAD", output);
		Assert.Contains("Load(Clone)/_textCopyright: ⓒ2016 MOMO", output);
		Assert.Contains("Load(Clone)/buttonObj/Text: Touch to start", output);
		Assert.Contains("\"GraphicQuality\": 1", GameProcess.Prefs(home));
	}

	[Fact]
	public void EscapeOpensAndClosesTheQuitPopupAndItsQuitEndsTheProgram()
	{
		string output = GameProcess.Run(GameProcess.NewHome(),
			"wait 5\npress Escape\nscreen\npress Escape\nscreen\npress Escape\nsend PopupAppQuit OnOK\nscreen\n");
		// Splitting on the echoed command gives the output before the first screen, then one part
		// per screen.
		string[] screens = output.Split("> screen");
		Assert.Contains("_labelContent: Do you want to quit the game?", screens[1]);
		// Only the part before the next press counts, so the popup it reopens is not seen.
		Assert.DoesNotContain("_goPopupAppQuit", screens[2].Split("> press")[0]);
		Assert.Contains("Application.Quit", output);
		// Three parts mean the third screen command never ran, because the quit ended the program
		// first.
		Assert.Equal(3, screens.Length);
	}

	[Fact]
	public void KoreanFirstStartAsksForTheTermsOnce()
	{
		string home = GameProcess.NewHome();
		// The language comes from the GAME_LANGUAGE variable.
		var korean = new Dictionary<string, string> { ["GAME_LANGUAGE"] = "Korean" };
		string first = GameProcess.Run(home, "wait 5\nscreen\nsend PopupClause OnOK\nwait 1\n", korean);
		Assert.Contains("_goPopupClause(Clone)/_goContent_L/_lableTitle_L: 이용약관", first);
		Assert.DoesNotContain("_goContent_C", first);	// the English page
		Assert.Contains("\"CheckClause\": 1", GameProcess.Prefs(home));
		// Same home, so the saved CheckClause keeps the popup closed.
		string second = GameProcess.Run(home, "wait 5\nscreen\n", korean);
		Assert.DoesNotContain("_goPopupClause", second);
	}
}
