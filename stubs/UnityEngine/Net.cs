// Stand-in for the Unity engine's WWW / WWWForm (HttpClient, files, $GAME_SERVER as a device proxy, offline without it) and AndroidJavaObject / AndroidJavaClass (reflection on the C# class of the same name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	// The request is made in the constructor, so a WWW is done as soon as it exists.
	public class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly string _url;
		byte[] _bytes = new byte[0];
		string _error;
		AssetBundle _assetBundle;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			_url = url;
			try
			{
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
					Request(url, form);
				else if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
				{
					int i = url.IndexOf("!/assets/", StringComparison.Ordinal);
					if (i < 0) throw new IOException("Couldn't open file " + url);
					ReadFile(Path.Combine(EngineHost.RepoRoot, "Assets", "StreamingAssets", Uri.UnescapeDataString(url.Substring(i + "!/assets/".Length))));
				}
				else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					ReadFile(Uri.UnescapeDataString(url.Substring("file://".Length)));
				else
					throw new ArgumentException("Unsupported URL " + url);
			}
			catch (Exception e)
			{
				_bytes = new byte[0];
				_error = e.Message;
			}
		}

		void ReadFile(string path) { _bytes = File.ReadAllBytes(path); }

		void Request(string url, WWWForm form)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			// Without a proxy the device is offline: the request fails at once, with no name lookup.
			if (string.IsNullOrEmpty(server)) throw new HttpRequestException("Cannot connect to destination host (the device is offline)");
			// Unlike Unity, which contacts the URL's own host, this keeps only the path and query
			// and sends them to GAME_SERVER.
			url = server.TrimEnd('/') + new Uri(url).PathAndQuery;

			HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (form != null) request.Content = new FormUrlEncodedContent(form._fields);
			using (HttpResponseMessage response = _http.Send(request))
			{
				MemoryStream body = new MemoryStream();
				response.Content.ReadAsStream().CopyTo(body);
				if (response.IsSuccessStatusCode) _bytes = body.ToArray();
				else _error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		}

		/// <summary>
		/// The version argument is ignored and nothing is cached here, whereas Unity keeps
		/// downloaded asset bundles in its cache under that version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get { return _url; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return _error; } }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false) { name = FileName() };
				tex.LoadImage(_bytes);
				return tex;
			}
		}

		/// <summary>
		/// The threeD and stream arguments are ignored in this stub.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.FromBytes(FileName(), _bytes); }

		public AssetBundle assetBundle
		{
			get
			{
				if (_assetBundle == null && _error == null) _assetBundle = new AssetBundle(FileName());
				return _assetBundle;
			}
		}

		// The url's file name without its extension.
		string FileName()
		{
			string path = _url;
			int cut = path.IndexOfAny(new[] { '?', '#' });
			if (cut >= 0) path = path.Substring(0, cut);
			return Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1)));
		}

		public void Dispose() { }
	}

	// The Java class is the C# class of the same full name in the loaded assemblies.
	public class AndroidJavaObject : IDisposable
	{
		internal Type _type;
		internal object _object;

		internal AndroidJavaObject(Type type, object instance)
		{
			_type = type;
			_object = instance;
		}

		internal static Type FindClass(string className)
		{
			try { return EngineHost.FindType(className.Replace('/', '.')); }
			catch (ArgumentException) { throw new Exception("java.lang.ClassNotFoundException: " + className); }
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Invoke<ReturnType>(methodName, BindingFlags.Instance, _object, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Invoke<ReturnType>(methodName, BindingFlags.Static, null, args);
		}

		ReturnType Invoke<ReturnType>(string methodName, BindingFlags kind, object target, object[] args)
		{
			// Overloads are told apart only by parameter count here, whereas Unity chooses the
			// Java method by a signature built from the argument types.
			MethodInfo method = _type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | kind)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null) throw new Exception("java.lang.NoSuchMethodError: no method with name='" + methodName + "' in class " + _type.FullName);
			object result;
			try { result = method.Invoke(target, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
			if (typeof(ReturnType) == typeof(AndroidJavaObject))
				return result == null ? default(ReturnType) : (ReturnType)(object)new AndroidJavaObject(result.GetType(), result);
			if (result == null) return default(ReturnType);
			return (ReturnType)result;
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), null) { }
	}
}
