// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent. Persistent listeners
// (the ones wired in the inspector) are kept with the event, so Instantiate copies them and
// points them at the copies; runtime listeners (AddListener) are not copied, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<Delegate> persistentCalls = new List<Delegate>();
        [NonSerialized] List<Delegate> runtimeCalls = new List<Delegate>();

        public int GetPersistentEventCount() => persistentCalls.Count;
        public Object GetPersistentTarget(int index) => persistentCalls[index].Target as Object;
        public string GetPersistentMethodName(int index) => persistentCalls[index].Method.Name;

        /// <summary>Removes the listeners added with AddListener (not the persistent ones).</summary>
        public void RemoveAllListeners() => runtimeCalls.Clear();

        protected void AddPersistent(Delegate call)
        {
            if (call != null) persistentCalls.Add(call);
        }

        protected void AddRuntime(Delegate call)
        {
            if (call != null) runtimeCalls.Add(call);
        }

        protected void RemoveRuntime(Delegate call)
        {
            int i = runtimeCalls.FindIndex(d => Equals(d, call));
            if (i >= 0) runtimeCalls.RemoveAt(i);
        }

        /// <summary>Persistent listeners, then runtime ones; calls whose target object was
        /// destroyed are skipped.</summary>
        protected List<Delegate> Calls()
        {
            var calls = new List<Delegate>();
            foreach (Delegate d in persistentCalls) if (!(d.Target is Object o) || o != null) calls.Add(d);
            foreach (Delegate d in runtimeCalls) if (!(d.Target is Object o) || o != null) calls.Add(d);
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddRuntime(call);
        public void RemoveListener(UnityAction call) => RemoveRuntime(call);
        /// <summary>Not Unity API (the editor's UnityEventTools does this): wires a listener as the
        /// inspector would.</summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);

        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddRuntime(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveRuntime(call);
        /// <summary>Not Unity API: wires a listener as the inspector would.</summary>
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddRuntime(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveRuntime(call);
        /// <summary>Not Unity API: wires a listener as the inspector would.</summary>
        public void AddPersistentListener(UnityAction<T0, T1> call) => AddPersistent(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
