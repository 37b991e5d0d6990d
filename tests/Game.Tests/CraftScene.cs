using System;
using System.Collections.Generic;
using Example;
using GameServer;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.webapi;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Tests
{
	/// <summary>
	/// The 02_Craft scene entered as the game enters it: the title signs in and downloads the content, the scene loads
	/// (SoundManager, WebApiCallManager and AssetLoadManager stay) and its roots are built. Also the touches the jobs
	/// take: pointer events at world points, drags, and parts placed as a parts-list icon places them.
	/// </summary>
	public static class CraftScene
	{
		public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

		/// <summary>Taps a button by name and lets what it starts run a few frames.</summary>
		public static void Tap(string name) { World.Tap(name); EngineHost.RunFrames(3); }

		/// <summary>The newest history entry.</summary>
		public static CraftHistory Last() { return HistoryManager.GetHistory(HistoryManager.HistorySize - 1); }

		/// <summary>Runs the title over a guest account of the server's until the content is downloaded.</summary>
		public static Account Title(Server server)
		{
			Account account = World.SignedIn(server, "つくる", 7);
			// A fresh process: the goal settings (statics) at their defaults.
			Dictionary<string, object> goal = GoalManager.ToJSON();
			foreach (string key in new List<string>(goal.Keys)) goal[key] = 0;
			GoalManager.ParseFromJSON(goal);
			GoalManager.IsCleared = false;
			TitleScene.Build();
			EngineHost.RunUntil(() => GameObject.Find("ResourceDownloader") != null);
			EngineHost.RunUntil(() => GameObject.Find("ResourceDownloader") == null);
			return account;
		}

		/// <summary>The title, then the craft scene new (or loading the slot): Title and Build.</summary>
		public static Account Open(Server server, CraftStateManager.PLAY_MODE mode = CraftStateManager.PLAY_MODE.CRAFT, int slot = 1)
		{
			Account account = Title(server);
			Build(mode, slot);
			return account;
		}

		/// <summary>
		/// Loads 02_Craft in a start mode for a save slot (the menu's part), builds its roots and runs until the parts
		/// master is loaded, no dialog is open and the scene is in CRAFT mode.
		/// </summary>
		public static void Build(CraftStateManager.PLAY_MODE mode = CraftStateManager.PLAY_MODE.CRAFT, int slot = 1)
		{
			CraftStateManager.CraftStartMode = mode;
			SceneStraideData.SelectSaveSlotID = slot;
			SceneStraideData.SlotData = new CraftSlotData { SlotNo = slot };
			UnityEngine.SceneManagement.SceneManager.LoadScene("02_Craft");
			EngineHost.RunFrame();

			GameObject main = new GameObject("Main Camera");
			main.tag = "MainCamera";
			main.AddComponent<Camera>();
			main.transform.position = new Vector3(0f, 0f, -5f);
			Camera ui = new GameObject("UICamera").AddComponent<Camera>();
			ui.transform.position = new Vector3(-20f, 0f, -10f);
			ui.orthographicSize = 3.2f;
			GameObject events = Scene.Object("EventSystem");
			events.AddComponent<EventSystem>();
			GameObject canvasObject = Scene.Object("Canvas");
			canvasObject.AddComponent<Canvas>();
			RectTransform canvas = (RectTransform)canvasObject.transform;
			canvas.sizeDelta = new Vector2(Screen.width, Screen.height);

			Scene.DialogManager(canvas);

			GameObject craftUi = ModeUi("CraftModeUI", canvas, true);
			CraftModeUIManager craft = craftUi.AddComponent<CraftModeUIManager>();
			Transform left = craftUi.transform.Find("Left_UI"), right = craftUi.transform.Find("Right_UI");
			UiButton(left, "ButtonPartsList", craft.PushButtonPartsList);
			UiButton(left, "ButtonGoal", craft.PushButtonGoal);
			Button history = UiButton(left, "ButtonHistory", craft.PushButtonHistory, true);
			UiButton(left, "ButtonSave", craft.PushButtonSave);
			Button physics = UiButton(right, "ButtonPhysics", craft.PushButtonPhysicsMode);
			UiButton(right, "ButtonZoom", craft.PushButtonZoomMode);
			UiButton(right, "ButtonHelp", craft.PushButtonHelp);
			List<Button> select = new List<Button>
			{
				UiButton(right, "ButtonDelete", craft.PushButtonPartsDelete, true),
				UiButton(right, "ButtonDuplicate", craft.PushButtonDuplicate, true),
				UiButton(right, "ButtonTempPhysics", craft.PushButtonTempPhysics, true),
			};
			Scene.Set(craft, "m_Canvas", canvas);
			Scene.Set(craft, "m_SelectButtonList", select);
			Scene.Set(craft, "m_ButtonHistory", history);
			Scene.Set(craft, "m_ButtonPysics", physics.gameObject);

			PhysicsModeUIManager physicsUi = Scene.Set(ModeUi("PhysicsModeUI", canvas, false).AddComponent<PhysicsModeUIManager>(), "m_Canvas", canvas);
			ZoomModeUIManager zoom = Scene.Set(ModeUi("ZoomModeUI", canvas, false).AddComponent<ZoomModeUIManager>(), "m_Canvas", canvas);
			Slider slider = Scene.Object("Slider", zoom.transform.Find("Left_UI")).AddComponent<Slider>();
			slider.onValueChanged.AddListener(v => zoom.ChangeSliderValue());
			Scene.Set(Scene.Set(zoom, "m_Slider", slider), "m_UICamera", ui);
			UiButton(zoom.transform.Find("Right_UI"), "ButtonZoomReset", zoom.PushButtonZoomReset);
			UiButton(zoom.transform.Find("Right_UI"), "ButtonZoomEnd", zoom.PushBottonZoomModeEnd);
			HistoryModeUIManager historyUi = Scene.Set(ModeUi("HistoryModeUI", canvas, false).AddComponent<HistoryModeUIManager>(), "m_Canvas", canvas);
			Transform historyRight = historyUi.transform.Find("Right_UI");
			HistoryMoveButton prev = Scene.Object("ButtonPrev", historyRight).AddComponent<HistoryMoveButton>(), next = Scene.Object("ButtonNext", historyRight).AddComponent<HistoryMoveButton>();
			prev.onClick.AddListener(historyUi.PushButtonPrev);
			next.onClick.AddListener(historyUi.PushButtonNext);
			Scene.Set(Scene.Set(historyUi, "m_ButtonPrev", prev), "m_ButtonNext", next);
			Scene.Set(historyUi, "m_HistoryNum", Scene.Object("HistoryNum", historyRight).AddComponent<Text>());
			UiButton(historyUi.transform.Find("Left_UI"), "ButtonHistoryExit", historyUi.PushBottonExit);
			TempPhysicsModeUIManager temp = Scene.Set(ModeUi("TempPhysicsModeUI", canvas, false).AddComponent<TempPhysicsModeUIManager>(), "m_Canvas", canvas);
			GameUIManager game = Scene.Object("GameUIManager").AddComponent<GameUIManager>();
			Scene.Set(game, "m_EventSystem", events);
			Scene.Set(game, "m_CraftModeUI", craft);
			Scene.Set(game, "m_PhysicsModeUI", physicsUi);
			Scene.Set(game, "m_ZoomModeUI", zoom);
			Scene.Set(game, "m_HistoryModeUI", historyUi);
			Scene.Set(game, "m_TempPhysicsModeUI", temp);

			GameObject cursor = Scene.Object("SelectCursor");
			cursor.AddComponent<Animator>().entries.AddRange(new[] { new AnimatorEntry { trigger = "", state = "Base Layer.SelectCursor_Open" },
				new AnimatorEntry { trigger = "Close", state = "Base Layer.SelectCursor_Close", events = { "CloseCursor" } } });
			Scene.Set(cursor.AddComponent<SelectCursor>(), "m_UICamera", ui);
			Action(cursor, "Rotation").AddComponent<SelectActionRotation>();
			Action(cursor, "Rotation15").AddComponent<SelectActionRotation15>();
			Action(cursor, "Scale").AddComponent<SelectActionScale>();
			Action(cursor, "ScaleAll").AddComponent<SelectActionScaleAll>();
			Action(cursor, "Group").AddComponent<SelectActionGroup>();
			Action(cursor, "Option").AddComponent<SelectActionOption>();
			Scene.Set(Action(cursor, "TextInput").AddComponent<SelectActionTextInput>(), "m_UIRectTransfrom", canvas);
			Scene.Set(Scene.Object("MultipleSelectManager").AddComponent<MultipleSelectManager>(), "m_CursorParant", Scene.Object("MultipleSelectCursor").transform);

			Field(canvas);
			GameObject grid = new GameObject("GridManager");
			new GameObject("Grid").transform.SetParent(grid.transform);
			grid.AddComponent<Camera>();
			grid.AddComponent<GridManager>();
			new GameObject("CaptureManager").AddComponent<Camera>().gameObject.AddComponent<CaptureManager>();

			EngineHost.RunUntil(() => PartsManager.PartsMasterData != null && DialogManager.IsClose() && CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.CRAFT);
			EngineHost.RunFrames(3);
		}

		/// <summary>The managers of the play field that the craft and physics scenes share, and the clear's count and image.</summary>
		public static void Field(Transform canvas)
		{
			new GameObject("PartsManager").AddComponent<PartsManager>();
			new GameObject("PhysicsPersonalManager").AddComponent<PhysicsPersonalManager>();
			new GameObject("PhysicsDrawManager").AddComponent<PhysicsDrawManager>();
			GameObject floor = new GameObject("FloorManager");
			foreach (string side in new[] { "BlockTop", "BlockBottom", "BlockLeft", "BlockRight" })
			{
				new GameObject(side).transform.SetParent(floor.transform);
			}
			floor.AddComponent<FloorManager>();
			new GameObject("GoalManager").AddComponent<GoalManager>();
			GameObject count = Scene.Object("ClearCount", canvas);
			count.AddComponent<Animator>();
			count.AddComponent<ClearCount>();
			GameObject clear = Scene.Object("ClearImage", canvas);
			clear.AddComponent<Animator>();
			Scene.Set(clear.AddComponent<ClearImage>(), "m_Image", clear.AddComponent<Image>());
		}

		/// <summary>A mode's UI under the canvas: an Animator whose close calls CloseUI, and the Left_UI and Right_UI groups.</summary>
		static GameObject ModeUi(string name, Transform canvas, bool active)
		{
			GameObject go = Scene.Object(name, canvas);
			go.SetActive(active);
			go.AddComponent<Animator>().entries.Add(new AnimatorEntry { trigger = "Close", state = "Base Layer.CraftUI_Close", events = { "CloseUI" } });
			Scene.Object("Left_UI", go.transform);
			Scene.Object("Right_UI", go.transform);
			return go;
		}

		static Button UiButton(Transform parent, string name, UnityAction click, bool animated = false)
		{
			GameObject go = Scene.Object(name, parent);
			Button button = go.AddComponent<Button>();
			button.onClick.AddListener(click);
			if (animated) go.AddComponent<Animator>();
			return button;
		}

		static GameObject Action(GameObject cursor, string name)
		{
			GameObject go = Scene.Object(name, cursor.transform);
			go.AddComponent<Image>();
			return go;
		}

		/// <summary>Places a part as its parts-list icon does and runs until it stands selected.</summary>
		public static CraftParts Place(string uuid)
		{
			CraftParts before = SelectCursor.GetSelectParts();
			PartsManager.AddPartsToLoadAsset(PartsManager.GetPartsInformation(uuid));
			EngineHost.RunUntil(() => SelectCursor.GetSelectParts() != before && DialogManager.IsClose());
			EngineHost.RunFrames(2);
			// A part's name is the time to the millisecond: no one places two in one.
			System.Threading.Thread.Sleep(2);
			return SelectCursor.GetSelectParts();
		}

		/// <summary>The camera the cursor and its buttons are seen by.</summary>
		public static Camera UICamera { get { return GameObject.Find("UICamera").GetComponent<Camera>(); } }

		/// <summary>A touch of finger 0 at a world point as a camera (the main one by default) sees it.</summary>
		public static PointerEventData At(Vector3 world, Camera camera = null)
		{
			Vector3 screen = (camera ?? Camera.main).WorldToScreenPoint(world);
			return new PointerEventData(EventSystem.current) { position = new Vector2(screen.x, screen.y), pointerId = 0 };
		}

		/// <summary>Presses a handler at one world point, drags to another (a frame between events) and lets go there.</summary>
		public static void Drag(MonoBehaviour handler, Vector3 from, Vector3 to, Camera camera = null)
		{
			PointerEventData start = At(from, camera), end = At(to, camera);
			end.delta = end.position - start.position;
			((IPointerDownHandler)handler).OnPointerDown(start);
			EngineHost.RunFrame();
			((IDragHandler)handler).OnDrag(start);
			EngineHost.RunFrame();
			((IDragHandler)handler).OnDrag(end);
			EngineHost.RunFrames(2);
			((IPointerUpHandler)handler).OnPointerUp(end);
			EngineHost.RunFrames(2);
		}

		/// <summary>The part's selection touch handler (on its selection collider).</summary>
		public static PartsTouchEvent Touch(CraftParts parts)
		{
			return parts.SelectCollider.GetComponent<PartsTouchEvent>();
		}

		/// <summary>The cursor's action button of this type.</summary>
		public static T Cursor<T>() where T : SelectActionBase
		{
			return SelectCursor.GetTransform().GetComponentInChildren<T>();
		}

		/// <summary>The parts directly under the parts root, in sibling order.</summary>
		public static List<CraftParts> Parts()
		{
			List<CraftParts> list = new List<CraftParts>();
			foreach (Transform child in PartsManager.GetTransform())
			{
				CraftParts parts = child.GetComponent<CraftParts>();
				if (parts != null) list.Add(parts);
			}
			return list;
		}
	}
}
