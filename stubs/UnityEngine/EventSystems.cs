// Stand-in for Unity's UnityEngine.EventSystems: the current EventSystem, pointer event data and handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public int pointerId { get; set; }
	}

	/// <summary>current is the first awoken EventSystem that is enabled on an active object, as in Unity.</summary>
	public class EventSystem : MonoBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		static EventSystem() { World.OnReset += s_Systems.Clear; }

		public static EventSystem current
		{
			get { s_Systems.RemoveAll(e => e == null); return s_Systems.Find(e => e.IsActive()); }
		}

		public bool IsActive() { return enabled && gameObject.activeInHierarchy; }

		void Awake() { s_Systems.Add(this); }
	}
}
