// Stand-in for the PlayFab Party library's PARTY_AUDIO_MANIPULATION_SOURCE_STREAM_CONFIGURATION (the native party library is not here).
using System;

namespace PartyCSharpSDK
{
    public partial class PARTY_AUDIO_MANIPULATION_SOURCE_STREAM_CONFIGURATION
    {
        public PARTY_AUDIO_FORMAT Format { get; set; }
        public UInt32 MaxTotalAudioBufferSizeInMilliseconds { get; set; }
    }
}
