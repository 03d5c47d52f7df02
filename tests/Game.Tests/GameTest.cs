using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts as a new start of the program (Restart) on its own data folder.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataDir;

		// The game's own internet check opens a public site: the proxy setting sends it to this machine.
		static readonly GameServer.Internet internet = new GameServer.Internet();

		static GameTest()
		{
			internet.Start();
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + internet.Port);
			Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
		}

		protected GameTest()
		{
			DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
			Restart();
		}

		public virtual void Dispose()
		{
			GUINavigator.ResetHighlightDetection();
			Environment.SetEnvironmentVariable("GAME_HOST_MAP", null);
			Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", null);
			EngineLoop.Reset();
			if (Directory.Exists(DataDir))
				Directory.Delete(DataDir, true);
		}

		// A new start of the program on the same data folder: the engine, the settings, progress, statistics
		// and local files the game loaded, its server and Facebook logins, and the scene it was to go to start over.
		internal static void Restart()
		{
			typeof(PlayerProgress).GetField("isLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			GameStatistics.Total = new GameStatistics.Counters();
			UserGameSettings.isLoaded = false;
			typeof(Loader).GetField("levelToLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
			typeof(ExternalScene).GetMethod("Reset", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			GUINavigator.ResetHighlightDetection();
			EngineLoop.Reset();
			GameStatistics.Session = new GameStatistics.Counters();
			Array.Clear(GameStatistics.Levels, 0, GameStatistics.Levels.Length);
			GameStatistics.SessionEvents().Clear();
			typeof(GameStatistics).GetField("achievements", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Achievements());
			typeof(GameStatistics).GetField("challenges", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Challenges());
			Clear(typeof(Zenlatec), typeof(ZenvoVan.Config), typeof(LocalFile), typeof(PlayerProgress), typeof(PlayerEquipment), typeof(HighscoreHandler),
				typeof(MissionsContainer), typeof(IngameChallenges), typeof(MultiplayerCheck), typeof(RewardsHandling), typeof(ExternalScene), typeof(GameSessionBackup), typeof(FB));
		}

		// These classes' static state as a new process has it: numbers and flags zero, texts empty, lists
		// emptied, objects and listeners dropped (arrays and readonly fields kept).
		internal static void Clear(params Type[] types)
		{
			foreach (Type type in types)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object value = field.GetValue(null);
					if (field.IsLiteral || field.IsInitOnly || value is Array)
						continue;
					if (value is IList)
						((IList)value).Clear();
					else if (value is IDictionary)
						((IDictionary)value).Clear();
					else
						field.SetValue(null, field.FieldType == typeof(string) ? string.Empty : field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
		}

		// A key (or gamepad button) held for two frames, then let go.
		internal static void Press(KeyCode key)
		{
			Input.SetKey(key, true);
			EngineLoop.Run(2);
			Input.SetKey(key, false);
			EngineLoop.Run(2);
		}

		// A tap on an area given in the UI's units.
		internal static void Tap(Rect area)
		{
			Vector2 position = area.center * (Screen.width / (float)UIManager.Width);
			Input.SetTouches(new Touch { position = position, phase = TouchPhase.Began });
			EngineLoop.Step();
			Input.SetTouches(new Touch { position = position, phase = TouchPhase.Ended });
			EngineLoop.Step();
			Input.SetTouches();
			EngineLoop.Step();
		}

		// Steps frames until done holds (a server answers on other threads).
		internal static void Until(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
				EngineLoop.Step();
				Thread.Sleep(1);
			}
		}
	}
}
