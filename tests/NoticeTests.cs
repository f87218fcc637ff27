using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using ServerStandIn;
using Xunit;

/// <summary>Issue 8: notices, the tip ticker, song preview, Facebook login and boast (through the example host, as typed).</summary>
public class NoticeTests
{
	const string Online = "wait 5\nsend Load OnStart\nwait 3\n";
	const string Offline = "wait 5\nsend Load OnOffLineConnect\nwait 3\n";
	const string Page = "MainInfo(Clone)/notice/sprite_Obj/SpriteFromTexture: [sprite unnamed]";

	static GameServer Server()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return new GameServer(port);
	}

	static Dictionary<string, string> Env(GameServer server)
	{
		return new Dictionary<string, string> { ["GAME_SERVER"] = "http://127.0.0.1:" + server.Port };
	}

	static string Screen(string output, int n) { return output.Split("> screen")[n].Split("\n> ")[0]; }

	[Fact]
	public void NoticeShowsOnlineWithPagesAndDontShowTodayKeepsItClosedUntilTheNextDay()
	{
		using (GameServer server = Server())
		{
			string home = GameProcess.NewHome();
			string first = GameProcess.Run(home, Online + "screen\nsend Notice OnNextPage\nsend Notice OnNextPage\nsend Notice OnNextPage\nsend Notice OnBackPage\nscreen\n"
				+ "send Notice DontShowClose\nwait 1\nscreen\n", Env(server));
			Assert.Contains(Page, Screen(first, 1));
			Assert.Contains("MainInfo(Clone)/notice/movePageBugtton_Obj: [< page >]", Screen(first, 1));
			Assert.Contains("MainInfo(Clone)/notice/Tab_Arr2: [tab 3]", Screen(first, 1));
			Assert.Single(Regex.Matches(Screen(first, 2), Regex.Escape(Page)));
			Assert.DoesNotContain(Page, Screen(first, 3));
			Assert.DoesNotContain("at Notice.", first);
			string prefs = Path.Combine(home, "PlayerPrefs.json");
			Assert.Contains("\"DontShowNotice\": 1", File.ReadAllText(prefs));

			Assert.DoesNotContain(Page, GameProcess.Run(home, Online + "screen\n", Env(server)));
			// The next day: the saved date is yesterday's.
			File.WriteAllText(prefs, Regex.Replace(File.ReadAllText(prefs), "\"NoticeDate\": \"[^\"]*\"", "\"NoticeDate\": \"" + DateTime.Now.AddDays(-1).ToShortDateString() + "\""));
			Assert.Contains(Page, GameProcess.Run(home, Online + "screen\n", Env(server)));
		}
	}

	[Fact]
	public void NoticeShowsOnceASession()
	{
		using (GameServer server = Server())
		{
			string output = GameProcess.Run(GameProcess.NewHome(), Online + "send Notice Close\nsend MainInfo OnSetup\nsend SettingPopup OnClickLogOut\nsend PopupBase OnOK\nwait 1\nsend Load OnStart\nwait 3\nscreen\n", Env(server));
			Assert.Equal(2, Regex.Matches(output, "loading prefab - MAIN_INFO").Count);
			Assert.DoesNotContain(Page, Screen(output, 1));
		}
	}

	[Fact]
	public void TipTickerShowsTheNoticeScrollTextsInTurnAndOfflineHasNoNotice()
	{
		string output = GameProcess.Run(GameProcess.NewHome(), Offline + "screen\nwait 10\nscreen\nwait 10\nscreen\n");
		Assert.Contains("MainInfo(Clone)/Tip/text: Clear Hide and Seek to unlock Bride in Dream.", Screen(output, 1));
		Assert.Contains("MainInfo(Clone)/Tip/text: New song: Do It Arcon is in the shop.", Screen(output, 2));
		Assert.Contains("MainInfo(Clone)/Tip/text: Welcome! Pick a song and press play.", Screen(output, 3));
		Assert.DoesNotContain(Page, output);
	}

	[Fact]
	public void FacebookLoginAndLogoutFromSettings()
	{
		string output = GameProcess.Run(GameProcess.NewHome(), Offline + "send MainInfo OnSetup\nsend SettingPopup OnFaceBook\nwait 0.5\nscreen\n"
			+ "send PopupBase OnOK\nscreen\nsend SettingPopup OnFaceBook\nscreen\nsend PopupBase OnOK\nscreen\n");
		Assert.Contains("[native] facebook.login", output);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Logged in to Facebook.", Screen(output, 1));
		Assert.Contains("settingPopup/_textFacebookLogin: Facebook Logout", Screen(output, 2));
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Log out of Facebook?", Screen(output, 3));
		Assert.Contains("[native] facebook.logout", output);
		Assert.Contains("settingPopup/_textFacebookLogin: Facebook Login", Screen(output, 4));
	}

	[Fact]
	public void PreviewDownloadsOnceKeepsTheFileAndPlaysItWithTheBgm()
	{
		using (GameServer server = Server())
		{
			string home = GameProcess.NewHome();
			string output = GameProcess.Run(home, Online + "send Notice Close\nsend Album OnSongBox 2\nwait 1\nscreen\nsend Music OnPreListening\nscreen\nsend PopupBase OnOK\nwait 1\nscreen\n"
				+ "send PopupBuyMusic OnClose\nwait 1\nscreen\nsend Album OnSongBox 2\nwait 1\nscreen\n", Env(server));
			Assert.Contains("_popupBuyMusic/music/downLoadButton: [preview download]", Screen(output, 1));
			Assert.Contains("_goPopupBase(Clone)/_labelContent: Play a preview of this song?", Screen(output, 2));
			Assert.Contains("bundle url - http://cdn.rhythm-server.example/music/preview/1021_do_it_arcon.mp3", output);
			Assert.Contains("BGMAudio: [sound 1021_do_it_arcon]", Screen(output, 3));
			Assert.True(File.Exists(Path.Combine(home, "1021_do_it_arcon.mp3")));
			Assert.Contains("BGMAudio: [sound arrayClip0]", Screen(output, 4));
			Assert.Contains("bundle url - file://" + home + "/1021_do_it_arcon.mp3", output);
			Assert.Contains("BGMAudio: [sound 1021_do_it_arcon]", Screen(output, 5));
			Assert.DoesNotContain("downLoadButton", Screen(output, 5));
			Assert.Single(Regex.Matches(output, "bundle url - http"));
		}
	}

	[Fact]
	public void ReadyGraphBoastWithNoRecordSaysSo()
	{
		string output = GameProcess.Run(GameProcess.NewHome(), Offline + "send Album OnSongBox 0\nwait 1\nscreen\nsend GraphUI OnBoast\nscreen\n");
		Assert.Contains("Ready_Album(Clone)/ReadyAnimation/Graph/_textFaceBookBoast: Boast", Screen(output, 1));
		Assert.Contains("_goPopupBase(Clone)/_labelContent: There is no record to share yet.", Screen(output, 2));
		Assert.DoesNotContain("facebook", output);
	}

	/// <summary>Plays the 3-key EASY chart of song 1004 offline with every note on time (a note each 0.5 s from 2 s, D held 8-9.5 s) up to its result.</summary>
	static string PlayToResult()
	{
		var s = new System.Text.StringBuilder("wait 5\nsend Load OnOffLineConnect\nwait 5\nsend Album OnSongBox 0\nwait 2\nsend Ready OnStart\nwait 11\nsend NoteGame CloseTutorial\nwait 1\n");
		int frame = 1440, start = 1562;	// the music starts 182 frames after the tutorial closes
		for (int i = 0; i < 14; i++)
		{
			int at = start + (i < 12 ? 120 + 30 * i : i == 12 ? 480 : 576) - 1;
			s.Append("wait " + ((at - frame) / 60.0).ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n" + (i < 12 ? "press " + "DJK"[i % 3] : i == 12 ? "down D" : "up D") + "\n");
			frame = at + (i < 12 ? 2 : 1);
		}
		return s.Append("wait 6\nsend PopupBuyMusic OnOK\n").ToString();
	}

	[Fact]
	public void BoastFromTheResultAndTheReadyGraphLogsInFirstThenPostsTheScreenshot()
	{
		string home = GameProcess.NewHome();
		string output = GameProcess.Run(home, PlayToResult() + "send AlbumResult OnBoast\nwait 0.5\nscreen\nsend PopupBase OnOK\nsend AlbumResult OnBoast\nwait 0.5\nscreen\n"
			+ "send FacebookBoastPopup OnBoast\nsend AlbumResult OnExit\nwait 2\nsend Album OnSongBox 0\nwait 1\nsend GraphUI OnBoast\nwait 0.5\nscreen\nsend FacebookBoastPopup OnBoast\n");
		Assert.Contains("GameResult(Clone)/AlbumResult/_goFacebook/Text: Boast", output);
		Assert.Contains("[native] facebook.login", output.Split("> send AlbumResult OnBoast")[1]);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Logged in to Facebook.", Screen(output, 1));
		foreach (string line in new[] { "titleText: Boast", "messageText: Look at my result!", "cancelText: Cancel", "boastText: Post", "SpriteFromTexture: [sprite unnamed]" })
			Assert.Contains("GameResult(Clone)/AlbumResult/facebookBoastPopup/" + line, Screen(output, 2));
		Assert.Contains("Ready_Album(Clone)/FacebookBoastPopup/messageText: Look at my records!", Screen(output, 3));
		Assert.Equal(2, Regex.Matches(output, Regex.Escape("[native] facebook.screenshotPostURL " + home + "/ScreenShot.png|자랑하기")).Count);
		Assert.Equal(0x89, File.ReadAllBytes(Path.Combine(home, "ScreenShot.png"))[0]);

		// The next start has no session: the graph's boast logs in first.
		string again = GameProcess.Run(home, "wait 5\nsend Load OnOffLineConnect\nwait 3\nsend Album OnSongBox 0\nwait 1\nsend GraphUI OnBoast\nwait 0.5\nscreen\n");
		Assert.Contains("[native] facebook.login", again);
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Logged in to Facebook.", Screen(again, 1));
		Assert.DoesNotContain("FacebookBoastPopup/", again);
	}

	[Fact]
	public void FacebookLoginReplyCancelShowsNothingAndAFailureShowsPopup1()
	{
		string output = GameProcess.Run(GameProcess.NewHome(), Offline + "send FaceBookAction loginCallback cancel\nscreen\nsend FaceBookAction loginCallback error\nscreen\n");
		Assert.DoesNotContain("_goPopupBase", Screen(output, 1));
		Assert.Contains("_goPopupBase(Clone)/_labelContent: Facebook login failed.", Screen(output, 2));
	}
}
