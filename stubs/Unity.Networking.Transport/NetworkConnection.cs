// Stand-in for Unity.Networking.Transport.NetworkConnection, a connection id inside one NetworkDriver (Unity Transport is not here).
using System;

namespace Unity.Networking.Transport
{
    public partial struct NetworkConnection : IEquatable<NetworkConnection>
    {
        internal int m_NetworkId;
        internal int m_NetworkVersion;

        internal NetworkConnection(int id, int version)
        {
            m_NetworkId = id;
            m_NetworkVersion = version;
        }

        public int InternalId => m_NetworkId;

        /// <summary>True for any connection handed out by a driver; only the default value is not created.</summary>
        public bool IsCreated => m_NetworkVersion != 0;

        public NetworkEvent.Type PopEvent(NetworkDriver driver, out DataStreamReader stream)
        {
            return driver.PopEventForConnection(this, out stream);
        }

        public static bool operator ==(NetworkConnection lhs, NetworkConnection rhs)
        {
            return lhs.m_NetworkId == rhs.m_NetworkId && lhs.m_NetworkVersion == rhs.m_NetworkVersion;
        }

        public static bool operator !=(NetworkConnection lhs, NetworkConnection rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object o) => o is NetworkConnection other && this == other;

        public bool Equals(NetworkConnection o) => this == o;

        public override int GetHashCode() => (m_NetworkId << 8) ^ m_NetworkVersion;
    }
}
