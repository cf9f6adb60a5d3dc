/*
 * Copies the public UDP socket bind options and port into the interop struct field by field, with
 * no conversion of either value.
 */
using System.Runtime.InteropServices.ComTypes;

namespace PartyCSharpSDK.Interop
{
    internal struct PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_CONFIGURATION
    {
        internal readonly PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_OPTIONS options;
        internal readonly ushort port;

        internal PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_CONFIGURATION(
            PartyCSharpSDK.PARTY_LOCAL_UDP_SOCKET_BIND_ADDRESS_CONFIGURATION publicObject)
        {
            this.options = publicObject.options;
            this.port = publicObject.port;
        }
    }
}
