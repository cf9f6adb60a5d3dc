// Stand-in for Steamworks.NET's SteamUGCQueryCompleted_t, the result of SteamUGC.SendQueryUGCRequest (the Steam client is not here).
namespace Steamworks
{
    public partial struct SteamUGCQueryCompleted_t
    {
        public UGCQueryHandle_t m_handle;
        public EResult m_eResult;
        public uint m_unNumResultsReturned;
        public uint m_unTotalMatchingResults;
        public bool m_bCachedData;
    }
}
