// Stand-in for Unity's player loop: the world of live objects, messages, coroutines, and the host entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    // Stand-in only: the example and the tests drive the engine through this.
    public static class EngineHost
    {
        public static void Reset() { World.Reset(); }
        public static void RunFrame() { World.RunFrame(); }
        public static int RunFrames(int n) { for (int i = 0; i < n; i++) World.RunFrame(); return n; }
        public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++) { if (done()) return true; World.RunFrame(); }
            return done();
        }
        public static int FrameCount { get { return World.frame; } }
        public static List<string> OpenedUrls { get { return Application.openedUrls; } }
        public static bool QuitRequested { get { return Application.quitRequested; } }
        /// <summary>Exceptions thrown inside messages, coroutines and events so far (each printed to stderr).</summary>
        public static int Exceptions { get { return World.exceptions; } }
        /// <summary>Puts fingers with these ids on the touch screen (Input.touches) until the next call or reset.</summary>
        public static void SetTouches(params int[] fingerIds) { Input.s_Touches = Array.ConvertAll(fingerIds, id => new Touch { fingerId = id }); }
    }

    internal static class World
    {
        internal const float Step = 1f / 60f;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        internal static int frame;
        internal static int exceptions;
        /// <summary>
        /// Time here is the frame count times Step, so it moves exactly 1/60 s per frame however
        /// long a frame really takes. Unity's game time follows the real clock, scaled by its time
        /// scale.
        /// </summary>
        internal static float Time { get { return frame * Step; } }
        internal static event Action OnReset;

        internal static void Add(GameObject go) { go.inWorld = true; Objects.Add(go); }

        internal static void Awake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Messages.Send(mb, "Awake");
        }
        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Awake(c);
            foreach (Transform t in go.transform) AwakeTree(t.gameObject);
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).enabled) list.Add((MonoBehaviour)c);
            return list;
        }

        internal static void RunFrame()
        {
            frame++;
            DestroyPending();
            Physics2D.StepTriggers();
            for (bool any = true; any; )
            {
                any = false;
                foreach (MonoBehaviour mb in Live())
                    if (mb.awoken && !mb.started && !mb.destroyed) { mb.started = true; any = true; Messages.Send(mb, "Start"); }
            }
            foreach (MonoBehaviour mb in Live())
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Messages.Send(mb, "Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.owner) { if (co.Ready()) co.Step(); }
            coroutines.RemoveAll(co => co.done || !co.owner);
            Animator.StepAll();
            EndOfFrame();
        }

        // What was destroyed between frames (a tap, a test's call) is gone before the next frame runs, as in Unity.
        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o, true);
            }
        }

        static void EndOfFrame()
        {
            DestroyPending();
            if (pendingScene == null) return;
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject go in Objects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go, true);
            SceneManagement.SceneManager.RaiseLoaded(scene);
        }

        internal static void Destroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }

        static void DestroyNow(Object o, bool messages)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (go != null)
            {
                foreach (Transform t in go.transform) DestroyNow(t.gameObject, messages);
                foreach (Component k in go.components.ToArray()) DestroyComponent(k, messages);
                go.transform.SetParent(null, false);
                Objects.Remove(go);
                go.inWorld = false;
            }
            else if (c != null)
            {
                // Destroying a Transform is silently ignored in this stub, whereas Unity refuses
                // it with an error.
                if (c is Transform) return;
                DestroyComponent(c, messages);
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }
        static void DestroyComponent(Component c, bool messages)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (messages && mb != null && mb.awoken) Messages.Send(mb, "OnDestroy");
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        // A coroutine that waits on one that just ended goes on at once, as in Unity.
        internal static void Resume(Coroutine ended)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.wait == ended && !co.done) co.Step();
        }

        internal static void Reset()
        {
            foreach (GameObject go in Objects.ToArray()) DestroyNow(go, false);
            Objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            pendingScene = null;
            frame = 0;
            exceptions = 0;
            Input.s_Touches = new Touch[0];
            Resources.cache.Clear();
            Application.openedUrls.Clear();
            Application.quitRequested = false;
            SceneManagement.SceneManager.ClearHandlers();
            PlayerPrefs.Clear();
            if (OnReset != null) OnReset();
        }
    }

    // Finds Unity messages by name at any access level, the most-derived declaration first.
    internal static class Messages
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type type, string name, int argc = 0)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
            MethodInfo m;
            if (cache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(Flags))
                    if (mi.Name == name && mi.GetParameters().Length == argc) { m = mi; break; }
            cache[key] = m;
            return m;
        }

        internal static void Send(MonoBehaviour target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                object r = m.Invoke(target, args);
                if (r is IEnumerator) target.StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        float until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready()
        {
            if (wait == null) return true;
            // Because time moves in fixed steps, a wait ends on a whole frame. For example,
            // yielding WaitForSeconds(0.5f) at frame 10 sets until to 10/60 + 0.5. The test then
            // first passes at frame 40, and the 1e-4 slack keeps float rounding from pushing it to
            // frame 41.
            if (wait is WaitForSeconds) return World.Time + 1e-4f >= until;
            if (wait is Coroutine) return ((Coroutine)wait).done || !((Coroutine)wait).owner;
            if (wait is CustomYieldInstruction) return !((CustomYieldInstruction)wait).keepWaiting;
            return true;
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { stack.Pop(); continue; }
                wait = top.Current;
                if (wait is IEnumerator && !(wait is CustomYieldInstruction)) { stack.Push((IEnumerator)wait); continue; }
                if (wait is WaitForSeconds) until = World.Time + ((WaitForSeconds)wait).seconds;
                return;
            }
            done = true;
            World.Resume(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        // Loads complete at once here.
        public bool isDone { get { return true; } }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }
}
