// Stand-in for Steamworks.NET's SteamUGCDetails_t, the details of one workshop item (the Steam client is not here).
namespace Steamworks
{
    public partial struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public EWorkshopFileType m_eFileType;
        public AppId_t m_nCreatorAppID;
        public AppId_t m_nConsumerAppID;
        public string m_rgchTitle;
        public string m_rgchDescription;
        public ulong m_ulSteamIDOwner;
        public uint m_rtimeCreated;
        public uint m_rtimeUpdated;
        public ERemoteStoragePublishedFileVisibility m_eVisibility;
        public bool m_bAcceptedForUse;
        public string m_rgchTags;
        public UGCHandle_t m_hPreviewFile;
        public int m_nFileSize;
        public uint m_unVotesUp;
        public uint m_unVotesDown;
    }
}
