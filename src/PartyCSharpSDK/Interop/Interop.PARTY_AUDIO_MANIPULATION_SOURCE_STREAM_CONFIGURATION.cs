/*
 * Builds the interop form of the public source stream configuration: the audio format becomes its
 * interop struct and the buffer limit in milliseconds is copied unchanged.
 */
using System.Runtime.InteropServices.ComTypes;

namespace PartyCSharpSDK.Interop
{
    internal struct PARTY_AUDIO_MANIPULATION_SOURCE_STREAM_CONFIGURATION
    {
        internal readonly PARTY_AUDIO_FORMAT format;
        internal readonly uint maxTotalAudioBufferSizeInMilliseconds;

        internal PARTY_AUDIO_MANIPULATION_SOURCE_STREAM_CONFIGURATION(
            PartyCSharpSDK.PARTY_AUDIO_MANIPULATION_SOURCE_STREAM_CONFIGURATION publicObject)
        {
            this.format = new PARTY_AUDIO_FORMAT(publicObject.Format);
            this.maxTotalAudioBufferSizeInMilliseconds = publicObject.MaxTotalAudioBufferSizeInMilliseconds;
        }
    }
}
