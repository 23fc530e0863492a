// Stand-in for Unity's engine (UnityEngine): Application, Debug, Time, Screen, QualitySettings and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
	public enum LogType { Log = 3 }
	public enum SystemLanguage
	{
		English = 10, Indonesian = 20, Japanese = 22, Korean = 23,
		Portuguese = 28, Spanish = 34, ChineseTraditional = 41, Unknown = 42
	}

	public static class Application
	{
		// the folder GAME_DATA_DIR names, default GameData beside the program
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "GameData");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>
		/// This prints instead of opening a browser. It writes to standard output, the game screen,
		/// unlike Debug here.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		public static void Quit() => Engine.quit = true;
		/// <summary>
		/// This always reports a local network, whereas Unity gives the device's current
		/// reachability.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static string identifier => "com.velrovo.sniper";

		// from LANG, e.g. ko_KR.UTF-8 -> Korean; unset or C -> English
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				if (lang.Length < 2 || lang == "C" || lang.StartsWith("C.") || lang == "POSIX") return SystemLanguage.English;
				string l = lang.Substring(0, 2).ToLowerInvariant();
				switch (l)
				{
					case "en": return SystemLanguage.English;
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					// Chinese without TW, HK or Hant gives Unknown, whereas Unity reports
					// ChineseSimplified.
					case "zh": return lang.Contains("TW") || lang.Contains("HK") || lang.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.Unknown;
					case "es": return SystemLanguage.Spanish;
					case "pt": return SystemLanguage.Portuguese;
					case "id": return SystemLanguage.Indonesian;
					default: return SystemLanguage.Unknown;
				}
			}
		}
	}

	// standard error, so that standard output stays the game screen
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	// game time: the host's frame length, scaled by timeScale
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			deltaTime = time = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
		internal static void Reset() { width = 1280; height = 720; }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}
}
