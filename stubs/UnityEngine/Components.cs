// Stands in for Unity's built-in components the scripts use: SpriteRenderer, Animator (keeps
// its parameters and last trigger; there are no clips, so no animation events fire),
// AudioSource (keeps play state, plays no sound), Canvas and CanvasGroup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>Not Unity API: the last trigger set (for the host's `show` and tests).</summary>
        public string LastTrigger { get; private set; }
        /// <summary>Not Unity API: the last state passed to Play.</summary>
        public string LastPlayedState { get; private set; }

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
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

        public void Play(string stateName) => LastPlayedState = stateName;
        public void Play(string stateName, int layer) => LastPlayedState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => LastPlayedState = stateName;
    }

    public sealed class AudioSource : Behaviour
    {
        static readonly HashSet<AudioSource> playing = new HashSet<AudioSource>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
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

        public void Pause()
        {
            isPlayingNow = false;
            playing.Remove(this);
        }

        public void UnPause()
        {
            isPlayingNow = true;
            playing.Add(this);
        }

        // Play On Awake starts the clip whenever the source is enabled; disabling stops it.
        void OnEnable()
        {
            if (playOnAwake && clip != null && !isPlayingNow) Play();
        }

        void OnDisable() => Stop();

        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        /// <summary>Moves playing sources on; a clip of known length ends (or loops) at its end.</summary>
        internal static void AdvanceAll(float dt)
        {
            var ended = new List<AudioSource>();
            foreach (AudioSource source in playing)
            {
                if (source.destroyed) { ended.Add(source); continue; }
                source.position += dt * Math.Abs(source.pitch);
                float length = source.clip != null ? source.clip.length : 0f;
                if (length <= 0f || source.position < length) continue;
                if (source.loop) source.position %= length;
                else ended.Add(source);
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
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }

        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
