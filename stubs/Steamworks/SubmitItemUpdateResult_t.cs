// Stand-in for Steamworks.NET's SubmitItemUpdateResult_t, the result of SteamUGC.SubmitItemUpdate (the Steam client is not here).
namespace Steamworks
{
    public partial struct SubmitItemUpdateResult_t
    {
        public EResult m_eResult;
        public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
        public PublishedFileId_t m_nPublishedFileId;
    }
}
