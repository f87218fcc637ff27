/*
 * Plays versus matches online against the opponent named Mirror, through a GameServer and scripts
 * built by Match. Prefs written before a run set how many disc matches were played and on which
 * day, and that decides whether a match costs a disc or diamonds. The tests check the cost shown
 * and paid, the opponent on the loading screen, the live scores sent, win and loss points with
 * their achievements, leaving mid-play, refusing a rematch, and the refusals offline, without a
 * nickname, without discs or without enough diamonds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ServerStandIn;
using Xunit;

/// <summary>Versus against the native stand-in's mirror opponent, online (server stand-in in-process).</summary>
public class VersusTests
{
	/// <summary>
	/// Online login, then the Album's versus popup.
	/// </summary>
	const string Login = GameProcess.OnlineLogin + "wait 2\nsend Album OnMultiPlay\n";
	/// <summary>
	/// Asks for another match from the result and lets it load.
	/// </summary>
	const string Again = "send MultiResult OnPlayAgain\nwait 1\n";

	/// <summary>An EASY match paid with a disc, typed from the tap on the group: the song starts 661 frames later (the disc's 1 s effect);
	/// the timed commands (GameProcess.AllOnTime: a full combo; its first 6 notes: a lost match), then the result.</summary>
	static string Match(params string[] timed)
	{
		// Fewer timed commands than the full combo waits 12 s before the result screen, and the
		// full set waits 7 s.
		return "send PopupMultiPlay StartMultiPlay 0\n" + GameProcess.At(0, 661, timed) + (timed.Length < GameProcess.AllOnTime.Length ? "wait 12\nscreen\n" : "wait 7\nscreen\n");
	}

	/// <summary>The prefs of a device that played `count` disc matches `days` days from today.</summary>
	static string DiscPlays(int count, int days = 0)
	{
		// The date uses invariant MM/dd/yyyy, so it does not depend on the machine's culture.
		string date = DateTime.Now.AddDays(days).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
		// Prefs JSON with the play count under ints and the date under strings.
		return "{ \"ints\": { \"DiscPlayCount\": " + count + " }, \"strings\": { \"MultiPlayDate\": \"" + date + "\" } }";
	}

	[Fact]
	public void AMatchCostsADiscThreeTimesADayThenTwoDiamondsAndShowsTheOpponent()
	{
		using GameServer server = GameProcess.StartServer();
		string home = GameProcess.NewHome();
		// Two disc matches today, so the next match is the third and still costs a disc.
		GameProcess.WritePrefs(home, DiscPlays(2));
		// Screen 1 is before the match, screen 2 its result, screen 3 the reopened versus popup,
		// and screen 4 the loading screen 1.5 s after the fourth match's tap.
		string output = GameProcess.Run(home, Login + "screen\n" + Match(GameProcess.AllOnTime.Take(6).ToArray()) + "send MultiResult OnExit\nwait 1\n"
			+ "send Album OnMultiPlay\nscreen\nsend PopupMultiPlay StartMultiPlay 0\nwait 1.5\nscreen\n", GameProcess.Online(server));
		// The day's third match: a disc.
		Assert.Contains("Album(Clone)/_multiPlay/cost_sprite0: [sprite disk]", GameProcess.Screen(output, 1));
		Assert.Contains("Album(Clone)/_multiPlay/cost_text0: 1", GameProcess.Screen(output, 1));
		Assert.Contains("MainInfo(Clone)/texts2: 5", GameProcess.Screen(output, 1));
		Assert.Matches(@"NoteId\|1\d\d\d31", output);
		// The fourth: 2 diamonds, paid on the server.
		Assert.Contains("Album(Clone)/_multiPlay/cost_sprite0: [sprite money_dia_50px]", GameProcess.Screen(output, 3));
		Assert.Contains("Album(Clone)/_multiPlay/cost_text0: 2", GameProcess.Screen(output, 3));
		// The disc count stays at 4 after the third match used one, so the fourth match took no
		// disc.
		Assert.Contains("MainInfo(Clone)/texts2: 4", GameProcess.Screen(output, 3));
		Assert.Equal(2, Regex.Matches(output, Regex.Escape("[native] multiplay.startQuickGame 1")).Count);
		Assert.Single(Regex.Matches(output, Regex.Escape("[ResMultiPlay]")));
		// The saved custom info is decrypted and read: 100 diamonds less 2 leaves 98.
		Assert.Equal(98, MomoJson.Deserialize<CustomInfo>(O2Util.Decrypt(File.ReadAllText(Path.Combine(home, "custom_info.json.txt")))).diamond);
		Assert.Contains("\"DiscPlayCount\": 3", GameProcess.Prefs(home));
		// The opponent while loading.
		Assert.Contains("GameLoad(Clone)/multi_nicname0: Player1", GameProcess.Screen(output, 4));
		Assert.Contains("GameLoad(Clone)/multi_nicname1: Mirror", GameProcess.Screen(output, 4));
		Assert.Contains("GameLoad(Clone)/multi_falg_sprite1: [sprite us]", GameProcess.Screen(output, 4));
		Assert.Contains("GameLoad(Clone)/multi_tiers_sprite1: [sprite bronz_three]", GameProcess.Screen(output, 4));
	}

	[Fact]
	public void PlayStartsWhenBothHaveLoadedShowsBothScoresAndSendsScore()
	{
		using GameServer server = GameProcess.StartServer();
		// A screen is inserted after the twelfth note, at 7.5, to catch the scores mid-song.
		string output = GameProcess.Run(GameProcess.NewHome(), Login + Match(GameProcess.AllOnTime.Take(12).Append("7.5 screen").Concat(GameProcess.AllOnTime.Skip(12)).ToArray()), GameProcess.Online(server));
		// The opponent's load answer must come before the first note plays.
		int answered = output.IndexOf("call from LoadCompleteTrue");
		Assert.InRange(answered, 0, output.IndexOf("[NoteController.PlayNote]"));
		Assert.Equal(19, Regex.Matches(output, @"sendMessage Score\|\d+").Count);
		string playing = output.Split("> screen")[1];
		// The opponent mirrors every note, so both score texts hold the same nonzero score.
		string mine = Regex.Match(playing, @"multiObj/multiScoreText0: (\d+)").Groups[1].Value;
		Assert.NotEqual("0", mine);
		Assert.Contains("NoteGame(Clone)/multiObj/multiScoreText1: " + mine, playing);
		Assert.Contains("NoteGame(Clone)/multiObj/multiRankText0: 1st", playing);
		Assert.Contains("NoteGame(Clone)/multiFalgSprite1: [sprite us]", playing);
	}

	[Fact]
	public void TheTotalsDecideWinOrLoseMoveWinLosePointsAndTiersExpAndThe50thUnlockTheAchievements()
	{
		using GameServer server = GameProcess.StartServer();
		string home = GameProcess.NewHome();
		// 49 wins and 49 losses, so the next win and the next loss are each the 50th.
		GameProcess.WritePrefs(home, "{ \"ints\": { \"WinPoint\": 49, \"LosePoint\": 49 } }");
		// Then a solo song: its result counts no versus.
		string solo = "send MultiResult OnExit\nwait 1\nsend Album OnSongBox 0\nwait 1\nsend Ready OnStart\nwait 14\nsend NoteGame CloseTutorial\nwait 20\nscreen\n";
		// A won full-combo match, a rematch, a lost match, then a solo song.
		string output = GameProcess.Run(home, Login + Match(GameProcess.AllOnTime) + Again + "screen\n" + Match(GameProcess.AllOnTime.Take(6).ToArray()) + solo, GameProcess.Online(server));
		string[] screens = output.Split("> screen");
		string won = screens[1], again = screens[2], lost = screens[3];
		// The solo result scores 0 and shows no versus result.
		Assert.Contains("Result(Clone)/AlbumResult/scoreNumber: 0", screens[4]);
		Assert.DoesNotContain("MultiResult", screens[4]);
		string total = Regex.Match(won, @"MultiResult/scoreTexts0: ([\d,]+)").Groups[1].Value;
		Assert.Contains("MultiResult/titleSprite: [sprite win]", won);
		Assert.Contains("MultiResult/scoreTexts1: " + total, won);
		// 49(+1): the win moves 49 to 50, and 50 is submitted to the leaderboard exactly once.
		Assert.Contains("MultiResult/winPointTexts0: Win Points 49(+1)", won);
		Assert.Contains("MultiResult/nickNameTexts1: Mirror", won);
		Assert.Contains("[native] gamecenter.submitScore LEADERBOARD_ID_WINPOINT|50", output);
		Assert.Contains("Album(Clone)/_multiPlay/exp_text: 1", again);
		Assert.Contains("MultiResult/titleSprite: [sprite lose]", lost);
		Assert.Contains("MultiResult/winPointTexts1: Win Points 50(+1)", lost);
		Assert.Single(Regex.Matches(output, "LEADERBOARD_ID_WINPOINT"));
		string prefs = GameProcess.Prefs(home);
		Assert.Contains("\"WinPoint\": 50", prefs);
		Assert.Contains("\"LosePoint\": 50", prefs);
		// TiersExp is back at 0 after the loss.
		Assert.Contains("\"TiersExp\": 0", prefs);
		// The 50th win unlocks 7 and 8 (10 and 50 wins) and 11 (10 losses) again; the 50th loss 12.
		string[] matches = output.Split("> send MultiResult OnPlayAgain");
		// matches[0] is the output up to the rematch, which is the won match; matches[1] is the
		// lost one.
		foreach (int id in new[] { 7, 8, 11 })
			Assert.Contains("[native] gamecenter.achievementUnLock achievement_" + id.ToString("00"), matches[0]);
		Assert.DoesNotContain("achievement_09", output);
		Assert.DoesNotContain("achievement_12", matches[0]);
		Assert.Contains("[native] gamecenter.achievementUnLock achievement_12", matches[1]);
	}

	[Fact]
	public void LeavingMidPlayLoses()
	{
		using GameServer server = GameProcess.StartServer();
		// Backgrounding and returning during play counts as leaving and shows the loss popup,
		// whose OK returns to the album.
		string output = GameProcess.Run(GameProcess.NewHome(), Login + "send PopupMultiPlay StartMultiPlay 0\nwait 15\n" +
			"send LifeCycle onUserLeaveHint\nsend LifeCycle applicationWillEnterForeground\nwait 1\nscreen\nsend MultiLosePopup OnOk\nwait 1\n", GameProcess.Online(server));
		Assert.Contains("NoteGame(Clone)/_multiLosePopup/msgText: You lost.", output);
		Assert.Contains("loading prefab - ALBUM", output.Substring(output.IndexOf("> send MultiLosePopup OnOk")));
	}

	/// <summary>The opponent's rematch request on the result counts down its 10 s and is refused on leaving.</summary>
	[Fact]
	public void ARematchRequestCountsDownAndIsRefusedOnLeaving()
	{
		using GameServer server = GameProcess.StartServer();
		// The rematch request arrives as if from the opponent; 3.5 s into its 10 s, the text shows
		// 7.
		string output = GameProcess.Run(GameProcess.NewHome(), Login + Match(GameProcess.AllOnTime.Take(6).ToArray())
			+ "send MultiPlayAction MessageReceived Rematch|ask\nwait 3.5\nscreen\nsend MultiResult OnExit\nwait 1\n", GameProcess.Online(server));
		Assert.Contains("Result(Clone)/MultiResult/waitText: Waiting for the answer... 7", GameProcess.Screen(output, 2));
		string exit = output.Substring(output.IndexOf("> send MultiResult OnExit"));
		// Leaving the result answers the request with Deny.
		Assert.Contains("[native] multiplay.sendMessage Rematch|Deny", exit);
		Assert.Contains("loading prefab - ALBUM", exit);
	}

	[Fact]
	public void YesterdaysThreeDiscPlaysDoNotCountToday()
	{
		using GameServer server = GameProcess.StartServer();
		string home = GameProcess.NewHome();
		// Three disc plays yesterday: the count resets to 0, and today's match costs a disc again.
		GameProcess.WritePrefs(home, DiscPlays(3, -1));
		string output = GameProcess.Run(home, Login + "screen\n", GameProcess.Online(server));
		Assert.Contains("Album(Clone)/_multiPlay/cost_sprite0: [sprite disk]", output);
		Assert.Contains("\"DiscPlayCount\": 0", GameProcess.Prefs(home));
	}

	/// <summary>
	/// Taps versus group 1, waits, and takes a screen of the refusal popup.
	/// </summary>
	const string Tap = "send PopupMultiPlay StartMultiPlay 1\nwait 1\nscreen\n";

	[Fact]
	public void RefusedOfflineAndWithoutANickname()
	{
		string offline = GameProcess.Run(GameProcess.NewHome(), GameProcess.OfflineLogin + "wait 2\nsend Album OnMultiPlay\n" + Tap);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: This needs an online connection.", offline);
		Assert.DoesNotContain("multiplay.startQuickGame", offline);

		using GameServer server = GameProcess.StartServer();
		// Nothing follows the bar, so the nickname is empty.
		string nameless = GameProcess.Run(GameProcess.NewHome(), Login + Tap, GameProcess.Online(server, "player2|"));
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Versus needs a nickname. Please sign in.", nameless);
		Assert.DoesNotContain("multiplay.startQuickGame", nameless);
	}

	[Fact]
	public void RefusedWithNoDiscOrTooFewDiamonds()
	{
		using GameServer server = GameProcess.StartServer();
		// No disc left (the next one in 5 minutes), and versus still wants a disc today.
		string home = GameProcess.HomeWithProfile(p => { p.disc = 0; p.time_disc_regen = DateTime.Now.AddMinutes(5).Ticks; });
		// The profile has 0 discs and the next regen five minutes away, so no disc arrives during
		// the run.
		string discless = GameProcess.Run(home, Login + "screen\n" + Tap, GameProcess.Online(server));
		Assert.Contains("MainInfo(Clone)/texts2: 0", discless);
		Assert.Contains("Album(Clone)/_multiPlay/cost_sprite0: [sprite disk]", discless);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Not enough discs. Go to the shop?", discless.Substring(discless.LastIndexOf("> screen")));
		Assert.DoesNotContain("multiplay.startQuickGame", discless);

		// The day's three disc matches played, one diamond left.
		home = GameProcess.NewHome();
		GameProcess.WritePrefs(home, DiscPlays(3));
		// Three disc plays are done, so the match costs 2 diamonds, and 1 is too few.
		server.State.GetOrCreate("player1")._iDiamond = 1;
		string poor = GameProcess.Run(home, Login + "screen\n" + Tap, GameProcess.Online(server));
		// The newline stops "1" from matching a longer number.
		Assert.Contains("MainInfo(Clone)/texts1: 1\n", GameProcess.Screen(poor, 1));
		Assert.Contains("Album(Clone)/_multiPlay/cost_sprite0: [sprite money_dia_50px]", poor);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Not enough diamonds. Go to the shop?", poor.Substring(poor.LastIndexOf("> screen")));
		Assert.DoesNotContain("multiplay.startQuickGame", poor);
		// The refusal comes before any versus request reaches the server.
		Assert.DoesNotContain("[ReqMultiPlay]", poor);
	}
}
