/*
 * Tests for editing a craft in the craft scene, each starting a server, running the title and
 * opening a new or saved craft through CraftScene. Each test drives the scene the way a player
 * does: it places parts, fires pointer events on part, background and cursor-button handlers, and
 * taps buttons. It then checks the parts under the parts root, the selection cursor and the newest
 * history entry. The helpers here add button pushes at the cursor, a readout of a text part's
 * frame corners and the saved deploy data as one string. Most tests end by checking that the
 * engine logged no exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class CraftEditTests
	{
		/// <summary>Where the cursor stands, on the UI camera.</summary>
		static Vector3 Cursor { get { return SelectCursor.GetTransform().position; } }

		/// <summary>Presses and releases a cursor action button.</summary>
		static void Push(SelectActionBase action)
		{
			// Both events are built at the cursor's own position as the UI camera sees it, so the
			// press and release land on the button with no drag between them.
			action.OnPointerDown(CraftScene.At(Cursor, CraftScene.UICamera));
			action.OnPointerUp(CraftScene.At(Cursor, CraftScene.UICamera));
			// Three frames let whatever the action starts, such as a dialog or a regrouping,
			// settle before the caller asserts.
			EngineHost.RunFrames(3);
		}

		/// <summary>The corner of the part (L/R, B/T) at which each frame slot's line starts, in slot order.</summary>
		static string Corners(CraftParts parts)
		{
			// Each frame point is classed against the part's pivot: left or right by x, bottom or
			// top by y. A result of "LT,LB,RB,RT" means the line starts top-left and runs down,
			// across and up.
			return string.Join(",", parts.GetComponentInChildren<LineFrame>().GetFrameWorldPos().Select(c => (c.x < parts.transform.position.x ? "L" : "R") + (c.y < parts.transform.position.y ? "B" : "T")));
		}

		/// <summary>The parts' deploy data as saved: what PartsStorageManager writes for them.</summary>
		static string Saved()
		{
			// The scene's parts are written into EditData first, so the list serialized next
			// matches what stands in the scene rather than an older copy.
			PartsManager.SavePartsList();
			// Serializing to one JSON string lets two saves be compared with a single equality
			// check.
			return MiniJSON.Json.Serialize(DeployParts.ToJsonArray(PhysicsPersonalManager.EditData.PartsList));
		}

		[Fact]
		public void ANewCraftOpensEmptyAndAPartFromThePartsListIsPlacedSelectedAtTheCentre()
		{
			using (Server server = World.StartServer())
			{
				// With no slot given, Open builds a new craft in slot 1, which starts with no
				// parts and no edit data.
				CraftScene.Open(server);
				Assert.Empty(CraftScene.Parts());
				Assert.Null(PhysicsPersonalManager.EditData);

				CraftScene.Tap("ButtonPartsList");
				EngineHost.RunUntil(() => CraftScene.Find<FolderIcon>() != null);
				PartsListUIManager list = CraftScene.Find<PartsListUIManager>();
				// The folder is found by its label text. The lambda is kept so the folder can be
				// opened a second time after backing out.
				System.Action basic = () => list.GetComponentsInChildren<FolderIcon>().First(f => f.transform.Find("Text").GetComponent<Text>().text == "きほん").PushButton();
				basic();
				EngineHost.RunUntil(() => CraftScene.Find<PartsIcon>() != null);
				// Back while the thumbnails load, and the folder again: its list still finishes loading.
				list.GetComponentInChildren<BackIcon>().PushButton();
				EngineHost.RunFrame();
				basic();
				// RunUntil returns whether the condition came true, so a load that never finishes
				// fails this assert instead of hanging.
				Assert.True(EngineHost.RunUntil(() => PartsListUIManager.LoadIconCount == 0 && !list.transform.Find("ListLoading").gameObject.activeSelf));
				list.GetComponentsInChildren<PartsIcon>().First(p => p.transform.Find("Text").GetComponent<Text>().text == "いた").PushButton();
				// Placing a part ends with it selected and any loading dialog closed. Only then do
				// the asserts below see the finished part.
				EngineHost.RunUntil(() => SelectCursor.IsSelect() && DialogManager.IsClose());

				CraftParts plank = Assert.Single(CraftScene.Parts());
				Assert.Same(plank, SelectCursor.GetSelectParts());
				Assert.Equal("2", plank.Uuid);
				Assert.Equal(Vector3.zero, plank.transform.localPosition);
				// The part comes in at its master size of 3 by 0.5, not at unit scale.
				Assert.Equal(new Vector3(3f, 0.5f, 1f), plank.transform.localScale);
				Assert.Equal(ACTION_TYPE.ADD, CraftScene.Last().ActionType);
				// An ADD entry's NextData holds only the added part, not the whole craft.
				Assert.Equal("2", CraftScene.Last().NextData.PartsList.Single().Uuid);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void ACraftSavedToItsSlotOpensFromTheServerWithTheSameParts()
		{
			using (Server server = World.StartServer())
			{
				// Slot 3 is used so the upload below writes to that slot and the rebuild reads the
				// same slot back.
				CraftScene.Open(server, slot: 3);
				CraftScene.Place("2");
				CraftParts box = CraftScene.Place("1"), wheel = CraftScene.Place("3");
				box.GravityScale = 0.3f;
				// The first flag turns on IsReversalX, which is checked after the reload.
				box.UpdateReversal(true, false);
				PartsManager.TempGrouping(new List<GameObject> { box.gameObject, wheel.gameObject });
				// TempGrouping selects box and wheel as a temporary group, and SetGroupParts makes
				// that group permanent. Both parts then live inside the group on reload.
				PartsManager.SetGroupParts();
				CraftScene.Place("241").TextMessage = "やあ";
				// Taken before the upload, this is the reference the rebuilt craft must match
				// exactly.
				string saved = Saved();
				bool uploaded = false;
				CraftDataConnectLoader.StartUploadCraftData(false, () => uploaded = true, null);
				// The callback only sets the flag. RunUntil returning true shows the upload
				// finished.
				Assert.True(EngineHost.RunUntil(() => uploaded));

				CraftScene.Build(CraftStateManager.PLAY_MODE.LOAD_CRAFT, 3);
				Assert.Equal(CraftStateManager.PLAY_MODE.CRAFT, CraftStateManager.PlayMode);
				// Four parts were placed, but box and wheel sit inside one group, so the top level
				// holds three entries: the group, the plank and the text part.
				Assert.Equal(3, PhysicsPersonalManager.EditData.PartsList.Count);
				Assert.Equal(new[] { "", "2", "241" }, CraftScene.Parts().Select(p => p.Uuid).OrderBy(u => u));
				CraftParts group = CraftScene.Parts().Single(p => p.CompareTag("Q_Craft_Group"));
				Assert.Equal(2, group.GroupList.Count);
				CraftParts inGroup = group.GroupList.Select(g => g.GetComponent<CraftParts>()).Single(p => p.Uuid == "1");
				// Gravity scale and reversal are per-part values. They have to come back on the
				// part inside the group, not only on the group itself.
				Assert.Equal((0.3f, true), (inGroup.GravityScale, inGroup.IsReversalX));
				Assert.Equal("やあ", CraftScene.Parts().Single(p => p.Uuid == "241").GetComponentInChildren<TextMesh>().text);
				// Saving again after the reload must give the same JSON, so nothing is lost or
				// reordered in the round trip.
				Assert.Equal(saved, Saved());
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}
		[Fact]
		public void TappingAPartSelectsItAndTappingTheBackgroundDeselects()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1");
				CraftScene.Place("2");
				PartsTouchEvent touch = CraftScene.Touch(box);
				// The box stands at the world origin and the plank was placed after it. The press
				// at the origin goes straight to the box's own touch handler, so the box becomes
				// selected even though it is not the newest part.
				touch.OnPointerDown(CraftScene.At(Vector3.zero));
				touch.OnPointerUp(CraftScene.At(Vector3.zero));
				EngineHost.RunFrames(3);
				Assert.Same(box, SelectCursor.GetSelectParts());
				Assert.True(SelectCursor.GetTransform().gameObject.activeSelf);

				MultipleSelectManager background = CraftScene.Find<MultipleSelectManager>();
				// The touch count is set to zero before the background events are sent.
				EngineHost.SetTouches(0);
				background.OnPointerDown(CraftScene.At(new Vector3(3f, 3f, 0f)));
				// The point (3, 3) is away from both parts, which stand at the origin.
				background.OnPointerUp(CraftScene.At(new Vector3(3f, 3f, 0f)));
				EngineHost.RunFrames(3);
				// Deselecting both clears the selection and hides the cursor object.
				Assert.False(SelectCursor.IsSelect());
				Assert.False(SelectCursor.GetTransform().gameObject.activeSelf);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void ARectangleDraggedOverTwoPartsSelectsThemAsATemporaryGroup()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1"), wheel = CraftScene.Place("3"), plank = CraftScene.Place("2");
				// The plank is moved to (3, 2) first, so the rectangle from (-1, -1) to (1, 1)
				// below covers only the box and the wheel, which still stand at the origin.
				CraftScene.Drag(CraftScene.Touch(plank), Vector3.zero, new Vector3(3f, 2f, 0f));

				EngineHost.SetTouches(0);
				CraftScene.Drag(CraftScene.Find<MultipleSelectManager>(), new Vector3(-1f, -1f, 0f), new Vector3(1f, 1f, 0f));
				CraftParts group = SelectCursor.GetSelectParts();
				Assert.Equal("Q_Craft_GroupTemp", group.tag);
				// The group lists its members in placing order, box then wheel.
				Assert.Equal(new[] { box.gameObject, wheel.gameObject }, group.GroupList);
				Assert.Same(group.transform, box.transform.parent);
				// The members are reparented under the temporary group, while the part left out
				// stays under the parts root.
				Assert.Same(PartsManager.GetTransform(), plank.transform.parent);
				Assert.True(SelectCursor.GetTransform().Find("Group").gameObject.activeSelf);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void DraggingAPartMovesItAndRecordsTheUpdate()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1");
				CraftScene.Drag(CraftScene.Touch(box), Vector3.zero, new Vector3(2f, 1f, 0f));

				// A drag from the origin to (2, 1) moves the box by the same offset in the parts
				// root's local space.
				Assert.Equal(new Vector2(2f, 1f), (Vector2)box.transform.localPosition);
				Assert.Same(box, SelectCursor.GetSelectParts());
				Assert.Equal(ACTION_TYPE.UPDATE, CraftScene.Last().ActionType);
				// An UPDATE entry keeps the part's state before and after the change, so the
				// position can be undone and redone.
				Assert.Equal(Vector2.zero, (Vector2)CraftScene.Last().PrevData.PartsList.Single().Position);
				Assert.Equal(new Vector2(2f, 1f), (Vector2)CraftScene.Last().NextData.PartsList.Single().Position);
			}
		}

		[Fact]
		public void DuplicatingMakesASelectedCopyBesideThePart()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts plank = CraftScene.Place("2");
				CraftScene.Tap("ButtonDuplicate");

				// After duplicating, the copy is the selected part, not the original.
				CraftParts copy = SelectCursor.GetSelectParts();
				Assert.Equal(2, CraftScene.Parts().Count);
				Assert.NotSame(plank, copy);
				Assert.NotEqual(plank.name, copy.name);
				// The plank stands at the origin, so the copy at (0.5, 0.5) shows an offset of
				// half a unit on both axes.
				Assert.Equal(new Vector2(0.5f, 0.5f), (Vector2)copy.transform.localPosition);
				Assert.Equal(plank.transform.localScale, copy.transform.localScale);
				// The copy's touch handler points back to the copy itself, so tapping the copy
				// selects the copy and not the part it was made from.
				Assert.Same(copy, CraftScene.Touch(copy).m_CraftParts);
				Assert.Equal(ACTION_TYPE.ADD, CraftScene.Last().ActionType);
				// History matches parts by object name, so the copy must get a name that differs
				// from the original's.
				Assert.Equal(copy.name, CraftScene.Last().NextData.PartsList.Single().ObjectName);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void TheSelectedPartIsDeletedAndThenAllPartsFromTheSettings()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1"), plank = CraftScene.Place("2");
				// The plank was placed last and is still selected, so Delete removes only the
				// plank and leaves the box.
				CraftScene.Tap("ButtonDelete");
				Assert.Equal(new[] { box }, CraftScene.Parts());
				// A DELETE entry keeps the removed part in PrevData so undo can rebuild it.
				Assert.Equal(ACTION_TYPE.DELETE, CraftScene.Last().ActionType);
				Assert.Equal(plank.Uuid, CraftScene.Last().PrevData.PartsList.Single().Uuid);

				CraftScene.Tap("ButtonGoal");
				CraftScene.Find<SettingsUIManager>().PushButtonAllDelete();
				EngineHost.RunUntil(() => CraftScene.Find<DialogCheckAllDelete>() != null);
				// All-delete only happens after the confirmation dialog. The run that follows
				// waits for the settings panel to come back.
				CraftScene.Find<DialogCheckAllDelete>().PushDelete();
				EngineHost.RunUntil(() => CraftScene.Find<SettingsUIManager>() != null);
				Assert.Empty(CraftScene.Parts());
				Assert.Equal(ACTION_TYPE.ALL_DELETE, CraftScene.Last().ActionType);
				// PrevData of the ALL_DELETE entry holds every part that was removed, which here
				// is only the box.
				Assert.Equal("1", CraftScene.Last().PrevData.PartsList.Single().Uuid);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void TheRotationButtonTurnsThePartWithTheDrag()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts plank = CraftScene.Place("2");
				// Right of and above the cursor, a drag 20 pixels to the left turns the part 10 degrees.
				CraftScene.Drag(CraftScene.Cursor<SelectActionRotation>(), Cursor + new Vector3(1f, 1f), Cursor + new Vector3(0.8f, 1f), CraftScene.UICamera);

				// The third argument compares to three decimal places, which allows small float
				// error in the Euler angle.
				Assert.Equal(10f, plank.transform.localRotation.eulerAngles.z, 3);
				Assert.Equal(ACTION_TYPE.UPDATE, CraftScene.Last().ActionType);
				Assert.Equal(10f, CraftScene.Last().NextData.PartsList.Single().Rotation.z, 3);
			}
		}

		[Fact]
		public void TheFifteenDegreeButtonTurnsByWholeStepsOnceTheDragReachesFifteen()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts plank = CraftScene.Place("2");
				// A 10-degree turn with the plain rotation button comes first, so the plank starts
				// off the 15-degree grid.
				CraftScene.Drag(CraftScene.Cursor<SelectActionRotation>(), Cursor + new Vector3(1f, 1f), Cursor + new Vector3(0.8f, 1f), CraftScene.UICamera);
				SelectActionRotation15 step = CraftScene.Cursor<SelectActionRotation15>();
				// Each dx is an offset to the left or right of the same start point. -0.4 is twice
				// the -0.2 that turned the plain button by 10 degrees above, and -0.2 is that same
				// drag.
				float[] after = new[] { -0.4f, -0.4f, 0.4f, -0.2f }.Select(dx =>
				{
					CraftScene.Drag(step, Cursor + new Vector3(1f, 1f), Cursor + new Vector3(1f + dx, 1f), CraftScene.UICamera);
					// The angle is rounded to two places so float error in eulerAngles does not
					// break the exact array compare.
					return (float)System.Math.Round(plank.transform.localRotation.eulerAngles.z, 2);
				}).ToArray();

				// 10 + 15 snaps to 15; then 30; back to 15; a 10-degree drag is short of a step.
				Assert.Equal(new[] { 15f, 30f, 15f, 15f }, after);

				// Dragged as the cursor closes on a deselect, it turns nothing.
				PartsManager.DeselectParts();
				CraftScene.Drag(step, Cursor + new Vector3(1f, 1f), Cursor + new Vector3(0.2f, 1f), CraftScene.UICamera);
				// A drag of -0.8 would be a large turn, so an unchanged 15 degrees shows the drag
				// was ignored.
				Assert.Equal(15f, plank.transform.localRotation.eulerAngles.z, 2);
			}
		}

		[Fact]
		public void TheScaleButtonsStretchPerAxisAndUniformly()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1");
				// Dragged outward from the upper right: 0.2 across and 0.1 up on the UI camera.
				CraftScene.Drag(CraftScene.Cursor<SelectActionScale>(), Cursor + new Vector3(1f, 1f), Cursor + new Vector3(1.2f, 1.1f), CraftScene.UICamera);
				// A drag of 0.2 across and 0.1 up on a unit box gives 1 + 0.2 / 2 = 1.1 on x and 1
				// + 0.1 / 2 = 1.05 on y. Each axis grows by half its own offset.
				Assert.Equal(1.1f, box.transform.localScale.x, 3);
				Assert.Equal(1.05f, box.transform.localScale.y, 3);

				CraftScene.Drag(CraftScene.Cursor<SelectActionScaleAll>(), Cursor + new Vector3(1f, 1f), Cursor + new Vector3(1.2f, 1.1f), CraftScene.UICamera);
				// The same drag on the uniform button multiplies both axes by the same 1.1: 1.1 ×
				// 1.1 = 1.21 and 1.05 × 1.1 = 1.155. The box keeps its 1.1 : 1.05 proportion.
				Assert.Equal(1.21f, box.transform.localScale.x, 3);
				Assert.Equal(1.155f, box.transform.localScale.y, 3);
				Assert.Equal(ACTION_TYPE.UPDATE, CraftScene.Last().ActionType);
				Assert.Equal(1.21f, CraftScene.Last().NextData.PartsList.Single().Scale.x, 3);
			}
		}

		[Fact]
		public void TheGroupButtonJoinsATemporaryGroupAndReleasesAGroup()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1"), wheel = CraftScene.Place("3");
				PartsManager.TempGrouping(new List<GameObject> { box.gameObject, wheel.gameObject });
				// Two frames let the temporary group and the cursor's group button come up before
				// the button is pushed.
				EngineHost.RunFrames(2);
				Push(CraftScene.Cursor<SelectActionGroup>());

				CraftParts group = SelectCursor.GetSelectParts();
				Assert.Equal("Q_Craft_Group", group.tag);
				// A grouped part loses its own rigidbody, and ungrouping below gives it back.
				Assert.Null(box.PartsRigidbody);
				Assert.Equal(ACTION_TYPE.GROUP, CraftScene.Last().ActionType);
				// A GROUP entry records the group as one part whose GroupList holds the two
				// members.
				Assert.Equal(2, CraftScene.Last().NextData.PartsList.Single().GroupList.Count);

				Push(CraftScene.Cursor<SelectActionGroup>());
				// Ungrouping puts both parts back under the parts root. Sorting by name makes the
				// compare independent of sibling order.
				Assert.Equal(new[] { box, wheel }, CraftScene.Parts().OrderBy(p => p.name));
				Assert.NotNull(box.PartsRigidbody);
				Assert.False(SelectCursor.IsSelect());
				Assert.Equal(ACTION_TYPE.GROUP, CraftScene.Last().ActionType);
				// The entry made on release lists the freed parts by object name, not the group.
				Assert.Equal(new[] { box.name, wheel.name }, CraftScene.Last().NextData.PartsList.Select(d => d.ObjectName));
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void TheTextButtonSetsATextPartsMessageThroughTheInputDialog()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts text = CraftScene.Place("241");
				Assert.Equal("テキストを入力", text.TextMessage);
				// The corners are checked before and after the text change, so changing the
				// message must not change where the frame line starts.
				Assert.Equal("LT,LB,RB,RT", Corners(text));
				Push(CraftScene.Cursor<SelectActionTextInput>());
				EngineHost.RunUntil(() => DialogTextInput.Instance != null);
				// The dialog opens holding the part's current message.
				Assert.Equal("テキストを入力", CraftScene.Find<DialogTextInput>().GetComponentInChildren<InputField>().text);

				CraftScene.Find<DialogTextInput>().GetComponentInChildren<InputField>().text = "ゴールはここ";
				CraftScene.Find<DialogTextInput>().PushButtonOK();
				EngineHost.RunUntil(() => CraftScene.Find<DialogTextInput>() == null);
				Assert.Equal("ゴールはここ", text.TextMessage);
				// The new message reaches both the part's field and its shown TextMesh, and it is
				// recorded as an UPDATE.
				Assert.Equal("ゴールはここ", text.GetComponentInChildren<TextMesh>().text);
				Assert.Equal("LT,LB,RB,RT", Corners(text));
				Assert.Equal(ACTION_TYPE.UPDATE, CraftScene.Last().ActionType);
				Assert.Equal("ゴールはここ", CraftScene.Last().NextData.PartsList.Single().TextMessage);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void TheParameterPanelsApplyOnOk()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1");
				Push(CraftScene.Cursor<SelectActionOption>());
				PartsParamUIManager panel = CraftScene.Find<PartsParamUIManager>();
				// A freshly placed box starts with the kinematic toggle on, and the panel shows
				// that state.
				Assert.True(panel.transform.Find("Move/Kinematic").GetComponent<Toggle>().isOn);

				panel.transform.Find("Axis/Toggle90").GetComponent<Toggle>().isOn = true;
				panel.transform.Find("Move/Hinge").GetComponent<Toggle>().isOn = true;
				panel.transform.Find("Weight/Slider").GetComponent<Slider>().value = 3f;
				panel.transform.Find("GravityScale/Slider").GetComponent<Slider>().value = 0.456f;
				panel.transform.Find("Desplay/ReversalX").GetComponent<Toggle>().isOn = true;
				panel.transform.Find("Target/ClearTarget").GetComponent<Toggle>().isOn = true;
				// Nothing on the box changes until OK is pushed. Every value asserted below comes
				// from this one apply.
				panel.PushBottonOK();
				EngineHost.RunUntil(() => DialogManager.IsClose());

				// The 90 toggle leaves the box at a z angle of 270, which is -90 as eulerAngles
				// reports it.
				Assert.Equal(270f, box.transform.localRotation.eulerAngles.z, 3);
				Assert.True(box.IsKinematic);
				Assert.True(box.IsHinge);
				Assert.Equal(3f, box.Weight);
				// The slider's 0.456 is stored as 0.45. It is cut to two decimals, not rounded up
				// to 0.46.
				Assert.Equal(0.45f, box.GravityScale);
				Assert.True(box.IsReversalX);
				// The clear-target toggle shows up as the part's tag, and the history entry
				// records it as PartsTag.
				Assert.Equal("Q_Craft_ClearTarget", box.tag);
				DeployParts next = CraftScene.Last().NextData.PartsList.Single();
				Assert.Equal(ACTION_TYPE.UPDATE, CraftScene.Last().ActionType);
				Assert.True(next.IsHinge && next.IsReversalX && next.PartsTag == "Q_Craft_ClearTarget");
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}
		[Fact]
		public void ATemporaryGroupWeighsWhatItsPartsWeighAndIsFixedIfOneIs()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1"), plank = CraftScene.Place("2"), goal = CraftScene.Place("239");
				box.Weight = 2.5f;
				PartsManager.TempGrouping(new List<GameObject> { box.gameObject, plank.gameObject });
				// The temporary group's weight is the sum of its members. With the box set to 2.5
				// and a total of 3.5, the plank adds 1.
				Assert.Equal(3.5f, SelectCursor.GetSelectParts().Weight);
				Assert.False(SelectCursor.GetSelectParts().IsKinematic);

				PartsManager.DeselectParts();
				// The earlier group is deselected first, so the box can join a new temporary group
				// with the goal part.
				PartsManager.TempGrouping(new List<GameObject> { box.gameObject, goal.gameObject });
				Assert.Equal(3.5f, SelectCursor.GetSelectParts().Weight);
				// The same total of 3.5 means the goal part also weighs 1. The group is kinematic
				// because one member is, even though the box is not.
				Assert.True(SelectCursor.GetSelectParts().IsKinematic);
			}
		}
	}
}
