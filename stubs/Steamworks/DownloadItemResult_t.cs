// Stand-in for Steamworks.NET's DownloadItemResult_t, the callback posted when SteamUGC.DownloadItem finishes (the Steam client is not here).
namespace Steamworks
{
    public partial struct DownloadItemResult_t
    {
        public AppId_t m_unAppID;
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
    }
}
