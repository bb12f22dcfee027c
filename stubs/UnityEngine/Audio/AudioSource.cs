// Engine stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: no sound is made; a source keeps its
// settings and an isPlaying flag that Play/PlayDelayed set and Stop clears.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip() { }

        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float minDistance { get; set; } = 1f;
        [field: NonSerialized] public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class AudioListener : Behaviour { }
}
