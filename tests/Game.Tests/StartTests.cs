/*
 * Runs the title scene's first entry end to end against a local test server. SignedIn creates the
 * world, registers an account, marks this device as signed in to it and waits for the title's tap
 * target, so it must run before anything else in a test. The test then taps through, has one name
 * refused and one accepted, and checks the loaded scene, the saved consent flag, the stored names
 * and which managers survive the scene change.
 */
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
	public class StartTests
	{
		const string NAME_DIALOG = "Canvas/DialogManager/DialogUpDateUserNameToTitle(Clone)";

		/// <summary>
		/// RunUntil returns false if the tap target has not appeared within 6000, which fails the
		/// test before any server is handed back.
		/// </summary>
		static Server SignedIn()
		{
			Server server = World.StartServer();
			World.SignedIn(server, "さくら", 3);
			TitleScene.Build();
			Assert.True(EngineHost.RunUntil(() => GameObject.Find("Canvas/TitleManager/TapToStart") != null, 6000));
			return server;
		}

		[Fact]
		public void FirstEntryAsksConsentAndNameThenLoadsTheMainMenu()
		{
			using (var server = SignedIn())
			{
				// After the content download the title is ready with no dialog left and taps on.
				Assert.True(DialogManager.IsClose());
				Assert.True(EventSystemMonitor.IsActive());
				string loaded = null;
				// Subscribed before the tap so the scene load caused by the accepted name is
				// caught; only the last loaded scene's name is kept.
				SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;
				World.Tap("Canvas/TitleManager/TapToStart");
				Assert.True(EngineHost.RunUntil(() => GameObject.Find(NAME_DIALOG) != null));

				EnterName("ばかもの");
				// The first submission brings up the retry prompt, and declining it leads to the
				// refusal text while consent stays at its default "False".
				World.DeclineRetry();
				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "その言葉は使えません！"));
				Assert.Equal("False", PlayerPrefs.GetString("isRuleConsent", "False"));
				World.Tap("Canvas/DialogManager/DialogCommon(Clone)/ButtonOk");
				// Confirming the refusal brings the name dialog back, so EnterName can fill the
				// same paths again.
				Assert.True(EngineHost.RunUntil(() => GameObject.Find(NAME_DIALOG) != null));

				EnterName("はると");
				Assert.True(EngineHost.RunUntil(() => loaded == "01_MainMenu"));
				Assert.Equal("True", PlayerPrefs.GetString("isRuleConsent"));
				Assert.Equal("はると", server.State.Accounts.Single().Name);
				Assert.Equal("はると", SceneStraideData.UserName);
				Assert.NotNull(Object.FindObjectOfType<SoundManager>());
				Assert.NotNull(Object.FindObjectOfType<WebApiCallManager>());
				Assert.Null(Object.FindObjectOfType<TitleManager>());
			}
		}

		/// <summary>
		/// Setting InputField.text from code does not raise onEndEdit, so it is invoked by hand
		/// before the start button is tapped.
		/// </summary>
		static void EnterName(string name)
		{
			Toggle toggle = GameObject.Find(NAME_DIALOG + "/Toggle").GetComponent<Toggle>();
			toggle.isOn = true;
			InputField input = GameObject.Find(NAME_DIALOG + "/EditName").GetComponent<InputField>();
			input.text = name;
			input.onEndEdit.Invoke(name);
			World.Tap(NAME_DIALOG + "/ButtonStart");
		}
	}
}
