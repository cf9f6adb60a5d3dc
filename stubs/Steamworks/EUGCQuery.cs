// Stand-in for Steamworks.NET's EUGCQuery enum (the Steam client is not here).
namespace Steamworks
{
    public enum EUGCQuery
    {
        k_EUGCQuery_RankedByVote = 0,
        k_EUGCQuery_RankedByPublicationDate = 1,
        k_EUGCQuery_RankedByTrend = 3,
        k_EUGCQuery_RankedByVotesUp = 10,
        k_EUGCQuery_RankedByTotalUniqueSubscriptions = 12,
        k_EUGCQuery_RankedByTotalPlaytime = 14,
        k_EUGCQuery_RankedByLifetimePlaytimeSessions = 18,
    }
}
