using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRAVEDEX.Audio
{
    /// <summary>
    /// Plays the game's sounds, one AudioSource per SoundKeys value.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager SharedInstance;

        private Dictionary<SoundKeys, AudioSource> sources = new Dictionary<SoundKeys, AudioSource>();

        void Awake()
        {
            SharedInstance = this;

            foreach (SoundKeys key in Enum.GetValues(typeof(SoundKeys)))
            {
                sources[key] = gameObject.AddComponent<AudioSource>();
            }
        }

        /// <summary>
        /// A volume or pitch of -1 leaves the source's own setting as it is.
        /// </summary>
        public void PlaySound(SoundKeys key, float volume = -1, float pitch = -1)
        {
            AudioSource source = GetAudio(key);
            if (volume != -1)
                source.volume = volume;
            if (pitch != -1)
                source.pitch = pitch;
            source.Play();
        }

        public void StopSound(SoundKeys key)
        {
            GetAudio(key).Stop();
        }

        public AudioSource GetAudio(SoundKeys key)
        {
            return sources[key];
        }
    }
}
