// Stand-in for Steamworks.NET's RemoteStorageSubscribePublishedFileResult_t, the result of SteamUGC.SubscribeItem (the Steam client is not here).
namespace Steamworks
{
    public partial struct RemoteStorageSubscribePublishedFileResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }
}
