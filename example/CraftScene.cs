using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The root objects of the 02_Craft scene, and the play field that 03_Physics has too. SoundManager,
	/// WebApiCallManager and AssetLoadManager come over from the title.
	/// </summary>
	public static class CraftScene
	{
		/// <summary>Seconds the clear count runs before it clears.</summary>
		public const float CountSeconds = 0.5f;

		public static void Build()
		{
			GameObject events;
			RectTransform canvas = Screen(out events);
			Camera ui = new GameObject("UICamera").AddComponent<Camera>();
			// The UI camera sits apart from the main camera, which is at (0, 0, -5). The zoom UI,
			// the select cursor and its text input are all given this camera or the canvas.
			ui.transform.position = new Vector3(-20f, 0f, -10f);
			ui.orthographicSize = 3.2f;

			// Only the craft mode UI starts shown; the physics, zoom, history and temp-physics UIs
			// start hidden.
			GameObject craftUi = ModeUi("CraftModeUI", canvas, true);
			CraftModeUIManager craft = craftUi.AddComponent<CraftModeUIManager>();
			Transform left = craftUi.transform.Find("Left_UI"), right = craftUi.transform.Find("Right_UI");
			UiButton(left, "ButtonPartsList", craft.PushButtonPartsList);
			UiButton(left, "ButtonGoal", craft.PushButtonGoal);
			// History, Delete, Duplicate and TempPhysics each get an Animator of their own; the
			// other buttons do not.
			Button history = UiButton(left, "ButtonHistory", craft.PushButtonHistory, true);
			UiButton(left, "ButtonSave", craft.PushButtonSave);
			Button physics = UiButton(right, "ButtonPhysics", craft.PushButtonPhysicsMode);
			UiButton(right, "ButtonZoom", craft.PushButtonZoomMode);
			UiButton(right, "ButtonHelp", craft.PushButtonHelp);
			// The list keeps this order: Delete, Duplicate, TempPhysics.
			List<Button> select = new List<Button>
			{
				UiButton(right, "ButtonDelete", craft.PushButtonPartsDelete, true),
				UiButton(right, "ButtonDuplicate", craft.PushButtonDuplicate, true),
				UiButton(right, "ButtonTempPhysics", craft.PushButtonTempPhysics, true),
			};
			Scene.Set(craft, "m_Canvas", canvas);
			Scene.Set(craft, "m_SelectButtonList", select);
			Scene.Set(craft, "m_ButtonHistory", history);
			// This field takes the button's GameObject, not the Button.
			Scene.Set(craft, "m_ButtonPysics", physics.gameObject);

			// Scene.Set returns the component it was given, so the calls chain here and at 56 and
			// 64.
			PhysicsModeUIManager physicsUi = Scene.Set(ModeUi("PhysicsModeUI", canvas, false).AddComponent<PhysicsModeUIManager>(), "m_Canvas", canvas);
			UiButton(physicsUi.transform.Find("Right_UI"), "ButtonRetry", physicsUi.PushButtonRetry);
			UiButton(physicsUi.transform.Find("Left_UI"), "ButtonCraftMode", physicsUi.PushButtonCraftMode);
			ZoomModeUIManager zoom = Scene.Set(ModeUi("ZoomModeUI", canvas, false).AddComponent<ZoomModeUIManager>(), "m_Canvas", canvas);
			Slider slider = Scene.Object("Slider", zoom.transform.Find("Left_UI")).AddComponent<Slider>();
			// The slider's value is dropped, since ChangeSliderValue takes no argument.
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
			UiButton(temp.transform.Find("Right_UI"), "ButtonExit", temp.PushButtonExit);
			// GameUIManager holds the EventSystem from Screen and all five mode managers.
			GameUIManager game = Scene.Object("GameUIManager").AddComponent<GameUIManager>();
			Scene.Set(game, "m_EventSystem", events);
			Scene.Set(game, "m_CraftModeUI", craft);
			Scene.Set(game, "m_PhysicsModeUI", physicsUi);
			Scene.Set(game, "m_ZoomModeUI", zoom);
			Scene.Set(game, "m_HistoryModeUI", historyUi);
			Scene.Set(game, "m_TempPhysicsModeUI", temp);

			GameObject cursor = Scene.Object("SelectCursor");
			cursor.AddComponent<Animator>().entries.AddRange(new[] { Scene.Entry("", "Base Layer.SelectCursor_Open"), Scene.Entry("Close", "Base Layer.SelectCursor_Close", "CloseCursor") });
			Scene.Set(cursor.AddComponent<SelectCursor>(), "m_UICamera", ui);
			Action(cursor, "Rotation").AddComponent<SelectActionRotation>();
			Action(cursor, "Rotation15").AddComponent<SelectActionRotation15>();
			Action(cursor, "Scale").AddComponent<SelectActionScale>();
			Action(cursor, "ScaleAll").AddComponent<SelectActionScaleAll>();
			Action(cursor, "Group").AddComponent<SelectActionGroup>();
			Action(cursor, "Option").AddComponent<SelectActionOption>();
			Scene.Set(Action(cursor, "TextInput").AddComponent<SelectActionTextInput>(), "m_UIRectTransfrom", canvas);
			// MultipleSelectCursor is a root object of its own, handed to the manager as the
			// parent for its cursors.
			Scene.Set(Scene.Object("MultipleSelectManager").AddComponent<MultipleSelectManager>(), "m_CursorParant", Scene.Object("MultipleSelectCursor").transform);

			// The field comes after the mode UIs and the cursor, so ClearCount and ClearImage are
			// the last children of the canvas and draw over the mode UIs.
			Field(canvas);
			GameObject grid = new GameObject("GridManager");
			new GameObject("Grid").transform.SetParent(grid.transform);
			grid.AddComponent<Camera>();
			// Likewise the Grid child and the Camera are in place before GridManager is added.
			grid.AddComponent<GridManager>();
			new GameObject("CaptureManager").AddComponent<Camera>().gameObject.AddComponent<CaptureManager>();
		}

		/// <summary>The main camera, the EventSystem and the canvas with its DialogManager.</summary>
		public static RectTransform Screen(out GameObject events)
		{
			GameObject main = new GameObject("Main Camera");
			// The tag lets Camera.main find this camera.
			main.tag = "MainCamera";
			main.AddComponent<Camera>();
			main.transform.position = new Vector3(0f, 0f, -5f);
			events = Scene.Object("EventSystem");
			events.AddComponent<EventSystem>();
			GameObject canvasObject = Scene.Object("Canvas");
			canvasObject.AddComponent<Canvas>();
			RectTransform canvas = (RectTransform)canvasObject.transform;
			// The canvas is sized to the screen in pixels, as it is when the scene is built.
			canvas.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
			Scene.DialogManager(canvas);
			return canvas;
		}

		/// <summary>
		/// The play field: its managers, the draw area (10 x 10 about the origin), and the clear count (its end clears)
		/// and the clear image (its end runs the after-clear process) with their animations.
		/// </summary>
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
			// The four Block children are made before FloorManager is added, because AddComponent
			// runs Awake at once on an active object.
			floor.AddComponent<FloorManager>();
			new GameObject("GoalManager").AddComponent<GoalManager>();
			GameObject count = Scene.Object("ClearCount", canvas);
			// The count lasts CountSeconds (0.5 s), then raises DisableUIEvent and then Clear, in
			// that order.
			count.AddComponent<Animator>().entries.Add(new AnimatorEntry { trigger = "", state = "Base Layer.ClearCount", events = { "DisableUIEvent", "Clear" }, length = CountSeconds });
			count.AddComponent<ClearCount>();
			GameObject clear = Scene.Object("ClearImage", canvas);
			// The trigger name is spelled as the ClearImage animation expects it.
			clear.AddComponent<Animator>().entries.Add(new AnimatorEntry { trigger = "isVIew", state = "Base Layer.ClearImage", events = { "ClearedProcess" }, length = 0.5f });
			ClearImage image = Scene.Set(clear.AddComponent<ClearImage>(), "m_Image", clear.AddComponent<Image>());
			// Two sprite slots, both left null.
			Scene.Set(image, "m_SpriteList", new Sprite[2]);
			GameObject area = new GameObject("DrawArea");
			area.layer = LayerMask.NameToLayer(Layer.DRAW_AREA_LAYER);
			// The draw area is 10 x 10 about the origin, so it spans -5 to 5 on both x and y.
			area.AddComponent<BoxCollider2D>().size = new Vector2(10f, 10f);
		}

		/// <summary>A mode's UI under the canvas: an Animator whose close calls CloseUI, and the Left_UI and Right_UI groups.</summary>
		static GameObject ModeUi(string name, Transform canvas, bool active)
		{
			GameObject go = Scene.Object(name, canvas);
			// SetActive comes before the components are added. Unity then holds back Awake on an
			// inactive object until it is first shown, so the four mode managers built inactive
			// are not awake until their mode opens.
			go.SetActive(active);
			// Every mode UI uses the craft UI's close state.
			go.AddComponent<Animator>().entries.Add(Scene.Entry("Close", "Base Layer.CraftUI_Close", "CloseUI"));
			Scene.Object("Left_UI", go.transform);
			Scene.Object("Right_UI", go.transform);
			return go;
		}

		/// <summary>
		/// Adds a Button under parent that calls click, with an Animator too when animated is set.
		/// </summary>
		static Button UiButton(Transform parent, string name, UnityAction click, bool animated = false)
		{
			GameObject go = Scene.Object(name, parent);
			Button button = go.AddComponent<Button>();
			button.onClick.AddListener(click);
			if (animated)
			{
				go.AddComponent<Animator>();
			}
			return button;
		}

		/// <summary>
		/// Each select action is a child of the cursor with its own Image.
		/// </summary>
		static GameObject Action(GameObject cursor, string name)
		{
			GameObject go = Scene.Object(name, cursor.transform);
			go.AddComponent<Image>();
			return go;
		}
	}
}
