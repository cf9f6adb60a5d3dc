// Stand-in for UnityEngine's AudioClip: keeps real interleaved sample data (the engine is not here).
using System;

namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        private float[] m_data = new float[0];
        private int m_samples;
        private int m_channels = 1;
        private int m_frequency = 44100;

        private AudioClip()
        {
        }

        /// <summary>Sample frames per channel.</summary>
        public int samples => m_samples;

        public int channels => m_channels;

        public int frequency => m_frequency;

        /// <summary>Length in seconds.</summary>
        public float length => m_frequency > 0 ? (float)m_samples / m_frequency : 0f;

        /// <summary>
        /// A lengthSamples of zero is accepted here and gives an empty clip, so GetData and SetData
        /// then return false. Unity refuses a length of zero.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (channels <= 0)
                throw new ArgumentException("An audio clip needs one channel or more.");
            if (frequency <= 0)
                throw new ArgumentException("An audio clip needs a positive sample rate.");
            if (lengthSamples < 0)
                throw new ArgumentException("An audio clip cannot have a negative number of samples.");
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_samples = lengthSamples;
            clip.m_channels = channels;
            clip.m_frequency = frequency;
            clip.m_data = new float[(long)lengthSamples * channels];
            return clip;
        }

        /// <summary>Fills <paramref name="data"/> with interleaved samples starting at frame <paramref name="offsetSamples"/>, wrapping round the clip's end.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || m_data.Length == 0)
                return false;
            long start = ((long)offsetSamples * m_channels) % m_data.Length;
            if (start < 0)
                start += m_data.Length;
            for (int i = 0; i < data.Length; i++)
                data[i] = m_data[(start + i) % m_data.Length];
            return true;
        }

        /// <summary>Writes interleaved samples from frame <paramref name="offsetSamples"/>, wrapping round the clip's end.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || m_data.Length == 0)
                return false;
            if (offsetSamples < 0 || offsetSamples >= m_samples)
                throw new ArgumentException("SetData: offset " + offsetSamples + " lies outside the clip.");
            long start = (long)offsetSamples * m_channels;
            for (int i = 0; i < data.Length; i++)
                m_data[(start + i) % m_data.Length] = data[i];
            return true;
        }
    }
}
