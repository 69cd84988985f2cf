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

		// Nothing draws: the screenshot is an empty file where Unity would write it (relative paths under persistentDataPath).
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.GetFullPath(Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Array.Empty<byte>());
			EngineHost.Screenshots.Add(path);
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
