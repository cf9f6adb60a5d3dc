// Stand-in for Steamworks.NET's ItemInstalled_t, the callback posted when a workshop item is installed (the Steam client is not here).
namespace Steamworks
{
    public partial struct ItemInstalled_t
    {
        public AppId_t m_unAppID;
        public PublishedFileId_t m_nPublishedFileId;
    }
}
