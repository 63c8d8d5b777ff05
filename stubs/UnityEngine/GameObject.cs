// Stands in for UnityEngine.GameObject: a named, taggable node that owns a RectTransform and
// its components, with activation sent down the hierarchy (OnEnable/OnDisable).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly RectTransform rectTransform;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform, unlike Unity, whose GameObject constructor
            // adds a plain Transform.
            rectTransform = new RectTransform();
            rectTransform.gameObject = this;
            this.components.Add(rectTransform);
            EngineLoop.Register(this);
        }

        public Transform transform => rectTransform;
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = rectTransform; t != null; t = t.parent)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            EngineLoop.RefreshActivation(this);
        }

        internal void SetActiveSilently(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return rectTransform;
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException("AddComponent: " + componentType + " is not a concrete Component type.");
            var component = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillDefaults(component);
            component.gameObject = this;
            components.Add(component);
            EngineLoop.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed) return found;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T found && !c.destroyed) list.Add(found);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T c in GetComponentsInChildren<T>(includeInactive)) return c;
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(rectTransform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = rectTransform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// A tag that no object carries gives an empty array in this stub, unlike Unity, which
        /// throws a UnityException when the tag is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.AllGameObjects())
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
