/*
 * Checks how web API calls act when a reply lacks a status code, nothing answers, or the server
 * refuses the session. Each test sets up a fresh data folder, points GAME_WEBAPI_URL at a loopback
 * port (a raw HttpListener, an unused port or the test server), and builds the title managers with
 * the title's own start switched off. It then starts a handoff-code or share call and answers or
 * declines the retry dialog. Outcomes are read from GameData, the session preference, the server's
 * recorded state and the scene.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Example;
using jp.co.lanvivia.physics.craft.webapi;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WebApiTests
	{
		/// <summary>The title scene's managers without the title's own start.</summary>
		static void Managers()
		{
			TitleScene.Build();
			// If the built scene holds no TitleManager, the lookup returns null and this line
			// throws.
			UnityEngine.Object.FindObjectOfType<TitleManager>().gameObject.SetActive(false);
		}

		[Fact]
		public void ReplyWithoutStatusCodeAsksToRetryAndRetryRunsTheCallAgain()
		{
			World.NewDataFolder();
			int port = GameServer.Server.FreePort();
			// "{}" has no status_code and must raise the retry prompt; the second reply only
			// arrives if the call is really sent again.
			var replies = new[] { "{}", "{\"status_code\":0,\"session_id\":\"s-2\",\"handoff_code\":\"RETRIED234\"}" };
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			// Serves exactly two requests, in reply order, then stops accepting.
			Task.Run(() =>
			{
				foreach (string reply in replies)
				{
					HttpListenerContext context = listener.GetContext();
					byte[] body = Encoding.UTF8.GetBytes(reply);
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			});
			Environment.SetEnvironmentVariable("GAME_WEBAPI_URL", "http://127.0.0.1:" + port + "/");
			try
			{
				Managers();
				HandoffCodeConnector.StartCreateHandoffCode();
				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "通信エラーが発生しました。\nリトライしますか？？"));
				// No handoff code is stored while the first call has failed.
				Assert.True(string.IsNullOrEmpty(GameData.TransferId));

				World.Tap("DialogCommon(Clone)/ButtonYes");
				Assert.True(EngineHost.RunUntil(() => GameData.TransferId == "RETRIED234"));
				Assert.Equal("s-2", QCraftWebApiPreference.SessionId);
			}
			finally
			{
				listener.Close();
			}
		}

		[Fact]
		public void AHandoffWithNoResponseAndRetryDeclinedIsNotFinished()
		{
			World.NewDataFolder();
			// Nothing listens on the freshly found free port, so the call gets no response.
			Environment.SetEnvironmentVariable("GAME_WEBAPI_URL", "http://127.0.0.1:" + GameServer.Server.FreePort() + "/");
			Managers();
			HandoffCodeConnector.StartHandoff("GOODCODE22");
			World.DeclineRetry();

			// No finish call follows: no connecting indicator comes up again.
			Assert.False(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIConnecting>() != null, 300));
		}

		[Fact]
		public void ASharedPictureWithNoResponseAndRetryDeclinedIsNotPosted()
		{
			using (var server = World.StartServer())
			{
				MenuScene.Craft(server, MenuScene.Account(server), 1, "ころころ", cleared: true, releaseState: 10000000);
				MenuScene.Build();
				// Disposing the server after the menu is built leaves the later share call with no
				// response.
				server.Dispose();
				MenuScene.Slot(1).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				World.Tap("DialogConf(Clone)/ButtonShare");
				MenuScene.Open<DialogShare>();
				World.Tap("DialogShare(Clone)/ButtonTwitter");
				World.DeclineRetry();

				// No exception during the wait, no post recorded, and the share dialog stays open.
				Assert.False(EngineHost.RunUntil(() => EngineHost.Exceptions > 0, 300));
				Assert.Empty(SNSManager.Posts);
				Assert.NotNull(GameObject.Find("DialogShare(Clone)"));
			}
		}

		[Fact]
		public void LostSessionIsRefusedAndTheErrorReachesTheCaller()
		{
			using (var server = World.StartServer())
			{
				// The server knows this user id, but the device sends a session id the server
				// refuses; the first recorded call carries ERROR_BAD_REQUEST.
				server.State.Accounts.Add(new GameServer.Account { Uuid = "u", UserId = 9, DisplayId = "000000009" });
				QCraftWebApiPreference.UserIdAsInteger = 9;
				QCraftWebApiPreference.SessionId = "expired";
				Managers();
				HandoffCodeConnector.StartCreateHandoffCode();
				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "通信エラーが発生しました。\nリトライしますか？？"));

				// Declining hands the error back to the connector, which shows its own failure
				// text; no code is stored on either side.
				World.Tap("DialogCommon(Clone)/ButtonNo");
				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "引き継ぎIDの発行に失敗しました"));
				Assert.Equal(QCraftWebApiErrorCode.ERROR_BAD_REQUEST, server.State.Calls[0].StatusCode);
				Assert.Empty(server.State.HandoffCodes);
				Assert.True(string.IsNullOrEmpty(GameData.TransferId));
			}
		}
	}
}
