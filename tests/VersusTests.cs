using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ServerStandIn;
using Xunit;

/// <summary>Issue 7: versus against the native stand-in's mirror opponent, online (server stand-in in-process).</summary>
public class VersusTests
{
	const string Login = GameProcess.OnlineLogin + "wait 2\nsend Album OnMultiPlay\n";
	const string Again = "send MultiResult OnPlayAgain\nwait 1\n";

	/// <summary>An EASY match typed from the tap on the group: the song starts 661 frames later when paid with a disc
	/// (its 1 s effect), 601 with diamonds; the first `hits` notes are hit on time (all: a full combo); then the result.</summary>
	static string Match(bool disc, int hits, bool screenWhilePlaying = false)
	{
		var timed = GameProcess.AllOnTime.Take(hits).ToList();
		if (hits == 12)
			timed.AddRange((screenWhilePlaying ? new[] { "7.5 screen" } : new string[0]).Concat(GameProcess.AllOnTime.Skip(12)));
		return "send PopupMultiPlay StartMultiPlay 0\n" + GameProcess.At(0, disc ? 661 : 601, timed.ToArray()) + (hits == 12 ? "wait 7\nscreen\n" : "wait 12\nscreen\n");
	}

	[Fact]
	public void AMatchCostsADiscThreeTimesADayThenTwoDiamondsAndShowsTheOpponent()
	{
		using GameServer server = GameProcess.StartServer();
		string home = GameProcess.NewHome();
		for (int i = 0; i < 4; i++)
		{
			string output = GameProcess.Run(home, Login + "screen\nsend PopupMultiPlay StartMultiPlay 0\nwait 1.5\nscreen\n", GameProcess.Online(server));
			Assert.Contains("[native] multiplay.startQuickGame 1", output);
			Assert.Matches(@"NoteId\|1\d\d\d31", output);
			Assert.Contains("Album(Clone)/_multiPlay/cost_sprite0: [sprite " + (i < 3 ? "disk]" : "money_dia_50px]"), output);
			Assert.Contains("Album(Clone)/_multiPlay/cost_text0: " + (i < 3 ? "1" : "2"), output);
			Assert.Contains("MainInfo(Clone)/texts2: " + (5 - Math.Min(i, 3)), output);
			Assert.Equal(i == 3, output.Contains("[ResMultiPlay]"));
			string load = output.Substring(output.IndexOf("change prefab - GAMELOAD"));
			Assert.Contains("GameLoad(Clone)/multi_nicname0: Player1", load);
			Assert.Contains("GameLoad(Clone)/multi_nicname1: Mirror", load);
			Assert.Contains("GameLoad(Clone)/multi_falg_sprite1: [sprite us]", load);
			Assert.Contains("GameLoad(Clone)/multi_tiers_sprite1: [sprite bronz_three]", load);
		}
		Assert.Contains("\"DiscPlayCount\": 3", GameProcess.Prefs(home));
		Assert.Contains("MainInfo(Clone)/texts1: 98", GameProcess.Run(home, Login + "screen\n", GameProcess.Online(server)));
	}

	[Fact]
	public void PlayStartsWhenBothHaveLoadedShowsBothScoresAndSendsScore()
	{
		using GameServer server = GameProcess.StartServer();
		string output = GameProcess.Run(GameProcess.NewHome(), Login + Match(true, 12, true), GameProcess.Online(server));
		int sent = output.IndexOf("[native] multiplay.sendMessage LoadCompelete|");
		int answered = output.IndexOf("call from LoadCompleteTrue");
		Assert.InRange(sent, 0, answered);
		Assert.InRange(answered, 0, output.IndexOf("[NoteController.PlayNote]"));
		Assert.Equal(19, Regex.Matches(output, @"sendMessage Score\|\d+").Count);
		string playing = output.Split("> screen")[1];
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
		GameProcess.WritePrefs(home, "{ \"ints\": { \"WinPoint\": 49, \"LosePoint\": 49 } }");
		// Then a solo song: its result counts no versus.
		string solo = "send MultiResult OnExit\nwait 1\nsend Album OnSongBox 0\nwait 1\nsend Ready OnStart\nwait 14\nsend NoteGame CloseTutorial\nwait 20\nscreen\n";
		string output = GameProcess.Run(home, Login + Match(true, 12) + Again + "screen\n" + Match(true, 6) + solo, GameProcess.Online(server));
		string[] screens = output.Split("> screen");
		string won = screens[1], again = screens[2], lost = screens[3];
		Assert.Contains("GameResult(Clone)/AlbumResult/scoreNumber: 0", screens[4]);
		Assert.DoesNotContain("MultiResult", screens[4]);
		string total = Regex.Match(won, @"MultiResult/scoreTexts0: ([\d,]+)").Groups[1].Value;
		Assert.Contains("MultiResult/titleSprite: [sprite win]", won);
		Assert.Contains("MultiResult/scoreTexts1: " + total, won);
		Assert.Contains("MultiResult/winPointTexts0: Win Points 49(+1)", won);
		Assert.Contains("MultiResult/nickNameTexts1: Mirror", won);
		Assert.Contains("[native] gamecenter.submitScore LEADERBOARD_ID_WINPOINT|50", output);
		Assert.Contains("Album(Clone)/_multiPlay/exp_text: 1", again);
		Assert.Contains("MultiResult/titleSprite: [sprite lose]", lost);
		Assert.Contains("MultiResult/scoreTexts1: " + total, lost);
		Assert.Contains("MultiResult/winPointTexts1: Win Points 50(+1)", lost);
		Assert.Single(Regex.Matches(output, "LEADERBOARD_ID_WINPOINT"));
		string prefs = GameProcess.Prefs(home);
		Assert.Contains("\"WinPoint\": 50", prefs);
		Assert.Contains("\"LosePoint\": 50", prefs);
		Assert.Contains("\"TiersExp\": 0", prefs);
		// The 50th win unlocks 7 and 8 (10 and 50 wins) and 11 (10 losses) again; the 50th loss 12.
		string[] matches = output.Split("> send MultiResult OnPlayAgain");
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
		string output = GameProcess.Run(GameProcess.NewHome(), Login + "send PopupMultiPlay StartMultiPlay 0\nwait 15\n" +
			"send LifeCycle onUserLeaveHint\nsend LifeCycle applicationWillEnterForeground\nwait 1\nscreen\nsend MultiLosePopup OnOk\nwait 1\n", GameProcess.Online(server));
		Assert.Contains("NoteGame(Clone)/_multiLosePopup/msgText: You lost.", output);
		Assert.Contains("loading prefab - ALBUM", output.Substring(output.IndexOf("> send MultiLosePopup OnOk")));
	}

