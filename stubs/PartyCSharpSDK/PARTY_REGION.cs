// Stand-in for the PlayFab Party library's PARTY_REGION (the native party library is not here).
using System;

namespace PartyCSharpSDK
{
    public partial class PARTY_REGION
    {
        public string RegionName { get; set; }
        public UInt32 RoundTripLatencyInMilliseconds { get; set; }
    }
}
