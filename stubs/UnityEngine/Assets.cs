// Stands in for Unity's asset types: ScriptableObject (with Awake/OnEnable on creation), and
// Sprite, Texture, Texture2D, AudioClip and RuntimeAnimatorController as named blank placeholders.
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

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        /// <summary>A blank sprite; set its name.</summary>
        public Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; 0 when unknown (a source playing it then plays until stopped).</summary>
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency > 0 ? lengthSamples / (float)frequency : 0f };
    }

    public class RuntimeAnimatorController : Object { }
}
