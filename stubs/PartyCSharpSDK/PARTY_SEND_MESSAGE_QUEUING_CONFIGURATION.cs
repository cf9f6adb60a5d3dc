// Stand-in for the PlayFab Party library's PARTY_SEND_MESSAGE_QUEUING_CONFIGURATION (the native party library is not here).
using System;

namespace PartyCSharpSDK
{
    public partial class PARTY_SEND_MESSAGE_QUEUING_CONFIGURATION
    {
        public SByte Priority { get; set; }
        public UInt32 IdentityForCancelFilters { get; set; }
        public UInt32 TimeoutInMilliseconds { get; set; }
    }
}
