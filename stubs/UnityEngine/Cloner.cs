// Stands in for Unity's serialization where scripts can see it: Instantiate copies the
// serialized fields (public or [SerializeField], of serializable types) of a GameObject
// hierarchy's components, pointing references into the copied hierarchy at the copies; and a
// new component or ScriptableObject gets its serialized strings, arrays, lists and
// [Serializable] classes filled in instead of null, as a deserialized one would have.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 10;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly HashSet<Type> coreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(GameObject), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour),
            typeof(Transform), typeof(RectTransform), typeof(ScriptableObject),
        };
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace)
        {
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                GameObject copy = CloneTree(source, parent, map);
                // With worldSpace, only the source's world position is restored here, while
                // Unity's Instantiate keeps the world rotation and scale as well.
                if (worldSpace) copy.transform.position = source.transform.position;
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
                copy.name = source.name + "(Clone)";
                EngineLoop.RefreshActivation(copy);
                return map[original];
            }
            var clone = (Object)Create(original.GetType());
            CopyFields(original, clone, null, 0);
            clone.name = original.name + "(Clone)";
            if (clone is ScriptableObject so) so.Init();
            return clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.SetActiveSilently(source.activeSelf);
            if (parent != null)
            {
                EngineLoop.Unlink(go.transform);
                go.transform.parentTransform = parent;
                EngineLoop.Link(go.transform, -1);
            }
            go.transform.CopyLayoutFrom(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Create(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                EngineLoop.Track(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.ToArray())
                if (!child.destroyed) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            fields = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(flags))
                    if (IsSerialized(f)) fields.Add(f);
            return fieldCache[type] = fields;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            Type declaring = f.DeclaringType;
            if (declaring.Assembly == engine) return !coreTypes.Contains(declaring);
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, false);
        }

        static bool IsSerializableType(Type t, bool inContainer)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !inContainer && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), true);
            if (IsList(t)) return !inContainer && IsSerializableType(t.GetGenericArguments()[0], true);
            return IsSerializableClassOrStruct(t);
        }

        static bool IsSerializableClassOrStruct(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsValueType && t.Assembly == engine) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
                case Delegate d:
                    return Rebind(d, map);
                case string _:
                    return value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Create(t);
                foreach (object item in (IList)value) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (t.IsValueType)
            {
                if (t.Assembly != engine && depth < MaxDepth) CopyFields(value, value, map, depth + 1);
                return value; // already a boxed copy
            }
            if (IsSerializableClassOrStruct(t))
            {
                if (depth >= MaxDepth) return null;
                object copy = Create(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
        {
            if (map == null) return d;
            Delegate[] parts = d.GetInvocationList();
            if (parts.Length > 1)
            {
                Delegate combined = null;
                foreach (Delegate part in parts) combined = Delegate.Combine(combined, Rebind(part, map));
                return combined;
            }
            if (d.Target is Object target && map.TryGetValue(target, out Object copy))
                return Delegate.CreateDelegate(d.GetType(), copy, d.Method);
            return d;
        }

        /// <summary>Gives a new script object's serialized fields the values a deserialized one
        /// has: "" for strings, empty arrays and lists, new [Serializable] class instances.</summary>
        internal static void FillDefaults(object target) => FillDefaults(target, 0);

        static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == engine) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft)) f.SetValue(target, Create(ft));
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && depth < MaxDepth)
                    {
                        object instance = Create(ft);
                        FillDefaults(instance, depth + 1);
                        f.SetValue(target, instance);
                    }
                }
                else if (ft.IsClass && !(value is Object) && !(value is string) && !(value is IList) && depth < MaxDepth)
                {
                    FillDefaults(value, depth + 1);
                }
            }
        }
    }
}
