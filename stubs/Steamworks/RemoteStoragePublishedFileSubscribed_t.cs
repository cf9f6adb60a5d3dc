// Stand-in for Steamworks.NET's RemoteStoragePublishedFileSubscribed_t, the callback posted when the user subscribes to an item (the Steam client is not here).
namespace Steamworks
{
    public partial struct RemoteStoragePublishedFileSubscribed_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public AppId_t m_nAppID;
    }
}
