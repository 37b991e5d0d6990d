/*
 * Drives the title scene against a local test server to check account handling: registration on
 * first launch, sign-in with a stored UUID, a pending finish-handoff request, and creating or
 * entering a handoff code. Each test starts the server in a using block, builds or loads the
 * title, waits on conditions through EngineHost.RunUntil and presses dialog buttons by path with
 * World.Tap. It then compares the server's recorded accounts, sessions, codes and calls with what
 * the game stored in QCraftWebApiPreference and GameData.
 */
using System.IO;
using System.Linq;
using Example;
using GameServer;
using jp.co.lanvivia.physics.craft.webapi;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class AccountTests
	{
		[Fact]
		public void FirstLaunchRegistersAfterTheHandoffPromptIsClosed()
		{
			using (var server = World.StartServer())
			{
				TitleScene.Build();
				// With no stored account the handoff-code prompt comes up first; closing it
				// without a code is what lets registration go ahead.
				Assert.True(EngineHost.RunUntil(() => GameObject.Find("DialogInputHandoffCode(Clone)") != null));

				World.Tap("DialogInputHandoffCode(Clone)/ButtonClose");
				Assert.True(EngineHost.RunUntil(() => !string.IsNullOrEmpty(QCraftWebApiPreference.UUID)));

				// Single fails on zero or several accounts, so registration must have happened
				// exactly once.
				var account = server.State.Accounts.Single();
				Assert.Equal(account.Uuid, QCraftWebApiPreference.UUID);
				Assert.Equal(account.UserId, QCraftWebApiPreference.UserIdAsInteger);
				Assert.Equal(account.DisplayId, QCraftWebApiPreference.DisplayId);
				Assert.Equal(account.UserId, server.State.Sessions[QCraftWebApiPreference.SessionId]);
			}
		}

		[Fact]
		public void LaterLaunchSignsInThenFetchesTagsAndUserName()
		{
			using (var server = World.StartServer())
			{
				// Judging by the assertions, the seeded account has uuid "uuid-" plus the name and
				// user id 77, shown as the nine-digit display id 000000077.
				var account = World.SignedIn(server, "たろう", 77);
				// Cleared so the wait below only passes once the name has been fetched from the
				// server again.
				SceneStraideData.UserName = null;
				TitleScene.Build();
				Assert.True(EngineHost.RunUntil(() => SceneStraideData.UserName == "たろう"));

				Assert.Equal("uuid-たろう", (string)server.State.Calls.Single(c => c.Path == "/user/auth").Request["uu_id"]);
				Assert.Equal("000000077", QCraftWebApiPreference.DisplayId);
				Assert.Equal(77, server.State.Sessions[QCraftWebApiPreference.SessionId]);
				Assert.Equal(new[] { "ころがし", "つみあげ", "はこび" }, CategoryTagManager.GetTagListToUsable());
				Assert.DoesNotContain(server.State.Calls, c => c.Path == "/user/create");
				// Then the content, and the title is ready.
				Assert.True(EngineHost.RunUntil(() => GameObject.Find("Canvas/TitleManager/TapToStart") != null));
				Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "dl", "craftpartsmaster", "craftpartsmaster.cp")));
			}
		}

		[Fact]
		public void PendingFinishHandoffIsSentOnceAtTheNextLaunch()
		{
			using (var server = World.StartServer())
			{
				World.SignedIn(server, "はなこ", 77);
				QCraftWebApiPreference.SerializeWebApi(new QCraftWebApiFinishHandOffRequest(), GameData.FINISH_HANDOFF);
				// Two launches on one data folder: the title comes up twice.
				for (int launch = 1; launch <= 2; launch++)
				{
					SceneManager.LoadScene("00_Title");
					// A launch counts as done when its /tag/list call arrives, so waiting for a
					// count of 2 needs a second full sign-in.
					Assert.True(EngineHost.RunUntil(() => server.State.Calls.Count(c => c.Path == "/tag/list") == launch));
				}

				// One call over two launches: the pending request is sent on the first and not
				// repeated on the second.
				Assert.Single(server.State.Calls, c => c.Path == "/user/finishhandoff");
			}
		}

		[Fact]
		public void CreatedHandoffCodeIsShownAndCopied()
		{
			using (var server = World.StartServer())
			{
				World.SignedIn(server, "じろう", 77);
				TitleScene.Build();
				Assert.True(EngineHost.RunUntil(() => SceneStraideData.UserName == "じろう"));
				// Shuts the connecting dialog and waits until no dialog is open before starting
				// the create-handoff flow.
				DialogManager.ForcedCloseConnecting();
				Assert.True(EngineHost.RunUntil(() => DialogManager.IsClose()));

				DialogManager.StartDialogCreateHandoffCode();
				Assert.True(EngineHost.RunUntil(() => GameObject.Find("DialogCreateHandoffCode(Clone)") != null));
				World.Tap("DialogCreateHandoffCode(Clone)/ButtonCreateID");
				Assert.True(EngineHost.RunUntil(() => GameObject.Find("DialogCheckCreateHandoffCode(Clone)") != null));
				World.Tap("DialogCheckCreateHandoffCode(Clone)/ButtonYes");
				Assert.True(EngineHost.RunUntil(() => GameObject.Find("DialogShowHandoffCode(Clone)") != null));

				string code = server.State.HandoffCodes.Single(kv => kv.Value == 77).Key;
				Assert.Equal(code, GameData.TransferId);
				Assert.Equal(code, GameObject.Find("DialogShowHandoffCode(Clone)/HandoffCode").GetComponent<Text>().text);

				World.Tap("DialogShowHandoffCode(Clone)/ButtonCopy");
				Assert.Equal(code, UtilityPlugin.ClipBoard);
				// Element 1 of the alert entry holds its message.
				Assert.Equal("引き継ぎIDをコピーしました。", SNSManager.Alerts.Single()[1]);
			}
		}

		[Fact]
		public void EnteredHandoffCodeTakesOverTheAccountAndABadCodeIsRefused()
		{
			using (var server = World.StartServer())
			{
				server.State.Accounts.Add(new Account { Uuid = "uuid-old", UserId = 5, DisplayId = "000000005" });
				server.State.HandoffCodes["GOODCODE22"] = 5;
				TitleScene.Build();
				Assert.True(EngineHost.RunUntil(() => GameObject.Find("DialogInputHandoffCode(Clone)") != null));

				Send("WRONGCODE2");
				World.DeclineRetry();
				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "無効な引き継ぎコードです"));
				World.Tap("DialogCommon(Clone)/ButtonOk");
				Assert.True(EngineHost.RunUntil(() => GameObject.Find("DialogInputHandoffCode(Clone)") != null));

				string loaded = null;
				// Subscribed before sending, so the reload of 00_Title after a good code is
				// caught.
				SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;
				Send("GOODCODE22");
				Assert.True(EngineHost.RunUntil(() => loaded == "00_Title"));
				Assert.Equal("uuid-old", QCraftWebApiPreference.UUID);
				// A used code is removed on the server.
				Assert.False(server.State.HandoffCodes.ContainsKey("GOODCODE22"));
				Assert.Equal(5, QCraftWebApiPreference.UserIdAsInteger);
				Assert.Equal("000000005", QCraftWebApiPreference.DisplayId);
				Assert.DoesNotContain(server.State.Calls, c => c.Path == "/user/create");
			}
		}

		static void Send(string code)
		{
			// Sets the field and raises onEndEdit by hand, since the stub InputField's text setter
			// raises no events, then presses Send.
			InputField input = GameObject.Find("DialogInputHandoffCode(Clone)/CodeInput").GetComponent<InputField>();
			input.text = code;
			input.onEndEdit.Invoke(code);
			World.Tap("DialogInputHandoffCode(Clone)/ButtonSend");
		}
	}
}
