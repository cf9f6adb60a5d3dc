// Stand-in for the PlayFab Party library's PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_OPTIONS enum (the native party library is not here).
using System;

namespace PartyCSharpSDK
{
    [Flags]
    public enum PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_OPTIONS : UInt32
    {
        PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_OPTIONS_NONE = 0x0,
        PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_OPTIONS_EXCLUDE_GAME_CORE_PREFERRED_UDP_MULTIPLAYER_PORT = 0x1,
    }
}
