// Stand-in for the Unity engine (UnityEngine): Application, Time, Screen and Debug. Plain: time moves a
// fixed 1/30 s per frame (times timeScale), so runs repeat exactly; the data folder comes from the
// GAME_DATA_DIR setting; logs go to the console and to EngineLoop.Logged.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private static string dataFolder;
		private static string levelName;

		// GAME_DATA_DIR, else ./gamedata; made when first asked for.
		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null)
				{
					string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					dataFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "gamedata" : folder);
					Directory.CreateDirectory(dataFolder);
				}
				return dataFolder;
			}
		}

		/// <summary>
		/// The program's own folder, without a trailing separator; Unity gives the game's data
		/// folder instead.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		/// <summary>
		/// Always true here; Unity answers false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		// Settable for tests.
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int loadedLevel { get; private set; }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static string loadedLevelName
		{
			get { return levelName ?? (EngineLoop.Scenes.Count > 0 ? EngineLoop.Scenes[0] : string.Empty); }
		}

		// The load happens at the end of the frame.
		public static void LoadLevel(string name) { EngineLoop.RequestLoad(name); }

		public static void LoadLevel(int index) { EngineLoop.RequestLoad(EngineLoop.Scenes[index]); }

		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineLoop.RequestLoad(levelName); }

		/// <summary>
		/// Only records the URL; Unity would open it.
		/// </summary>
		public static void OpenURL(string url) { EngineLoop.LastOpenedUrl = url; }

		// Sets EngineLoop.QuitRequested; OnApplicationQuit is sent at the end of the frame.
		public static void Quit() { EngineLoop.RequestQuit(); }

		internal static void SetLevel(string name, int index)
		{
			levelName = name;
			loadedLevel = index;
		}

		internal static void Reset()
		{
			dataFolder = null;
			levelName = null;
			loadedLevel = 0;
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
			runInBackground = false;
		}
	}

	public static class Time
	{
		internal const float Step = 1f / 30f;
		internal static double timeNow;
		internal static bool inFixedUpdate;
		private static double realNow;
		private static double levelStart;
		private static double fixedBank;
		private static float frameDelta = Step;

		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		// Inside FixedUpdate, the fixed step.
		public static float deltaTime { get { return inFixedUpdate ? Step : frameDelta; } }
		/// <summary>
		/// Unsmoothed here: just the frame's delta.
		/// </summary>
		public static float smoothDeltaTime { get { return frameDelta; } }
		public static float unscaledDeltaTime { get { return Step; } }
		/// <summary>
		/// Fixed at the frame step and read-only, unlike Unity's settable value, which starts at
		/// 0.02 s.
		/// </summary>
		public static float fixedDeltaTime { get { return Step; } }
		public static float time { get { return (float)timeNow; } }
		public static float timeSinceLevelLoad { get { return (float)(timeNow - levelStart); } }
		public static float realtimeSinceStartup { get { return (float)realNow; } }

		// Moves time one frame on; returns how many fixed steps fall in it.
		internal static int BeginFrame()
		{
			frameCount++;
			frameDelta = Step * timeScale;
			timeNow += frameDelta;
			realNow += Step;
			fixedBank += frameDelta;
			int steps = 0;
			while (fixedBank >= Step - 1e-6)
			{
				fixedBank -= Step;
				steps++;
			}
			return steps;
		}

		internal static void LevelLoaded() { levelStart = timeNow; }

		internal static void Reset()
		{
			timeNow = 0;
			realNow = 0;
			levelStart = 0;
			fixedBank = 0;
			frameDelta = Step;
			inFixedUpdate = false;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>
		/// Fixed here; Unity reports the device's value.
		/// </summary>
		public static float dpi { get { return 160f; } }
		public static bool fullScreen { get; private set; } = true;
		public static bool lockCursor { get; set; }
		public static int sleepTimeout { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// Applied at once here; Unity applies a resolution change only after the current frame
			// ends.
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			SetResolution(1280, 720, true);
			lockCursor = false;
			sleepTimeout = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineLoop.Write("Log", message); }

		public static void LogWarning(object message) { EngineLoop.Write("Warning", message); }

		public static void LogError(object message) { EngineLoop.Write("Error", message); }

		public static void LogException(Exception exception) { EngineLoop.Write("Exception", exception); }

		public static void LogException(Exception exception, Object context)
		{
			EngineLoop.Write("Exception", exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}
}
