// Stand-in for Steamworks.NET's RemoteStorageUnsubscribePublishedFileResult_t, the result of SteamUGC.UnsubscribeItem (the Steam client is not here).
namespace Steamworks
{
    public partial struct RemoteStorageUnsubscribePublishedFileResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }
}
