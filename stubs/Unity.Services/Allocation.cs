// Stand-in for Unity.Services.Relay.Models.Allocation, a host's relay allocation made on this machine.
using System;

namespace Unity.Services.Relay.Models
{
    public partial class Allocation
    {
        public Guid AllocationId { get; }

        public string Region { get; }

        internal int MaxConnections { get; }

        internal Allocation(Guid allocationId, string region, int maxConnections)
        {
            AllocationId = allocationId;
            Region = region;
            MaxConnections = maxConnections;
        }
    }
}
