/*
 * Exercises the craft scene's play modes and the goal checker. Scenario tests open the craft scene
 * through CraftScene, place parts by uuid, enter physics play with Play, and assert on
 * rigidbodies, joints, goal state, history and the server's craft records. The ClearFrame tests
 * skip the scene instead: they build a clear range and targets from bare bodies, set GoalManager's
 * goal from a dictionary, and count frames until it clears. GoalManager and CraftStateManager are
 * read through static members, so each test checks their state after driving frames with
 * EngineHost.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Tag = jp.co.lanvivia.physics.craft.define.Tag;

namespace Game.Tests
{
	public class PhysicsTests
	{
		/// <summary>The bodies built for play (not the craft's parts), by uuid.</summary>
		static Dictionary<string, PhysicsParts> Bodies()
		{
			// The exact-type filter drops components of types derived from PhysicsParts.
			// ToDictionary throws on a repeated uuid, so the tests place each uuid once.
			return PartsManager.GetTransform().GetComponentsInChildren<PhysicsParts>().Where(p => p.GetType() == typeof(PhysicsParts)).ToDictionary(p => p.Uuid);
		}

		static void Play()
		{
			World.Tap("ButtonPhysics");
			// Play waits for both the physics mode and the PLAYING goal state; asserting on
			// RunUntil's result makes a timeout fail the test.
			Assert.True(EngineHost.RunUntil(() => CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.PHYSICS && GoalManager.State == GoalManager.GOAL_STATE.PLAYING));
		}

		[Fact]
		public void PlayBuildsTheBodiesFromThePartsRetryBuildsThemAgainAndBackRebuildsTheCraft()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1"), plank = CraftScene.Place("2");
				box.Weight = 2f;
				box.GravityScale = 0.5f;
				box.IsHinge = plank.IsHinge = plank.IsKinematic = true;
				Play();

				Assert.Equal(CraftStateManager.PLAY_MODE.PHYSICS, CraftStateManager.PlayMode);
				Dictionary<string, PhysicsParts> bodies = Bodies();
				Rigidbody2D b = bodies["1"].PartsRigidbody, p = bodies["2"].PartsRigidbody;
				// The box's Weight and GravityScale become its body's mass and gravity scale, and
				// the body is dynamic.
				Assert.Equal((false, 2f, 0.5f), (b.isKinematic, b.mass, b.gravityScale));
				// A hinge pins the part, dynamic even if set fixed, to a fixed body: one for each hinged part.
				Assert.Equal((false, 1f, 1f), (p.isKinematic, p.mass, p.gravityScale));
				// The box's hinge connects to a kinematic body, and the scene holds one HingeAxis
				// for each of the two hinged parts.
				Assert.True(bodies["1"].GetComponent<HingeJoint2D>().connectedBody.isKinematic);
				Assert.NotNull(bodies["2"].GetComponent<HingeJoint2D>());
				Assert.Equal(2, PartsManager.GetTransform().Cast<Transform>().Count(t => t.name == "HingeAxis"));

				// Retry sets the goal state back to INI at once and returns to PLAYING with new
				// body objects (NotSame) that keep the part settings.
				CraftScene.Find<PhysicsModeUIManager>().PushButtonRetry();
				Assert.Equal(GoalManager.GOAL_STATE.INI, GoalManager.State);
				Assert.True(EngineHost.RunUntil(() => GoalManager.State == GoalManager.GOAL_STATE.PLAYING));
				Assert.NotSame(bodies["1"], Bodies()["1"]);
				Assert.Equal(2f, Bodies()["1"].PartsRigidbody.mass);

				// Returning to craft mode rebuilds the two craft parts and removes every body; no
				// upload dialog appears, because the play did not clear.
				CraftScene.Find<PhysicsModeUIManager>().PushButtonCraftMode();
				Assert.True(EngineHost.RunUntil(() => CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.CRAFT));
				EngineHost.RunFrames(3);
				Assert.Equal(new[] { "1", "2" }, CraftScene.Parts().Select(c => c.Uuid).OrderBy(u => u));
				Assert.Empty(Bodies());
				Assert.Null(CraftScene.Find<DialogCheckUpload>());
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void AGroupPlaysOnItsBodyAloneAndACopiedSelectionStaysFixedWhileEdited()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftScene.Place("1");
				CraftScene.Place("3");
				MultipleSelectManager background = CraftScene.Find<MultipleSelectManager>();
				EngineHost.SetTouches(0);
				// The drag from (-1,-1) to (1,1) selects both parts, Duplicate copies them, and a
				// press and release on the empty background at (3,3) follows; all four parts stay
				// kinematic while in craft mode.
				CraftScene.Drag(background, new Vector3(-1f, -1f, 0f), new Vector3(1f, 1f, 0f));
				CraftScene.Tap("ButtonDuplicate");
				background.OnPointerDown(CraftScene.At(new Vector3(3f, 3f, 0f)));
				background.OnPointerUp(CraftScene.At(new Vector3(3f, 3f, 0f)));
				EngineHost.RunFrames(3);
				Assert.Equal(4, CraftScene.Parts().Count(p => p.PartsRigidbody.isKinematic));

				// A wider drag selects all four, SetGroupParts groups them, and play builds a
				// single Rigidbody2D tagged Q_Craft_Group; retry builds one again.
				CraftScene.Drag(background, new Vector3(-1f, -1f, 0f), new Vector3(2f, 2f, 0f));
				PartsManager.SetGroupParts();
				Play();
				Assert.Equal("Q_Craft_Group", Assert.Single(PartsManager.GetTransform().GetComponentsInChildren<Rigidbody2D>()).tag);
				CraftScene.Find<PhysicsModeUIManager>().PushButtonRetry();
				Assert.True(EngineHost.RunUntil(() => GoalManager.State == GoalManager.GOAL_STATE.PLAYING));
				Assert.Equal("Q_Craft_Group", Assert.Single(PartsManager.GetTransform().GetComponentsInChildren<Rigidbody2D>()).tag);
			}
		}

		/// <summary>The craft scene with a clear range, a clear target inside it and a text, played until it clears.</summary>
		static void ClearInCraft(Server server)
		{
			// Places a clear range (239), part 1 tagged as the clear target and a text part (241)
			// with a message, then plays and waits for GoalManager.IsCleared.
			CraftScene.Open(server);
			CraftScene.Place("239");
			CraftScene.Place("1").tag = Tag.TAG_CLEAR_TARGET;
			CraftScene.Place("241").TextMessage = "ゴールはここ";
			Play();
			Assert.True(EngineHost.RunUntil(() => GoalManager.IsCleared));
		}

		[Fact]
		public void ATargetInTheClearRangeClearsThePlayAndTheCraftComesBackToBePublished()
		{
			using (Server server = World.StartServer())
			{
				ClearInCraft(server);
				// On clear the state is CLEAR, the clear image shows and the BGM stops; once the
				// upload check opens, the mode is CRAFT again with the three parts rebuilt.
				Assert.Equal(GoalManager.GOAL_STATE.CLEAR, GoalManager.State);
				Assert.True(ClearImage.IsActive());
				Assert.False(GameObject.Find("SoundManager/BGM").GetComponent<AudioSource>().isPlaying);

				MenuScene.Open<DialogCheckUpload>();
				Assert.Equal(CraftStateManager.PLAY_MODE.CRAFT, CraftStateManager.PlayMode);
				Assert.False(ClearImage.IsActive());
				Assert.Equal(3, CraftScene.Parts().Count);
			}
		}

		[Fact]
		public void AClearedCraftIsPublishedThroughTheUploadSteps()
		{
			using (Server server = World.StartServer())
			{
				ClearInCraft(server);
				MenuScene.Open<DialogCheckUpload>();
				World.Tap("DialogCheckUpload(Clone)/ButtonYes");
				MenuScene.Open<DialogStepUpload>();
				GameObject.Find("DialogStepUpload(Clone)/Step1/EditTitle").GetComponent<InputField>().text = "はこをいれる";
				World.Tap("DialogStepUpload(Clone)/ButtonNext");
				World.Tap("DialogStepUpload(Clone)/ButtonUpload");
				MenuScene.Open<DialogFixedUpload>();
				World.Tap("DialogFixedUpload(Clone)/ButtonClose");
				MenuScene.Open<DialogUploadedMessage>();

				// The uploaded craft is looked up on the server by user 7 and slot 1; Single fails
				// if none or more than one is stored.
				Craft craft = server.State.Crafts.Single(c => c.UserId == 7 && c.SlotNo == 1);
				Assert.True(craft.PublicFlag && craft.ClearedFlag);
				Assert.Equal("はこをいれる", craft.Title);
				// The NG word check is sent the text part's message, and the upload leaves
				// HistoryManager with no unsaved edits.
				Assert.Equal("ゴールはここ", (string)server.State.Calls.Single(c => c.Path == "/craft/checkngword").Request["check_text"]);
				Assert.False(HistoryManager.IsEdited);
			}
		}

		[Fact]
		public void DrawingPlacesBallsOverTheDrawAreaAwayFromPartsAndTheBodyWeighsItsBalls()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftScene.Place("1");
				Play();
				PhysicsDrawManager draw = CraftScene.Find<PhysicsDrawManager>();

				// A stroke over empty draw area makes one draw root with more than five balls at
				// distinct positions; its mass equals the ball count, and DrawCount reaches 1.
				CraftScene.Drag(draw, new Vector3(-3f, -2f, 0f), new Vector3(-1f, -2f, 0f));
				Transform root = Assert.Single(GameObject.FindGameObjectsWithTag(Tag.TAG_DRAW_ROOT)).transform;
				Assert.True(root.childCount > 5);
				Assert.Equal(root.childCount, root.Cast<Transform>().Select(b => b.position).Distinct().Count());
				Assert.Equal(root.childCount, root.GetComponent<Rigidbody2D>().mass);
				Assert.Equal(1, PhysicsDrawManager.DrawCount);
				// A stroke on the box draws nothing; one dragged off the draw area keeps only its first ball.
				CraftScene.Drag(draw, Vector3.zero, new Vector3(0.3f, 0f, 0f));
				Assert.Single(GameObject.FindGameObjectsWithTag(Tag.TAG_DRAW_ROOT));
				CraftScene.Drag(draw, new Vector3(-3f, 3f, 0f), new Vector3(-8f, 3f, 0f));
				// After the stroke dragged off the draw area there are two roots: the new one with
				// a single ball and the first one unchanged.
				Assert.Equal(new[] { 1, root.childCount }, GameObject.FindGameObjectsWithTag(Tag.TAG_DRAW_ROOT).Select(r => r.transform.childCount).OrderBy(n => n));
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void TestingOnePartsPhysicsSetsItsBodyAndExitReturnsToCraftWithAnUpdate()
		{
			using (Server server = World.StartServer())
			{
				CraftScene.Open(server);
				CraftParts box = CraftScene.Place("1");
				box.Weight = 3f;
				box.IsHinge = true;
				// Temporary physics acts on the craft part itself: its weight and hinge take
				// effect on its own Rigidbody2D.
				World.Tap("ButtonTempPhysics");
				EngineHost.RunFrames(2);

				Assert.Equal(CraftStateManager.PLAY_MODE.TEMP_PHYSICS, CraftStateManager.PlayMode);
				Assert.Equal((false, 3f), (box.PartsRigidbody.isKinematic, box.PartsRigidbody.mass));
				Assert.NotNull(box.GetComponent<HingeJoint2D>());
				// Exiting makes the part kinematic again, removes the hinge and its axis, and
				// records an UPDATE as the newest history entry, at index HistorySize - 1.
				CraftScene.Find<TempPhysicsModeUIManager>().PushButtonExit();
				EngineHost.RunFrames(2);

				Assert.Equal(CraftStateManager.PLAY_MODE.CRAFT, CraftStateManager.PlayMode);
				Assert.True(box.PartsRigidbody.isKinematic);
				Assert.Null(box.GetComponent<HingeJoint2D>());
				Assert.Null(GameObject.Find("HingeAxis"));
				Assert.Equal(ACTION_TYPE.UPDATE, HistoryManager.GetHistory(HistoryManager.HistorySize - 1).ActionType);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void ASavedCraftPlayedFromTheMenuIsMarkedClearedOnItsFirstClear()
		{
			using (Server server = World.StartServer())
			{
				Account account = MenuScene.Account(server);
				Craft craft = MenuScene.Craft(server, account, 1, "ゴール");
				// The craft data places the clear target at (1.5, 0.5), beside the clear range at
				// (1, 0).
				craft.CraftData = PhysicsScene.Data(PhysicsScene.Part("239", Tag.TAG_CLEAR_RANGE, 1f, 0f), PhysicsScene.Part("1", Tag.TAG_CLEAR_TARGET, 1.5f, 0.5f));
				MenuScene.Build();
				string loaded = null;
				SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;
				MenuScene.Slot(1).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				// Playing from the menu runs the saved craft. Its first clear sets ClearedFlag and
				// cleared_flag on the server craft and shows the update message; OK returns to the
				// main menu in MENU mode.
				World.Tap("DialogConf(Clone)/ButtonPhysics");

				Assert.True(EngineHost.RunUntil(() => World.DialogText() == "クリア情報を更新しました"));
				Assert.True(craft.ClearedFlag);
				Assert.True((bool)craft.CraftData["cleared_flag"]);
				World.Tap("DialogCommon(Clone)/ButtonOk");
				Assert.True(EngineHost.RunUntil(() => loaded == "01_MainMenu"));
				Assert.Equal(CraftStateManager.PLAY_MODE.MENU, CraftStateManager.PlayMode);
				Assert.Equal(0, EngineHost.Exceptions);
			}
		}

		[Fact]
		public void APlayLeftByExitLeavesTheCraftOpenedNextWithItsOwnSettingsAndClearFlagAndNoCheckRunning()
		{
			using (Server server = World.StartServer())
			{
				Account account = MenuScene.Account(server);
				// The condition is set before the craft data is built, so PhysicsScene.Data saves
				// LEAVE through GoalManager.ToJSON into the craft.
				GoalManager.ClearCondition = CONDITION.LEAVE;
				Craft craft = MenuScene.Craft(server, account, 1, "ゴール", cleared: true);
				craft.CraftData = PhysicsScene.Data(PhysicsScene.Part("239", Tag.TAG_CLEAR_RANGE, 1f, 0f), PhysicsScene.Part("1", Tag.TAG_CLEAR_TARGET, 1.5f, 0.5f));
				craft.CraftData["cleared_flag"] = true;
				MenuScene.Build();
				MenuScene.Slot(1).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				World.Tap("DialogConf(Clone)/ButtonPhysics");
				Assert.True(EngineHost.RunUntil(() => CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.PHYSICS && GoalManager.State == GoalManager.GOAL_STATE.PLAYING));
				// Exiting play returns to the menu; reopening the craft for editing must restore
				// the INI state, the saved LEAVE condition and the cleared flag, and show the goal
				// button, after 30 frames for any check to act.
				CraftScene.Find<PhysicsPlayManager>().PushExit();
				Assert.True(EngineHost.RunUntil(() => CraftScene.Find<SaveSlotCheck>() != null));
				MenuScene.Settle();
				MenuScene.Slot(1).PushButtonGotoMain();
				MenuScene.Open<DialogConf>();
				World.Tap("DialogConf(Clone)/ButtonCraft");
				CraftScene.Loaded();
				EngineHost.RunFrames(30);

				Assert.Equal(GoalManager.GOAL_STATE.INI, GoalManager.State);
				Assert.Equal(CONDITION.LEAVE, GoalManager.ClearCondition);
				Assert.True(GoalManager.IsCleared);
				Assert.NotNull(GameObject.Find("CraftModeUI/Left_UI/ButtonGoal"));
			}
		}

		/// <summary>
		/// A clear range (2 x 2 at the origin, its wall on the body as the parts manager adds it) and targets at these x
		/// (clear target parts, or drawn objects), the goal set and the check run: the frame it cleared in, or -1.
		/// </summary>
		static int ClearFrame(CONDITION condition, int range, int num, COMPARE_SIGN sign, TARGET_TYPE type, params float[] xs)
		{
			// Builds the field anew, then parses the goal from long values as a JSON parse would
			// give them. SelectClearInRange(range == 0) makes clear_type 0 count targets inside
			// the range, and 1 count those outside.
			World.NewDataFolder();
			Example.CraftScene.Field(Example.Scene.Object("Canvas").transform);
			GoalManager.ParseFromJSON(new Dictionary<string, object> { ["clear_condition"] = (long)condition, ["clear_target_type"] = (long)type, ["clear_target_num"] = (long)num, ["compare_sign"] = (long)sign, ["clear_type"] = (long)range });
			Body(Tag.TAG_CLEAR_RANGE, 0f, 2f).AddComponent<HitCheckWall>().SelectClearInRange(range == 0);
			// Each target is a 0.5 box at its x, e.g. x 0.5 spans 0.25 to 0.75 inside the range's
			// -1 to 1, while x 3 spans 2.75 to 3.25 outside it.
			foreach (float x in xs) Body(type == TARGET_TYPE.DRAW_OBJECT ? Tag.TAG_DRAW_ROOT : Tag.TAG_CLEAR_TARGET, x, 0.5f);
			GoalManager.ResetHitList();
			GoalManager.StartClearCheck();
			// Returns the first of 60 frames in which the state is CLEAR, or -1 if the goal never
			// clears in that time.
			for (int frame = 1; frame <= 60; frame++)
			{
				EngineHost.RunFrame();
				if (GoalManager.State == GoalManager.GOAL_STATE.CLEAR) return frame;
			}
			return -1;
		}

		/// <summary>
		/// The default goal counts all clear targets (count 0) inside the range.
		/// </summary>
		static int ClearFrame(CONDITION condition, params float[] xs) { return ClearFrame(condition, 0, 0, COMPARE_SIGN.OR_MORE, TARGET_TYPE.CLEAR_TARGET, xs); }

		/// <summary>A root with a body, tagged, and its collider on a child (a clear range's is a trigger).</summary>
		static GameObject Body(string tag, float x, float size)
		{
			GameObject root = new GameObject(tag), body = new GameObject("body");
			root.tag = tag;
			// The root is kinematic, so the bodies do not fall. Only the range's collider is a
			// trigger, so targets can overlap it.
			root.AddComponent<Rigidbody2D>().isKinematic = true;
			root.transform.position = new Vector3(x, 0f, 0f);
			body.transform.SetParent(root.transform);
			body.transform.localPosition = Vector3.zero;
			BoxCollider2D c = body.AddComponent<BoxCollider2D>();
			c.size = new Vector2(size, size);
			c.isTrigger = tag == Tag.TAG_CLEAR_RANGE;
			// The child holding the collider is returned, so HitCheckWall is added beside the
			// range's collider.
			return body;
		}

		[Fact]
		public void EachConditionClearsWhenMetAtOnceOrAfterTheCountAndNotOtherwise()
		{
			// The count is CountSeconds at 60 frames a second, e.g. 2 seconds would be 120 frames;
			// the timed conditions must clear within three frames after that.
			int count = (int)(Example.CraftScene.CountSeconds * 60);
			Assert.Equal(1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 0.5f));
			Assert.Equal(-1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 3f));
			Assert.InRange(ClearFrame(CONDITION.MY_IN_WHITEAREA_CONTINUE, 0.5f), count, count + 3);
			Assert.Equal(-1, ClearFrame(CONDITION.MY_IN_WHITEAREA_CONTINUE, 3f));
			Assert.Equal(1, ClearFrame(CONDITION.LEAVE, 3f));
			Assert.Equal(-1, ClearFrame(CONDITION.LEAVE, 0.5f));
			Assert.InRange(ClearFrame(CONDITION.LEAVE_CONTINUE, 3f), count, count + 3);
			Assert.Equal(-1, ClearFrame(CONDITION.LEAVE_CONTINUE, 0.5f));
		}

		[Fact]
		public void TheRangeSideTheCountAndItsSignAndTheTargetTypeDecideWhatCounts()
		{
			// The outside of the white area: a target off it is in.
			Assert.Equal(1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 1, 0, COMPARE_SIGN.OR_MORE, TARGET_TYPE.CLEAR_TARGET, 3f));
			// With the outside side chosen, a target at 0 inside the range does not count.
			Assert.Equal(-1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 1, 0, COMPARE_SIGN.OR_MORE, TARGET_TYPE.CLEAR_TARGET, 0f));
			// Two of three targets in: a count of 0 is all of them.
			float[] two = { 0f, 0.5f, 3f };
			// Two of three targets are inside: count 0 asks for all of them and fails, 2 OR_MORE
			// passes and 3 fails; 2 OR_LESS passes, and 1 OR_LESS fails because 2 are inside.
			Assert.Equal(-1, ClearFrame(CONDITION.MY_IN_WHITEAREA, two));
			Assert.Equal(1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 0, 2, COMPARE_SIGN.OR_MORE, TARGET_TYPE.CLEAR_TARGET, two));
			Assert.Equal(-1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 0, 3, COMPARE_SIGN.OR_MORE, TARGET_TYPE.CLEAR_TARGET, two));
			Assert.Equal(1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 0, 2, COMPARE_SIGN.OR_LESS, TARGET_TYPE.CLEAR_TARGET, two));
			Assert.Equal(-1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 0, 1, COMPARE_SIGN.OR_LESS, TARGET_TYPE.CLEAR_TARGET, two));
			// A drawn object: any one in clears, whatever the count.
			Assert.Equal(1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 0, 3, COMPARE_SIGN.OR_MORE, TARGET_TYPE.DRAW_OBJECT, 0f, 3f));
			Assert.Equal(-1, ClearFrame(CONDITION.MY_IN_WHITEAREA, 0, 0, COMPARE_SIGN.OR_MORE, TARGET_TYPE.DRAW_OBJECT, 3f));
		}
	}
}
