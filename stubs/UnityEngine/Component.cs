// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour: the parts attached to a
// GameObject and the scripts' coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        // Lifecycle bookkeeping used by EngineLoop.
        [NonSerialized] internal bool awakeCalled;
        [NonSerialized] internal bool enableSent;
        [NonSerialized] internal bool startCalled;

        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner?.transform;

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        internal override string GetObjectName() => owner != null ? owner.name : "";
        internal override void SetObjectName(string value) { if (owner != null) owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    /// <summary>
    /// Unlike Unity's Behaviour, this one has no enabled property, so isActiveAndEnabled just
    /// reports whether OnEnable was last sent, and that follows the GameObject's active state
    /// alone.
    /// </summary>
    public class Behaviour : Component
    {
        public bool isActiveAndEnabled => enableSent;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (owner == null || !owner.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) Coroutines.Stop(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (ReferenceEquals(c.root, routine)) Coroutines.Stop(c);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) Coroutines.Stop(c);
        }
    }
}
