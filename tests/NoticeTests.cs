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
}
