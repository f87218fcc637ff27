// Stand-in for the Unity engine's assets (Texture, Texture2D, AudioClip, TextAsset, AssetBundle, Resources), headless: sizes, samples and bytes are kept, nothing is drawn or heard.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		int _width;
		int _height;

		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }
	}

	public class Texture2D : Texture
	{
		TextureFormat _format;
		byte[] _png;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			_format = format;
		}

		// Uploads to the graphics card: there is none.
		public void Apply() { }

		// Nothing is drawn on the screen, so the pixels read are blank.
		public void ReadPixels(Rect source, int destX, int destY) { _png = null; }

		// Reads the size from a PNG's IHDR and keeps the bytes. Like the engine, data that is not an
		// image leaves an 8x8 texture and returns false.
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G'
				&& data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
			{
				width = ReadInt32BE(data, 16);
				height = ReadInt32BE(data, 20);
				_png = (byte[])data.Clone();
				return true;
			}
			width = 8;
			height = 8;
			_png = null;
			return false;
		}

		// The loaded PNG as it was, else a blank PNG of the texture's size.
		public byte[] EncodeToPNG()
		{
			if (_png != null && ReadInt32BE(_png, 16) == width && ReadInt32BE(_png, 20) == height)
				return (byte[])_png.Clone();
			return Png.EncodeBlank(width, height, _format == TextureFormat.RGB24);
		}

		static int ReadInt32BE(byte[] b, int i)
		{
			return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
		}
	}

	// A minimal PNG writer: IHDR, one IDAT (zlib), IEND.
	static class Png
	{
		static readonly uint[] _crcTable = MakeCrcTable();

		static uint[] MakeCrcTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}

		static uint Crc(byte[] type, byte[] data)
		{
			uint c = 0xFFFFFFFFu;
			foreach (byte b in type) c = _crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
			foreach (byte b in data) c = _crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
			return c ^ 0xFFFFFFFFu;
		}

		static void WriteUInt32BE(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24));
			s.WriteByte((byte)(v >> 16));
			s.WriteByte((byte)(v >> 8));
			s.WriteByte((byte)v);
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] t = Encoding.ASCII.GetBytes(type);
			WriteUInt32BE(s, (uint)data.Length);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			WriteUInt32BE(s, Crc(t, data));
		}

		public static byte[] EncodeBlank(int width, int height, bool rgb)
		{
			if (width < 1) width = 1;
			if (height < 1) height = 1;
			int bytesPerPixel = rgb ? 3 : 4;

			MemoryStream ihdr = new MemoryStream();
			WriteUInt32BE(ihdr, (uint)width);
			WriteUInt32BE(ihdr, (uint)height);
			ihdr.WriteByte(8);                       // bit depth
			ihdr.WriteByte((byte)(rgb ? 2 : 6));     // colour type: RGB or RGBA
			ihdr.WriteByte(0);                       // compression
			ihdr.WriteByte(0);                       // filter
			ihdr.WriteByte(0);                       // interlace

			MemoryStream idat = new MemoryStream();
			using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + width * bytesPerPixel]; // filter byte 0, then black pixels
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			WriteChunk(png, "IHDR", ihdr.ToArray());
			WriteChunk(png, "IDAT", idat.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
	}

	public class AudioClip : Object
	{
		int _samples;
		int _channels;
		int _frequency;
		float[] _data;

		AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip._samples = lengthSamples;
			clip._channels = channels;
			clip._frequency = frequency;
			clip._data = new float[Math.Max(0, lengthSamples) * Math.Max(1, channels)];
			return clip;
		}

		// A clip of compressed bytes (e.g. an mp3): nothing decodes them; an MPEG-1 Layer III
		// file (no ID3 tag) gets the length its first frame header gives (bit rate, sample rate), other bytes none.
		internal static AudioClip FromBytes(string name, byte[] bytes)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip._channels = 1;
			clip._data = new float[0];
			if (bytes.Length > 4 && bytes[0] == 0xFF && (bytes[1] & 0xFE) == 0xFA)
			{
				int kbps = new[] { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 }[bytes[2] >> 4];
				clip._frequency = new[] { 44100, 48000, 32000, 0 }[(bytes[2] >> 2) & 3];
				if (kbps > 0) clip._samples = (int)(bytes.Length * 8L * clip._frequency / (kbps * 1000L));
			}
			return clip;
		}

		public float length { get { return _frequency > 0 ? (float)_samples / _frequency : 0f; } }

		public bool SetData(float[] data, int offsetSamples)
		{
			if (data == null || offsetSamples < 0) return false;
			int start = offsetSamples * _channels;
			int count = Math.Min(data.Length, _data.Length - start);
			if (count <= 0) return false;
			Array.Copy(data, 0, _data, start, count);
			return true;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			_bytes = bytes;
		}

		public string text
		{
			get
			{
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}
	}

	public class AssetBundle : Object
	{
		Object _mainAsset;

		// Nothing of the bundle's content can be read: its main asset is an empty object named after it.
		internal AssetBundle(string bundleName)
		{
			name = bundleName;
			_mainAsset = EngineHost.CreateAsset(bundleName);
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest(new AssetBundle(NameOf(binary)));
		}

		// Short printable text is taken as the bundle's name.
		static string NameOf(byte[] binary)
		{
			if (binary != null && binary.Length > 0 && binary.Length <= 256)
			{
				string s;
				try { s = new UTF8Encoding(false, true).GetString(binary).Trim(); }
				catch (ArgumentException) { s = null; }
				if (!string.IsNullOrEmpty(s))
				{
					bool printable = true;
					foreach (char c in s) if (char.IsControl(c)) { printable = false; break; }
					if (printable) return s;
				}
			}
			return "AssetBundle";
		}

		public Object mainAsset { get { return _mainAsset; } }

		// src only unloads the bundle (false), which keeps what was loaded from it.
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle _assetBundle;

		internal AssetBundleCreateRequest(AssetBundle bundle) { _assetBundle = bundle; }

		public AssetBundle assetBundle { get { return _assetBundle; } }
	}

	public static class Resources
	{
		static readonly string[] _extensions = { "", ".txt", ".bytes" };

		// Text assets only: <repo>/Assets/Resources/<path> with the extensions Unity strips.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string root = Path.Combine(EngineHost.RepoRoot, "Assets", "Resources");
			foreach (string ext in _extensions)
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file)) return new TextAsset(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(file));
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
