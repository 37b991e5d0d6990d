/*
 * Drives the main menu scene from start to finish against an in-process game server, one scenario
 * per test. Each test starts a server, makes a guest account and its crafts in the server state,
 * builds the menu through MenuScene, then acts through taps or the managers' push methods. It then
 * asserts on scene objects, the server's recorded calls and stored crafts, and PlayerPrefs.
 * MenuScene.Settle follows most actions: it runs frames until loaders, fades and dialogs are done
 * and checks that no script threw, so the asserts after it see a still scene.
 */
using System.Linq;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.webapi;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		/// <summary>
		/// GameObject.Find returns null for a missing or inactive object, so this helper throws on
		/// it; tests that assert absence call GameObject.Find directly instead.
		/// </summary>
		static Transform Find(string path) { return GameObject.Find(path).transform; }

		[Fact]
		public void PageButtonsShowTheirPageHideTheOthersAndMarkTheHeader()
		{
			using (var server = World.StartServer())
			{
				MenuScene.Account(server);
				MenuScene.Build();
				// Tapping the ranking header button switches the menu to page index 1, as
				// GetNowPageIndex confirms below.
				World.Tap("MainMenuHeader/ButtonRanking");
				MenuScene.Settle();

				// The ranking page is a prefab instance, hence "(Clone)"; GameObject.Find skips
				// inactive objects, so the null for SelectPage holds whether it was destroyed or
				// only hidden.
				Assert.NotNull(GameObject.Find("PageRanking/RankingPage(Clone)"));
				Assert.Null(GameObject.Find("PageCraft/SelectPage"));
				Assert.Equal(1, MainMenuManager.GetNowPageIndex());
				// The header marks the current page's button white and every other one gray.
				Assert.Equal(Color.white, Find("MainMenuHeader/ButtonRanking").GetComponent<Image>().color);
				Assert.Equal(Color.gray, Find("MainMenuHeader/ButtonCraft").GetComponent<Image>().color);

				World.Tap("MainMenuHeader/ButtonCraft");
				MenuScene.Settle();
				Assert.NotNull(GameObject.Find("PageCraft/SelectPage"));
				// Going back to crafts removes the ranking clone from the whole scene, not just
				// from under PageRanking.
				Assert.Null(GameObject.Find("RankingPage(Clone)"));
			}
		}

		[Fact]
		public void CraftListFillsOnePagePerServerPageWithTwentySlotsEach()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				// A nonzero releaseState makes MenuScene.Craft set PublicFlag, so slot 3 should
				// show both the Cleared and the Public badge.
				MenuScene.Craft(server, account, 3, "ころころ", cleared: true, releaseState: 10000000);
				MenuScene.Build();

				// With CraftPageCount left as the server sets it, the content holds five pages; at
				// twenty slots a page that gives the 100 SaveSlotCheck below, and the page marker
				// has one child per page.
				Assert.Equal(5, Find("PageCraft/SelectPage/ScrollView/Content").childCount);
				Assert.Equal(100, GameObject.Find("PageCraft").GetComponentsInChildren<SaveSlotCheck>().Length);
				// Slot numbers are shown zero-padded to three digits, e.g. 3 becomes "003".
				Assert.Equal("003", MenuScene.Slot(3).transform.Find("Index").GetComponent<Text>().text);
				Assert.Equal("ころころ", MenuScene.Slot(3).SlotData.Title);
				Assert.True(MenuScene.Slot(3).transform.Find("Cleared").gameObject.activeSelf);
				Assert.True(MenuScene.Slot(3).transform.Find("Public").gameObject.activeSelf);
				// An empty slot has null SlotData and its Public badge is hidden.
				Assert.Null(MenuScene.Slot(4).SlotData);
				Assert.False(MenuScene.Slot(4).transform.Find("Public").gameObject.activeSelf);
				Assert.Equal(5, Find("PageIndexMarker").childCount);
			}
		}

		[Fact]
		public void SlotThumbnailsAreFetchedShownAndCached()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				var craft = MenuScene.Craft(server, account, 2, "つみつみ");
				MenuScene.Build();

				// Build has already settled, so the thumbnail is loaded: the image has a sprite
				// and the Connecting indicator is off.
				Assert.NotNull(MenuScene.Slot(2).transform.Find("Capture/Image").GetComponent<Image>().sprite);
				Assert.False(MenuScene.Slot(2).transform.Find("Capture/Connecting").gameObject.activeSelf);
				// Single fails unless exactly one thumbnail call was made, and that call must
				// carry this craft's id.
				Assert.Equal(craft.CraftId, (long)server.State.Calls.Single(c => c.Path == "/craft/thumbnail").Request["craft_id"]);
				// The cache list records the craft id by slot number, and the image data is stored
				// in PlayerPrefs under "thum_cache_" plus the slot number.
				Assert.Equal(craft.CraftId, GameData.ThumbnailCacheInfo.List.Single(c => c.SlotNo == 2).CraftID);
				Assert.Contains((string)craft.Thumbnail["capture_image"], PlayerPrefs.GetString("thum_cache_2"));
			}
		}

		[Fact]
		public void CachedThumbnailIsReusedUntilTheCraftIsSavedAgain()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				MenuScene.Craft(server, account, 1, "ころころ");
				MenuScene.Build();
				SaveSlotCheck[] slots = GameObject.Find("PageCraft").GetComponentsInChildren<SaveSlotCheck>();

				// Build already fetched slot 1's thumbnail once, so loading the same slots again
				// must be served from the cache, leaving the call count at one.
				SlotThumbnailLoader.StartLoadThumbnail(slots);
				MenuScene.Settle();
				Assert.Single(server.State.Calls, c => c.Path == "/craft/thumbnail");

				// A changed CreatedAt is enough to make the cached entry stale, so the next load
				// fetches again and the count reaches two.
				MenuScene.Slot(1).SlotData.CreatedAt = "2016-03-02 09:00:00";
				SlotThumbnailLoader.StartLoadThumbnail(slots);
				MenuScene.Settle();
				Assert.Equal(2, server.State.Calls.Count(c => c.Path == "/craft/thumbnail"));
			}
		}

		[Fact]
		public void SlotsNumberOnAcrossPagesAndTheSelectedSlotsPageIsMarked()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				// Two server pages give slots 1 to 40; slots 21 and 25 are both on the second
				// page.
				server.State.CraftPageCount = 2;
				MenuScene.Craft(server, account, 21, "にぺーじめ");
				MenuScene.Build();
				// Back from crafting on slot 25, the menu opens on that slot's page.
				MenuScene.Slot(25).PushButtonGotoMain();
				// Saving in the craft scene returns to the menu; the wait holds until a
				// SaveSlotCheck exists again.
				CraftScene.Loaded();
				World.Tap("ButtonSave");
				EngineHost.RunUntil(() => CraftScene.Find<SaveSlotCheck>() != null);
				MenuScene.Settle();

				// GetChild(1) is the second page, and its first slot, Slot_1, is number 20 + 1 =
				// 21.
				Transform secondPage = Find("PageCraft/SelectPage/ScrollView/Content").GetChild(1);
				Assert.Equal(21, secondPage.Find("Slot_1").GetComponent<SaveSlotCheck>().SlotID);
				Assert.Equal("021", secondPage.Find("Slot_1/Index").GetComponent<Text>().text);
				Assert.Equal("にぺーじめ", MenuScene.Slot(21).SlotData.Title);
				// A vertical position of 0 is the bottom of the scroll view, where the second of
				// two pages sits; its marker Page1 is white and Page0 gray.
				Assert.Equal(0f, Find("PageCraft/SelectPage/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition);
				Assert.Equal(Color.white, Find("PageIndexMarker/Page1/Icon").GetComponent<Image>().color);
				Assert.Equal(Color.gray, Find("PageIndexMarker/Page0/Icon").GetComponent<Image>().color);
			}
		}

		[Fact]
		public void ASinglePageSitsAtTheTopWithNoMarkers()
		{
			using (var server = World.StartServer())
			{
				MenuScene.Account(server);
				// With a single page the scroll view stays at the top (1) and the page marker is
				// not found at all.
				server.State.CraftPageCount = 1;
				MenuScene.Build();

				Assert.Equal(1f, Find("PageCraft/SelectPage/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition);
				Assert.Null(GameObject.Find("PageIndexMarker"));
			}
		}

		[Fact]
		public void ReleaseStatesAreLabelledOnSlotsAndBlockEditing()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				// Each release state gets its own label, in the order asserted below.
				MenuScene.Craft(server, account, 1, "いち", cleared: true, releaseState: 10000000);
				MenuScene.Craft(server, account, 2, "に", cleared: true, releaseState: 20000000);
				MenuScene.Craft(server, account, 3, "さん", cleared: true, releaseState: 30000000);
				MenuScene.Build();

				string[] labels = new[] { 1, 2, 3 }.Select(n => MenuScene.Slot(n).transform.Find("Public/Text").GetComponent<Text>().text).ToArray();
				Assert.Equal(new[] { "公開中", "公開停止中", "審査中" }, labels);

				// Slot 2's release state blocks editing: the Craft button opens DialogNotEdit,
				// whose message starts with that state's label.
				MenuScene.Slot(2).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				World.Tap("DialogConf(Clone)/ButtonCraft");
				MenuScene.Open<DialogNotEdit>();
				Assert.StartsWith("「公開停止中」のため編集できません。", MenuScene.Text("DialogNotEdit(Clone)/Message"));
			}
		}

		[Fact]
		public void SlotOpensItsDialogAndEditGoesToTheCraftSceneToLoadIt()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				MenuScene.Craft(server, account, 2, "はこぶ");
				MenuScene.Build();
				string loaded = null;
				// The handler records the name of each scene loaded, so the wait below can see the
				// craft scene arrive.
				SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;

				MenuScene.Slot(2).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				// The dialog shows the slot number padded in the same way as the slot index.
				Assert.Equal("002", MenuScene.Text("DialogConf(Clone)/No"));
				World.Tap("DialogConf(Clone)/ButtonCraft");

				Assert.True(EngineHost.RunUntil(() => loaded == "02_Craft"));
				// Editing starts the craft scene in LOAD_CRAFT mode, with slot 2 handed over
				// through SceneStraideData.
				Assert.Equal(CraftStateManager.PLAY_MODE.LOAD_CRAFT, CraftStateManager.CraftStartMode);
				Assert.Equal(2, SceneStraideData.SelectSaveSlotID);
			}
		}

		[Fact]
		public void InformationIsShownEditedAndSavedToTheServer()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				var craft = MenuScene.Craft(server, account, 1, "ころころ");
				MenuScene.Build();
				MenuScene.Slot(1).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				World.Tap("DialogConf(Clone)/ButtonInfo");
				MenuScene.Open<DialogInfo>();
				Assert.Equal("ころころ", MenuScene.Text("DialogInfo(Clone)/Title"));
				// MenuScene.Craft gives every craft category tag 1, which is shown under that
				// tag's name.
				Assert.Equal("つみあげ", MenuScene.Text("DialogInfo(Clone)/Tag"));

				World.Tap("DialogInfo(Clone)/ButtonEdit");
				MenuScene.Open<DialogInfoEdit>();
				Assert.Equal("つみあげ", MenuScene.Text("DialogInfoEdit(Clone)/Tag/Label"));
				// The title and tag are set on the controls directly; Dropdown value 2 ends up as
				// CategoryTagId 2 on the server craft, as asserted below.
				Find("DialogInfoEdit(Clone)/TitleEdit").GetComponent<InputField>().text = "ごろごろ";
				Find("DialogInfoEdit(Clone)/Tag").GetComponent<Dropdown>().value = 2;
				World.Tap("DialogInfoEdit(Clone)/ButtonOk");
				MenuScene.Open<DialogUpDatedInformation>();

				// The update call changes the server's stored Craft in place, so the test reads it
				// through the craft reference; the description is left as it was.
				Assert.Equal("ごろごろ", craft.Title);
				Assert.Equal(2, craft.CategoryTagId);
				Assert.Equal("ころころの説明", craft.Description);
				Assert.Equal("ごろごろ", MenuScene.Slot(1).SlotData.Title);
			}
		}

		[Fact]
		public void ClearedCraftIsPublishedThroughTheUploadSteps()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				// Upload needs a cleared craft; with releaseState 0 the Upload button goes to the
				// publish check, whereas a public craft gets the private check in
				// PublicCraftIsMadePrivate.
				var craft = MenuScene.Craft(server, account, 1, "ころころ", cleared: true);
				MenuScene.Build();
				MenuScene.Slot(1).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				World.Tap("DialogConf(Clone)/ButtonUpload");
				MenuScene.Open<DialogCheckUpload>();
				World.Tap("DialogCheckUpload(Clone)/ButtonYes");
				MenuScene.Open<DialogStepUpload>();
				// Step 1 edits the title, and step 2 confirms the slot "001" and the new title
				// before the upload is sent.
				Find("DialogStepUpload(Clone)/Step1/EditTitle").GetComponent<InputField>().text = "ころころ改";
				World.Tap("DialogStepUpload(Clone)/ButtonNext");
				Assert.Equal("001", MenuScene.Text("DialogStepUpload(Clone)/Step2/ConfView/Content/SlotID"));
				Assert.Equal("ころころ改", MenuScene.Text("DialogStepUpload(Clone)/Step2/ConfView/Content/Title"));
				World.Tap("DialogStepUpload(Clone)/ButtonUpload");
				MenuScene.Open<DialogUpDatedInformation>();

				Assert.True(craft.PublicFlag);
				Assert.Equal("ころころ改", craft.Title);
				// The tag is not changed in the steps, so it stays at 1.
				Assert.Equal(1, craft.CategoryTagId);
				Assert.Equal("公開中", MenuScene.Slot(1).transform.Find("Public/Text").GetComponent<Text>().text);
			}
		}

		[Fact]
		public void PublicCraftIsMadePrivate()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				// On a public craft the same Upload button opens DialogCheckPrivate instead of the
				// publish steps.
				var craft = MenuScene.Craft(server, account, 1, "ころころ", cleared: true, releaseState: 10000000);
				MenuScene.Build();
				MenuScene.Slot(1).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				World.Tap("DialogConf(Clone)/ButtonUpload");
				MenuScene.Open<DialogCheckPrivate>();
				World.Tap("DialogCheckPrivate(Clone)/ButtonPrivate");
				MenuScene.Open<DialogCloseCraftData>();

				Assert.False(craft.PublicFlag);
				// Going private clears PublicFlag, sets ReleaseState back to 0 and hides the
				// slot's Public badge.
				Assert.Equal(0, craft.ReleaseState);
				Assert.False(MenuScene.Slot(1).transform.Find("Public").gameObject.activeSelf);
			}
		}

		[Fact]
		public void UserRankingShowsTheSixStatistics()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server, "たろう");
				MenuScene.Craft(server, account, 1, "ころころ", cleared: true, releaseState: 10000000);
				// PushRanking opens the ranking page without a tap on the header.
				MenuScene.Build().PushRanking();
				MenuScene.Settle();

				Transform rows = Find("RankingPage(Clone)/UserData/List/Content");
				// There are six statistic rows; row 1 counts the public crafts, which is 1 here.
				Assert.Equal(6, rows.childCount);
				Assert.Equal("公開問題数", rows.GetChild(1).Find("Title").GetComponent<Text>().text);
				Assert.Equal("1", rows.GetChild(1).Find("Content").GetComponent<Text>().text);
				Assert.Equal("たろう", MenuScene.Text("RankingPage(Clone)/UserData/Name"));
				// The shown user id is the account's UserId as text.
				Assert.Equal(account.UserId.ToString(), MenuScene.Text("RankingPage(Clone)/UserData/UserID"));
			}
		}

		[Fact]
		public void CraftRankingListsThePublicCraftsAndOpensTheirDetails()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server, "たろう");
				MenuScene.Craft(server, account, 1, "ころころ", cleared: true, releaseState: 10000000);
				// This craft keeps releaseState 0, so it is not public; Single below fails unless
				// only the public craft is listed.
				MenuScene.Craft(server, account, 2, "ないしょ");
				MenuScene.Build().PushRanking();
				MenuScene.Settle();
				World.Tap("RankingPage(Clone)/ButtonCraft");
				MenuScene.Settle();

				CraftDataItem item = Find("RankingPage(Clone)/CraftData/List/Content").GetComponentsInChildren<CraftDataItem>().Single();
				Assert.Equal("ころころ", item.transform.Find("Title").GetComponent<Text>().text);
				// The date text is the craft's CreatedAt reformatted as month/day with a weekday
				// and the hour and minute.
				Assert.Equal("03/01(火) 14:05", item.transform.Find("Date").GetComponent<Text>().text);
				Assert.NotNull(item.transform.Find("Thumbnail").GetComponent<Image>().sprite);

				item.OnPressDetail();
				MenuScene.Open<DialogCraftDetailData>();
				// The detail title is prefixed with the release label, and the creator is the
				// account's name.
				Assert.Equal("【公開中】ころころ", MenuScene.Text("DialogCraftDetailData(Clone)/Title"));
				Assert.Equal("たろう", MenuScene.Text("DialogCraftDetailData(Clone)/Information/Creator"));
				Assert.Equal("つみあげシリーズ", MenuScene.Text("DialogCraftDetailData(Clone)/Information/Tag"));
			}
		}

		[Fact]
		public void CraftTabLeftAndReopenedWhileItsDetailsLoadListsEachCraftOnce()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server);
				MenuScene.Craft(server, account, 1, "ころころ", cleared: true, releaseState: 10000000);
				MenuScene.Build().PushRanking();
				MenuScene.Settle();
				World.Tap("RankingPage(Clone)/ButtonCraft");
				// The list's indicator closes while the details are asked for; the tabs are live until they come.
				EngineHost.RunUntil(() => Object.FindObjectOfType<UIConnecting>().IsClose);
				// Leaving and reopening the craft tab while the detail request is still pending
				// must neither start a second /craft/detail call nor list the craft twice.
				World.Tap("RankingPage(Clone)/ButtonUser");
				World.Tap("RankingPage(Clone)/ButtonCraft");
				MenuScene.Settle();

				Assert.Single(Find("RankingPage(Clone)/CraftData/List/Content").GetComponentsInChildren<CraftDataItem>());
				Assert.Single(server.State.Calls, c => c.Path == "/craft/detail");
			}
		}

		[Fact]
		public void RenameRefusesAnNgWordThenShowsTheNewName()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server, "たろう");
				MenuScene.Build().PushRanking();
				MenuScene.Settle();
				World.Tap("RankingPage(Clone)/UserData/ButtonChangeName");
				MenuScene.Open<DialogUpDateUserName>();
				// The rename dialog opens with the account's current name filled in.
				Assert.Equal("たろう", Find("DialogUpDateUserName(Clone)/EditName").GetComponent<InputField>().text);

				// The server refuses this name: the test waits for the refusal text in the common
				// dialog, closes it with OK, and the rename dialog comes back for a second try.
				Find("DialogUpDateUserName(Clone)/EditName").GetComponent<InputField>().text = "ばかもの";
				World.Tap("DialogUpDateUserName(Clone)/ButtonChange");
				World.DeclineRetry();
				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "その言葉は使えません！"));
				World.Tap("DialogCommon(Clone)/ButtonOk");
				MenuScene.Open<DialogUpDateUserName>();
				Find("DialogUpDateUserName(Clone)/EditName").GetComponent<InputField>().text = "じろう";
				World.Tap("DialogUpDateUserName(Clone)/ButtonChange");
				MenuScene.Settle();

				// The accepted name is stored on the server account and shown on the ranking page.
				Assert.Equal("じろう", account.Name);
				Assert.Equal("じろう", MenuScene.Text("RankingPage(Clone)/UserData/Name"));
			}
		}

		[Fact]
		public void PublicCraftIsSharedWithItsPictureAndToLine()
		{
			using (var server = World.StartServer())
			{
				var account = MenuScene.Account(server, "たろう");
				var craft = MenuScene.Craft(server, account, 1, "ころころ", cleared: true, releaseState: 10000000);
				MenuScene.Build();
				MenuScene.Slot(1).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				World.Tap("DialogConf(Clone)/ButtonShare");
				MenuScene.Open<DialogShare>();
				// Both share buttons are tapped back to back; the posts are recorded in tap order,
				// so the chat post comes first and the other one second.
				World.Tap("DialogShare(Clone)/ButtonLine");
				World.Tap("DialogShare(Clone)/ButtonTwitter");
				Assert.True(EngineHost.RunUntil(() => SNSManager.Posts.Count == 2));
				// After posting, the share dialog is back, and closing it returns to DialogConf
				// with no connecting indicator left.
				MenuScene.Open<DialogShare>();
				World.Tap("DialogShare(Clone)/ButtonClose");
				MenuScene.Open<DialogConf>();
				Assert.Null(Object.FindObjectOfType<UIConnecting>());

				SNSManager.Post line = SNSManager.Posts[0], tweet = SNSManager.Posts[1];
				// The second post's message carries the craft number and title, the author, and a
				// closing hashtag; its image starts with the PNG signature bytes, while the chat
				// post has no hashtag.
				Assert.Contains("No." + craft.CraftId + "：ころころ", tweet.Message);
				Assert.Contains("by たろう", tweet.Message);
				Assert.EndsWith("#qcraft", tweet.Message);
				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, tweet.Image.Take(4));
				Assert.Equal("chat", line.Service);
				Assert.DoesNotContain("#qcraft", line.Message);
			}
		}

		[Fact]
		public void VolumeSetOnTheOptionPageIsSavedWhenItClosesAndReadBack()
		{
			using (var server = World.StartServer())
			{
				MenuScene.Account(server);
				MainMenuManager menu = MenuScene.Build();
				menu.PushOption();
				MenuScene.Settle();
				// The sliders are set directly; the values reach PlayerPrefs only when the option
				// page closes, which here happens by switching to the craft page.
				Find("OptionPage(Clone)/BGMVolume").GetComponent<Slider>().value = 0.25f;
				Find("OptionPage(Clone)/SEVolume").GetComponent<Slider>().value = 0.5f;
				menu.PushCraft();
				MenuScene.Settle();

				Assert.Equal(0.25f, PlayerPrefs.GetFloat("BGM_Volume"));
				Assert.Equal(0.5f, PlayerPrefs.GetFloat("SE_Volume"));
				// Setting the BGM volume to 1 and then loading it back shows that LoadVolume reads
				// the saved 0.25.
				SoundManager.ChangeBGMVolume(1f);
				SoundManager.LoadVolume();
				Assert.Equal(0.25f, SoundManager.GetBGMVolume());
			}
		}

		[Fact]
		public void OptionButtonsOpenTheirPagesMailAndHandoffDialog()
		{
			using (var server = World.StartServer())
			{
				MenuScene.Account(server);
				MenuScene.Build().PushOption();
				MenuScene.Settle();
				// The four buttons are tapped without settling. The first two open their URLs in
				// that order, feedback writes one mail whose element at index 2 carries the UUID,
				// and change device opens the handoff code dialog.
				World.Tap("OptionPage(Clone)/ButtonFollow");
				World.Tap("OptionPage(Clone)/ButtonLegal");
				World.Tap("OptionPage(Clone)/ButtonFeedback");
				World.Tap("OptionPage(Clone)/ButtonChangeDevice");

				Assert.Equal(new[] { "https://twitter.com/sample_studio", "http://www.app.example/contents/q/craft/policy" }, EngineHost.OpenedUrls);
				Assert.Contains("UUID:" + QCraftWebApiPreference.UUID, SNSManager.Mails.Single()[2]);
				Assert.NotNull(MenuScene.Open<DialogCreateHandoffCode>());
			}
		}

		[Fact]
		public void InfoAndHelpPagesShowTheirWebPages()
		{
			using (var server = World.StartServer())
			{
				MenuScene.Account(server);
				MainMenuManager menu = MenuScene.Build();
				// The info and help pages use one WebViewObject: the view found here is reused by
				// help with a new URL, and the info page itself is removed.
				menu.PushInfo();
				MenuScene.Settle();
				WebViewObject view = Object.FindObjectOfType<WebViewObject>();
				Assert.Equal("http://www.app.example/contents/q/craft/information", view.Url);
				Assert.True(view.GetVisibility());

				menu.PushHelp();
				MenuScene.Settle();
				Assert.Equal("http://www.app.example/contents/q/craft/help/craft", view.Url);
				Assert.True(view.GetVisibility());
				Assert.Null(GameObject.Find("InfoPage(Clone)"));
			}
		}
	}
}
