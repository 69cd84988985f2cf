// Stand-in for UnityEngine.Application, Screen and SystemInfo (engine): settings the host controls, records of requests.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// Always Android here, whatever the host runs on; Unity reports the platform the player is
		/// actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }

		/// <summary>
		/// Settable here, with a fixed default; in Unity this property is read-only and comes from
		/// the player settings.
		/// </summary>
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }

		/// <summary>
		/// Only records the URL in EngineHost.OpenedUrls; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
		/// <summary>
		/// Only sets EngineHost.QuitRequested, and the program keeps running; Unity's player quits.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; }

		// Nothing draws: the screenshot is a blank PNG of the screen's size where Unity would write it (relative
		// paths under persistentDataPath).
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.GetFullPath(Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, BlankPng(Screen.width, Screen.height));
			EngineHost.Screenshots.Add(path);
		}

		// An RGB PNG, all black: header, the rows (each a filter byte and zero pixels) deflated, end.
		static byte[] BlankPng(int width, int height)
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			var header = new MemoryStream();
			WriteInt(header, width);
			WriteInt(header, height);
			header.Write(new byte[] { 8, 2, 0, 0, 0 });
			WriteChunk(png, "IHDR", header.ToArray());
			var pixels = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(pixels, System.IO.Compression.CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row);
			}
			WriteChunk(png, "IDAT", pixels.ToArray());
			WriteChunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			WriteInt(png, data.Length);
			byte[] body = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			png.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			WriteInt(png, (int)~crc);
		}

		static void WriteInt(Stream s, int v)
		{
			s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		}

		// ---- scenes ----

		public static string loadedLevelName { get { return EngineHost.ActiveScene; } }

		public static void LoadLevelAdditive(string name) { EngineHost.RequestLoad(name, true, null); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			var op = new AsyncOperation();
			EngineHost.RequestLoad(levelName, false, op);
			return op;
		}
	}

	public static class Screen
	{
		static ScreenOrientation s_Orientation = ScreenOrientation.Portrait;

		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }

		// Turning to landscape (or back) swaps width and height, as a device does.
		public static ScreenOrientation orientation
		{
			get { return s_Orientation; }
			set
			{
				s_Orientation = value;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				int w = EngineHost.ScreenWidth, h = EngineHost.ScreenHeight;
				if ((landscape && w < h) || (portrait && w > h))
				{
					EngineHost.ScreenWidth = h;
					EngineHost.ScreenHeight = w;
				}
			}
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; set; } = "Stand-in Device";
		public static string operatingSystem { get; set; } = "Android OS 8.0.0 / API-26";
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8, Android = 11
	}

	public enum ScreenOrientation
	{
		Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4
	}

	public enum SystemLanguage
	{
		English = 10, Japanese = 22
	}
}
