// Stand-in for Steamworks.NET's SetUserItemVoteResult_t, the result of SteamUGC.SetUserItemVote (the Steam client is not here).
namespace Steamworks
{
    public partial struct SetUserItemVoteResult_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public bool m_bVoteUp;
    }
}
