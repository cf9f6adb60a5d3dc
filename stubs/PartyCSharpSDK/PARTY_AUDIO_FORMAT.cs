// Stand-in for the PlayFab Party library's PARTY_AUDIO_FORMAT (the native party library is not here).
using System;

namespace PartyCSharpSDK
{
    /// <summary>The library's SampleType member is left out: its enum, PARTY_AUDIO_SAMPLE_TYPE, is declared in the game's code.</summary>
    public partial class PARTY_AUDIO_FORMAT
    {
        public UInt32 SamplesPerSecond { get; set; }
        public UInt32 ChannelMask { get; set; }
        public UInt16 ChannelCount { get; set; }
        public UInt16 BitsPerSample { get; set; }
        public Boolean Interleaved { get; set; }
    }
}
