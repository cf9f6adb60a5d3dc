// Stand-in for the PlayFab Party library's PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_CONFIGURATION (the native party library is not here).
using System;

namespace PartyCSharpSDK
{
    public partial class PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_CONFIGURATION
    {
        public PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_OPTIONS options { get; set; }
        public UInt16 port { get; set; }
    }
}