	[Fact]
	public void TheDaysThreeDiscPlaysCountFromTheDayTheyWerePlayed()
	{
		using GameServer server = GameProcess.StartServer();
		foreach (int days in new[] { 0, -1 })
		{
			string home = GameProcess.NewHome();
			string date = DateTime.Now.AddDays(days).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
			GameProcess.WritePrefs(home, "{ \"ints\": { \"DiscPlayCount\": 3 }, \"strings\": { \"MultiPlayDate\": \"" + date + "\" } }");
			string output = GameProcess.Run(home, Login + "screen\n", GameProcess.Online(server));
			Assert.Contains("Album(Clone)/_multiPlay/cost_sprite0: [sprite " + (days == 0 ? "money_dia_50px]" : "disk]"), output);
			Assert.Contains("\"DiscPlayCount\": " + (days == 0 ? 3 : 0), GameProcess.Prefs(home));
		}
	}

	const string Tap = "send PopupMultiPlay StartMultiPlay 1\nwait 1\nscreen\n";

	[Fact]
	public void RefusedOfflineAndWithoutANickname()
	{
		string offline = GameProcess.Run(GameProcess.NewHome(), GameProcess.OfflineLogin + "wait 2\nsend Album OnMultiPlay\n" + Tap);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: This needs an online connection.", offline);
		Assert.DoesNotContain("multiplay.startQuickGame", offline);

		using GameServer server = GameProcess.StartServer();
		string nameless = GameProcess.Run(GameProcess.NewHome(), Login + Tap, GameProcess.Online(server, "player2|"));
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Versus needs a nickname. Please sign in.", nameless);
		Assert.DoesNotContain("multiplay.startQuickGame", nameless);
	}

	[Fact]
	public void RefusedWithNoDiscOrTooFewDiamonds()
	{
		using GameServer server = GameProcess.StartServer();
		// The five discs go on songs (the game closed while loading), then versus still wants a disc today.
		string home = GameProcess.NewHome();
		for (int i = 0; i < 5; i++)
			GameProcess.Run(home, GameProcess.OnlineLogin + "wait 2\nsend Album OnSongBox 0\nwait 1\nsend Ready OnStart\nwait 2\n", GameProcess.Online(server, "p1|Disc"));
		string discless = GameProcess.Run(home, Login + "screen\n" + Tap, GameProcess.Online(server, "p1|Disc"));
		Assert.Contains("MainInfo(Clone)/texts2: 0", discless);
		Assert.Contains("Album(Clone)/_multiPlay/cost_sprite0: [sprite disk]", discless);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Not enough discs. Go to the shop?", discless.Substring(discless.LastIndexOf("> screen")));
		Assert.DoesNotContain("multiplay.startQuickGame", discless);

		// All 100 diamonds go on discs in the shop, then the day's three disc matches are left mid-play.
		var typed = new StringBuilder(GameProcess.OnlineLogin + "wait 2\nsend MainInfo OnShop 1\n");
		for (int i = 0; i < 5; i++) typed.Append("send ChargePopup OnShopItem 3003\nwait 1\nsend PopupPrice OnOK\nwait 1\n");
		typed.Append("send ChargePopup Close\nwait 1\n");
		for (int i = 0; i < 3; i++)
			typed.Append("send Album OnMultiPlay\nsend PopupMultiPlay StartMultiPlay 0\nwait 15\nsend LifeCycle applicationWillEnterForeground\nsend MultiLosePopup OnOk\nwait 1\n");
		string poor = GameProcess.Run(GameProcess.NewHome(), typed + "send Album OnMultiPlay\n" + Tap, GameProcess.Online(server, "p2|Poor"));
		string last = poor.Substring(poor.LastIndexOf("> send PopupMultiPlay"));
		Assert.Equal(3, Regex.Matches(poor, "multiplay.startQuickGame").Count);
		Assert.Contains("MainInfo(Clone)/texts1: 0", last);
		Assert.Contains("Album(Clone)/_multiPlay/cost_sprite0: [sprite money_dia_50px]", last);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Not enough diamonds. Go to the shop?", last);
		Assert.DoesNotContain("[ReqMultiPlay]", poor);
	}
}
