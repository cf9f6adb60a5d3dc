// Stand-in for Steamworks.NET's UserFavoriteItemsListChanged_t, the result of SteamUGC.AddItemToFavorites / RemoveItemFromFavorites (the Steam client is not here).
namespace Steamworks
{
    public partial struct UserFavoriteItemsListChanged_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public bool m_bWasAddRequest;
    }
}
