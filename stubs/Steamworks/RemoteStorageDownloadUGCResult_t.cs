// Stand-in for Steamworks.NET's RemoteStorageDownloadUGCResult_t, the result of SteamRemoteStorage.UGCDownload (the Steam client is not here).
namespace Steamworks
{
    public partial struct RemoteStorageDownloadUGCResult_t
    {
        public EResult m_eResult;
        public UGCHandle_t m_hFile;
        public AppId_t m_nAppID;
        public int m_nSizeInBytes;
        public string m_pchFileName;
        public ulong m_ulSteamIDOwner;
    }
}
