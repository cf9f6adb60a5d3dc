/*
 * Copies the public send-message queuing settings (priority, cancel filter identity and timeout in
 * milliseconds) into the interop struct unchanged.
 */
using System.Runtime.InteropServices.ComTypes;

namespace PartyCSharpSDK.Interop
{
    internal struct PARTY_SEND_MESSAGE_QUEUING_CONFIGURATION
    {
        internal readonly sbyte priority;
        internal readonly uint identityForCancelFilters;
        internal readonly uint timeoutInMilliseconds;

        internal PARTY_SEND_MESSAGE_QUEUING_CONFIGURATION(
            PartyCSharpSDK.PARTY_SEND_MESSAGE_QUEUING_CONFIGURATION publicObject)
        {
            this.priority = publicObject.Priority;
            this.identityForCancelFilters = publicObject.IdentityForCancelFilters;
            this.timeoutInMilliseconds = publicObject.TimeoutInMilliseconds;
        }
    }
}
