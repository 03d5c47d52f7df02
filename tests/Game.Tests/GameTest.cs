using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts on an empty engine with its own data folder.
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
			EngineLoop.Reset();
		}

		public virtual void Dispose()
		{
			EngineLoop.Reset();
			if (Directory.Exists(DataDir))
				Directory.Delete(DataDir, true);
		}
	}
}
