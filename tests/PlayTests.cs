using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ServerStandIn;
using Xunit;

/// <summary>Play a song (ready, loading, notes, pause, game over, results, achievements, note-count recorder), typed.</summary>
public class PlayTests
{
	const string Offline = GameProcess.OfflineLogin + "wait 2\n";

	/// <summary>The logged judgements: "lane time grade".</summary>
	static string[] Judged(string output) { return Regex.Matches(output, @"OnJudgement\]\[Lane:(\d)\]\[Note:([\d.]+)\]\[\w+\]\[(\w+)\]").Select(m => m.Groups[1] + " " + m.Groups[2] + " " + m.Groups[3]).ToArray(); }

	static void Has(string text, params string[] lines) { foreach (string line in lines) Assert.Contains(line, text); }

	[Fact]
	public void ReadyShowsTheSongKeepsTheSpeedAndItsStartSpendsADiscAndLoadsTheSong()
	{
		string home = GameProcess.NewHome();
		string output = GameProcess.Run(home, Offline + "send Album OnSongBox 0\nwait 1\nsend SongInfoUI OnSpeed 1\nscreen\nsend Ready OnStart\nscreen\n" +
			"wait 3\nscreen\nwait 3\nscreen\nwait 5\nsend NoteGame CloseTutorial\nwait 3.1\n");
		string[] screens = output.Split("> screen");
		// Title, BPM (bpm_grade 3 lights the last three bars), no best score yet, the speed X2 -> X3 kept; offline the ranks stay empty.
		Has(screens[1], "SongInfo/music/songTitleText: Hide and Seek", "SongInfo/music/bpms9: [bpm bar]", "SongInfo/_textScore: Score",
			"SongInfo/speedText: X 3", "Rank/ranks0/Score: -", "MainInfo(Clone)/texts2: 5");
		Assert.DoesNotContain("bpms6", screens[1]);
		Has(output, "[ReqScoreTops]", "Assets!/assets/1004_hide_seek.omp", "[Speed:3][Key:3][Note:19]");
		Has(output, "[Packet is not received:Packet_ReqScoreTops]");	// offline
		Has(GameProcess.Prefs(home), "\"GameSpeed\": 3");
		Has(screens[2], "MainInfo(Clone)/texts2: 4"); // a disc spent
		// GAMELOAD: the bar holds at 50 % while the rest of it runs for 5 s.
		Has(screens[3], "GameLoad(Clone)/percentText: 50%");
		Assert.InRange(int.Parse(Regex.Match(screens[4], @"percentText: (\d+)%").Groups[1].Value), 51, 99);
	}

