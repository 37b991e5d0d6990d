using System;
using System.Collections.Generic;
using Example;
using GameServer;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.webapi;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Tests
{
	/// <summary>
	/// The 02_Craft scene entered as the game enters it: the title signs in and downloads the content, the scene loads
	/// (SoundManager, WebApiCallManager and AssetLoadManager stay). Also the touches the jobs take: pointer events at
	/// world points, drags, and parts placed as a parts-list icon places them.
	/// </summary>
	public static class CraftScene
	{
		public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

		/// <summary>Taps a button by name and lets what it starts run a few frames.</summary>
		public static void Tap(string name) { World.Tap(name); EngineHost.RunFrames(3); }

		/// <summary>The newest history entry.</summary>
		public static CraftHistory Last() { return HistoryManager.GetHistory(HistoryManager.HistorySize - 1); }

		/// <summary>Runs the title over a guest account of the server's, its terms accepted, until the content is downloaded.</summary>
		public static Account Title(Server server, string name = "つくる")
		{
			Account account = World.SignedIn(server, name, 7);
			PlayerPrefs.SetString("isRuleConsent", "True");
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
		/// Loads 02_Craft in a start mode for a save slot (the menu's part); its roots are built as it loads (Example.Scene).
		/// </summary>
		public static void Build(CraftStateManager.PLAY_MODE mode = CraftStateManager.PLAY_MODE.CRAFT, int slot = 1)
		{
			CraftStateManager.CraftStartMode = mode;
			SceneStraideData.SelectSaveSlotID = slot;
			SceneStraideData.SlotData = new CraftSlotData { SlotNo = slot };
			UnityEngine.SceneManagement.SceneManager.LoadScene("02_Craft");
			EngineHost.RunFrame();
			Loaded();
		}

		/// <summary>Runs until the parts master is loaded, the fade is over, no dialog is open and the scene is in CRAFT mode.</summary>
		public static void Loaded()
		{
			EngineHost.RunUntil(() => PartsManager.PartsMasterData != null && FadeManager.Instance == null && DialogManager.IsClose() && CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.CRAFT);
			EngineHost.RunFrames(3);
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
