/*
 * Tests for the craft scene's tools around editing: undo and redo through the history panel, the
 * zoom mode, the goal and floor settings, and saving or leaving a craft. Most tests open the scene
 * through CraftScene against a started server and read results from the scene, the static managers
 * and the crafts the server stores for account 7. Helpers tap history buttons, open the settings
 * panel and set its dropdowns and toggles by path. The last three tests call HistoryManager,
 * FloorManager and GoalManager directly without a scene, checking the history limit and the JSON
 * round trips of the floor and goal settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class CraftToolsTests
	{
		/// <summary>Taps a history button and runs until the parts it brings back are built.</summary>
		static void Step(string button)
		{
			// A history step may rebuild parts behind a loading dialog. Waiting for it to close
			// and then two more frames lets the rebuilt parts exist before they are counted.
			CraftScene.Tap(button);
			EngineHost.RunUntil(() => DialogManager.IsClose());
			EngineHost.RunFrames(2);
		}

		/// <summary>
		/// The history counter reads as current step over total, for example "2/5".
		/// </summary>
		static string Counter { get { return GameObject.Find("HistoryNum").GetComponent<Text>().text; } }

		static SettingsUIManager Settings()
		{
			CraftScene.Tap("ButtonGoal");
			// The settings panel is reached through the goal button. MenuScene.Open returns its
			// manager once the panel is up.
			return MenuScene.Open<SettingsUIManager>();
		}

		/// <summary>
		/// Paths are looked up under the settings panel's clone, so these helpers only work while
		/// that panel is open.
		/// </summary>
		static void Choose(string path, int value) { GameObject.Find("SettingsUI(Clone)/" + path).GetComponent<Dropdown>().value = value; }

		static void Check(string path, bool on) { GameObject.Find("SettingsUI(Clone)/" + path).GetComponent<Toggle>().isOn = on; }

		/// <summary>The account's craft in a slot on the server stand-in.</summary>
		static Craft Slot(Server server, int slot) { return server.State.Crafts.SingleOrDefault(c => c.UserId == 7 && c.SlotNo == slot); }

		[Fact]
		public void UndoAndRedoStepThroughTheHistoryAndLeavingMarksTheCraftEdited()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1");
				CraftScene.Drag(CraftScene.Touch(box), Vector3.zero, new Vector3(2f, 1f, 0f));
				CraftScene.Place("2");
				CraftScene.Tap("ButtonDelete");
				CraftScene.Tap("ButtonHistory");
				// The place, drag, place and delete above leave the counter at 5 of 5.
				Assert.Equal("5/5", Counter);

				Step("ButtonPrev");
				// The first step back undoes the delete, so both parts stand again.
				Assert.Equal(2, CraftScene.Parts().Count);
				Step("ButtonPrev");
				Step("ButtonPrev");
				Assert.Equal("2/5", Counter);
				// Two more steps back undo the plank's add and the box's move. One part is left at
				// the origin.
				Assert.Equal(Vector2.zero, (Vector2)Assert.Single(CraftScene.Parts()).transform.localPosition);

				Step("ButtonNext");
				Step("ButtonNext");
				Assert.Equal(new[] { "1", "2" }, CraftScene.Parts().Select(p => p.Uuid).OrderBy(u => u));
				// Redo reapplies the move on the same box object, so the original reference sees
				// the new position.
				Assert.Equal(new Vector2(2f, 1f), (Vector2)box.transform.localPosition);
				// As after a save: leaving with the history moved marks the craft edited again.
				HistoryManager.IsEdited = false;
				CraftScene.Tap("ButtonHistoryExit");
				Assert.Equal(CraftStateManager.PLAY_MODE.CRAFT, CraftStateManager.PlayMode);
				// Exiting history after steps were undone and redone sets IsEdited again, even
				// though it was cleared just before.
				Assert.True(HistoryManager.IsEdited);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void UndoAndRedoRebuildAGroupAndThePartsDeletedAll()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1"), wheel = CraftScene.Place("3");
				string[] names = { box.name, wheel.name };
				PartsManager.TempGrouping(new List<GameObject> { box.gameObject, wheel.gameObject });
				PartsManager.SetGroupParts();
				Settings().PushButtonAllDelete();
				MenuScene.Open<DialogCheckAllDelete>().PushDelete();
				// Closing settings after all-delete returns to the scene with no parts, and the
				// history holds the group and the all-delete as separate steps.
				MenuScene.Open<SettingsUIManager>().PushButtonClose();
				EngineHost.RunUntil(() => DialogManager.IsClose());
				Assert.Empty(CraftScene.Parts());
				CraftScene.Tap("ButtonHistory");

				Step("ButtonPrev");
				// Undoing the all-delete brings back the permanent group with both members inside.
				Assert.Equal(2, Assert.Single(CraftScene.Parts(), p => p.CompareTag("Q_Craft_Group")).GroupList.Count);
				Step("ButtonPrev");
				// The next step back undoes the grouping, so the two parts stand apart again under
				// their original names.
				Assert.Equal(names, CraftScene.Parts().Select(p => p.name).OrderBy(n => n));
				Step("ButtonNext");
				Step("ButtonNext");
				// Redoing both steps regroups the parts and deletes them all again.
				Assert.Empty(CraftScene.Parts());
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void TheZoomSliderAndDragMoveTheCameraWithinItsLimitsAndTheGridFollows()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftScene.Tap("ButtonZoom");
				Slider slider = GameObject.Find("ZoomModeUI/Left_UI/Slider").GetComponent<Slider>();
				// The slider starts at 5, the main camera's default orthographic size, and the
				// guide frame hangs under the main camera so it moves with it.
				Assert.Equal(5f, slider.value);
				ZoomGuideFrame frame = CraftScene.Find<ZoomGuideFrame>();
				Assert.Same(Camera.main.transform, frame.transform.parent);

				slider.value = 3f;
				Vector3 ui = CraftScene.UICamera.transform.position;
				// The drag is on the zoom UI in UI-camera space, 3 units left and 3 units down
				// from the UI camera's position.
				CraftScene.Drag(CraftScene.Find<ZoomModeUIManager>(), ui, ui - new Vector3(3f, 3f, 0f), CraftScene.UICamera);
				Assert.Equal(3f, Camera.main.orthographicSize);
				// The main camera moves against the drag but stops at 2.55 on x and 2 on y, short
				// of the drag's 3, while z stays at -5.
				Assert.Equal(new Vector3(2.55f, 2f, -5f), Camera.main.transform.localPosition);
				// The grid is moved by the negation of the camera's local position, and the grid
				// camera's size follows the zoom.
				Assert.Equal(new Vector3(-2.55f, -2f, 5f), GameObject.Find("GridManager/Grid").transform.localPosition);
				Assert.Equal(3f, GameObject.Find("GridManager").GetComponent<Camera>().orthographicSize);
				// The guide frame scales with the zoom: size 3 over the default 5 is 0.6.
				Assert.Equal(0.6f, frame.transform.localScale.x, 3);

				CraftScene.Tap("ButtonZoomReset");
				Assert.Equal(5f, Camera.main.orthographicSize);
				// Zoom reset restores both the size of 5 and the centred position.
				Assert.Equal(new Vector3(0f, 0f, -5f), Camera.main.transform.localPosition);
				CraftScene.Tap("ButtonZoomEnd");
				Assert.Equal(CraftStateManager.PLAY_MODE.CRAFT, CraftStateManager.PlayMode);
				Assert.False(frame.gameObject.activeSelf);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void TheClearConditionAndFloorSettingsApplyOnOkAndAreRecorded()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				Settings();
				Choose("ClearCondition/Condition", (int)CONDITION.LEAVE);
				Choose("ClearCondition/Range", 1);
				Check("Floor/Top", true);
				Check("Floor/Left", false);
				// The chosen values are applied only when OK is tapped. Each assert below reads
				// the result after that tap.
				CraftScene.Tap("SettingsUI(Clone)/ButtonOk");

				Assert.Equal(CONDITION.LEAVE, GoalManager.ClearCondition);
				Assert.Equal(1, (int)GoalManager.GetClearType());
				// The top block exists once its floor flag is set, and the left block is gone once
				// it is cleared.
				Assert.NotNull(GameObject.Find("FloorManager/BlockTop"));
				Assert.Null(GameObject.Find("FloorManager/BlockLeft"));
				Assert.Equal(ACTION_TYPE.SETTING, CraftScene.Last().ActionType);
				// CraftScene.Title sets every goal key to 0, so the SETTING entry's PrevData holds
				// 0 for clear_condition, as a long.
				Assert.Equal(0L, CraftScene.Last().PrevData.GoalCondition["clear_condition"]);
				Assert.Equal(true, CraftScene.Last().NextData.FloorCondition["is_floor_top"]);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void UndoingASettingRestoresTheGoalAndFloorAndRedoAppliesThemAgain()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				Settings();
				Choose("ClearCondition/Target", (int)TARGET_TYPE.DRAW_OBJECT);
				Check("Floor/Bottom", false);
				CraftScene.Tap("SettingsUI(Clone)/ButtonOk");
				// The setting change is one history step, so one undo and one redo move between
				// the two states below.
				EngineHost.RunUntil(() => DialogManager.IsClose());
				CraftScene.Tap("ButtonHistory");

				Step("ButtonPrev");
				Assert.Equal(TARGET_TYPE.CLEAR_TARGET, GoalManager.ClearTargetType);
				// The bottom floor is on by default, and undo turns it back on.
				Assert.True(FloorManager.IsUseBottom);
				Step("ButtonNext");
				Assert.Equal(TARGET_TYPE.DRAW_OBJECT, GoalManager.ClearTargetType);
				Assert.False(FloorManager.IsUseBottom);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void ACraftIsSavedToItsSlotWithItsPartsGoalAndFloor()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server, slot: 3);
				CraftScene.Place("1");
				CraftScene.Place("241").TextMessage = "ゴール";
				SettingsUIManager settings = Settings();
				Choose("ClearCondition/Range", 1);
				Check("Floor/Top", true);
				// Saving first asks for confirmation. The result then shows as a common dialog
				// whose text is polled.
				settings.PushButtonSave();
				MenuScene.Open<DialogCheckSave>().PushSave();
				EngineHost.RunUntil(() => World.DialogText() != null);

				Assert.Equal("保存しました", World.DialogText());
				JsonObject data = Slot(server, 3).CraftData;
				// The stored craft holds the box and the text part, range 1 as clear_type and the
				// top floor flag.
				Assert.Equal(2, data["parts_list"].AsArray().Count);
				Assert.Equal(1, (int)data["goal_condition"]["clear_type"]);
				Assert.True((bool)data["floor_condition"]["is_floor_top"]);
				// Only two craft calls go out, the word check and then the upload, in that order.
				Assert.Equal(new[] { "/craft/checkngword", "/craft/upload" }, server.State.Calls.Select(c => c.Path).Where(p => p.StartsWith("/craft/")));
				CraftScene.Tap("DialogCommon(Clone)/ButtonOk");
				// Closing the saved message clears IsEdited, which is why the next press of the
				// save button does not ask again.
				Assert.False(HistoryManager.IsEdited);

				// Saved, the return goes straight to the menu, whose craft list shows it.
				CraftScene.Tap("ButtonSave");
				EngineHost.RunUntil(() => CraftScene.Find<SaveSlotCheck>() != null);
				MenuScene.Settle();
				// The menu's slot 3 shows the craft id the server stored.
				Assert.Equal(Slot(server, 3).CraftId, MenuScene.Slot(3).SlotData.CraftID);
			}
		}

		[Fact]
		public void ATextWithAnNgWordIsRefusedAndNothingIsUploaded()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server, slot: 3);
				CraftScene.Place("241").TextMessage = "ばかめ";
				Settings().PushButtonSave();
				MenuScene.Open<DialogCheckSave>().PushSave();
				// The call's own error dialog first, then the craft's message.
				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "通信エラーが発生しました。(1001)"));
				CraftScene.Tap("DialogCommon(Clone)/ButtonOk");
				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "その言葉は使えません！"));
				CraftScene.Tap("DialogCommon(Clone)/ButtonOk");
				Assert.True(EngineHost.RunUntil(() => DialogManager.IsClose()));
				// The refused text stops the upload, so slot 3 stays empty on the server and the
				// craft stays marked as edited.
				Assert.Null(Slot(server, 3));
				Assert.True(HistoryManager.IsEdited);
			}
		}

		[Fact]
		public void TheSaveDialogCapturesASmallAndALargePngThumbnail()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftScene.Place("2");
				Settings().PushButtonSave();
				DialogCheckSave dialog = MenuScene.Open<DialogCheckSave>();
				Image capture = GameObject.Find("DialogCheckSave(Clone)/Capture").GetComponent<Image>();
				Assert.NotNull(capture.sprite);
				// The preview on the save dialog has the small thumbnail's size, 162 by 128.
				Assert.Equal(new Vector2(162f, 128f), ((RectTransform)capture.transform).sizeDelta);
				dialog.PushSave();
				EngineHost.RunUntil(() => World.DialogText() != null);

				// The large thumbnail is exactly twice the small one on each side: 324 by 256
				// against 162 by 128. Each is checked by decoding its base64 PNG and by its stored
				// width.
				foreach (var (key, w, h) in new[] { ("thumbnail", 162, 128), ("thumbnail_large", 324, 256) })
				{
					JsonNode thumb = Slot(server, 1).CraftData[key];
					Texture2D png = new Texture2D(1, 1, TextureFormat.ARGB32, false);
					Assert.True(png.LoadImage(Convert.FromBase64String((string)thumb["capture_image"])));
					Assert.Equal((w, h), (png.width, png.height));
					Assert.Equal(w, (int)thumb["capture_width"]);
				}
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ReturningToTheMenuAfterEditsSavesTheCraftOrNot(bool save)
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server, slot: 3);
				CraftScene.Place("3");
				string loaded = null;
				// The handler records the name of each scene loaded, so the wait below ends only
				// when the main menu has loaded.
				SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;
				CraftScene.Tap("ButtonSave");
				DialogCheckReturn dialog = MenuScene.Open<DialogCheckReturn>();
				if (save) dialog.PushSaveReturn();
				else dialog.PushNotSaveReturn();

				Assert.True(EngineHost.RunUntil(() => loaded == "01_MainMenu"));
				Assert.Equal(CraftStateManager.PLAY_MODE.MENU, CraftStateManager.PlayMode);
				// With save, slot 3 holds the wheel placed above, which has uuid "3". Without save
				// the slot stays empty and the null-conditional gives null.
				Assert.Equal(save ? "3" : null, (string)Slot(server, 3)?.CraftData["parts_list"][0]["uuid"]);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void HelpOpensTheGuideInTheBrowser()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftScene.Tap("ButtonHelp");
				Assert.Equal("http://wiki.example/qcraft", EngineHost.OpenedUrls.Last());
			}
		}

		[Fact]
		public void TheHistoryKeepsTheLast49StepsThatIs50States()
		{
			World.NewDataFolder();
			// Init starts an empty history before the 60 setting changes are recorded.
			HistoryManager.Init();
			for (int i = 0; i < 60; i++)
			{
				HistoryManager.SetHistorySetting(null, null, new Dictionary<string, object> { ["clear_target_num"] = (long)i }, null);
			}
			Assert.Equal(49, HistoryManager.HistorySize);
			Assert.Equal(49, HistoryManager.HistoryIndex);
			// 60 changes with i from 0 to 59 keep only the newest 49. The oldest kept entry is i =
			// 11, since 59 − 11 + 1 = 49.
			Assert.Equal(11L, HistoryManager.GetHistory(0).NextData.GoalCondition["clear_target_num"]);
		}

		[Fact]
		public void FloorSettingsGoToJsonAndBack()
		{
			World.NewDataFolder();
			// The floor manager is built under a bare canvas, with no full scene loaded.
			Example.CraftScene.Field(Example.Scene.Object("Canvas").transform);
			// The four flags are in the order top, bottom, left, right, matching the JSON keys.
			FloorManager.SetFlag(true, false, true, false);
			string json = MiniJSON.Json.Serialize(FloorManager.ToJSON());
			Assert.Equal("{\"is_floor_top\":true,\"is_floor_bottom\":false,\"is_floor_left\":true,\"is_floor_right\":false}", json);

			FloorManager.SetFlag(false, true, false, true);
			FloorManager.ParseFromJSON(null);
			// Parsing the saved JSON after the flags were set to their opposites must give back
			// the same JSON.
			FloorManager.ParseFromJSON((Dictionary<string, object>)MiniJSON.Json.Deserialize(json));
			Assert.Equal(json, MiniJSON.Json.Serialize(FloorManager.ToJSON()));
			// A false bottom flag hides the bottom block as well as changing the stored value.
			Assert.False(GameObject.Find("FloorManager").transform.Find("BlockBottom").gameObject.activeSelf);
		}

		[Fact]
		public void GoalSettingsReadFromJsonNumbersAndFromMemory()
		{
			Dictionary<string, object> before = GoalManager.ToJSON();
			// The values mix an int, longs and a double, so ParseFromJSON must read each number
			// type. The target number 2.0 comes back as the whole number 2.
			GoalManager.ParseFromJSON(new Dictionary<string, object> { ["clear_condition"] = 3, ["clear_target_type"] = 1L, ["clear_target_num"] = 2.0, ["compare_sign"] = 1L, ["clear_type"] = 1L });
			string json = MiniJSON.Json.Serialize(GoalManager.ToJSON());
			GoalManager.ParseFromJSON(before);
			GoalManager.ParseFromJSON(null);
			// ParseFromJSON(null) leaves the settings as they were, so reading them back still
			// equals the saved copy.
			Assert.Equal(before, GoalManager.ToJSON());

			GoalManager.ParseFromJSON((Dictionary<string, object>)MiniJSON.Json.Deserialize(json));
			Assert.Equal(CONDITION.LEAVE_CONTINUE, GoalManager.ClearCondition);
			Assert.Equal(TARGET_TYPE.DRAW_OBJECT, GoalManager.ClearTargetType);
			Assert.Equal(2, GoalManager.ClearTargetNum);
			Assert.Equal(COMPARE_SIGN.OR_LESS, GoalManager.CompareSign);
			Assert.Equal(1, (int)GoalManager.GetClearType());
			// Restoring the saved values leaves the goal statics as this test found them.
			GoalManager.ParseFromJSON(before);
		}
	}
}
