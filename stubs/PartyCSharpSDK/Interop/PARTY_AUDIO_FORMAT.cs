// Stand-in for the PlayFab Party library's native-layout PARTY_AUDIO_FORMAT (the native party library is not here).
// Public, not internal as in the library, because the game's own interop structs live in another assembly.
using System;

namespace PartyCSharpSDK.Interop
{
    public partial struct PARTY_AUDIO_FORMAT
    {
        internal readonly UInt32 samplesPerSecond;
        internal readonly UInt32 channelMask;
        internal readonly UInt16 channelCount;
        internal readonly UInt16 bitsPerSample;
        // The library's sampleType field is left out: PARTY_AUDIO_SAMPLE_TYPE is declared in the game's code.
        internal readonly Byte interleaved;

        public PARTY_AUDIO_FORMAT(PartyCSharpSDK.PARTY_AUDIO_FORMAT publicObject)
        {
            if (publicObject == null)
                throw new ArgumentNullException(nameof(publicObject));

            this.samplesPerSecond = publicObject.SamplesPerSecond;
            this.channelMask = publicObject.ChannelMask;
            this.channelCount = publicObject.ChannelCount;
            this.bitsPerSample = publicObject.BitsPerSample;
            this.interleaved = Convert.ToByte(publicObject.Interleaved);
        }
    }
}
