using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Gives each test a fresh engine world with its own data folder, and the game server stand-in.</summary>
	public static class World
	{
		public static string NewDataFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
			EngineHost.Reset();
			SNSManager.Reset();
			// Unity's part: each scene the game loads comes with its roots.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Example.Scene.Build(scene.name);
			return dir;
		}

		/// <summary>A fresh world and the server stand-in on a free loopback port, the web API pointed at it.</summary>
		public static GameServer.Server StartServer(string contentDir = null)
		{
			NewDataFolder();
			GameServer.Server server = GameServer.Server.Start(GameServer.Server.FreePort(), contentDir);
			Environment.SetEnvironmentVariable("GAME_WEBAPI_URL", server.BaseUrl);
			Environment.SetEnvironmentVariable("GAME_CONTENT_URL", server.BaseUrl.TrimEnd('/'));
			return server;
		}

		/// <summary>An account the server already has, and this device signed in to it before.</summary>
		public static GameServer.Account SignedIn(GameServer.Server server, string name, long userId)
		{
			var account = new GameServer.Account { Uuid = "uuid-" + name, UserId = userId, DisplayId = userId.ToString("D9"), Name = name };
			server.State.Accounts.Add(account);
			jp.co.lanvivia.physics.craft.webapi.QCraftWebApiPreference.UUID = account.Uuid;
			jp.co.lanvivia.physics.craft.webapi.QCraftWebApiPreference.UserIdAsInteger = userId;
			return account;
		}

		/// <summary>The text of the common dialog shown now, or null.</summary>
		public static string DialogText()
		{
			DialogCommon dialog = UnityEngine.Object.FindObjectOfType<DialogCommon>();
			return dialog == null ? null : dialog.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text;
		}

		/// <summary>The retry asked after a call that got no response, declined.</summary>
		public static void DeclineRetry()
		{
			Assert.True(EngineHost.RunUntil(() => DialogText() == "通信エラーが発生しました。\nリトライしますか？？"));
			Tap("DialogCommon(Clone)/ButtonNo");
		}

		/// <summary>Taps the button at a path under the named dialog.</summary>
		public static void Tap(string path)
		{
			GameObject.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}
	}
}
