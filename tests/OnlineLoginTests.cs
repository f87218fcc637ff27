/*
 * Checks online login against an in-process GameServer: the order of the login steps, the account
 * values shown from server.State, the store version check, the 20-second connect timeout, Game
 * Center failing or being cancelled, and logging out from settings. Tests set server.State or
 * server.Version before GameProcess.Run, so the game reads those values during login.
 */
using System.Collections.Generic;
using System.Linq;
using ServerStandIn;
using Xunit;

/// <summary>Online login through the server stand-in (in-process), the version check, connect failure, logout.</summary>
public class OnlineLoginTests
{
	/// <summary>
	/// Returns the position of text in output, or fails naming the missing text. An absent step
	/// then reports itself instead of returning -1 and confusing the order checks that use it.
	/// </summary>
	static int IndexOf(string output, string text)
	{
		int i = output.IndexOf(text);
		Assert.True(i >= 0, "missing: " + text);
		return i;
	}

	[Fact]
	public void OnlineLoginShowsTheServersDiamondsAndNicknameAndTheSamePlayerKeepsItsAccount()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// Another device of player1 already earned a diamond: the account holds 101.
			server.State.GetOrCreate("player1")._iDiamond = 101;
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "screen\n", GameProcess.Online(server));
			int[] steps =
			{
				IndexOf(output, "[LoginStep #1][OnStart]"), IndexOf(output, "[native] system.getNetworkCountry"), IndexOf(output, "[native] gamecenter.login"),
				IndexOf(output, "[LoginStep #3][ReqAppVersion]"), IndexOf(output, "[LoginStep #5][ReqAccountID]"), IndexOf(output, "[LoginStep #7][ReqAccountDiamond]"),
				IndexOf(output, "[LoginStep #9][ReqAccountMusics]"), IndexOf(output, "[LoginStep #11][ReqAccountSkins]"), IndexOf(output, "loading prefab - MAIN_INFO"),
			};
			// The sorted copy equals the original only if every step first appears in the listed
			// order.
			Assert.Equal(steps, steps.OrderBy(i => i));
			Assert.Contains("MainInfo(Clone)/texts0: Player1", output);
			Assert.Contains("MainInfo(Clone)/texts1: 101", output);
			Assert.Contains("MainInfo(Clone)/onlineAnimator: [sprite icon_online_0]", output);
			// The store's prices reach every os_type 2 shop item.
			Assert.DoesNotContain("[ProducntInfo][Setting failed", output);

			// A nickname with quotes is kept in the profile, which the next start reads.
			string home = GameProcess.NewHome();
			// The second argument of Online carries the sign-in answer: here an id and a nickname
			// with quotes, which must survive being saved and read back.
			GameProcess.Run(home, GameProcess.OnlineLogin, GameProcess.Online(server, "q1|Jo \"Q\""));
			// Offline in the same home, so the nickname can only come from the saved profile.
			string next = GameProcess.Run(home, GameProcess.OfflineLogin + "screen\n");
			Assert.Contains("MainInfo(Clone)/texts0: Jo \"Q\"", next);
			Assert.DoesNotContain("[Exception]", next);
		}
	}

	[Fact]
	public void ANewerStoreVersionOpensPopup94AndStopsTheLoginAndItsOkOpensTheStore()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// A store version above the game's own triggers the update popup.
			server.Version = "1.0.1";
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "screen\nsend PopupBase OnOK\n", GameProcess.Online(server));
			Assert.Contains("_labelContent: A new version is available. Please update.", output);
			Assert.DoesNotContain("[LoginStep #5]", output);
			Assert.DoesNotContain("MAIN_INFO", output);
			// The market opens before the quit, so OK sends the player to the store and then ends
			// the program.
			Assert.True(IndexOf(output, "[native] velrovo.callMarket") < IndexOf(output, "Application.Quit"));
		}
	}

	[Fact]
	public void WithNoServerTheConnectFailPopupOpensAfter20Seconds()
	{
		// A free port that nothing listens on, so every request fails.
		var env = new Dictionary<string, string> { ["GAME_SERVER"] = "http://127.0.0.1:" + GameProcess.FreePort() };
		// Load.Update measures the 20 s on the device's clock, so the user really waits before typing on.
		string[] screens = GameProcess.Run(GameProcess.NewHome(), "wait 5\nsend Load OnStart\nwait 1\nscreen\nwait 21\nscreen\n", env).Split("> screen");
		// screens[0] is the output before the first screen command, and the lost app version
		// request is already reported there.
		Assert.Contains("[Packet is not received:Packet_ReqAppVersion]", screens[0]);
		// One second in, there is no popup yet; 21 s later (22 s after the start, past the 20 s
		// limit) the popup is shown.
		Assert.DoesNotContain("_goPopupBase", screens[1]);
		Assert.Contains("_labelContent: Could not connect to the server. Try online again from the title?", screens[2]);
	}

	[Fact]
	public void GameCenterFailOrCancelLogsInOfflineAndCancelKeepsOfflineLogin()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			foreach (string answer in new[] { "fail", "cancel" })
			{
				string home = GameProcess.NewHome();
				// Both "fail" and "cancel" stop the login before the version request and leave the
				// game offline.
				string output = GameProcess.Run(home, GameProcess.OnlineLogin + "screen\n", GameProcess.Online(server, answer));
				Assert.DoesNotContain("[LoginStep #3]", output);
				Assert.Contains("MainInfo(Clone)/onlineAnimator: [sprite icon_offline]", output);
				// Only cancel saves OfflineLogin as 1.
				Assert.Equal(answer == "cancel", GameProcess.Prefs(home).Contains("\"OfflineLogin\": 1"));
			}
		}
	}

	[Fact]
	public void SettingsLogOutAsksAndItsOkReturnsToTheTitleOffline()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			string output = GameProcess.Run(GameProcess.NewHome(),
				GameProcess.OnlineLogin + "send MainInfo OnSetup\nsend SettingPopup OnClickLogOut\nscreen\nsend PopupBase OnOK\nwait 3\nscreen\n", GameProcess.Online(server));
			string[] parts = output.Split("> send PopupBase OnOK");
			Assert.Contains("_labelContent: Do you want to log out?", parts[0]);
			// The title is loaded before Game Center is told to log out.
			Assert.True(IndexOf(parts[1], "change prefab - LOAD") < IndexOf(parts[1], "[native] gamecenter.logout"));
			Assert.Contains("Load(Clone)/buttonObj/Text: Touch to start", parts[1]);
			Assert.DoesNotContain("MainInfo(Clone)", parts[1]);
		}
	}
}
