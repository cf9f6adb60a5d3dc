// Stand-in for Unity.Networking.Transport.NetworkEndPoint (Unity Transport is not here).
using System.Net;

namespace Unity.Networking.Transport
{
    public partial struct NetworkEndPoint
    {
        internal IPAddress m_Address;
        internal ushort m_Port;

        public static NetworkEndPoint AnyIpv4 => new NetworkEndPoint { m_Address = IPAddress.Any, m_Port = 0 };

        public ushort Port => m_Port;

        public override string ToString() => (m_Address ?? IPAddress.Any) + ":" + m_Port;
    }
}
