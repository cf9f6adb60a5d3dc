// Stand-in for Unity.Services.Relay.Models.JoinAllocation, a player's allocation joined through a join code made on this machine.
using System;

namespace Unity.Services.Relay.Models
{
    public partial class JoinAllocation
    {
        public Guid AllocationId { get; }

        /// <summary>The host allocation this join code belongs to.</summary>
        internal Guid HostAllocationId { get; }

        internal JoinAllocation(Guid allocationId, Guid hostAllocationId)
        {
            AllocationId = allocationId;
            HostAllocationId = hostAllocationId;
        }
    }
}
