using System.Collections.Generic;
using System.Text.Json.Nodes;
using Example;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Tests
{
	/// <summary>
	/// What the physics jobs add to a scene: the draw area over the field and the animations of the clear count (its
	/// end clears) and the clear image (its end runs the after-clear process); the roots of 03_Physics; craft data.
	/// </summary>
	public static class PhysicsScene
	{
		/// <summary>Seconds the clear count runs before it clears.</summary>
		public const float CountSeconds = 0.5f;

		/// <summary>The draw area and the clear animations in the 02_Craft roots CraftScene built.</summary>
		public static void Dress()
		{
			Transform canvas = GameObject.Find("Canvas").transform;
			Animate(canvas.Find("ClearCount").gameObject, canvas.Find("ClearImage").gameObject);
			DrawArea();
		}

		/// <summary>The roots of 03_Physics.</summary>
		public static void Build()
		{
			GameObject main = new GameObject("Main Camera");
			main.tag = "MainCamera";
			main.AddComponent<Camera>();
			main.transform.position = new Vector3(0f, 0f, -5f);
			Scene.Object("EventSystem").AddComponent<EventSystem>();
			GameObject canvasObject = Scene.Object("Canvas");
			canvasObject.AddComponent<Canvas>();
			RectTransform canvas = (RectTransform)canvasObject.transform;
			canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
			Scene.DialogManager(canvas);

			PhysicsPlayManager play = Scene.Object("PhysicsPlayManager", canvas).AddComponent<PhysicsPlayManager>();
			GameObject retry = Scene.Object("ButtonRetry", canvas), exit = Scene.Object("ButtonExit", canvas);
			retry.AddComponent<Button>().onClick.AddListener(play.PushRetry);
			exit.AddComponent<Button>().onClick.AddListener(play.PushExit);
			Scene.Set(Scene.Set(Scene.Set(play, "m_Canvas", canvas), "m_ButtomRetryRT", retry.transform), "m_ButtomExitRT", exit.transform);

			CraftScene.Field(canvas);
			Animate(canvas.Find("ClearCount").gameObject, canvas.Find("ClearImage").gameObject);
			DrawArea();
		}

		static void Animate(GameObject count, GameObject clear)
		{
			count.GetComponent<Animator>().entries.Add(new AnimatorEntry { trigger = "", state = "Base Layer.ClearCount", events = { "DisableUIEvent", "Clear" }, length = CountSeconds });
			clear.GetComponent<Animator>().entries.Add(new AnimatorEntry { trigger = "isVIew", state = "Base Layer.ClearImage", events = { "ClearedProcess" }, length = 0.5f });
			Scene.Set(clear.GetComponent<ClearImage>(), "m_SpriteList", new Sprite[2]);
		}

		/// <summary>The field's draw area: 10 x 10 about the origin.</summary>
		static void DrawArea()
		{
			GameObject area = new GameObject("DrawArea");
			area.layer = LayerMask.NameToLayer(Layer.DRAW_AREA_LAYER);
			area.AddComponent<BoxCollider2D>().size = new Vector2(10f, 10f);
		}

		/// <summary>A part as the craft saves it: a clear range (239) is 2 x 2 and fixed.</summary>
		public static DeployParts Part(string uuid, string tag, float x, float y)
		{
			bool range = uuid == SpecalPartsUUID.PARTS_CLEAR_RANGE;
			return new DeployParts { ObjectName = tag + x, Uuid = uuid, PartsTag = tag, Position = new Vector3(x, y, 2f), Scale = range ? new Vector3(2f, 2f, 1f) : Vector3.one, IsKinematic = range };
		}

		/// <summary>Craft data as the game uploads it: the parts and the goal settings now.</summary>
		public static JsonObject Data(params DeployParts[] parts)
		{
			Dictionary<string, object> json = new Dictionary<string, object>();
			PartsStorageManager.CreateData(parts.Length, new List<DeployParts>(parts), GoalManager.ToJSON(), null, false, null, null, "ゴール", 1, "").ToJSON(json);
			return JsonNode.Parse(MiniJSON.Json.Serialize(json)).AsObject();
		}
	}
}
