// Stands in for Unity's built-in components the scripts use: SpriteRenderer, Animator (keeps
// its parameters and last trigger; there are no clips, so no animation events fire),
// AudioSource (keeps play state, plays no sound) and Canvas.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>Not Unity API: the last trigger set (for the host's `show` and tests).</summary>
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            LastTrigger = name;
        }

        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>Not Unity API: whether the trigger is set and not yet reset.</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public sealed class AudioSource : Behaviour
    {
        static readonly HashSet<AudioSource> playing = new HashSet<AudioSource>();

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        [NonSerialized] float position;
        [NonSerialized] bool isPlayingNow;

        public float time
        {
            get => position;
            set => position = value;
        }

        public bool isPlaying => isPlayingNow;

        public void Play()
        {
            position = 0f;
            isPlayingNow = true;
            playing.Add(this);
        }

        public void Stop()
        {
            position = 0f;
            isPlayingNow = false;
            playing.Remove(this);
        }

        // Disabling stops the source.
        void OnDisable() => Stop();

        /// <summary>Moves playing sources on; with no clip, a source plays until it is stopped.</summary>
        internal static void AdvanceAll(float dt)
        {
            var ended = new List<AudioSource>();
            foreach (AudioSource source in playing)
            {
                if (source.destroyed) { ended.Add(source); continue; }
                source.position += dt * Math.Abs(source.pitch);
            }
            foreach (AudioSource source in ended)
            {
                source.isPlayingNow = false;
                source.position = 0f;
                playing.Remove(source);
            }
        }

        internal static void ClearAll() => playing.Clear();
    }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}
