// Stand-in for Unity's Animator: parameters, the current state and animation events, from entries a prefab lists in place of the missing controller.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// One transition of the missing controller: SetTrigger(trigger), or SetBool(trigger, true) when the bool was false,
	/// enters state (a full path such as "Base Layer.CraftUI_Close") and, a frame later, calls each method named in
	/// events on the scripts of the Animator's GameObject, as Unity's animation events would. The entry whose trigger is
	/// empty is the entry state: entered (with its events) whenever the Animator starts playing, on its first use or
	/// frame while active, and again after its object was inactive (Unity resets an Animator so, parameters too).
	/// A state may also show child objects (activate), as a clip animating their active flag would.
	/// </summary>
	[Serializable]
	public class AnimatorEntry
	{
		public string trigger;
		public string state;
		public List<string> events = new List<string>();
		/// <summary>Child paths the state's clip shows (sets active) on entering it.</summary>
		public List<string> activate = new List<string>();
		/// <summary>Seconds the state's clip plays before its events are called (0: the next frame).</summary>
		public float length;
	}

	public struct AnimatorStateInfo
	{
		internal int m_FullPath;
		public int fullPathHash { get { return m_FullPath; } }
	}

	public class Animator : Behaviour
	{
		// Every Animator made, and those playing (kept apart from the fields, which Instantiate copies).
		static readonly List<Animator> s_All = new List<Animator>();
		static readonly HashSet<Animator> s_Playing = new HashSet<Animator>();

		static Animator() { World.OnReset += () => { s_All.Clear(); s_Playing.Clear(); }; }

		public Animator() { s_All.Add(this); }

		public List<AnimatorEntry> entries = new List<AnimatorEntry>();

		string m_State = "";
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		List<string> m_Pending = new List<string>();
		int m_PendingFrame;
		float m_PendingTime;

		public bool isInitialized { get { return enabled && gameObject.activeInHierarchy; } }

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return unchecked((int)h);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Sync();
			return new AnimatorStateInfo { m_FullPath = StringToHash(m_State) };
		}

		public void SetTrigger(string name) { Sync(); Enter(name); }

		public void ResetTrigger(string name) { }

		public bool GetBool(string name)
		{
			bool v;
			Sync();
			return m_Bools.TryGetValue(name, out v) && v;
		}

		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			m_Bools[name] = value;
			if (value && !was) Enter(name);
		}

		// Starts playing (from the entry state, parameters cleared) when the Animator has become active.
		void Sync()
		{
			if (!isInitialized || !gameObject.inWorld) s_Playing.Remove(this);
			else if (s_Playing.Add(this))
			{
				m_State = "";
				m_Bools.Clear();
				m_Pending = new List<string>();
				Enter("");
			}
		}

		// A transition replaces the events not yet called: they belonged to the state it leaves.
		void Enter(string name)
		{
			AnimatorEntry e = entries.Find(x => (x.trigger ?? "") == name);
			if (e == null || !s_Playing.Contains(this)) return;
			m_State = e.state ?? "";
			foreach (string path in e.activate) transform.Find(path).gameObject.SetActive(true);
			m_Pending = new List<string>(e.events);
			m_PendingFrame = EngineHost.FrameCount;
			m_PendingTime = World.Time + e.length;
		}

		// Run once a frame: the events of a state entered in an earlier frame, on an active, enabled Animator.
		internal static void StepAll()
		{
			s_All.RemoveAll(a => a == null);
			s_Playing.RemoveWhere(a => a == null);
			foreach (Animator a in s_All.ToArray())
			{
				if (a == null) continue;
				a.Sync();
				if (!s_Playing.Contains(a) || a.m_Pending.Count == 0 || a.m_PendingFrame >= EngineHost.FrameCount || World.Time < a.m_PendingTime) continue;
				List<string> events = a.m_Pending;
				a.m_Pending = new List<string>();
				foreach (string method in events) if (a != null) SendToObject(a.gameObject, method);
			}
		}

		// A message to every script of the object, as Unity sends animation events and trigger messages.
		internal static void SendToObject(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour && c != null) Messages.Send((MonoBehaviour)c, message, args);
		}
	}
}
