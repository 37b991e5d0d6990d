// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and persistent (prefab-wired) calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        // A persistent call: the method named on the first component of the target object that has it.
        internal readonly List<KeyValuePair<GameObject, string>> persistent = new List<KeyValuePair<GameObject, string>>();
        internal void AddPersistent(GameObject target, string method) { persistent.Add(new KeyValuePair<GameObject, string>(target, method)); }

        internal UnityEventBase CloneWith(Func<Object, Object> map)
        {
            UnityEventBase e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (KeyValuePair<GameObject, string> p in persistent) e.AddPersistent((GameObject)map(p.Key), p.Value);
            return e;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (KeyValuePair<GameObject, string> p in persistent.ToArray())
            {
                if (!p.Key) continue;
                // Unity binds each persistent call to one chosen component. This stub instead
                // calls the first component on the object that has a method of that name.
                foreach (Component c in p.Key.components.ToArray())
                {
                    MethodInfo m = Messages.Find(c.GetType(), p.Value, args.Length) ?? Messages.Find(c.GetType(), p.Value);
                    if (m == null) continue;
                    try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    break;
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) { calls += call; }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            if (calls != null) calls();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            if (calls != null) calls(arg0);
        }
    }
}
