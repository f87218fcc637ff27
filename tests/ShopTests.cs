/*
 * Covers the shop popup, diamond and disc purchases, skins, packages, VIP info, free-diamond ads,
 * buying songs and pre-game items, mostly online against a GameServer whose State seeds or changes
 * accounts. Buy types the steps of one diamond purchase, and the constants name the top bar's
 * counters and the purchase boxes. Where the server must change mid-run, the GameProcess.Run
 * overload with a callback between two scripts disposes, replaces or edits the server at that
 * point. The amounts follow from an account holding 100 diamonds and 5 discs.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ServerStandIn;
using Xunit;

/// <summary>The shop, purchases, VIP, free diamonds, buying music and items (through the example host, as typed).</summary>
public class ShopTests
{
	/// <summary>
	/// Dia and Disc are the top bar's diamond and disc counters. Box prefixes the purchase boxes
	/// and is followed by the box index, so Box + "1" is the second box.
	/// </summary>
	const string Dia = "MainInfo(Clone)/texts1: ", Disc = "MainInfo(Clone)/texts2: ", Box = "MainInfo(Clone)/ChargePopup/contentsBG/purchaseBoxes";
	/// <summary>
	/// The store's reply in these runs: a cancel, so no store purchase completes.
	/// </summary>
	const string Cancelled = "[Receive_Appstore:cancel]";

	/// <summary>
	/// Opens the item, waits for its price popup and confirms it, with 1 s waits to let the server
	/// answer each step.
	/// </summary>
	static string Buy(int item) { return "send ChargePopup OnShopItem " + item + "\nwait 1\nsend PopupPrice OnOK\nwait 1\n"; }

	[Fact]
	public void EachShopTabListsItsItemsWithDiamondOrStorePrices()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// Visits tabs 0 to 4 in turn, with page 1 of tab 2 and a wait for tab 3's check. The
			// last switch goes from tab 2 (skins) to tab 0, so the boxes the skins filled must be
			// cleared.
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send MainInfo OnShop 0\nscreen\nsend ChargePopup OnShopTab 1\nscreen\n"
				+ "send ChargePopup OnShopTab 2\nscreen\nsend ChargePopup OnMovePage 1\nscreen\nsend ChargePopup OnShopTab 3\nwait 1\nscreen\nsend ChargePopup OnShopTab 4\nscreen\n"
				+ "send ChargePopup OnShopTab 2\nsend ChargePopup OnShopTab 0\nscreen\n", GameProcess.Online(server));
			Assert.Contains(Box + "0/_textItemName: 10 Diamonds", GameProcess.Screen(output, 1));
			Assert.Contains(Box + "1/_textItemName: 3 Discs", GameProcess.Screen(output, 2));
			Assert.Contains(Box + "1/_textCost: 10", GameProcess.Screen(output, 2));
			Assert.Contains(Box + "0/_textItemName: Dragon Skin Set", GameProcess.Screen(output, 3));
			Assert.Contains(Box + "1/_textItemName: Rainbow Note", GameProcess.Screen(output, 4));
			Assert.Contains("ChargePopup/eventPopup/purchaseBoxes1/_textItemName: Disc Package", GameProcess.Screen(output, 5));
			Assert.Contains("ChargePopup/eventPopup/purchaseBoxes1/_textCost: $4.99", GameProcess.Screen(output, 5));
			// Tab 4 is the free-diamond popup, with all five views left.
			Assert.Contains("ChargePopup/FreeDiaPopup/count_text: (5/5)", GameProcess.Screen(output, 6));
			// Three diamond rows after six skins: the other boxes are hidden, not left showing skins.
			Assert.Contains(Box + "2/_textItemName: 60 Diamonds", GameProcess.Screen(output, 7));
			Assert.DoesNotContain(Box + "3/", GameProcess.Screen(output, 7));
		}
	}

	[Fact]
	public void BuyingDiamondsAsksTheStoreWhichAnswersUnpaidSoNothingIsAdded()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// Item 2002 is a store item. The store call goes out with a payload and is cancelled,
			// so the diamonds stay at 100, and Escape then closes the shop.
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send MainInfo OnShop 0\nsend ChargePopup OnShopItem 2002\nwait 1\nscreen\npress Escape\nscreen\n", GameProcess.Online(server));
			Assert.Contains("[native] billing.Buy dia_02|payload-", output);
			// The server's payload answer arrives before the store's cancel.
			Assert.True(output.IndexOf("[ResPayload]") < output.IndexOf(Cancelled));
			Assert.Contains(Dia + "100", GameProcess.Screen(output, 1));
			Assert.DoesNotContain("/ChargePopup/", GameProcess.Screen(output, 2));	// the indicator is gone: Back closes the shop
		}
	}

	[Fact]
	public void DiamondsBuyDiscsAndSkinsAndTooFewOpenPopup66WhoseOkShowsTheDiamondTab()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// Buys item 3002 on tab 1, then 6001 and 5201 on the skin tab, and equips the second
			// box of page 1.
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send MainInfo OnShop 1\n" + Buy(3002) + "screen\nsend ChargePopup OnShopTab 2\n"
				+ Buy(6001) + Buy(5201) + "screen\nsend ChargePopup OnMovePage 1\nscreen\nsend PurchaseBox@" + Box + "1 OnApply\nscreen\n", GameProcess.Online(server));
			Assert.Contains(Dia + "90", GameProcess.Screen(output, 1));
			Assert.Contains(Disc + "9", GameProcess.Screen(output, 1));	// 5 + 3 + bonus 1
			// 90 diamonds after the discs and 65 after the two skins, so the skins cost 25
			// together.
			Assert.Contains(Dia + "65", GameProcess.Screen(output, 2));
			Assert.Contains(Box + "0/_goApply/Text: Use", GameProcess.Screen(output, 2));	// the Dragon set and its parts are owned
			Assert.Contains(Box + "1/_goApply/Text: Use", GameProcess.Screen(output, 3));	// Rainbow Note
			// Box 2 on page 1 shows no button.
			Assert.DoesNotContain(Box + "2/_goApply", GameProcess.Screen(output, 3));
			Assert.Contains(Box + "1/_goApply/Text: Equipped", GameProcess.Screen(output, 4));
			Assert.Contains("Album(Clone)/_arrApplySkin0: [sprite skin102_1]", GameProcess.Screen(output, 4));
			Assert.Contains("Album(Clone)/_arrApplySkin1: [sprite skin100_2]", GameProcess.Screen(output, 4));

			// A second account with only 4 diamonds, too few for item 3001, so the
			// not-enough-diamonds popup opens instead of the price popup.
			server.State.GetOrCreate("player2")._iDiamond = 4;
			output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send MainInfo OnShop 1\nsend ChargePopup OnShopItem 3001\nscreen\nsend PopupBase OnOK\nscreen\n", GameProcess.Online(server, "player2|Player2"));
			Assert.Contains("_labelContent: Not enough diamonds. Go to the shop?", GameProcess.Screen(output, 1));
			Assert.DoesNotContain("_goPopupPrice", GameProcess.Screen(output, 1));
			// OK on that popup switches to the diamond tab, and no disc was added.
			Assert.Contains(Box + "0/_textItemName: 10 Diamonds", GameProcess.Screen(output, 2));
			Assert.Contains(Disc + "5", GameProcess.Screen(output, 2));
		}
	}

	[Fact]
	public void ApplyEquipsTheSkinSetOnEveryPartAndTheNextSongLoadsItsBundlesFromTheCdn()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// Each apply toggles the set: the first equips it, the second takes it off back to the
			// base skin, and the third equips it again for the song.
			string apply = "send PurchaseBox@" + Box + "0 OnApply\nwait 1\nscreen\n";
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send MainInfo OnShop 2\n" + Buy(6001) + apply + apply + apply
				+ "press Escape\nsend Album OnSongBox 0\nwait 1\nsend Ready OnStart\nwait 10\nscreen\n", GameProcess.Online(server));
			// Screen 3 is not checked; screen 4 is taken inside the game after Ready.
			Assert.Contains(Box + "0/_goApply/Text: Equipped", GameProcess.Screen(output, 1));
			Assert.Contains(Box + "3/_goApply/Text: Equipped", GameProcess.Screen(output, 1));
			Assert.Contains("Album(Clone)/_arrApplySkin0: [sprite skin101_1]", GameProcess.Screen(output, 1));
			Assert.Contains(Box + "0/_goApply/Text: Use", GameProcess.Screen(output, 2));
			Assert.Contains("Album(Clone)/_arrApplySkin0: [sprite skin100_1]", GameProcess.Screen(output, 2));
			Assert.Contains("[LoadSkin][SkinURL:http://media.example/music/skin/skin1_touch_103.assetbundle]", output);
			// The note prefab in play is skin 1's.
			Assert.Contains("NoteGame(Clone)/skin1_note_103(Clone)/3key/button/button0", GameProcess.Screen(output, 4));

			// The server goes away once the set is on: its bundles can't be downloaded, so the song plays with the base skin's parts.
			string down = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send MainInfo OnShop 2\n" + Buy(6001) + "send PurchaseBox@" + Box + "0 OnApply\nwait 1\n",
				() => server.Dispose(), "press Escape\nsend Album OnSongBox 0\nwait 1\nsend Ready OnStart\nwait 10\nscreen\n", GameProcess.Online(server));
			Assert.Contains("[LoadSkin][SkinURL:http://media.example/music/skin/skin1_note_103.assetbundle]", down);
			// With the downloads failing, the note prefab comes from skin 0.
			Assert.Contains("NoteGame(Clone)/skin0_note_103(Clone)/3key/button/button0", GameProcess.Screen(down, 1));
		}
	}

	[Fact]
	public void PackageCheckLocksTheOwnedPackageAndBuyingAnotherStaysUnpaid()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			server.State.GetOrCreate("player1")._listPackage.Add(7002);	// bought earlier on another device
			// Opening tab 3 asks the server which packages the account owns; 7002 is owned and
			// 7001 is not.
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send MainInfo OnShop 3\nwait 1\n"
				+ "send ChargePopup OnShopItem 7002\nwait 1\nsend ChargePopup OnShopItem 7001\nwait 1\n", GameProcess.Online(server));
			Assert.Contains("purchased item. address: 1", output);
			// The owned package makes no store call; only 7001 reaches billing, which cancels it.
			Assert.DoesNotContain("billing.Buy package_02", output);
			Assert.Contains("[native] billing.Buy package_01|payload-", output);
			Assert.Contains(Cancelled, output);

			// The server goes away: the check fails, and its indicator goes with it, so Back closes the shop.
			string down = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin, () => server.Dispose(),
				"send MainInfo OnShop 3\nwait 1\npress Escape\nwait 1\nscreen\n", GameProcess.Online(server));
			// Disposing the server right after login makes the package check fail.
			Assert.Contains("[Packet is not received:Packet_ReqCheckPackage]", down);
			// No ChargePopup lines after Escape: the shop has closed.
			Assert.DoesNotContain("/ChargePopup/", GameProcess.Screen(down, 1));
		}
	}

	[Fact]
	public void VipInfoShowsThePagesTitlesAndTexts()
	{
		// Next page moves to VIP 2. Closing the popup and reopening it through the shop's VIP
		// benefits starts again at VIP 1.
		string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OfflineLogin + "send MainInfo OnVip\nscreen\nsend PopupVipInfo OnNextPage\nscreen\n"
			+ "send PopupVipInfo OnClose\nsend MainInfo OnShop 0\nsend ChargePopup OnVipBenefits\nscreen\n");
		Assert.Contains("_goPopupVipInfo(Clone)/_labelTitle: VIP 1", GameProcess.Screen(output, 1));
		Assert.Contains("_goPopupVipInfo(Clone)/_labelContent: Buy 10 diamonds in total to reach VIP 1.", GameProcess.Screen(output, 1));
		Assert.Contains("_goPopupVipInfo(Clone)/_labelTitle: VIP 2", GameProcess.Screen(output, 2));
		Assert.Contains("_goPopupVipInfo(Clone)/_labelTitle: VIP 1", GameProcess.Screen(output, 3));
	}

	[Fact]
	public void AdsGiveTheServersDiamondsFiveTimesThenOneViewComesBackAfter900Seconds()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// One ad view: show it, take a screen, pick the gift box and confirm. With the extra
			// screen commands the run has seven screens: one inside the first view, one after it,
			// one inside each later view, and one after the fifth.
			string view = "send FreeDiaPopup OnShowAd\nwait 1\nscreen\nsend FreeDiaPopup OnselectBox\nsend FreeDiaPopup OnOK\nwait 1\n";
			string home = GameProcess.NewHome();
			string output = GameProcess.Run(home, GameProcess.OnlineLogin + "send MainInfo OnShop 4\n" + view + "screen\n" + view + view + view + view + "screen\nsend FreeDiaPopup OnShowAd\nwait 1\n", GameProcess.Online(server));
			// Screen 1 is taken inside the first view and shows a gift of one diamond.
			Assert.Contains("FreeDiaPopup/giftDia_text: 1", GameProcess.Screen(output, 1));
			// After one view: 101 diamonds, four views left, and the regen timer just under 15:00
			// (900 s).
			Assert.Contains("FreeDiaPopup/myDia_text: 101", GameProcess.Screen(output, 2));
			Assert.Contains("FreeDiaPopup/count_text: (4/5)", GameProcess.Screen(output, 2));
			Assert.Matches("FreeDiaPopup/sec_text: 14:5\\d", GameProcess.Screen(output, 2));
			// After five views: 105 diamonds, no views left, and the button waits.
			Assert.Contains("FreeDiaPopup/myDia_text: 105", GameProcess.Screen(output, 7));
			Assert.Contains("FreeDiaPopup/count_text: (0/5)", GameProcess.Screen(output, 7));
			Assert.Contains("FreeDiaPopup/button_watching_text: Wait...", GameProcess.Screen(output, 7));
			// The sixth OnShowAd shows no ad, so there are five ads in total.
			Assert.Equal(5, Regex.Matches(output, "admob.show").Count);
			// Back 900 s later (the saved regen time, 900 s after the first view, has passed), one view is back.
			long due = long.Parse(Regex.Match(GameProcess.Prefs(home), "\"AdCountRegenTime\": \"(\\d+)\"").Groups[1].Value);
			// AdCountRegenTime holds ticks. Subtracting 900 s worth (9,000,000,000 ticks) moves it
			// back, so the next run finds it already passed.
			GameProcess.WritePrefs(home, GameProcess.Prefs(home).Replace(due.ToString(), (due - TimeSpan.FromSeconds(900).Ticks).ToString()));
			output = GameProcess.Run(home, GameProcess.OnlineLogin + "send MainInfo OnShop 4\nwait 1\nscreen\n", GameProcess.Online(server));
			Assert.Contains("FreeDiaPopup/count_text: (1/5)", GameProcess.Screen(output, 1));
		}
	}

	[Fact]
	public void OfflineTheShopRefusesAdsAndStorePurchases()
	{
		// Offline, the ad and a store item each raise a popup, and tab 0's prices read Offline.
		string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OfflineLogin + "send MainInfo OnShop 4\nsend FreeDiaPopup OnShowAd\nscreen\nsend PopupBase OnOK\nwait 1\n"
			+ "send ChargePopup OnShopTab 0\nsend ChargePopup OnShopItem 2001\nscreen\n");
		Assert.Contains("_labelContent: This needs an online connection.", GameProcess.Screen(output, 1));
		Assert.Contains("_labelContent: Buying needs online mode.", GameProcess.Screen(output, 2));
		Assert.Contains(Box + "0/_textCost: Offline", GameProcess.Screen(output, 2));
		Assert.DoesNotContain("admob.show", output);
		Assert.DoesNotContain("billing.Buy", output);
	}

	[Fact]
	public void AFailedAdRewardLeavesTheDiamondsAndShowsNoGift()
	{
		// Not in a using block, because the callback replaces the variable; finally disposes
		// whichever server it holds at the end.
		GameServer server = GameProcess.StartServer();
		// The port is kept so that the replacement server listens where the game already points.
		int port = server.Port;
		try
		{
			// The server forgets the account (restarted) while the shop is open.
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send MainInfo OnShop 4\n",
				() => { server.Dispose(); server = new GameServer(port); }, "send FreeDiaPopup OnShowAd\nwait 1\nscreen\nsend MainInfo Refresh\nscreen\n", GameProcess.Online(server));
			// The new server has an empty State, so the reward request fails.
			Assert.Contains("[Packet is failed]", output);
			Assert.DoesNotContain("giftDia_text", GameProcess.Screen(output, 1));
			// Refresh shows the diamonds unchanged at 100.
			Assert.Contains(Dia + "100", GameProcess.Screen(output, 2));
		}
		finally { server.Dispose(); }
	}

	[Fact]
	public void BuyingASongWithDiamondsOwnsItInMyAlbum()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// Song box 2 costs 10 diamonds and the price popup's OK buys it. Moving the disc left
			// then shows the song under the Bought tab.
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send Album OnSongBox 2\nscreen\nsend PopupBuyMusic OnBuyMusic\nwait 1\nscreen\n"
				+ "send PopupPrice OnOK\nwait 1\nscreen\nsend DiskController MoveLeft\nwait 1\nscreen\n", GameProcess.Online(server));
			Assert.Contains("_popupBuyMusic/_textMusicInfo: Buy this song to play it.", GameProcess.Screen(output, 1));
			Assert.Contains("_popupBuyMusic/_textPrice: 10", GameProcess.Screen(output, 1));
			Assert.Contains(Dia + "90", GameProcess.Screen(output, 3));
			Assert.DoesNotContain("_goBuy: BUY", GameProcess.Screen(output, 3));
			Assert.Contains("Album(Clone)/TapBT_Text0: Bought", GameProcess.Screen(output, 4));
			Assert.Contains("songBoxObj(Clone)/sprite: [sprite 1021_do_it_arcon]", GameProcess.Screen(output, 4));
		}
	}

	[Fact]
	public void BuyingASongNeedsOnlineMode()
	{
		// Offline, the buy is refused, and that popup's OK returns to the title.
		string offline = GameProcess.Run(GameProcess.NewHome(), GameProcess.OfflineLogin + "send Album OnSongBox 2\nsend PopupBuyMusic OnBuyMusic\nscreen\nsend PopupBase OnOK\nwait 1\n");
		Assert.Contains("_labelContent: Buying needs online mode.", GameProcess.Screen(offline, 1));
		Assert.DoesNotContain("_goPopupPrice", GameProcess.Screen(offline, 1));
		Assert.Contains("change prefab - LOAD", offline.Split("> send PopupBase OnOK")[1]);
	}

	[Fact]
	public void ARefusedItemPurchaseStartsNothingAndGivesNoDisc()
	{
		using (GameServer server = GameProcess.StartServer())
		{
			// Another device spends the diamonds while this one waits on Ready.
			string output = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin + "send Album OnSongBox 0\nwait 1\nsend ConsumableItem OnItemLife\n",
				() => server.State.GetOrCreate("player1")._iDiamond = 0, "send Ready OnStart\nwait 3\nsend MainInfo Refresh\nscreen\n", GameProcess.Online(server));
			// The callback zeroes the diamonds after the item was chosen, so Ready's purchase
			// fails: no game load, the disc count stays at 5, and the item stays marked on.
			Assert.Contains("[Packet is failed]", output);
			Assert.DoesNotContain("GAMELOAD", output);
			Assert.Contains(Disc + "5", GameProcess.Screen(output, 1));
			Assert.Contains("Ready_Album(Clone)/ConsumableItem/item_life: ON", GameProcess.Screen(output, 1));
		}
	}

	[Fact]
	public void ItemsChosenOnReadyAreBoughtBeforeTheSongLoadsThenKeepTheLifeAndWidenTheWindows()
	{
		// The music starts 182 frames after the tutorial closes (frame 1260): D 50 ms after the 2 s note, J 100 ms after
		// the 2.5 s note, then every note missed.
		string play = "send Album OnSongBox 0\nwait 2\n{0}send Ready OnStart\nwait 0.5\nscreen\nwait 10.5\nsend NoteGame CloseTutorial\nwait 1\n"
			+ "wait 4.06667\npress D\nwait 0.51667\npress J\nwait 7.18333\nscreen\n";
		using (GameServer server = GameProcess.StartServer())
		{
			// The {0} slot puts a screen, the life and perfect item taps and another screen before
			// Ready, so screen 3 is taken half a second after Ready.
			string items = GameProcess.Run(GameProcess.NewHome(), GameProcess.OnlineLogin
				+ string.Format(play, "screen\nsend ConsumableItem OnItemLife\nsend ConsumableItem OnItemPerfect\nscreen\n"), GameProcess.Online(server));
			Assert.Contains("ConsumableItem/life_price_text: 2", GameProcess.Screen(items, 1));
			Assert.DoesNotContain("ConsumableItem/item_life: ON", GameProcess.Screen(items, 1));
			Assert.Contains("ConsumableItem/item_life: ON", GameProcess.Screen(items, 2));
			// The life item costs 2, so the two items take 4 of the 100 diamonds, leaving 96; the
			// song's disc leaves 4.
			Assert.Contains(Dia + "96", GameProcess.Screen(items, 3));
			Assert.Contains(Disc + "4", GameProcess.Screen(items, 3));
			Assert.True(items.IndexOf("[ReqConsumableItem]") < items.IndexOf("change prefab - GAMELOAD"));
			Assert.Contains("[NoteController.GameResume][Time:24.03", items);
			Assert.Contains("[Note:2.00][NORMAL][JAM]", items);
			Assert.Contains("[Note:2.50][NORMAL][EXCELLENT]", items);
			// Every later note is missed, yet life stays full.
			Assert.Contains("NoteGame(Clone)/lifeText: 100/100", GameProcess.Screen(items, 4));
		}
	}
}