	[Fact]
	public void PlayJudgesKeysByTheirTimingCountsComboAndScoreHoldsLongNotesAndShowsTheResult()
	{
		string home = GameProcess.NewHome();
		// The first game's tutorial waits; closing it starts the 3 s countdown; the music starts 182 frames on.
		string output = GameProcess.Run(home, Offline + "send Album OnSongBox 0\nwait 2\nsend Ready OnStart\nwait 11\nscreen\nsend NoteGame CloseTutorial\nwait 1\nscreen\n" +
			GameProcess.At(1440, 1562, "2 press D", "2.55 press J", "2.95 press K", "3.6 press D", "4.6667 press K", "5 press D", "5.5 press J", "5.6 screen",
				"6 press K", "6.5 press D", "7 press J", "7.5 press K", "8 down D", "8.6 screen", "9.6 up D") +
			"wait 6\nscreen\nsend PopupBuyMusic OnOK\nsend AlbumResult OnExit\nwait 2\nscreen\nsend Album OnSongBox 0\nwait 1\nscreen\n");
		string[] screens = output.Split("> screen");
		Has(screens[1], "NoteGame(Clone)/tutorial: [first game tutorial]");
		Has(screens[2], "NoteGame(Clone)/readyObject: [ready 3 2 1]");
		Has(output, "[NoteController.GameResume][Time:26.03");
		// On time JAM, 50 ms early or late EXCELLENT, 100 ms GREAT, 167 ms GOOD, none MISS; the long note: head, middles held, end.
		Assert.Equal(new[] { "0 2.00 JAM", "1 2.50 EXCELLENT", "2 3.00 EXCELLENT", "0 3.50 GREATE", "1 4.00 MISS", "2 4.50 GOOD", "0 5.00 JAM", "1 5.50 JAM",
			"2 6.00 JAM", "0 6.50 JAM", "1 7.00 JAM", "2 7.50 JAM", "0 8.00 JAM", "0 8.25 JAM", "0 8.50 JAM", "0 8.75 JAM", "0 9.00 JAM", "0 9.25 JAM", "0 9.50 JAM" }, Judged(output));
		// The miss broke the combo (3 since); 300000 / 19 per note by judge weight, fever score from 100 fever points.
		Has(screens[3], "NoteGame(Clone)/comboNumber: 3", "NoteGame(Clone)/scoreNumber: 94736", "NoteGame(Clone)/lifeText: 100/100");
		Has(screens[4], "NoteGame(Clone)/comboNumber: 10", "_noteController/note/middleNoteSprite: [sprite note0_2]"); // D held
		// RESULT: score, JAM..MISS counts, max combo, grade SS (90 % of max_score); 1004 unlocks turn 2 (1007).
		Has(screens[5], "AlbumResult/scoreNumber: 270000", "AlbumResult/texts1: 14", "AlbumResult/texts2: 2", "AlbumResult/texts3: 1", "AlbumResult/texts4: 1",
			"AlbumResult/texts5: 1", "AlbumResult/texts6: 14", "AlbumResult/gradeSprite: [sprite Rank2]", "_goUnlockInfo/Text: A new 3-key chart is unlocked!", "_goPlayAgain/Text: Play Again");
		Has(GameProcess.Prefs(home), "\"3KeySSCount\": 1", "\"FirstNoteGame\": 1");
		Assert.DoesNotContain("LOCK", screens[6]);
		// The ready screen again: the new best, its grade, one record in the graph.
		Has(screens[7], "SongInfo/_textScore: 270,000", "SongInfo/_sprGrade: [sprite Rank2]", "Graph/pointObj0: [point]");
		Assert.DoesNotContain("pointObj1", screens[7]);
	}

	[Fact]
	public void TheFirstSongTeachesTheReadyScreenPlaysFreeWithTheLifeItemAndItsClearOpensTheItemTutorialEachOnce()
	{
		string home = GameProcess.NewHome();
		string ready = "send ReadyUITutorial Close\n", item = "send ConsumableItemTutorial Close\n";
		string output = GameProcess.Run(home, Offline + "send Album OnSongBox 3\nwait 2\nscreen\n" + ready + "screen\n" + string.Concat(Enumerable.Repeat(ready, 7)) + "screen\n" + ready +
			"send Ready OnStart\nscreen\nwait 11\nscreen\nsend NoteGame CloseTutorial\nwait 1\n" + GameProcess.At(1440, 1562, GameProcess.AllOnTime) +
			"wait 6\nsend PopupBuyMusic OnOK\nsend AlbumResult OnExit\nwait 2\nsend Album OnSongBox 4\nwait 1\nscreen\n" + item + "screen\n" + string.Concat(Enumerable.Repeat(item, 6)) + "screen\n");
		string[] screens = output.Split("> screen");
		// Song 1001: the ready tutorial page by page (texts 9110-9118) to its end; the start spends no disc and gives the life item.
		Has(screens[1], "Ready_Album(Clone)/readyUITutorial/TutorialList0/text_List0: This is the song information.\\n", "SongInfo/music/songTitleText: First Step");
		Has(screens[2], "readyUITutorial/TutorialList1/text_List1: Your best score and grade.\\n");
		Assert.DoesNotContain("TutorialList0", screens[2]);
		Has(screens[3], "readyUITutorial/TutorialList8/text_List8: Good luck.\\n");
		Assert.DoesNotContain("readyUITutorial", screens[4]);
		Has(screens[4], "MainInfo(Clone)/texts2: 5");
		Has(screens[5], "NoteGame(Clone)/consumable_item/consumable_life: [life item]");
		Assert.DoesNotContain("consumable_perfect", screens[5]);
		// Cleared, the unlock turn is 2: song 1243's ready screen shows the item tutorial (texts 9119-9125) to its end.
		Has(screens[6], "Ready_Album(Clone)/consumableItemTutorial/TutorialList0/text_List0: Items help your play\\n", "SongInfo/music/songTitleText: Item Step");
		Has(screens[7], "consumableItemTutorial/TutorialList1/text_List1: Life keeps your life from going down\\n");
		Assert.DoesNotContain("consumableItemTutorial", screens[8]);
		Has(GameProcess.Prefs(home), "\"UIReadyTutorialComplete\": 1", "\"ItemUITutorialComplete\": 1");
		string again = GameProcess.Run(home, Offline + "send Album OnSongBox 3\nwait 2\nscreen\n") + GameProcess.Run(home, Offline + "send Album OnSongBox 4\nwait 2\nscreen\n");
		Has(again, "songTitleText: First Step", "songTitleText: Item Step");
		Assert.DoesNotContain("readyUITutorial", again);
		Assert.DoesNotContain("consumableItemTutorial", again);
	}

