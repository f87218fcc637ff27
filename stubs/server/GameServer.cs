// Stand-in for the game's server and CDN: answers the /obrorel/api/... posts and serves files from cdn/.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading;
using System.Web;

namespace ServerStandIn
{
	public class GameServer : IDisposable
	{
		public const string API = "/obrorel/api";

		public int Port;
		public string Version = Environment.GetEnvironmentVariable("SERVER_VERSION") ?? "1.0.0";	// the store version /app/version answers

		private HttpListener _listener = new HttpListener();
		private Thread _thread;
		private ServerState _state = new ServerState();
		public ServerState State { get { return _state; } }		// for tests: what another device did to an account
		private string _strCdnRoot = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "cdn"));

		private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, TypeInfoResolver = new DefaultJsonTypeInfoResolver() };

		public GameServer(int port)
		{
			Port = port;
			_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			_listener.Start();
			_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			_thread.Start();
		}

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			using (GameServer server = new GameServer(port))
			{
				Console.WriteLine("listening on http://127.0.0.1:{0}/", port);
				Thread.Sleep(Timeout.Infinite);
			}
		}

		public void Dispose()
		{
			_listener.Close();
			_thread.Join();
		}

		private void Loop()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					return;		// the listener was closed
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("{0} {1} -> 500 {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, e.Message);
					context.Response.StatusCode = 500;
					context.Response.Close();
				}
			}
		}

		private void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string strPath = request.Url.AbsolutePath;
			if (request.HttpMethod == "POST" && strPath.StartsWith(API + "/"))
			{
				string strBody;
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
					strBody = reader.ReadToEnd();
				NameValueCollection form = HttpUtility.ParseQueryString(strBody);
				Dictionary<string, object> reply = Dispatch(strPath.Substring(API.Length), form);
				if (reply == null)
				{
					Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("no such path"));
					Console.WriteLine("POST {0} -> 404", strPath);
					return;
				}
				Send(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, JsonOptions)));
				Console.WriteLine("POST {0} player_id={1} account_uid={2} -> res={3}", strPath, form["player_id"], form["account_uid"], reply["res"]);
				return;
			}
			string strFile = Path.GetFullPath(Path.Combine(_strCdnRoot, Uri.UnescapeDataString(strPath).TrimStart('/')));
			if (strFile.StartsWith(_strCdnRoot + Path.DirectorySeparatorChar) && File.Exists(strFile))
			{
				Send(context, 200, "application/octet-stream", File.ReadAllBytes(strFile));
				Console.WriteLine("GET {0} -> 200", strPath);
				return;
			}
			Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			Console.WriteLine("GET {0} -> 404", strPath);
		}

		private static void Send(HttpListenerContext context, int iStatus, string strType, byte[] body)
		{
			context.Response.StatusCode = iStatus;
			context.Response.ContentType = strType;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		private static int Int(NameValueCollection form, string strKey)
		{
			int.TryParse(form[strKey], out int value);
			return value;
		}

		private static Dictionary<string, object> Res(int res)
		{
			return new Dictionary<string, object> { { "res", res } };
		}

		// One entry per path; each reply carries the fields the matching Packet_Res* reads.
		private Dictionary<string, object> Dispatch(string strPath, NameValueCollection form)
		{
			switch (strPath)
			{
			case "/app/version":
				return new Dictionary<string, object>
				{
					{ "res", ServerState.RES_OK },
					{ "ver", Version },
					{ "url", "https://play.google.com/store/apps/details?id=com.example.rhythmgame" },
				};

			case "/account/uid":
				if (string.IsNullOrEmpty(form["player_id"]))
					return Res(ServerState.RES_NO_ACCOUNT);
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "account_uid", _state.GetOrCreate(form["player_id"])._iUid } };

			case "/game/play/score/tops":
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "scores", Tops(Int(form, "music_note_id")) } };
			}

			// Every other path is an account's.
			ServerState.Account account = _state.Find(Int(form, "account_uid"));
			if (account == null)
				return Res(ServerState.RES_NO_ACCOUNT);
			switch (strPath)
			{
			case "/game/account/diamond":
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "dia", account._iDiamond } };

			case "/game/account/musics":
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "musics", account._listMusic } };

			case "/game/account/skins":
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "skins", account._listSkin } };

			case "/game/purchase/ingame":
			{
				// use_items joins 4-digit ids with no separator: "4001", "4002" or "40014002".
				string strItems = form["use_items"];
				List<int> listItem = new List<int>();
				for (int i = 0; i < strItems.Length; i += 4)
					listItem.Add(int.Parse(strItems.Substring(i, 4)));
				int iCost = listItem.Sum(id => ServerState.ItemPrice[id].cost);
				if (account._iDiamond < iCost)
					return Res(ServerState.RES_NO_DIAMOND);
				account._iDiamond -= iCost;
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "item_ids", listItem }, { "dia", account._iDiamond } };
			}

			case "/game/play/cashmulti":
				if (account._iDiamond < ServerState.MULTI_COST)
					return Res(ServerState.RES_NO_DIAMOND);
				account._iDiamond -= ServerState.MULTI_COST;
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "dia", account._iDiamond } };

			case "/game/play/ad":
				account._iDiamond += ServerState.AD_DIAMOND;
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "get_dia", ServerState.AD_DIAMOND }, { "total_dia", account._iDiamond } };

			case "/game/buy/music":
			{
				int iMusicID = Int(form, "music_id");
				if (!ServerState.MusicPrice.TryGetValue(iMusicID, out int iCost))
					return Res(ServerState.RES_NO_ITEM);
				if (account._listMusic.Contains(iMusicID))
					return Res(ServerState.RES_OWNED);
				if (account._iDiamond < iCost)
					return Res(ServerState.RES_NO_DIAMOND);
				account._iDiamond -= iCost;
				account._listMusic.Add(iMusicID);
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "music_id", iMusicID }, { "dia", account._iDiamond } };
			}

			case "/game/buy/item":
			{
				// Discs, skins and skin sets are sold for diamonds; discs are counted by the game itself.
				int iItemID = Int(form, "item_id");
				if (!ServerState.ItemPrice.TryGetValue(iItemID, out var item))
					return Res(ServerState.RES_NO_ITEM);
				if (item.type != ServerState.TYPE_DISC && account._listSkin.Contains(iItemID))
					return Res(ServerState.RES_OWNED);
				if (account._iDiamond < item.cost)
					return Res(ServerState.RES_NO_DIAMOND);
				account._iDiamond -= item.cost;
				if (item.type != ServerState.TYPE_DISC)
					account._listSkin.Add(iItemID);
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "item_id", iItemID }, { "dia", account._iDiamond } };
			}

			case "/game/play/score/update":
				_state.SetScore(account, Int(form, "music_note_id"), Int(form, "score"), form["nick_name"] ?? string.Empty, form["country"] ?? string.Empty);
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "scores", Tops(Int(form, "music_note_id")) } };

			case "/purchase/google/payload":
				// Store items (diamonds, event packages) are paid through the store.
				return new Dictionary<string, object> { { "res", ServerState.RES_OK }, { "payload", _state.NewPayload(account, Int(form, "item_id")) } };

			case "/purchase/google/verify":
			case "/purchase/google/verifypromotion":
			case "/purchase/apple/verify":
				return Res(ServerState.RES_NO_RECEIPT);

			case "/purchase/packagecheck":
				// res != 0 tells the game the package is already bought.
				return Res(account._listPackage.Contains(Int(form, "package_id")) ? ServerState.RES_OWNED : ServerState.RES_OK);
			}
			return null;
		}

		private List<Dictionary<string, object>> Tops(int iMusicNoteID)
		{
			return _state.GetTops(iMusicNoteID).Select(s => new Dictionary<string, object>
			{
				{ "score", s._iScore }, { "nick_name", s._strNickName }, { "country", s._strCountry },
			}).ToList();
		}
	}
}
