// Stand-in for the device's native plug-in com.cyrotix.nativemanager.NativeManager (music player, sign-in, billing, ads, Facebook, multiplayer, store, system), reached through AndroidJavaClass / AndroidJavaObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.cyrotix.nativemanager
{
	public class NativeManager
	{
		static NativeManager _instance;
		public static NativeManager getInstance()
		{
			if (_instance == null) _instance = new NativeManager();
			return _instance;
		}

		// The store's products (shop_item product_id, os_type 2) with their prices; none is ever paid for.
		static readonly string[,] SKUS = {
			{ "dia_01", "$0.99", "990000" },
			{ "dia_02", "$4.99", "4990000" },
			{ "dia_03", "$9.99", "9990000" },
			{ "package_01", "$2.99", "2990000" },
			{ "package_02", "$4.99", "4990000" },
			{ "package_03", "$9.99", "9990000" },
		};

		// The music player: playing or not, position in ms when last started or paused.
		bool _bSoundPlaying;
		float _fSoundPosMs;
		float _fSoundStartTime;

		bool _bFacebookLogin;

		// Replies reach scene objects by name on the next frame, as UnitySendMessage does.
		public string request(string command, string args)
		{
			Console.WriteLine(string.IsNullOrEmpty(args) ? "[native] " + command : "[native] " + command + " " + args);
			string[] a = (args ?? string.Empty).Split('|');

			switch (command)
			{
				case "sound.mediaLoad":
					_bSoundPlaying = false;
					_fSoundPosMs = 0;
					return SoundPosition();
				case "sound.play":
				case "sound.resume":
					_fSoundPosMs = int.Parse(a[0]);
					_fSoundStartTime = Time.time;
					_bSoundPlaying = true;
					EngineHost.UnitySendMessage("AudioAction", "StartGame", "");
					return SoundPosition();
				case "sound.pause":
					_fSoundPosMs = float.Parse(SoundPosition());
					_bSoundPlaying = false;
					return SoundPosition();
				case "sound.stop":
					_bSoundPlaying = false;
					_fSoundPosMs = 0;
					return SoundPosition();
				case "sound.volumeOn":
					return SoundPosition();

				case "gamecenter.login":
					string player = Environment.GetEnvironmentVariable("GAME_PLAYER");
					EngineHost.UnitySendMessage("GameCenter", "LoginCallback", string.IsNullOrEmpty(player) ? "player1|Player1" : player);
					return string.Empty;

				case "billing.getSkuDataList":
					List<object> products = new List<object>();
					for (int i = 0; i < SKUS.GetLength(0); ++i)
					{
						Dictionary<string, object> product = new Dictionary<string, object>();
						product["productId"] = SKUS[i, 0];
						product["type"] = "inapp";
						product["title"] = SKUS[i, 0];
						product["description"] = SKUS[i, 0];
						product["price"] = SKUS[i, 1];
						product["price_amount_micros"] = long.Parse(SKUS[i, 2]);
						product["price_currency_code"] = "USD";
						products.Add(product);
					}
					EngineHost.UnitySendMessage("BillingAction", "Receive_ProductInfo", MiniJSON.Json.Serialize(products));
					return string.Empty;
				case "billing.Buy":
					EngineHost.UnitySendMessage("BillingAction", "Receive_BillingCancel", "cancel");
					return string.Empty;

				case "admob.show":
				case "adcolony.show":
					EngineHost.UnitySendMessage("AdMob", "ShowAdCallback", "onRewarded");
					EngineHost.UnitySendMessage("AdMob", "ShowAdCallback", "onRewardedClosed");
					return string.Empty;

				case "facebook.login":
					_bFacebookLogin = true;
					EngineHost.UnitySendMessage("FaceBookAction", "loginCallback", "true");
					return string.Empty;
				case "facebook.logout":
					_bFacebookLogin = false;
					return string.Empty;
				case "facebook.checkSession":
					return _bFacebookLogin ? "true" : "false";

				case "multiplay.startQuickGame":
					EngineHost.UnitySendMessage("MultiPlayAction", "StartGame", "");
					return string.Empty;
				case "multiplay.sendMessage":
					string reply = MirrorReply(a);
					if (reply != null) EngineHost.UnitySendMessage("MultiPlayAction", "MessageReceived", reply);
					return string.Empty;

				case "system.getNetworkCountry": return "us";
				case "system.getVersion": return "1.0.0";
			}
			return string.Empty;
		}

		string SoundPosition()
		{
			float pos = _bSoundPlaying ? _fSoundPosMs + (Time.time - _fSoundStartTime) * 1000f : _fSoundPosMs;
			return ((int)pos).ToString();
		}

		// The player's Result of the match before, which the mirror plays back as its own.
		static string _strLastResult;

		// The mirror opponent: its own UserInfo with a lower number (the player picks the chart and sends NoteId,
		// which the lower side only loads: no answer), then the player's LoadCompelete and Score sent back as its own;
		// its Result is the player's Result of the match before (in the first match this one's: a tie).
		static string MirrorReply(string[] msg)
		{
			switch (msg[0])
			{
				case "UserInfo":
					int hostNum = int.Parse(msg[2]);
					int num = hostNum > 0 ? UnityEngine.Random.Range(0, hostNum) : 0;
					return "UserInfo|Mirror|" + num + "|" + msg[3] + "|mirror|" + msg[5] + "|" + msg[6];
				case "LoadCompelete":
				case "Score":
					return string.Join("|", msg);
				case "Result":
					string result = _strLastResult ?? string.Join("|", msg);
					_strLastResult = string.Join("|", msg);
					return result;
			}
			return null;
		}
	}
}
