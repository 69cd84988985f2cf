// Stand-in for UnityEngine.Application, Screen, SystemInfo and Handheld (engine): settings the host controls, records of requests.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static string temporaryCachePath
		{
			get
			{
				string p = Path.Combine(EngineHost.PersistentDataPath, "cache");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static string version { get; set; } = "1.0";
		public static string bundleIdentifier { get { return identifier; } }
		public static string identifier { get; set; } = "com.example.game";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }

		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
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

		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, false, null); }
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
		public static float dpi { get; set; } = 326f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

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

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; } = "0000000000000000";
		public static string deviceModel { get; set; } = "Stand-in Device";
		public static string operatingSystem { get; set; } = "Android OS 8.0.0 / API-26";
	}

	public static class Handheld
	{
		public static int VibrateCount { get; private set; }
		public static void Vibrate() { VibrateCount++; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum ScreenOrientation
	{
		Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
		Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
		Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
		Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
		Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
		ChineseTraditional = 41, Unknown = 42, Hungarian = 18
	}
}