	[Fact]
	public void PauseResumesWhereItStoppedReplaySpendsADiscUntilNoneIsLeftAndQuitGoesToTheAlbum()
	{
		// Offline the ready screen's rank request keeps the indicator (and Escape) off for 20 s.
		string replay = "press Escape\nsend PausePopup OnPlayAgain\nwait 12\n";
		string output = GameProcess.Run(GameProcess.NewHome(), Offline + "send Album OnSongBox 0\nwait 20\nsend Ready OnStart\nwait 11\nsend NoteGame CloseTutorial\n" +
			GameProcess.At(2460, 2642, "2 press D", "2.2 press Escape", "2.3 screen") + "wait 5\nsend PausePopup OnResume\n" + GameProcess.At(3080, 3130, "2.5 press J", "2.6 press Escape") +
			"send PausePopup OnPlayAgain\nwait 12\n" + replay + replay + replay + "press Escape\nsend PausePopup OnPlayAgain\nscreen\nsend PopupBase OnOK\n" +
			"send PausePopup OnQuit\nwait 3\nscreen\nsend Album OnSongBox 0\nwait 1\nsend Ready OnStart\nscreen\n");
		string[] screens = output.Split("> screen");
		Has(screens[1], "NoteGame(Clone)/pausePopup/_textTitle: Pause", "pausePopup/_goBtnResume/Text: Resume");
		// Resume counts 3 s down and the music and the notes go on from the pause (2.2 s): the next note is still to hit.
		Has(output, "[native] sound.resume ");
		Assert.Equal(2.2, double.Parse(Regex.Match(output.Split("> send PausePopup OnResume")[1], @"\[PlayTime:([\d.]+)\]").Groups[1].Value, CultureInfo.InvariantCulture), 3);
		Assert.Equal(new[] { "0 2.00 JAM", "1 2.50 JAM" }, Judged(output.Split("send PausePopup OnPlayAgain")[0]));
		// Four replays spend the four discs left; the fifth is refused (popup 23) and the game stays paused.
		Assert.Equal(5, Regex.Matches(output, "change prefab - GAMELOAD").Count);
		Has(screens[2], "_labelContent: You have no discs. Wait for a disc to recharge or buy one in the shop.", "NoteGame(Clone)/pausePopup");
		// Quit: the album with no disc; the ready screen's start refuses too (popup 67).
		Has(output.Split("send PausePopup OnQuit")[1], "loading prefab - ALBUM");
		Has(screens[3], "MainInfo(Clone)/texts2: 0");
		Has(screens[4], "_labelContent: Not enough discs. Go to the shop?");
	}

