// Stand-in for Steamworks.NET's SteamRemoteStorage UGC file calls (the Steam client is not here).
namespace Steamworks
{
    public static partial class SteamRemoteStorage
    {
        public static SteamAPICall_t UGCDownload(UGCHandle_t hContent, uint unPriority)
        {
            return LocalWorkshop.Download(hContent);
        }

        public static int UGCRead(UGCHandle_t hContent, byte[] pvData, int cubDataToRead, uint cOffset, EUGCReadAction eAction)
        {
            return LocalWorkshop.Read(hContent, pvData, cubDataToRead, cOffset);
        }
    }
}
