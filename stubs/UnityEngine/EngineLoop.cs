// Stands in for the Unity player loop (not Unity API): the scene registry, script messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnGUI once for layout and once for repaint, OnDisable,
// OnDestroy, OnApplicationQuit),
// deferred destruction and the frame step a host calls, plus the host's
// handles on input, the data folder, quitting and the scene roots.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Transform> roots = new List<Transform>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, Dictionary<(string, int), MethodInfo>> messageCache = new Dictionary<Type, Dictionary<(string, int), MethodInfo>>();
        static bool inStep;

        internal static bool InFrame => inStep;

        // ---- For the host and tests ----

        /// <summary>Set by Application.Quit; cleared by Reset.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The scene's root GameObjects in their order (active or not).</summary>
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                var list = new List<GameObject>();
                foreach (Transform t in roots) if (!t.destroyed) list.Add(t.gameObject);
                return list;
            }
        }

        /// <summary>Sets Application.persistentDataPath (created if missing); PlayerPrefs reload from there.</summary>
        public static void SetDataPath(string path) => Application.SetDataPath(path);

        /// <summary>Holds the key down for the next Step only: GetKeyDown is true during it.</summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>Runs one frame of `deltaTime` seconds.</summary>
        public static void Step(float deltaTime)
        {
            if (inStep) throw new InvalidOperationException("EngineLoop.Step called from inside a frame.");
            inStep = true;
            try
            {
                Time.Advance(deltaTime);
                Input.BeginFrame();
                Behaviour[] snapshot = behaviours.ToArray();
                foreach (Behaviour b in snapshot)
                    if (!b.destroyed && b.enableSent && !b.startCalled) CallStart(b);
                foreach (Behaviour b in snapshot)
                {
                    if (b.destroyed || !b.enableSent) continue;
                    if (!b.startCalled) CallStart(b);
                    if (!b.destroyed && b.enableSent) Send(b, "Update");
                }
                Coroutines.RunFrame(false);
                foreach (Behaviour b in behaviours.ToArray())
                    if (!b.destroyed && b.enableSent && b.startCalled) Send(b, "LateUpdate");
                // Unity calls OnGUI once per GUI event, including input events such as key and
                // mouse presses. This loop sends only a Layout pass and a Repaint pass each frame.
                foreach (EventType pass in new[] { EventType.Layout, EventType.Repaint })
                {
                    Event.current = new Event { type = pass };
                    foreach (Behaviour b in behaviours.ToArray())
                        if (!b.destroyed && b.enableSent) Send(b, "OnGUI");
                }
                Event.current = null;
                AudioSource.AdvanceAll(Time.unscaledDeltaTime);
                Coroutines.RunFrame(true);
                ProcessDestroys();
                behaviours.RemoveAll(b => b.destroyed);
                PlayerPrefs.Flush();
                Input.EndFrame();
            }
            finally
            {
                inStep = false;
            }
        }

        /// <summary>Throws the whole scene away (no script messages) and clears the engine's static
        /// state, so a test can build a fresh scene. PlayerPrefs are written out first and reloaded
        /// from the data folder on next use.</summary>
        public static void Reset()
        {
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            all.Clear();
            roots.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            EventSystem.current = null;
            QuitRequested = false;
            GUI.color = Color.white;
            PlayerPrefs.Flush();
            PlayerPrefs.ClearCache();
            AudioSource.ClearAll();
            AddressableAssets.Addressables.ClearCache();
            inStep = false;
        }

        /// <summary>Sends OnApplicationQuit to the scripts on active GameObjects and writes PlayerPrefs.</summary>
        public static void SendApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Flush();
        }

        static void Broadcast(string message, object arg)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (!b.destroyed && b is MonoBehaviour && b.gameObject.activeInHierarchy)
                    Send(b, message, arg == null ? null : new[] { arg });
        }

        // ---- Scene registry ----

        internal static void Register(GameObject go)
        {
            all.Add(go);
            roots.Add(go.transform);
        }

        internal static GameObject[] AllGameObjects() => all.ToArray();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in all.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static List<Transform> Siblings(Transform t) => t.parentTransform != null ? t.parentTransform.children : roots;

        internal static void Unlink(Transform t) => Siblings(t).Remove(t);

        internal static void Link(Transform t, int index)
        {
            List<Transform> list = Siblings(t);
            if (index < 0 || index > list.Count) list.Add(t);
            else list.Insert(index, t);
        }

        // ---- Activation and messages ----

        internal static void ComponentAdded(Component c)
        {
            Track(c);
            RefreshComponent(c);
        }

        internal static void Track(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
        }

        /// <summary>Brings every component under `go` in line with its active state.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) RefreshComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (ReferenceEquals(child.parentTransform, go.transform)) RefreshActivation(child.gameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.destroyed || c.gameObject == null) return;
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awakeCalled)
            {
                c.awakeCalled = true;
                Send(c, "Awake");
                if (c.destroyed) return;
                active = c.gameObject.activeInHierarchy;
            }
            bool wanted = active;
            if (wanted && !c.enableSent)
            {
                c.enableSent = true;
                Send(c, "OnEnable");
            }
            else if (!wanted && c.enableSent)
            {
                c.enableSent = false;
                Send(c, "OnDisable");
            }
            if (!c.destroyed && !c.gameObject.activeInHierarchy && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        static void CallStart(Behaviour b)
        {
            b.startCalled = true;
            Send(b, "Start");
        }

        /// <summary>Calls the script message `name` if the object's class (or a base class) has one,
        /// at any access level; errors are logged, not thrown. A message that returns IEnumerator
        /// is started as a coroutine.</summary>
        internal static void Send(Object target, string name, object[] args = null)
        {
            MethodInfo method = FindMessage(target.GetType(), name, args?.Length ?? 0);
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Here any message that returns IEnumerator is started as a coroutine, Awake and
                // Update included. Unity lets only some messages, such as Start, run as
                // coroutines.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex, target);
            }
        }

        static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            if (!messageCache.TryGetValue(type, out var table))
                messageCache[type] = table = new Dictionary<(string, int), MethodInfo>();
            var key = (name, argCount);
            if (table.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
            table[key] = found;
            return found;
        }

        // ---- Destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + Math.Max(0f, delay)));
        }

        static void ProcessDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = pendingDestroys.FindAll(p => p.Value <= Time.timeAsDouble + 1e-5);
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.Value <= Time.timeAsDouble + 1e-5);
                foreach (var p in due) if (!p.Key.destroyed) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the Transform of '" + t.name + "' is not permitted; destroy its GameObject.");
                    break;
                case Component c:
                    DisableComponent(c);
                    if (c.awakeCalled) Send(c, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                case ScriptableObject so:
                    so.Teardown();
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DisableComponent(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                Send(c, "OnDisable");
            }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            var nodes = new List<GameObject>();
            CollectSubtree(go.transform, nodes);
            foreach (GameObject node in nodes)
                foreach (Component c in node.components.ToArray()) DisableComponent(c);
            foreach (GameObject node in nodes)
                foreach (Component c in node.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (c.awakeCalled) Send(c, "OnDestroy");
                    c.destroyed = true;
                }
            foreach (GameObject node in nodes) node.destroyed = true;
            Unlink(go.transform);
            all.RemoveAll(g => g.destroyed);
        }

        static void CollectSubtree(Transform t, List<GameObject> nodes)
        {
            nodes.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray()) CollectSubtree(child, nodes);
        }
    }
}
