// Stand-in for Steamworks.NET's CreateItemResult_t, the result of SteamUGC.CreateItem (the Steam client is not here).
namespace Steamworks
{
    public partial struct CreateItemResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
        public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
    }
}
