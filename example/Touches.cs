using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The touch screen's part for the field's jobs: a press, a drag and a release as Unity's EventSystem delivers them to
	/// the object at a path (its IPointerDownHandler, IDragHandler, IPointerUpHandler, or its nearest parent's), with one
	/// finger on the screen while it is pressed; and `show`, what stands at and under a path (texts, toggles, slider
	/// values, dropdown options, sprites; off the canvas the transform, tag and body). A path segment NAME[N] is
	/// the N-th active object of that name there (from 1).
	/// </summary>
	public static class Touches
	{
		/// <summary>The longest move of a drag between two frames, in pixels.</summary>
		const float DRAG_STEP = 20f;

		public static GameObject Find(string path)
		{
			string[] names = path.Split('/');
			int first = Array.FindIndex(names, n => n.EndsWith("]"));
			if (first < 0)
			{
				return GameObject.Find(path);
			}
			Transform t = first == 0 ? null : GameObject.Find(string.Join("/", names, 0, first))?.transform;
			if (first > 0 && t == null)
			{
				return null;
			}
			for (int i = first; i < names.Length; i++)
			{
				string name = names[i];
				int n = 1, open = name.LastIndexOf('[');
				if (name.EndsWith("]") && open > 0 && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out n))
				{
					name = name.Substring(0, open);
				}
				t = Level(t).Where(c => c.name == name).Skip(n - 1).FirstOrDefault();
				if (t == null)
				{
					return null;
				}
			}
			return t.gameObject;
		}

		/// <summary>Runs `touch` (X Y, or none), `drag` (X1 Y1 X2 Y2) or `show` on the object; false when the points are wrong.</summary>
		public static bool Run(string action, GameObject target, string points)
		{
			if (action == "show")
			{
				Show(target.transform);
				return true;
			}
			float[] p = points.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			if (action == "drag" ? p.Length != 4 : p.Length != 0 && p.Length != 2)
			{
				return false;
			}
			Vector3 from = p.Length > 0 ? new Vector3(p[0], p[1]) : target.transform.position;
			Vector3 to = p.Length == 4 ? new Vector3(p[2], p[3]) : from;
			Press(target, CameraOf(target.transform.position), from, to);
			return true;
		}

		/// <summary>Presses at one world point, drags to the other a frame at a time, and lets go there.</summary>
		static void Press(GameObject target, Camera camera, Vector3 from, Vector3 to)
		{
			Vector2 start = camera.WorldToScreenPoint(from), end = camera.WorldToScreenPoint(to);
			PointerEventData data = Event(start, Vector2.zero);
			EngineHost.SetTouches(0);
			Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			EngineHost.RunFrame();
			if (start != end)
			{
				Send<IDragHandler>(target, h => h.OnDrag(data));
				EngineHost.RunFrame();
				int steps = (int)Math.Ceiling(Vector2.Distance(start, end) / DRAG_STEP);
				for (int i = 1; i <= steps; i++)
				{
					Vector2 next = start + (end - start) * ((float)i / steps);
					data = Event(next, next - data.position);
					Send<IDragHandler>(target, h => h.OnDrag(data));
					EngineHost.RunFrame();
				}
			}
			Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
			EngineHost.SetTouches();
			EngineHost.RunFrame();
		}

		static PointerEventData Event(Vector2 position, Vector2 delta)
		{
			return new PointerEventData(EventSystem.current) { position = position, delta = delta, pointerId = 0 };
		}

		static void Send<T>(GameObject target, Action<T> send) where T : class
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				T handler = t.gameObject.GetComponent<T>();
				if (handler != null)
				{
					send(handler);
					return;
				}
			}
		}

		/// <summary>The camera that shows a world point: the main camera, or another whose view holds it.</summary>
		static Camera CameraOf(Vector3 point)
		{
			foreach (Camera camera in new[] { Camera.main }.Concat(UnityEngine.Object.FindObjectsOfType<Camera>()).Where(c => c != null && c.targetTexture == null))
			{
				Vector3 s = camera.WorldToScreenPoint(point);
				if (s.x >= 0f && s.x <= UnityEngine.Screen.width && s.y >= 0f && s.y <= UnityEngine.Screen.height)
				{
					return camera;
				}
			}
			return Camera.main;
		}

		/// <summary>The active roots, or the active children of t.</summary>
		static IEnumerable<Transform> Level(Transform t)
		{
			IEnumerable<Transform> level = t == null ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(r => r.parent == null) : t.Cast<Transform>();
			return level.Where(c => c.gameObject.activeInHierarchy);
		}

		/// <summary>The path of an object from its root, with [N] where names repeat.</summary>
		public static string PathOf(Transform t)
		{
			List<Transform> same = Level(t.parent).Where(c => c.name == t.name).ToList();
			string name = same.Count > 1 ? t.name + "[" + (same.IndexOf(t) + 1) + "]" : t.name;
			return t.parent == null ? name : PathOf(t.parent) + "/" + name;
		}

		/// <summary>Prints each active object at and under t: its path and what it shows or holds.</summary>
		static void Show(Transform t)
		{
			GameObject go = t.gameObject;
			List<string> what = new List<string>();
			Text text = go.GetComponent<Text>();
			InputField input = go.GetComponent<InputField>();
			Toggle toggle = go.GetComponent<Toggle>();
			Slider slider = go.GetComponent<Slider>();
			Dropdown dropdown = go.GetComponent<Dropdown>();
			Image image = go.GetComponent<Image>();
			Rigidbody2D body = go.GetComponent<Rigidbody2D>();
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (text != null && text.text.Length > 0) what.Add("\"" + text.text.Replace("\n", " ") + "\"");
			if (mesh != null) what.Add("\"" + mesh.text + "\"");
			if (input != null) what.Add("input \"" + input.text + "\"");
			if (toggle != null) what.Add(toggle.isOn ? "on" : "off");
			if (slider != null) what.Add("value " + F(slider.value));
			if (dropdown != null) what.Add("options " + string.Join(" | ", dropdown.options.Select(o => o.text)) + (dropdown.options.Count > 0 ? ": " + dropdown.options[dropdown.value].text : string.Empty));
			if (image != null && image.sprite != null) what.Add(("sprite " + image.sprite.name).Trim());
			bool onCanvas = false;
			for (Transform p = t; p != null && !onCanvas; p = p.parent)
			{
				onCanvas = p.gameObject.GetComponent<Canvas>() != null;
			}
			if (!onCanvas)
			{
				what.Add("at " + F(t.position) + " rotation " + F(t.rotation.eulerAngles.z) + " scale " + F(t.localScale) + " tag " + go.tag);
			}
			if (body != null) what.Add("mass " + F(body.mass) + " gravity " + F(body.gravityScale) + (body.isKinematic ? " kinematic" : " dynamic"));
			Console.WriteLine(PathOf(t) + (what.Count > 0 ? "  " + string.Join(", ", what) : string.Empty));
			foreach (Transform child in Level(t))
			{
				Show(child);
			}
		}

		static string F(float f) { return f.ToString("0.###", CultureInfo.InvariantCulture); }

		static string F(Vector3 v) { return "(" + F(v.x) + " " + F(v.y) + " " + F(v.z) + ")"; }
	}
}
