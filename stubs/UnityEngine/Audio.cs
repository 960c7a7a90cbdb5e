// Stand-in for Unity (UnityEngine): not the real engine. Audio clips and sources that play nothing but remember what was played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A sound, known only by its name.</summary>
    public class AudioClip : Object { }

    /// <summary>Clips have no length here: Play keeps the source playing until Stop, a one-shot
    /// ends at once. A null clip is ignored.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        [NonSerialized] bool playing;
        /// <summary>Every clip this source played (Play and PlayOneShot), in order.</summary>
        [NonSerialized] public List<AudioClip> played = new List<AudioClip>();

        public bool isPlaying => playing && clip != null;
        public void Play() { if (clip == null) return; playing = true; Record(clip); }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) Record(c); }
        void Record(AudioClip c) => played.Add(c);
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Placeholder: mixing is not modelled.</summary>
    public class AudioMixer : Object { }
}