	[Fact]
	public void MissingEveryNoteEmptiesTheLifeIntoGameOverWhoseRetrySpendsADiscAndOkGoesBack()
	{
		// 4 keys HARD: 24 taps and 2 long notes, a miss costs 100/21 of the life.
		string output = GameProcess.Run(GameProcess.NewHome(), Offline + "send Album OnChangeKey\nsend Album OnChangeDifficulty\nsend Album OnChangeDifficulty\n" +
			"send Album OnSongBox 0\nwait 20\nsend Ready OnStart\nwait 11\npress Escape\nwait 12\nscreen\nsend FailPopup OnRetry\nwait 25\nscreen\nsend FailPopup OnOk\nwait 2\nscreen\n");
		string[] screens = output.Split("> screen");
		string[] first = Judged(output.Split("> send FailPopup OnRetry")[0]);
		Assert.Equal(Enumerable.Repeat("MISS", 22), first.Select(j => j.Split(' ')[2]));
		Has(screens[1], "NoteGame(Clone)/lifeText: 0/100", "NoteGame(Clone)/failPopup/msgText: Game Over", "failPopup/_goPlayAgain/Text: Play Again");
		Assert.DoesNotContain("RESULT", output);
		// Retry loads the song again (a disc) and is over again; OK goes to the album (5 - 2 discs).
		Assert.Equal(2, Regex.Matches(output, "change prefab - GAMELOAD").Count);
		Has(screens[2], "NoteGame(Clone)/failPopup/msgText: Game Over");
		Has(output.Split("send FailPopup OnOk")[1], "loading prefab - ALBUM");
		Has(screens[3], "MainInfo(Clone)/texts2: 3");
	}

	[Fact]
	public void OnlineABoughtSongDownloadsOnceRanksItsScoreAndUnlocksAchievements()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			string home = GameProcess.NewHome();
			// The Snow skin set (20 diamonds) bought and worn, then the paid song 1021 (10) bought and played all on time.
			string snow = "send MainInfo OnShop 2\nsend ChargePopup OnShopItem 6003\nwait 1\nsend PopupPrice OnOK\nwait 1\nsend ChargePopup OnMovePage 1\n" +
				"send ChargePopup OnMovePage 1\nsend PurchaseBox@MainInfo(Clone)/ChargePopup/contentsBG/purchaseBoxes0 OnApply\npress Escape\n";
			string output = GameProcess.Run(home, GameProcess.OnlineLogin + "wait 2\n" + snow + "send Album OnSongBox 2\nwait 1\nsend PopupBuyMusic OnBuyMusic\nwait 1\n" +
				"send PopupPrice OnOK\nwait 2\nsend Album OnSongBox 2\nwait 2\nscreen\nsend Ready OnStart\nwait 11\nsend NoteGame CloseTutorial\n" + GameProcess.At(1742, 1924, GameProcess.AllOnTime) +
				"wait 6\nscreen\nsend AlbumResult OnPlayAgain\nwait 11\nscreen\npress Escape\nsend PausePopup OnQuit\nwait 2\nsend Album OnSongBox 2\nwait 2\nscreen\n" +
				"send MainInfo OnAchievement\nsend MainInfo OnMultiplayRank\n", GameProcess.Online(server));
			string[] screens = output.Split("> screen");
			Has(screens[1], "Rank/ranks0/Id: -");
			// From the CDN the first time, kept, and read from the device the second time (play again).
			Assert.Single(Regex.Matches(output, "bundle url - http://cdn.rhythm-server.example/music/omp/1021_do_it_arcon.omp"));
			Assert.True(File.Exists(Path.Combine(home, "1021_do_it_arcon.omp")));
			Assert.Equal(2, Regex.Matches(output, "change prefab - GAME\n").Count);
			Has(screens[3], "NoteGame(Clone)/musicSprite: [sprite 1021_do_it_arcon]");
			// A full combo, STAR; the score goes to the server (rank list) and the leaderboard.
			Assert.Equal(19, Judged(output).Count(j => j.EndsWith("JAM")));
			Has(screens[2], "AlbumResult/scoreNumber: 382000", "AlbumResult/texts1: 19", "AlbumResult/texts5: 0", "AlbumResult/gradeSprite: [sprite Rank0]");
			Has(output, "[ResScoreUpdate]", "[native] gamecenter.submitScore LEADERBOARD_ID_ALLSCORE|382000");
			Has(screens[4], "Rank/ranks0/Id: Player1", "Rank/ranks0/Score: 382,000", "SongInfo/_textScore: 382,000");
			// Achievements: 3 a skin owned, 6 the whole Snow set worn, 13 a paid song, 20 a first 3-key STAR; the menu's two buttons.
			Has(output, "gamecenter.achievementUnLock achievement_03", "gamecenter.achievementUnLock achievement_06", "gamecenter.achievementUnLock achievement_13",
				"gamecenter.achievementUnLock achievement_20", "[native] gamecenter.showAchievementUI", "[native] gamecenter.showLeaderBoardUI");
			Has(GameProcess.Prefs(home), "\"3KeySTARCount\": 1");

