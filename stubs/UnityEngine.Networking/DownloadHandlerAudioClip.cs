// Stand-in for UnityEngine.Networking's DownloadHandlerAudioClip (the engine is not here).
using System;
using System.IO;
using System.Text;
using NLayer;
using NVorbis;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Decodes the received sound file into a clip with its samples. WAV files (integer PCM of
    /// 8, 16, 24 or 32 bits, or 32/64-bit float) are decoded here, OGG Vorbis through NVorbis and
    /// MP3 through NLayer; other formats have no decoder in the stand-in and fail as a
    /// data-processing error. With AudioType.UNKNOWN the format is guessed from the file's header.
    /// </summary>
    public partial class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string m_Url;
        private readonly AudioType m_AudioType;
        private AudioClip m_AudioClip;

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            m_Url = url;
            m_AudioType = audioType;
        }

        public AudioClip audioClip
        {
            get { return m_AudioClip; }
        }

        internal override bool ReceiveContent(byte[] bytes, out string error)
        {
            base.ReceiveContent(bytes, out error);
            AudioType type = m_AudioType == AudioType.UNKNOWN ? GuessType(bytes) : m_AudioType;
            if (type != AudioType.WAV && type != AudioType.OGGVORBIS && type != AudioType.MPEG)
            {
                error = "Audio format " + m_AudioType + " cannot be decoded here";
                return false;
            }
            try
            {
                switch (type)
                {
                    case AudioType.OGGVORBIS: m_AudioClip = DecodeOgg(bytes); break;
                    case AudioType.MPEG: m_AudioClip = DecodeMp3(bytes); break;
                    default: m_AudioClip = DecodeWav(bytes); break;
                }
                return true;
            }
            catch (Exception e)
            {
                error = "Error decoding audio: " + e.Message;
                return false;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            DownloadHandlerAudioClip handler = www.downloadHandler as DownloadHandlerAudioClip;
            if (handler == null)
            {
                throw new InvalidOperationException("The request has no audio clip download handler.");
            }
            return handler.audioClip;
        }

        private static bool HasTag(byte[] bytes, int offset, string tag)
        {
            if (bytes == null || bytes.Length < offset + tag.Length)
            {
                return false;
            }
            return Encoding.ASCII.GetString(bytes, offset, tag.Length) == tag;
        }

        private static AudioType GuessType(byte[] bytes)
        {
            if (HasTag(bytes, 0, "RIFF"))
            {
                return AudioType.WAV;
            }
            if (HasTag(bytes, 0, "OggS"))
            {
                return AudioType.OGGVORBIS;
            }
            if (HasTag(bytes, 0, "ID3") || (bytes != null && bytes.Length >= 2 && bytes[0] == 0xFF && (bytes[1] & 0xE0) == 0xE0))
            {
                return AudioType.MPEG;
            }
            return AudioType.UNKNOWN;
        }

        private static AudioClip DecodeOgg(byte[] bytes)
        {
            using (VorbisReader reader = new VorbisReader(new MemoryStream(bytes), true))
            {
                return ReadAll(reader.ReadSamples, reader.Channels, reader.SampleRate);
            }
        }

        private static AudioClip DecodeMp3(byte[] bytes)
        {
            using (MpegFile mpeg = new MpegFile(new MemoryStream(bytes)))
            {
                return ReadAll(mpeg.ReadSamples, mpeg.Channels, mpeg.SampleRate);
            }
        }

        /// <summary>Reads interleaved float samples until the decoder runs dry and puts them in a clip.</summary>
        private static AudioClip ReadAll(Func<float[], int, int, int> read, int channels, int frequency)
        {
            if (channels <= 0 || frequency <= 0)
            {
                throw new InvalidDataException("no audio stream found");
            }
            float[] samples = new float[channels * 65536];
            int count = 0;
            while (true)
            {
                if (samples.Length - count < channels * 4096)
                {
                    Array.Resize(ref samples, samples.Length * 2);
                }
                int want = (samples.Length - count) / channels * channels;
                int got = read(samples, count, want);
                if (got <= 0)
                {
                    break;
                }
                count += got;
            }

            int frames = count / channels;
            if (frames == 0)
            {
                throw new InvalidDataException("no audio samples decoded");
            }
            Array.Resize(ref samples, frames * channels);
            AudioClip clip = AudioClip.Create("", frames, channels, frequency, false);
            clip.SetData(samples, 0);
            return clip;
        }

        private static AudioClip DecodeWav(byte[] bytes)
        {
            if (!HasTag(bytes, 0, "RIFF") || !HasTag(bytes, 8, "WAVE"))
            {
                throw new InvalidDataException("not a RIFF/WAVE file");
            }

            int format = 0, channels = 0, frequency = 0, bits = 0;
            int dataOffset = -1, dataLength = 0;
            int pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                int body = pos + 8;
                if (size < 0 || body + size > bytes.Length)
                {
                    size = bytes.Length - body;
                }
                if (id == "fmt ")
                {
                    format = BitConverter.ToUInt16(bytes, body);
                    channels = BitConverter.ToUInt16(bytes, body + 2);
                    frequency = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToUInt16(bytes, body + 14);
                    if (format == 0xFFFE && size >= 26)
                    {
                        // Extensible format: the sub-format's first two bytes give the real format.
                        format = BitConverter.ToUInt16(bytes, body + 24);
                    }
                }
                else if (id == "data")
                {
                    dataOffset = body;
                    dataLength = size;
                }
                pos = body + size + (size & 1);
            }

            if (channels <= 0 || frequency <= 0 || dataOffset < 0)
            {
                throw new InvalidDataException("missing fmt or data chunk");
            }
            bool isFloat = format == 3;
            if (!isFloat && format != 1)
            {
                throw new InvalidDataException("unsupported WAV encoding " + format);
            }
            int bytesPerSample = bits / 8;
            if (bytesPerSample <= 0 || (isFloat && bits != 32 && bits != 64) || (!isFloat && bits > 32))
            {
                throw new InvalidDataException("unsupported sample size " + bits);
            }

            int sampleCount = dataLength / bytesPerSample;
            int frames = sampleCount / channels;
            float[] samples = new float[frames * channels];
            for (int i = 0; i < samples.Length; i++)
            {
                int p = dataOffset + i * bytesPerSample;
                float v;
                if (isFloat)
                {
                    v = bits == 32 ? BitConverter.ToSingle(bytes, p) : (float)BitConverter.ToDouble(bytes, p);
                }
                else
                {
                    switch (bits)
                    {
                        case 8: v = (bytes[p] - 128) / 128f; break;
                        case 16: v = BitConverter.ToInt16(bytes, p) / 32768f; break;
                        case 24: v = ((bytes[p] << 8 | bytes[p + 1] << 16 | bytes[p + 2] << 24) >> 8) / 8388608f; break;
                        default: v = BitConverter.ToInt32(bytes, p) / 2147483648f; break;
                    }
                }
                samples[i] = v;
            }

            AudioClip clip = AudioClip.Create("", frames, channels, frequency, false);
            clip.SetData(samples, 0);
            return clip;
        }
    }
}
