/*
 * Runs the game through GameProcess with typed command scripts and checks what it prints and what
 * it saves. Each test starts from a home folder, either new or holding a prepared profile. The
 * script usually begins with the offline login, followed by the test's taps, waits and "screen"
 * dumps. GameProcess.Screen(output, n) picks out the nth dump, counting from 1 in script order.
 * Saved settings are read back with GameProcess.Prefs, and some tests run a second script on the
 * same home to check that a choice persists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Offline login and the main screens: album, discs, settings, language, tutorial (through the example host, as typed).</summary>
public class MainScreenTests
{
	/// <summary>
	/// Two seconds after the login, so the album is already built when the test's own commands run.
	/// </summary>
	const string Login = GameProcess.OfflineLogin + "wait 2\n";
	/// <summary>
	/// The path prefix of a song tile as Program.Print writes it; "Box + sprite: [sprite X]" ties
	/// song X to a tile.
	/// </summary>
	const string Box = "Album(Clone)/songBoxObj(Clone)/";

	[Fact]
	public void OfflineLoginMakesAnEncryptedGuestProfileAndShowsTheFirstDisc()
	{
		string home = GameProcess.NewHome();
		// A new home has no profile, so the login creates the guest profile this test inspects.
		string first = GameProcess.Run(home, Login + "screen\n");
		Assert.Contains("[Offlie Login]", first);
		foreach (string song in new[] { "1004_hide_seek", "1007_bride_in_dream", "1021_do_it_arcon" })
			Assert.Contains(Box + "sprite: [sprite " + song + "]", first);
		// The nickname is "Guest" plus one digit from 1 to 9; with no match Groups[1] is empty and
		// NotEmpty fails.
		string nick = Regex.Match(first, @"MainInfo\(Clone\)/texts0: (Guest[1-9])").Groups[1].Value;
		Assert.NotEmpty(nick);
		Assert.Contains("MainInfo(Clone)/texts1: 20", first);	// first_dia
		Assert.Contains("MainInfo(Clone)/texts2: 5", first);	// first_disc
		string file = File.ReadAllText(Path.Combine(home, "custom_info.json.txt"));
		// The profile file must not hold the nickname in plain text, yet decrypting it with
		// O2Util.Decrypt and deserializing it must give the same nickname back.
		Assert.DoesNotContain(nick, file);
		Assert.Equal(nick, MomoJson.Deserialize<CustomInfo>(O2Util.Decrypt(file)).nickname);
		Assert.Contains("\"OfflineLogin\": 1", GameProcess.Prefs(home));
	}

	[Fact]
	public void KeyDifficultyDiscWheelAndTabsChangeTheListAndTheChoiceIsKept()
	{
		string home = GameProcess.HomeWithProfile(p => { });
		string first = GameProcess.Run(home, Login + "send Album OnChangeKey\nsend Album OnChangeDifficulty\nscreen\n"
			+ "send DiskController MoveLeft\nwait 1\nscreen\nsend DiskController MoveLeft\nwait 1\nscreen\n"
			+ "send DiskController MoveLeft\nwait 1\nsend Album SetDiff 1\nscreen\n");
		// Screen 1 follows one key change and one difficulty change from the defaults.
		Assert.Contains("_textCurrKey: 4 KEY", GameProcess.Screen(first, 1));
		Assert.Contains("_textCurrDifficulty: NORMAL", GameProcess.Screen(first, 1));
		Assert.Contains(Box + "_textMusicLevel: Lv.4", GameProcess.Screen(first, 1));	// 1004, 4 keys NORMAL
		Assert.Contains("TapBT_Text0: Bought", GameProcess.Screen(first, 2));			// disc 1: my album, empty offline
		Assert.DoesNotContain(Box, GameProcess.Screen(first, 2));
		Assert.Contains("1021_do_it_arcon", GameProcess.Screen(first, 3));			// disc 2
		Assert.DoesNotContain("1004_hide_seek", GameProcess.Screen(first, 3));
		Assert.Contains("TapBT1: [sprite btn_diagonal_on]", GameProcess.Screen(first, 4));	// back on disc 0, tab "Free"
		Assert.Contains("1007_bride_in_dream", GameProcess.Screen(first, 4));
		Assert.DoesNotContain("1021_do_it_arcon", GameProcess.Screen(first, 4));
		// Both choices are written to the preferences, which is what the second run on the same
		// home relies on.
		Assert.Contains("\"KeyType\": 4", GameProcess.Prefs(home));
		Assert.Contains("\"DifficultyType\": 2", GameProcess.Prefs(home));

		// Screen 1 shows the 4 keys kept from the first run; two more key changes step on to 3
		// keys, where the difficulty change is refused.
		string second = GameProcess.Run(home, Login + "screen\nsend Album OnChangeKey\nsend Album OnChangeKey\nsend Album OnChangeDifficulty\nwait 1\nscreen\n");
		Assert.Contains("_textCurrKey: 4 KEY", GameProcess.Screen(second, 1));
		Assert.Contains("_textCurrKey: 3 KEY", GameProcess.Screen(second, 2));
		Assert.Contains("_textCurrDifficulty: EASY", GameProcess.Screen(second, 2));	// 3 keys force EASY
		Assert.Contains("_labelContent: 3-key mode has EASY only.", GameProcess.Screen(second, 2));	// popup 70
		Assert.Contains("\"DifficultyType\": 1", GameProcess.Prefs(home));
	}

	[Fact]
	public void SearchByTitleListsTheMatchesAndAShortTextIsRefused()
	{
		string output = GameProcess.Run(GameProcess.HomeWithProfile(p => { }), Login
			+ "send Album OnSearch 1\ntype BRIDE\nwait 1\nscreen\nsend Album OnSearch 1\ntype\nwait 1\nscreen\n");
		Assert.Contains("1007_bride_in_dream", GameProcess.Screen(output, 1));
		Assert.DoesNotContain("1004_hide_seek", GameProcess.Screen(output, 1));
		Assert.DoesNotContain(Box, GameProcess.Screen(output, 2));
		Assert.Contains("_goSearchGuide/Text: No songs found.", GameProcess.Screen(output, 2));
	}

	[Fact]
	public void TilesShowNewLockBuyAndGradeAndALockedChartOpensPopup75()
	{
		// A best score for note id 100431 marks 1004 as played, so its tile shows a grade.
		string home = GameProcess.HomeWithProfile(p => p.list_best_score.Add(new BestScore { music_note_id = 100431, score = 290000 }));
		string output = GameProcess.Run(home, Login + "screen\nsend Album OnSongBox 1\nwait 1\nscreen\n");
		// Splitting on the tile prefix leaves the text before the first tile in tiles[0], so tiles
		// 1 to 3 are 1004, 1007 and 1021 in list order.
		string[] tiles = GameProcess.Screen(output, 1).Split(Box + "sprite: ");
		Assert.Contains("sprGrade: [sprite", tiles[1]);		// 1004: played, graded
		Assert.DoesNotContain("_goLock", tiles[1]);
		Assert.Contains("_goLock: LOCK", tiles[2]);		// 1007: unlock_turn 2
		Assert.Contains("_goNew: NEW", tiles[3]);			// 1021: new and paid
		Assert.Contains("_goBuy: BUY", tiles[3]);
		// Tapping the second tile, the locked 1007, opens popup 75, naming the song to clear
		// first.
		Assert.Contains("_labelContent: Clear Hide and Seek", GameProcess.Screen(output, 2));
	}

	[Fact]
	public void DiscsBelowTheMaximumComeBackOnePerChargePeriod()
	{
		// The profile's next disc fell due 1000 s ago (the app was closed); the charge period is 390 s.
		string home = GameProcess.HomeWithProfile(p => { p.disc = 0; p.time_disc_regen = DateTime.Now.AddSeconds(-1000).Ticks; });
		// Worked: 1000 / 390 = 2 discs plus the one due, so 3, and the next comes in 390 - 220 =
		// 170 s, shown as 2:50. After waiting 175 s that disc has arrived (4), and the following
		// one is due in 390 - 5 = 385 s, shown as 6:25.
		string output = GameProcess.Run(home, Login + "screen\nwait 175\nscreen\n");
		Assert.Contains("MainInfo(Clone)/texts2: 3", GameProcess.Screen(output, 1));		// 0 + 1000 / 390 + 1
		Assert.Matches(@"texts3: 2:[2-5]\d", GameProcess.Screen(output, 1));			// the next in 390 - 1000 % 390 s
		Assert.Contains("MainInfo(Clone)/texts2: 4", GameProcess.Screen(output, 2));		// one period later, one more
		Assert.Matches(@"texts3: 6:[0-3]\d", GameProcess.Screen(output, 2));
	}

	[Fact]
	public void SettingsSwitchSoundGraphicsRotationSyncAndShowHelpAndVersion()
	{
		// The extra text puts a saved sync of 500 into the preferences before the run.
		string home = GameProcess.HomeWithProfile(p => { }, "\"Sync\": 500, ");
		// Sound (the sync slider), Graphics and Info tabs, each showing its own parts.
		string output = GameProcess.Run(home, Login + "send MainInfo OnSetup\nwait 1\nscreen\n"
			+ "send SettingPopup OnClickBackMusic 0\nsend SettingPopup OnClickNoticeAlarm 0\nsend SettingPopup OnTap 0\nscreen\n"
			+ "send SettingPopup OnTap 1\nsend SettingPopup OnGraphicQuality 3\nsend SettingPopup OnGraphicEffect 1\nsend SettingPopup OnScreenRotation 1\n"
			+ "send SettingPopup OnSyncReset\nsend SettingPopup OnHelp\nsend SettingPopup OnMovePage 1\nwait 1\nscreen\n"
			+ "send SettingPopup OnHelpClose\nsend SettingPopup OnClickBackMusic 1\nsend SettingPopup OnClickNoticeAlarm 1\nsend SettingPopup OnTap 0\nscreen\n"
			+ "send SettingPopup OnTap 2\nscreen\n");
		Assert.Contains("settingPopup/boxes0/curSyncText: 0.50", GameProcess.Screen(output, 1));	// the saved 500 ms on the slider
		Assert.Contains("settingPopup/boxes0/BackMusic_ON: [sprite check_btn_on]", GameProcess.Screen(output, 1));
		Assert.Contains("BGMAudio: [sound arrayClip0]", GameProcess.Screen(output, 1));
		Assert.DoesNotContain("GraphicQuality", GameProcess.Screen(output, 1));
		Assert.DoesNotContain("BGMAudio", GameProcess.Screen(output, 2));				// music off
		Assert.DoesNotContain("EffectSound: [sound", GameProcess.Screen(output, 2));		// effects off: the tab's click is silent
		Assert.Contains("settingPopup/boxes0/BackMusic_OFF: [sprite check_btn_on]", GameProcess.Screen(output, 2));
		// 60 % of 1920x1080 gives 1152x648.
		Assert.Contains("[display 1152x648]", GameProcess.Screen(output, 3));			// quality 3: 60 %
		Assert.Contains("boxes1/GraphicQuality_LOW: [sprite check_btn_on]", GameProcess.Screen(output, 3));
		Assert.Contains("boxes1/ScreenRotation_OFF: [sprite check_btn_on]", GameProcess.Screen(output, 3));
		Assert.Contains("_goHelp/_goHelpPage1: [help page 2]", GameProcess.Screen(output, 3));
		Assert.DoesNotContain("BackMusic", GameProcess.Screen(output, 3));
		Assert.Contains("settingPopup/boxes0/curSyncText: 0.00", GameProcess.Screen(output, 4));
		Assert.Contains("BGMAudio: [sound arrayClip0]", GameProcess.Screen(output, 4));		// music on again
		Assert.Contains("EffectSound: [sound]", GameProcess.Screen(output, 4));
		Assert.DoesNotContain("_goHelp", GameProcess.Screen(output, 4));
		Assert.Contains("settingPopup/boxes2/versionText: Ver.1.0.0", GameProcess.Screen(output, 5));
		Assert.DoesNotContain("curSyncText", GameProcess.Screen(output, 5));
		// The preferences as the run leaves them: the settings chosen in the popup and the reset
		// sync.
		foreach (string pref in new[] { "\"BgmSound\": 0", "\"EffectSound\": 0", "\"GraphicQuality\": 3", "\"GraphicEffect\": 1", "\"Rotation\": 1", "\"Sync\": 0", "\"CustomSync\": 1" })
			Assert.Contains(pref, GameProcess.Prefs(home));
	}

	[Fact]
	public void EveryLanguageShowsItsTextsTheOthersTheEnglishOnesAndAChangeAsksToReload()
	{
		// The system language Japanese has the English tables; Korean is chosen in Settings, then Japanese (LANGUAGE = button + 1).
		string home = GameProcess.HomeWithProfile(p => { });
		// Each Choose opens Settings, goes to the Info tab, taps language button {0}, accepts the
		// reload popup and prints three screens. The first Choose gives screens 2 to 4, the second
		// gives 5 to 7, and screen 1 is the Load screen.
		const string Choose = "send MainInfo OnSetup\nwait 1\nsend SettingPopup OnTap 2\nwait 1\nscreen\nsend LanguageBox OnTap {0}\nwait 1\nscreen\nsend PopupBase OnOK\nwait 2\nscreen\n";
		var japanese = new Dictionary<string, string> { ["GAME_LANGUAGE"] = "Japanese" };
		// No Login prefix: the run starts at the Load screen and logs in through OnOffLineConnect
		// itself.
		string output = GameProcess.Run(home, "wait 5\nscreen\nsend Load OnOffLineConnect\nwait 5\n" + string.Format(Choose, 0) + string.Format(Choose, 2), japanese);
		Assert.Contains("Load(Clone)/buttonObj/Text: Touch to start", GameProcess.Screen(output, 1));
		Assert.Contains("LanguageButton0/languageText: 한국어", GameProcess.Screen(output, 2));
		Assert.Contains("_labelContent: Change the language?", GameProcess.Screen(output, 3));
		Assert.Contains("Album(Clone)/TapBT_Text0: 전체", GameProcess.Screen(output, 4));
		Assert.Contains("Album(Clone)/_textCurrKey: 3키", GameProcess.Screen(output, 4));
		Assert.DoesNotContain("settingPopup", GameProcess.Screen(output, 4));
		Assert.Contains("Album(Clone)/TapBT_Text0: All", GameProcess.Screen(output, 7));
		Assert.DoesNotContain("Exception", output);
		// Button 2 + 1 = 3, the Japanese chosen last.
		Assert.Contains("\"LanguageType\": 3", GameProcess.Prefs(home));
		// The saved Japanese wins over a Korean system language.
		var korean = new Dictionary<string, string> { ["GAME_LANGUAGE"] = "Korean" };
		Assert.Contains("Load(Clone)/buttonObj/Text: Touch to start", GameProcess.Run(home, "wait 5\nscreen\n", korean));
	}

	[Fact]
	public void AlbumTutorialShowsOnTheFirstVisitStepByStepToItsEndOnce()
	{
		string home = GameProcess.NewHome();
		// Pages: screen 1 shows page 0, and one Next shows page 1. Six more reach page 7 (screen
		// 3), and the eighth Next ends the tutorial (screen 4).
		const string Next = "send UITutorial NextTotorial\n";
		string first = GameProcess.Run(home, Login + "screen\n" + Next + "screen\n" + Next + Next + Next + Next + Next + Next + "screen\n" + Next + "screen\n");
		Assert.Contains("_uiTutorial/TutorialList0/text_Arr0: Turn the disc to choose a song list", GameProcess.Screen(first, 1));
		Assert.Contains("_uiTutorial/TutorialList1/text_Arr1: Tap a tab to filter the songs", GameProcess.Screen(first, 2));
		Assert.DoesNotContain("text_Arr0", GameProcess.Screen(first, 2));
		Assert.Contains("_uiTutorial/TutorialList7/goShop_text: Go to the skin shop", GameProcess.Screen(first, 3));
		Assert.DoesNotContain("_uiTutorial", GameProcess.Screen(first, 4));
		Assert.Contains("\"UITutorialComplete\": 1", GameProcess.Prefs(home));
		// A second run on the same home, with the completion saved, shows no tutorial.
		Assert.DoesNotContain("_uiTutorial", GameProcess.Run(home, Login + "screen\n"));
	}

	[Fact]
	public void EscapeOnTheAlbumOpensTheQuitPopupAndMoreGamesReachesTheDevice()
	{
		// Escape goes through "press", so the key is down for one frame and up the next.
		string output = GameProcess.Run(GameProcess.HomeWithProfile(p => { }), Login + "press Escape\nscreen\nsend PopupAppQuit OnMoreGames\nsend MainInfo OnMain\n");
		Assert.Contains("_goPopupAppQuit(Clone)/_labelContent: Do you want to quit the game?", GameProcess.Screen(output, 1));
		Assert.Contains("_goPopupAppQuit(Clone)/_btnMoreGames/Label: More Games", GameProcess.Screen(output, 1));
		// OnMoreGames and OnMain each call the device once, so the whole output holds exactly two
		// such lines.
		Assert.Equal(2, Regex.Matches(output, @"\[native\] velrovo\.callHome").Count);
	}
}
