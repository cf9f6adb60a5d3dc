// Stand-in for UnityEngine's AudioSource: keeps its settings; Play/Stop only set isPlaying, nothing is heard (the engine is not here).
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed partial class AudioSource : Behaviour
    {
        private bool m_playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float panStereo { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>Playback position in seconds; it does not advance here.</summary>
        public float time { get; set; }

        public bool isPlaying => m_playing && clip != null;

        public void Play()
        {
            m_playing = true;
        }

        public void Stop()
        {
            m_playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
