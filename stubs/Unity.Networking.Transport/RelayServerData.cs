// Stand-in for Unity.Networking.Transport.Relay.RelayServerData, built from an allocation made by the
// local Relay stand-in (Unity Transport and Relay are not here).
using System;
using Unity.Services.Relay.Models;

namespace Unity.Networking.Transport.Relay
{
    public partial struct RelayServerData
    {
        internal Allocation m_HostAllocation;
        internal JoinAllocation m_JoinAllocation;
        internal string m_ConnectionType;

        public RelayServerData(Allocation allocation, string connectionType)
        {
            m_HostAllocation = allocation ?? throw new ArgumentNullException(nameof(allocation));
            m_JoinAllocation = null;
            m_ConnectionType = connectionType;
        }

        public RelayServerData(JoinAllocation allocation, string connectionType)
        {
            m_HostAllocation = null;
            m_JoinAllocation = allocation ?? throw new ArgumentNullException(nameof(allocation));
            m_ConnectionType = connectionType;
        }

        internal bool IsHost => m_HostAllocation != null;

        /// <summary>The host allocation that both sides of the relay meet at.</summary>
        internal Guid HostAllocationId => m_HostAllocation != null ? m_HostAllocation.AllocationId : m_JoinAllocation?.HostAllocationId ?? Guid.Empty;
    }
}
