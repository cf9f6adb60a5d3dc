// Stand-in for Unity.Networking.Transport.NetworkSettings (Unity Transport is not here).
using Unity.Networking.Transport.Relay;

namespace Unity.Networking.Transport
{
    public partial struct NetworkSettings
    {
        internal bool m_HasRelay;
        internal RelayServerData m_Relay;
    }
}
