/*
 * Drives the game through GameProcess scripts of typed commands ("send", "wait", "screen",
 * "press") and checks the printed output for the notice popup, the tip ticker, song previews,
 * Facebook login and boasting. Each online test starts a GameServer in a using block, so it is
 * disposed when the test ends. Each run gets a fresh home from GameProcess.NewHome, unless a test
 * reuses one so that saved prefs or files carry into a later run. Screens are picked by their
 * order among the script's "screen" commands, so adding or moving one shifts every later index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ServerStandIn;
using Xunit;

/// <summary>Notices, the tip ticker, song preview, Facebook login and boast (through the example host, as typed).</summary>
public class NoticeTests
{
	/// <summary>
	/// Prefix of the notice page sprite's line. Tests append a page name and the closing bracket,
	/// as in "1_aos_en]", or match the bare prefix to count how many pages are shown.
	/// </summary>
	const string Page = "MainInfo(Clone)/notice/sprite_Obj/SpriteFromTexture: [sprite notice";

	[Fact]
	public void NoticeShowsOnlineWithPagesAndDontShowTodayKeepsItClosedUntilTheNextDay()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			string home = GameProcess.NewHome();
			// Three Next and one Back between the first two screens end on the third page, which
			// the second screen checks. DontShowClose then closes the notice and saves its flag,
			// so the third screen has no page.
			string first = GameProcess.Run(home, GameProcess.OnlineLogin + "screen\nsend Notice OnNextPage\nsend Notice OnNextPage\nsend Notice OnNextPage\nsend Notice OnBackPage\nscreen\n"
				+ "send Notice DontShowClose\nwait 1\nscreen\n", GameProcess.Online(server));
			Assert.Contains(Page + "1_aos_en]", GameProcess.Screen(first, 1));
			Assert.Contains("MainInfo(Clone)/notice/Tab_Arr0/ON: [on]", GameProcess.Screen(first, 1));
			Assert.Contains("MainInfo(Clone)/notice/movePageBugtton_Obj: [< page >]", GameProcess.Screen(first, 1));
			Assert.Contains("MainInfo(Clone)/notice/Tab_Arr2: [tab 3]", GameProcess.Screen(first, 1));
			// Exactly one page sprite and exactly one "/ON: " marker prove that the old page and
			// tab were replaced, not left beside the new ones.
			Assert.Single(Regex.Matches(GameProcess.Screen(first, 2), Regex.Escape(Page)));
			Assert.Contains(Page + "3_aos_en]", GameProcess.Screen(first, 2));
			Assert.Single(Regex.Matches(GameProcess.Screen(first, 2), "/ON: "));
			Assert.Contains("MainInfo(Clone)/notice/Tab_Arr2/ON: [on]", GameProcess.Screen(first, 2));
			Assert.DoesNotContain(Page, GameProcess.Screen(first, 3));
			// A stack trace line starting "at Notice." would mean the paging threw.
			Assert.DoesNotContain("at Notice.", first);
			Assert.Contains("\"DontShowNotice\": 1", GameProcess.Prefs(home));

			// Same home and same day: the saved DontShowNotice keeps the notice closed on this
			// second run.
			Assert.DoesNotContain(Page, GameProcess.Run(home, GameProcess.OnlineLogin + "screen\n", GameProcess.Online(server)));
			// The next day: the saved date is yesterday's.
			GameProcess.WritePrefs(home, Regex.Replace(GameProcess.Prefs(home), "\"NoticeDate\": \"[^\"]*\"", "\"NoticeDate\": \"" + DateTime.Now.AddDays(-1).ToShortDateString() + "\""));
			// With the saved date moved back a day, the flag no longer applies and the notice
			// opens again.
			Assert.Contains(Page, GameProcess.Run(home, GameProcess.OnlineLogin + "screen\n", GameProcess.Online(server)));
		}
	}

	[Fact]
	public void NoticeShowsOnceASession()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// The script closes the notice, logs out through settings, confirms, and starts again,
			// so the main screen loads twice in one process.
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send Notice Close\nsend MainInfo OnSetup\nsend SettingPopup OnClickLogOut\nsend PopupBase OnOK\nwait 1\nsend Load OnStart\nwait 3\nscreen\n", GameProcess.Online(server));
			// Two MAIN_INFO loads prove that the second login happened; the screen after it must
			// show no notice.
			Assert.Equal(2, Regex.Matches(output, "loading prefab - MAIN_INFO").Count);
			Assert.DoesNotContain(Page, GameProcess.Screen(output, 1));
		}
	}

	[Fact]
	public void TipTickerShowsTheNoticeScrollTextsInTurnAndOfflineHasNoNotice()
	{
		// Offline, with no server. Each 10 s wait moves the ticker on, so the three screens show
		// three texts in turn.
		string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OfflineLogin + "screen\nwait 10\nscreen\nwait 10\nscreen\n");
		Assert.Contains("MainInfo(Clone)/Tip/text: Clear Hide and Seek to unlock Bride in Dream.", GameProcess.Screen(output, 1));
		Assert.Contains("MainInfo(Clone)/Tip/text: New song: Do It Arcon is in the shop.", GameProcess.Screen(output, 2));
		Assert.Contains("MainInfo(Clone)/Tip/text: Welcome! Pick a song and press play.", GameProcess.Screen(output, 3));
		// No page sprite anywhere in the output: offline has no notice.
		Assert.DoesNotContain(Page, output);
	}

	[Fact]
	public void FacebookLoginAndLogoutFromSettingsAndTheLoginRepliesCancelAndFailure()
	{
		// The first two loginCallback replies arrive as if from the native side: cancel shows
		// nothing and error shows the failure popup. After OK, the settings Facebook button on tab
		// 2 logs in, and pressing it again asks before logging out.
		string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OfflineLogin + "send FaceBookAction loginCallback cancel\nscreen\nsend FaceBookAction loginCallback error\nscreen\n"
			+ "send PopupBase OnOK\nsend MainInfo OnSetup\nwait 1\nsend SettingPopup OnTap 2\nsend SettingPopup OnFaceBook\nwait 0.5\nscreen\nsend PopupBase OnOK\nscreen\nsend SettingPopup OnFaceBook\nscreen\nsend PopupBase OnOK\nscreen\n");
		Assert.DoesNotContain("_goPopupBase", GameProcess.Screen(output, 1));
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Facebook login failed.", GameProcess.Screen(output, 2));
		Assert.Contains("[native] facebook.login", output);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Logged in to Facebook.", GameProcess.Screen(output, 3));
		// The settings label flips to Logout after the login, and back to Login once the logout
		// popup's OK is pressed.
		Assert.Contains("settingPopup/boxes2/_textFacebookLogin: Facebook Logout", GameProcess.Screen(output, 4));
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Log out of Facebook?", GameProcess.Screen(output, 5));
		Assert.Contains("[native] facebook.logout", output);
		Assert.Contains("settingPopup/boxes2/_textFacebookLogin: Facebook Login", GameProcess.Screen(output, 6));
	}

	[Fact]
	public void PreviewDownloadsOnceKeepsTheFileAndPlaysItWithTheBgm()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			string home = GameProcess.NewHome();
			// Song box 2 is unowned, so its buy popup offers the preview download. OK fetches and
			// plays it, closing the popup brings back the menu's clip, and reopening the same box
			// plays the kept file.
			string output = GameProcess.Run(home, GameProcess.OnlineLogin + "send Notice Close\nsend Album OnSongBox 2\nwait 1\nscreen\nsend Music OnPreListening\nscreen\nsend PopupBase OnOK\nwait 1\nscreen\n"
				+ "send PopupBuyMusic OnClose\nwait 1\nscreen\nsend Album OnSongBox 2\nwait 1\nscreen\n", GameProcess.Online(server));
			Assert.Contains("_popupBuyMusic/music/downLoadButton: [preview download]", GameProcess.Screen(output, 1));
			Assert.Contains("_goPopupBase(Clone)/_labelContent: Play a preview of this song?", GameProcess.Screen(output, 2));
			Assert.Contains("bundle url - http://cdn.rhythm-server.example/music/preview/1021_do_it_arcon.mp3", output);
			Assert.Contains("BGMAudio: [sound 1021_do_it_arcon]", GameProcess.Screen(output, 3));
			// The download is written into the home folder under the song's file name, and the
			// second play loads that file through a file URL.
			Assert.True(File.Exists(Path.Combine(home, "1021_do_it_arcon.mp3")));
			Assert.Contains("BGMAudio: [sound arrayClip0]", GameProcess.Screen(output, 4));
			Assert.Contains("bundle url - file://" + home + "/1021_do_it_arcon.mp3", output);
			Assert.Contains("BGMAudio: [sound 1021_do_it_arcon]", GameProcess.Screen(output, 5));
			Assert.DoesNotContain("downLoadButton", GameProcess.Screen(output, 5));
			// A single http fetch in the whole run proves the reopened box did not download again.
			Assert.Single(Regex.Matches(output, "bundle url - http"));
		}
	}

	[Fact]
	public void ReadyGraphBoastWithNoRecordSaysSo()
	{
		// Song box 0 has no play record yet, so the graph's boast only shows a popup and makes no
		// Facebook call.
		string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OfflineLogin + "send Album OnSongBox 0\nwait 1\nscreen\nsend GraphUI OnBoast\nscreen\n");
		Assert.Contains("Ready_Album(Clone)/ReadyAnimation/Graph/_textFaceBookBoast: Boast", GameProcess.Screen(output, 1));
		Assert.Contains("_goPopupBase(Clone)/_labelContent: There is no record to share yet.", GameProcess.Screen(output, 2));
		Assert.DoesNotContain("facebook", output);
	}

	/// <summary>Plays the 3-key EASY chart of song 1004 offline with every note on time up to its result.</summary>
	static string PlayToResult()
	{
		return GameProcess.OfflineLogin + "wait 2\nsend Album OnSongBox 0\nwait 2\nsend Ready OnStart\nwait 11\nsend NoteGame CloseTutorial\nwait 1\n"
			+ GameProcess.At(1440, 1562, GameProcess.AllOnTime) + "wait 6\nsend PopupBuyMusic OnOK\n";	// the music starts 182 frames after the tutorial closes
	}

	[Fact]
	public void BoastFromTheResultAndTheReadyGraphLogsInFirstThenPostsTheScreenshot()
	{
		string home = GameProcess.NewHome();
		// The first boast from the result has no Facebook session, so it logs in and shows the
		// login popup; the second boast opens the boast popup, which posts. Escape then leaves the
		// result, and the Ready graph's boast opens its own popup and posts too.
		string output = GameProcess.Run(home, PlayToResult() + "send AlbumResult OnBoast\nwait 0.5\nscreen\nsend PopupBase OnOK\nsend AlbumResult OnBoast\nwait 0.5\nscreen\n"
			+ "send FacebookBoastPopup OnBoast\npress Escape\nwait 2\nsend Album OnSongBox 0\nwait 1\nsend GraphUI OnBoast\nwait 0.5\nscreen\nsend FacebookBoastPopup OnBoast\n");
		Assert.Contains("Result(Clone)/AlbumResult/_goFacebook/Text: Boast", output);
		// Part [1] of the split is the output after the first boast command, where the login must
		// happen.
		Assert.Contains("[native] facebook.login", output.Split("> send AlbumResult OnBoast")[1]);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Logged in to Facebook.", GameProcess.Screen(output, 1));
		foreach (string line in new[] { "titleText: Boast", "messageText: Look at my result!", "cancelText: Cancel", "boastText: Post", "SpriteFromTexture: [sprite unnamed]" })
			Assert.Contains("Result(Clone)/AlbumResult/facebookBoastPopup/" + line, GameProcess.Screen(output, 2));
		Assert.Contains("Ready_Album(Clone)/FacebookBoastPopup/messageText: Look at my records!", GameProcess.Screen(output, 3));	// Back left the result: the posted popup was gone
		// Two posts, one from the result and one from the graph, both upload the same screenshot
		// path in the home folder.
		Assert.Equal(2, Regex.Matches(output, Regex.Escape("[native] facebook.screenshotPostURL " + home + "/ScreenShot.png|자랑하기")).Count);
		Assert.True(File.Exists(Path.Combine(home, "ScreenShot.png")));

		// The next start has no session: the graph's boast logs in first.
		string again = GameProcess.Run(home, GameProcess.OfflineLogin + "send Album OnSongBox 0\nwait 1\nsend GraphUI OnBoast\nwait 0.5\nscreen\n");
		// Same home but a new process, so no session survives and the login comes first.
		Assert.Contains("[native] facebook.login", again);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Logged in to Facebook.", GameProcess.Screen(again, 1));
		// No boast popup: this run stops at the login popup.
		Assert.DoesNotContain("FacebookBoastPopup/", again);
	}
}
