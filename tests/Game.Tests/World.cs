using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Gives each test a fresh engine world with its own data folder.</summary>
	public static class World
	{
		public static string NewDataFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
			EngineHost.Reset();
			return dir;
		}
	}
}
