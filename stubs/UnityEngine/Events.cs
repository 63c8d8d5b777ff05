// Stands in for UnityEngine.Events: the UnityAction delegate and UnityEvent. Persistent listeners
// (the ones wired in the inspector) are kept with the event, so Instantiate copies them and
// points them at the copies; runtime listeners (AddListener) are not copied, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<Delegate> persistentCalls = new List<Delegate>();
        [NonSerialized] List<Delegate> runtimeCalls = new List<Delegate>();

        public int GetPersistentEventCount() => persistentCalls.Count;

        protected void AddPersistent(Delegate call)
        {
            if (call != null) persistentCalls.Add(call);
        }

        protected void AddRuntime(Delegate call)
        {
            if (call != null) runtimeCalls.Add(call);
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
        /// <summary>Not Unity API (the editor's UnityEventTools does this): wires a listener as the
        /// inspector would.</summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);

        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
        }
    }
}
