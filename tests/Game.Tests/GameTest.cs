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