			// A kept copy of the song that holds no music still loads to the play.
			string bare = GameProcess.NewHome();
			WithoutMusic(Path.Combine(AppContext.BaseDirectory, "cdn", "music", "omp", "1021_do_it_arcon.omp"), Path.Combine(bare, "1021_do_it_arcon.omp"));
			string silent = GameProcess.Run(bare, GameProcess.OnlineLogin + "wait 2\nsend Album OnSongBox 2\nwait 1\nsend PopupBuyMusic OnBuyMusic\nwait 1\n" +
				"send PopupPrice OnOK\nwait 2\nsend Album OnSongBox 2\nwait 2\nsend Ready OnStart\nwait 11\n", GameProcess.Online(server));
			Assert.DoesNotContain("bundle url - http://cdn.rhythm-server.example/music/omp/", silent);
			Has(silent, "change prefab - GAME\n");
		}
	}

	/// <summary>Packs the song's files but its mp3 again, as ObroRelMusicPacking does.</summary>
	static void WithoutMusic(string omp, string to)
	{
		Type packing = PlayRuleTests.Packing;
		object packer = Activator.CreateInstance(packing, true);
		object[] a = { File.ReadAllBytes(omp), null, null, null };
		packing.GetMethods().First(m => m.Name == "UnpackingFile" && m.GetParameters().Length == 4).Invoke(packer, a);
		string dir = GameProcess.NewHome();
		List<string> files = new List<string>();
		for (int i = 0; i < ((List<string>)a[1]).Count; i++)
		{
			if (((List<string>)a[1])[i].EndsWith(".mp3")) continue;
			files.Add(Path.Combine(dir, ((List<string>)a[1])[i]));
			File.WriteAllBytes(files[files.Count - 1], ((List<byte[]>)a[3])[i]);
		}
		packing.GetMethod("PackingFile").Invoke(packer, new object[] { to, files.ToArray() });
	}

	[Fact]
	public void TheNoteCountRecorderWritesEachSongsSevenCounts()
	{
		string home = GameProcess.NewHome();
		Has(GameProcess.Run(home, "wait 3\n", null, "NoteInfoRecorder"), "RECORD_END");
		string[] lines = File.ReadAllLines(Path.Combine(home, "noteInfo.txt"));
		Assert.Equal(17 * 8, lines.Length);
		// Name, 3-key EASY, 4 and 5 keys EASY to HARD.
		Assert.Equal(new[] { "1004_hide_seek", "19", "19", "23", "36", "19", "23", "36" }, lines.Take(8));
		Assert.Equal(new[] { "1021_do_it_arcon", "1181_goat_fantasia" }, new[] { lines[16], lines[128] });
	}

	/// <summary>The debug camera follows "Point", which W/A/S/D pan 20 a frame within ±1230 x ±670; the up arrow zooms out.</summary>
	[Fact]
	public void TheDebugCameraPansWithinItsBoundsAndZooms()
	{
		string output = GameProcess.Run(GameProcess.NewHome(), "down W\nwait 1\nup W\ndown D\nwait 0.1\nup D\nscreen\n"
			+ "down A\ndown S\nwait 2\nup A\nup S\ndown UpArrow\nwait 2\nup UpArrow\nscreen\ndown DownArrow\nwait 5\nup DownArrow\nscreen\n", null, "CameraMove");
		Has(GameProcess.Screen(output, 1), "CameraMove: [camera 140, 670, -10, 1 pixels per meter]");
		Has(GameProcess.Screen(output, 2), "CameraMove: [camera -1230, -670, -10, ");
		Has(output, "100 : 0.5\n");
		// The down arrow zooms in as far as 100 pixels per meter, one step before the divisor is zero.
		Assert.Matches(@"CameraMove: \[camera -1230, -670, -10, 100(\.\d+)? pixels per meter\]", GameProcess.Screen(output, 3));
	}
}
