// Stands in for UnityEngine.Object: the base of everything the engine owns, with Unity's
// "destroyed equals null" comparison, Destroy/Instantiate and the object searches.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class Object
    {
        string objectName = "";

        [NonSerialized] internal bool destroyed;

        public string name
        {
            get => GetObjectName();
            set => SetObjectName(value);
        }

        internal virtual string GetObjectName() => objectName;
        internal virtual void SetObjectName(string value) => objectName = value ?? "";

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        // Destruction: deferred to the end of the frame (or until `t` seconds of game time pass).
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target) { }

        // Cloning: a GameObject (or a component's GameObject) is copied with its whole hierarchy.
        // Without a parent the copy keeps the original's world position; under one, its local one.
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);

        static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Instantiate(original, parent, worldSpace);
        }

        // Searches: only objects in active GameObjects, as in Unity.
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in EngineLoop.FindObjects(type, includeInactive)) return o;
            return null;
        }
    }
}
