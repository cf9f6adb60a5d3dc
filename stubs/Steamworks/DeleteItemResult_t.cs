// Stand-in for Steamworks.NET's DeleteItemResult_t, the result of SteamUGC.DeleteItem (the Steam client is not here).
namespace Steamworks
{
    public partial struct DeleteItemResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }
}
