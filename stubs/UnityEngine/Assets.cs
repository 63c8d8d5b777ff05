// Stands in for Unity's asset types: ScriptableObject (with Awake/OnEnable on creation), and
// Sprite, Texture and RuntimeAnimatorController as named blank placeholders.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        [NonSerialized] bool enableSent;

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("CreateInstance: " + type + " is not a concrete ScriptableObject type.");
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(instance);
            instance.Init();
            return instance;
        }

        internal void Init()
        {
            EngineLoop.Send(this, "Awake");
            enableSent = true;
            EngineLoop.Send(this, "OnEnable");
        }

        internal void Teardown()
        {
            if (enableSent) EngineLoop.Send(this, "OnDisable");
            enableSent = false;
            EngineLoop.Send(this, "OnDestroy");
            destroyed = true;
        }
    }

    public class Texture : Object { }

    /// <summary>
    /// Unity's Sprite has no public constructor and comes from Sprite.Create with a texture; this
    /// one is built directly and is blank.
    /// </summary>
    public sealed class Sprite : Object
    {
        /// <summary>A blank sprite; set its name.</summary>
        public Sprite() { }
    }

    public class RuntimeAnimatorController : Object { }
}
