// Stand-in for Unity.Services.Relay.RelayService: allocations and join codes are made and looked up
// inside this process, so only players of the same process can join (Unity's online services are not here).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Relay.Models;

namespace Unity.Services.Relay
{
    public static partial class RelayService
    {
        private static readonly LocalRelayService s_instance = new LocalRelayService();

        public static IRelayService Instance => s_instance;

        private sealed partial class LocalRelayService : IRelayService
        {
            private const string CodeCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            private const string LocalRegion = "local";

            private readonly object m_lock = new object();
            private readonly Dictionary<Guid, Allocation> m_allocations = new Dictionary<Guid, Allocation>();
            private readonly Dictionary<string, Guid> m_joinCodes = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
            private readonly Random m_random = new Random();

            public Task<Allocation> CreateAllocationAsync(int maxConnections, string region = null)
            {
                RequireSignIn();
                if (maxConnections < 1)
                    return Task.FromException<Allocation>(new RelayServiceException(400, "maxConnections must be at least 1."));

                Allocation allocation = new Allocation(Guid.NewGuid(), region ?? LocalRegion, maxConnections);
                lock (m_lock)
                    m_allocations[allocation.AllocationId] = allocation;
                return Task.FromResult(allocation);
            }

            public Task<string> GetJoinCodeAsync(Guid allocationId)
            {
                RequireSignIn();
                lock (m_lock)
                {
                    if (!m_allocations.ContainsKey(allocationId))
                        return Task.FromException<string>(new RelayServiceException(404, "Allocation not found."));

                    foreach (KeyValuePair<string, Guid> pair in m_joinCodes)
                    {
                        if (pair.Value == allocationId)
                            return Task.FromResult(pair.Key);
                    }

                    string code;
                    do
                    {
                        char[] chars = new char[6];
                        for (int i = 0; i < chars.Length; i++)
                            chars[i] = CodeCharacters[m_random.Next(CodeCharacters.Length)];
                        code = new string(chars);
                    }
                    while (m_joinCodes.ContainsKey(code));

                    m_joinCodes[code] = allocationId;
                    return Task.FromResult(code);
                }
            }

            public Task<JoinAllocation> JoinAllocationAsync(string joinCode)
            {
                RequireSignIn();
                lock (m_lock)
                {
                    if (string.IsNullOrEmpty(joinCode) || !m_joinCodes.TryGetValue(joinCode.Trim(), out Guid hostAllocationId))
                        return Task.FromException<JoinAllocation>(new RelayServiceException(404, "Join code not found."));

                    return Task.FromResult(new JoinAllocation(Guid.NewGuid(), hostAllocationId));
                }
            }

            private static void RequireSignIn()
            {
                // This throws at the call, before any task exists. Other errors here come back as
                // faulted tasks, and the public service's async methods also report errors only
                // when the task is awaited.
                if (!AuthenticationService.Instance.IsSignedIn)
                    throw new RelayServiceException(401, "The player is not signed in.");
            }
        }
    }
}
