using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using ServerStandIn;
using Xunit;

/// <summary>Issue 6: the shop, purchases, VIP, free diamonds, buying music and items (through the example host, as typed).</summary>
public class ShopTests
{
	const string Online = "wait 5\nsend Load OnStart\nwait 3\n";
	const string Offline = "wait 5\nsend Load OnOffLineConnect\nwait 3\n";
	const string Dia = "MainInfo(Clone)/texts1: ", Disc = "MainInfo(Clone)/texts2: ", Box = "MainInfo(Clone)/ChargePopup/purchaseBoxes";
	const string Cancelled = "[Receive_Appstore:cancel]";

	static GameServer Server()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return new GameServer(port);
	}

	static Dictionary<string, string> Env(GameServer server) { return new Dictionary<string, string> { ["GAME_SERVER"] = "http://127.0.0.1:" + server.Port }; }

	static string Screen(string output, int n) { return output.Split("> screen")[n].Split("\n> ")[0]; }

	static string Buy(int item) { return "send ChargePopup OnShopItem " + item + "\nwait 1\nsend PopupPrice OnOK\nwait 1\n"; }

	static string Root([CallerFilePath] string here = "") { return Path.GetDirectoryName(Path.GetDirectoryName(here)); }

	/// <summary>Types the first commands, waits until the program has run them, lets something happen elsewhere, then types the rest.</summary>
	static string Run(string home, Dictionary<string, string> env, string first, Action between, string rest)
	{
		var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
		{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = Root() };
		psi.Environment["GAME_HOME"] = home;
		psi.Environment["GAME_LANGUAGE"] = "English";
		foreach (var pair in env) psi.Environment[pair.Key] = pair.Value;
		using (Process p = Process.Start(psi))
		{
			StringBuilder output = new StringBuilder();
			p.StandardInput.Write(first + "wait 0\n");
			p.StandardInput.Flush();
			for (string line; (line = p.StandardOutput.ReadLine()) != "> wait 0";)
				output.AppendLine(line ?? throw new EndOfStreamException(output.ToString()));
			between();
			p.StandardInput.Write(rest);
			p.StandardInput.Close();
			output.Append(p.StandardOutput.ReadToEnd());
			p.WaitForExit();
			return output.ToString();
		}
	}

	[Fact]
	public void EachShopTabListsItsItemsWithDiamondOrStorePrices()
	{
		using (GameServer server = Server())
		{
			string output = GameProcess.Run(GameProcess.NewHome(), Online + "send MainInfo OnShop 0\nscreen\nsend ChargePopup OnShopTab 1\nscreen\n"
				+ "send ChargePopup OnShopTab 2\nscreen\nsend ChargePopup OnMovePage 1\nscreen\nsend ChargePopup OnShopTab 3\nwait 1\nscreen\nsend ChargePopup OnShopTab 4\nscreen\n", Env(server));
			Assert.Contains(Box + "0/_textItemName: 10 Diamonds", Screen(output, 1));
			Assert.Contains(Box + "1/_textItemName: 3 Discs", Screen(output, 2));
			Assert.Contains(Box + "1/_textCost: 10", Screen(output, 2));
			Assert.Contains(Box + "0/_textItemName: Dragon Skin Set", Screen(output, 3));
			Assert.Contains(Box + "1/_textItemName: Rainbow Note", Screen(output, 4));
			Assert.Contains("ChargePopup/eventPopup/purchaseBoxes1/_textItemName: Disc Package", Screen(output, 5));
			Assert.Contains("ChargePopup/eventPopup/purchaseBoxes1/_textCost: $4.99", Screen(output, 5));
			Assert.Contains("ChargePopup/FreeDiaPopup/count_text: (5/5)", Screen(output, 6));
		}
	}

	[Fact]
	public void BuyingDiamondsAsksTheStoreWhichAnswersUnpaidSoNothingIsAdded()
	{
		using (GameServer server = Server())
		{
			string output = GameProcess.Run(GameProcess.NewHome(), Online + "send MainInfo OnShop 0\nsend ChargePopup OnShopItem 2002\nwait 1\nscreen\npress Escape\nscreen\n", Env(server));
			Assert.Contains("[native] billing.Buy dia_02|payload-", output);
			Assert.True(output.IndexOf("[ResPayload]") < output.IndexOf(Cancelled));
			Assert.Contains(Dia + "100", Screen(output, 1));
			Assert.DoesNotContain("/ChargePopup/", Screen(output, 2));	// the indicator is gone: Back closes the shop
		}
	}

	[Fact]
	public void DiamondsBuyDiscsAndSkinsAndTooFewOpenPopup66WhoseOkShowsTheDiamondTab()
	{
		using (GameServer server = Server())
		{
			string output = GameProcess.Run(GameProcess.NewHome(), Online + "send MainInfo OnShop 1\n" + Buy(3002) + "screen\nsend ChargePopup OnShopTab 2\n"
				+ Buy(6001) + Buy(5201) + "screen\nsend ChargePopup OnMovePage 1\nscreen\nsend PurchaseBox@" + Box + "1 OnApply\nscreen\n", Env(server));
			Assert.Contains(Dia + "90", Screen(output, 1));
			Assert.Contains(Disc + "9", Screen(output, 1));	// 5 + 3 + bonus 1
			Assert.Contains(Dia + "65", Screen(output, 2));
			Assert.Contains(Box + "0/_goApply/Text: Use", Screen(output, 2));	// the Dragon set and its parts are owned
			Assert.Contains(Box + "1/_goApply/Text: Use", Screen(output, 3));	// Rainbow Note
			Assert.DoesNotContain(Box + "2/_goApply", Screen(output, 3));
			Assert.Contains(Box + "1/_goApply/Text: Equipped", Screen(output, 4));
			Assert.Contains("Album(Clone)/_arrApplySkin0: [sprite skin102_1]", Screen(output, 4));
			Assert.Contains("Album(Clone)/_arrApplySkin1: [sprite skin100_2]", Screen(output, 4));

			server.State.GetOrCreate("player2")._iDiamond = 4;
			var env = Env(server);
			env["GAME_PLAYER"] = "player2|Player2";
			output = GameProcess.Run(GameProcess.NewHome(), Online + "send MainInfo OnShop 1\nsend ChargePopup OnShopItem 3001\nscreen\nsend PopupBase OnOK\nscreen\n", env);
			Assert.Contains("_labelContent: Not enough diamonds. Go to the shop?", Screen(output, 1));
			Assert.DoesNotContain("_goPopupPrice", Screen(output, 1));
			Assert.Contains(Box + "0/_textItemName: 10 Diamonds", Screen(output, 2));
			Assert.Contains(Disc + "5", Screen(output, 2));
		}
	}

	[Fact]
	public void ApplyEquipsTheSkinSetOnEveryPartAndTheNextSongLoadsItsBundlesFromTheCdn()
	{
		using (GameServer server = Server())
		{
			string apply = "send PurchaseBox@" + Box + "0 OnApply\nwait 1\nscreen\n";
			string output = GameProcess.Run(GameProcess.NewHome(), Online + "send MainInfo OnShop 2\n" + Buy(6001) + apply + apply + apply
				+ "press Escape\nsend Album OnSongBox 0\nwait 1\nsend Ready OnStart\nwait 10\nscreen\n", Env(server));
			Assert.Contains(Box + "0/_goApply/Text: Equipped", Screen(output, 1));
			Assert.Contains(Box + "3/_goApply/Text: Equipped", Screen(output, 1));
			Assert.Contains("Album(Clone)/_arrApplySkin0: [sprite skin101_1]", Screen(output, 1));
			Assert.Contains(Box + "0/_goApply/Text: Use", Screen(output, 2));
			Assert.Contains("Album(Clone)/_arrApplySkin0: [sprite skin100_1]", Screen(output, 2));
			Assert.Contains("[LoadSkin][SkinURL:http://media.example/music/skin/skin1_touch_103.assetbundle]", output);
			Assert.Contains("NoteGame(Clone)/skin1_note_103(Clone)/3key/button/button0", Screen(output, 4));
		}
	}

	[Fact]
	public void PackageCheckLocksTheOwnedPackageAndBuyingAnotherStaysUnpaid()
	{
		using (GameServer server = Server())
		{
			server.State.GetOrCreate("player1")._listPackage.Add(7002);	// bought earlier on another device
			string output = GameProcess.Run(GameProcess.NewHome(), Online + "send MainInfo OnShop 3\nwait 1\n"
				+ "send ChargePopup OnShopItem 7002\nwait 1\nsend ChargePopup OnShopItem 7001\nwait 1\n", Env(server));
			Assert.Contains("[Packet.Res: 4]", output);
			Assert.Contains("purchased item. address: 1", output);
			Assert.DoesNotContain("billing.Buy package_02", output);
			Assert.Contains("[native] billing.Buy package_01|payload-", output);
			Assert.Contains(Cancelled, output);
			Assert.DoesNotContain(7001, server.State.GetOrCreate("player1")._listPackage);
		}
	}

	[Fact]
	public void VipInfoShowsThePagesTitlesAndTexts()
	{
		string output = GameProcess.Run(GameProcess.NewHome(), Offline + "send MainInfo OnVip\nscreen\nsend PopupVipInfo OnNextPage\nscreen\n"
			+ "send PopupVipInfo OnClose\nsend MainInfo OnShop 0\nsend ChargePopup OnVipBenefits\nscreen\n");
		Assert.Contains("_goPopupVipInfo(Clone)/_labelTitle: VIP 1", Screen(output, 1));
		Assert.Contains("_goPopupVipInfo(Clone)/_labelContent: Buy 10 diamonds in total to reach VIP 1.", Screen(output, 1));
		Assert.Contains("_goPopupVipInfo(Clone)/_labelTitle: VIP 2", Screen(output, 2));
		Assert.Contains("_goPopupVipInfo(Clone)/_labelTitle: VIP 1", Screen(output, 3));
	}

	[Fact]
	public void AdsGiveTheServersDiamondsFiveTimesThenOneViewComesBackAfter900Seconds()
	{
		using (GameServer server = Server())
		{
			string view = "send FreeDiaPopup OnShowAd\nwait 1\nscreen\nsend FreeDiaPopup OnselectBox\nsend FreeDiaPopup OnOK\nwait 1\n";
			string home = GameProcess.NewHome();
			string output = GameProcess.Run(home, Online + "send MainInfo OnShop 4\n" + view + "screen\n" + view + view + view + view + "screen\nsend FreeDiaPopup OnShowAd\nwait 1\n", Env(server));
			Assert.Contains("FreeDiaPopup/giftDia_text: 1", Screen(output, 1));
			Assert.Contains("FreeDiaPopup/myDia_text: 101", Screen(output, 2));
			Assert.Contains("FreeDiaPopup/count_text: (4/5)", Screen(output, 2));
			Assert.Matches("FreeDiaPopup/sec_text: 14:5\\d", Screen(output, 2));
			Assert.Contains("FreeDiaPopup/myDia_text: 105", Screen(output, 7));
			Assert.Contains("FreeDiaPopup/count_text: (0/5)", Screen(output, 7));
			Assert.Contains("FreeDiaPopup/button_watching_text: Wait...", Screen(output, 7));
			Assert.Equal(5, Regex.Matches(output, "admob.show").Count);
			// Back 900 s later (the saved regen time, 900 s after the first view, has passed), one view is back.
			string prefs = Path.Combine(home, "PlayerPrefs.json");
			long due = long.Parse(Regex.Match(File.ReadAllText(prefs), "\"AdCountRegenTime\": \"(\\d+)\"").Groups[1].Value);
			File.WriteAllText(prefs, File.ReadAllText(prefs).Replace(due.ToString(), (due - TimeSpan.FromSeconds(900).Ticks).ToString()));
			output = GameProcess.Run(home, Online + "send MainInfo OnShop 4\nwait 1\nscreen\n", Env(server));
			Assert.Contains("FreeDiaPopup/count_text: (1/5)", Screen(output, 1));
		}
	}

	[Fact]
	public void OfflineTheShopRefusesAdsAndStorePurchases()
	{
		string output = GameProcess.Run(GameProcess.NewHome(), Offline + "send MainInfo OnShop 4\nsend FreeDiaPopup OnShowAd\nscreen\nsend PopupBase OnOK\nwait 1\n"
			+ "send ChargePopup OnShopTab 0\nsend ChargePopup OnShopItem 2001\nscreen\n");
		Assert.Contains("_labelContent: This needs an online connection.", Screen(output, 1));
		Assert.Contains("_labelContent: Buying needs online mode.", Screen(output, 2));
		Assert.Contains(Box + "0/_textCost: Offline", Screen(output, 2));
		Assert.DoesNotContain("admob.show", output);
		Assert.DoesNotContain("billing.Buy", output);
	}

	[Fact]
	public void AFailedAdRewardLeavesTheDiamondsAndShowsNoGift()
	{
		GameServer server = Server();
		int port = server.Port;
		try
		{
			// The server forgets the account (restarted) while the shop is open.
			string output = Run(GameProcess.NewHome(), Env(server), Online + "send MainInfo OnShop 4\n",
				() => { server.Dispose(); server = new GameServer(port); }, "send FreeDiaPopup OnShowAd\nwait 1\nscreen\nsend MainInfo Refresh\nscreen\n");
			Assert.Contains("[Packet is failed]", output);
			Assert.DoesNotContain("giftDia_text", Screen(output, 1));
			Assert.Contains(Dia + "100", Screen(output, 2));
		}
		finally { server.Dispose(); }
	}

	[Fact]
	public void BuyingASongWithDiamondsOwnsItInMyAlbumAndItPlaysFromTheCdn()
	{
		using (GameServer server = Server())
		{
			string output = GameProcess.Run(GameProcess.NewHome(), Online + "send Album OnSongBox 2\nscreen\nsend PopupBuyMusic OnBuyMusic\nwait 1\nscreen\n"
				+ "send PopupPrice OnOK\nwait 1\nscreen\nsend DiskController MoveLeft\nwait 1\nscreen\nsend Album OnSongBox 0\nwait 1\nsend Ready OnStart\nwait 10\n", Env(server));
			Assert.Contains("_popupBuyMusic/_textMusicInfo: Buy this song to play it.", Screen(output, 1));
			Assert.Contains("_popupBuyMusic/_textPrice: 10", Screen(output, 1));
			Assert.Contains(Dia + "90", Screen(output, 3));
			Assert.DoesNotContain("_goBuy: BUY", Screen(output, 3));
			Assert.Contains("Album(Clone)/TapBT_Text0: Bought", Screen(output, 4));
			Assert.Contains("songBoxObj(Clone)/sprite: [sprite 1021_do_it_arcon]", Screen(output, 4));
			Assert.Contains("bundle url - http://cdn.rhythm-server.example/music/omp/1021_do_it_arcon.omp", output);
			Assert.Contains("change prefab - GAME\n", output);
			Assert.Contains(1021, server.State.GetOrCreate("player1")._listMusic);
		}
	}

	[Fact]
	public void ASongNeedsEnoughDiamondsAndOnlineMode()
	{
		using (GameServer server = Server())
		{
			server.State.GetOrCreate("player1")._iDiamond = 9;
			string output = GameProcess.Run(GameProcess.NewHome(), Online + "send Album OnSongBox 2\nsend PopupBuyMusic OnBuyMusic\nscreen\nsend PopupBase OnOK\nscreen\n", Env(server));
			Assert.Contains("_labelContent: Not enough diamonds. Go to the shop?", Screen(output, 1));
			Assert.Contains(Box + "0/_textItemName: 10 Diamonds", Screen(output, 2));
			Assert.Empty(server.State.GetOrCreate("player1")._listMusic);
		}
		string offline = GameProcess.Run(GameProcess.NewHome(), Offline + "send Album OnSongBox 2\nsend PopupBuyMusic OnBuyMusic\nscreen\nsend PopupBase OnOK\nwait 1\n");
		Assert.Contains("_labelContent: Buying needs online mode.", Screen(offline, 1));
		Assert.DoesNotContain("_goPopupPrice", Screen(offline, 1));
		Assert.Contains("change prefab - LOAD", offline.Split("> send PopupBase OnOK")[1]);
	}

	[Fact]
	public void ItemsChosenOnReadyAreBoughtBeforeTheSongLoads()
	{
		using (GameServer server = Server())
		{
			string output = GameProcess.Run(GameProcess.NewHome(), Online + "send Album OnSongBox 0\nwait 1\nscreen\nsend ConsumableItem OnItemLife\n"
				+ "send ConsumableItem OnItemPerfect\nscreen\nsend Ready OnStart\nwait 0.5\nscreen\nwait 10\n", Env(server));
			Assert.Contains("ConsumableItem/life_price_text: 2", Screen(output, 1));
			Assert.DoesNotContain("ConsumableItem/item_life: ON", Screen(output, 1));
			Assert.Contains("ConsumableItem/item_life: ON", Screen(output, 2));
			Assert.Contains(Dia + "96", Screen(output, 3));
			Assert.Contains(Disc + "4", Screen(output, 3));
			Assert.True(output.IndexOf("[ReqConsumableItem]") < output.IndexOf("change prefab - GAMELOAD"));
			Assert.Contains("change prefab - GAME\n", output);
		}
	}

	[Fact]
	public void ARefusedItemPurchaseStartsNothingAndGivesNoDisc()
	{
		using (GameServer server = Server())
		{
			// Another device spends the diamonds while this one waits on Ready.
			string output = Run(GameProcess.NewHome(), Env(server), Online + "send Album OnSongBox 0\nwait 1\nsend ConsumableItem OnItemLife\n",
				() => server.State.GetOrCreate("player1")._iDiamond = 0, "send Ready OnStart\nwait 3\nsend MainInfo Refresh\nscreen\n");
			Assert.Contains("[Packet is failed]", output);
			Assert.DoesNotContain("GAMELOAD", output);
			Assert.Contains(Disc + "5", Screen(output, 1));
			Assert.Contains("Ready_Album(Clone)/ConsumableItem/item_life: ON", Screen(output, 1));
		}
	}

	[Fact]
	public void InTheGameTheLifeItemKeepsTheLifeAndThePerfectItemWidensTheWindows()
	{
		// The music starts 182 frames after the tutorial closes (frame 1260): D 50 ms after the 2 s note, J 100 ms after
		// the 2.5 s note, then every note missed.
		string play = "send Album OnSongBox 0\nwait 2\n{0}send Ready OnStart\nwait 11\nsend NoteGame CloseTutorial\nwait 1\n"
			+ "wait 4.06667\npress D\nwait 0.51667\npress J\nwait 7.18333\nscreen\n";
		string plain = GameProcess.Run(GameProcess.NewHome(), Offline + string.Format(play, ""));
		Assert.Contains("[NoteController.GameResume][Time:24.03", plain);
		Assert.Contains("[Note:2.00][NORMAL][EXCELLENT]", plain);
		Assert.Contains("[Note:2.50][NORMAL][GREATE]", plain);
		Assert.DoesNotContain("lifeText: 100/100", Screen(plain, 1));
		using (GameServer server = Server())
		{
			string items = GameProcess.Run(GameProcess.NewHome(), Online + string.Format(play, "send ConsumableItem OnItemLife\nsend ConsumableItem OnItemPerfect\n"), Env(server));
			Assert.Contains("[NoteController.GameResume][Time:24.03", items);
			Assert.Contains("[Note:2.00][NORMAL][JAM]", items);
			Assert.Contains("[Note:2.50][NORMAL][EXCELLENT]", items);
			Assert.Contains("NoteGame(Clone)/lifeText: 100/100", Screen(items, 1));
		}
	}
}
