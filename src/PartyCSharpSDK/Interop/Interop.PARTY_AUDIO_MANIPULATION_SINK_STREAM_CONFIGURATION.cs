/*
 * Converts the public sink stream configuration into its interop struct, turning the nested audio
 * format into its own interop form.
 */
using System.Runtime.InteropServices.ComTypes;

namespace PartyCSharpSDK.Interop
{
    internal struct PARTY_AUDIO_MANIPULATION_SINK_STREAM_CONFIGURATION
    {
        internal readonly PARTY_AUDIO_FORMAT format;

        internal PARTY_AUDIO_MANIPULATION_SINK_STREAM_CONFIGURATION(
            PartyCSharpSDK.PARTY_AUDIO_MANIPULATION_SINK_STREAM_CONFIGURATION publicObject)
        {
            this.format = new PARTY_AUDIO_FORMAT(publicObject.Format);
        }
    }
}
