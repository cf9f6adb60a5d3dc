// Stand-in for Steamworks.NET's SteamUGC (the Workshop): answers from the in-memory LocalWorkshop.
using System.Collections.Generic;

namespace Steamworks
{
    public static partial class SteamUGC
    {
        // ---- queries ----

        public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            // Matching type and both app ids are dropped; Steam filters results by them.
            return LocalWorkshop.CreateUserQuery(unAccountID, eListType, eSortOrder, unPage);
        }

        public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            // Matching type and both app ids are dropped here, unlike Steam.
            return LocalWorkshop.CreateAllQuery(eQueryType, unPage);
        }

        public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
        {
            return LocalWorkshop.CreateDetailsQuery(pvecPublishedFileID, unNumPublishedFileIDs);
        }

        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
        {
            return LocalWorkshop.SendQuery(handle);
        }

        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            return LocalWorkshop.GetQueryResult(handle, index, out pDetails);
        }

        public static uint GetQueryUGCNumTags(UGCQueryHandle_t handle, uint index)
        {
            return LocalWorkshop.GetQueryNumTags(handle, index);
        }

        public static bool GetQueryUGCTagDisplayName(UGCQueryHandle_t handle, uint index, uint indexTag, out string pchValue, uint cchValueSize)
        {
            // The buffer size is ignored, so a tag is never truncated as Steam would.
            return LocalWorkshop.GetQueryTag(handle, index, indexTag, out pchValue);
        }

        public static bool GetQueryUGCMetadata(UGCQueryHandle_t handle, uint index, out string pchMetadata, uint cchMetadatasize)
        {
            // The buffer size is ignored; Steam truncates metadata to it.
            return LocalWorkshop.GetQueryMetadata(handle, index, out pchMetadata);
        }

        public static uint GetQueryUGCNumAdditionalPreviews(UGCQueryHandle_t handle, uint index)
        {
            return LocalWorkshop.GetQueryNumAdditionalPreviews(handle, index);
        }

        public static bool GetQueryUGCAdditionalPreview(UGCQueryHandle_t handle, uint index, uint previewIndex, out string pchURLOrVideoID, uint cchURLSize, out string pchOriginalFileName, uint cchOriginalFileNameSize, out EItemPreviewType pPreviewType)
        {
            return LocalWorkshop.GetQueryAdditionalPreview(handle, index, previewIndex, out pchURLOrVideoID, out pchOriginalFileName, out pPreviewType);
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle)
        {
            return LocalWorkshop.ReleaseQuery(handle);
        }

        public static bool AddRequiredTagGroup(UGCQueryHandle_t handle, IList<string> pTagGroups)
        {
            return LocalWorkshop.AddRequiredTagGroup(handle, pTagGroups);
        }

        public static bool SetSearchText(UGCQueryHandle_t handle, string pSearchText)
        {
            return LocalWorkshop.SetSearchText(handle, pSearchText);
        }

        public static bool SetAllowCachedResponse(UGCQueryHandle_t handle, uint unMaxAgeSeconds)
        {
            // This and the four setters below drop their value; only the handle is passed on.
            return LocalWorkshop.AcceptQueryOption(handle);
        }

        public static bool SetReturnMetadata(UGCQueryHandle_t handle, bool bReturnMetadata)
        {
            return LocalWorkshop.AcceptQueryOption(handle);
        }

        public static bool SetReturnOnlyIDs(UGCQueryHandle_t handle, bool bReturnOnlyIDs)
        {
            return LocalWorkshop.AcceptQueryOption(handle);
        }

        public static bool SetReturnAdditionalPreviews(UGCQueryHandle_t handle, bool bReturnAdditionalPreviews)
        {
            return LocalWorkshop.AcceptQueryOption(handle);
        }

        public static bool SetRankedByTrendDays(UGCQueryHandle_t handle, uint unDays)
        {
            return LocalWorkshop.AcceptQueryOption(handle);
        }

        // ---- creating and updating items ----

        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            return LocalWorkshop.CreateItem(nConsumerAppId, eFileType);
        }

        public static SteamAPICall_t DeleteItem(PublishedFileId_t nPublishedFileID)
        {
            return LocalWorkshop.DeleteItem(nPublishedFileID);
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            return LocalWorkshop.StartItemUpdate(nConsumerAppId, nPublishedFileID);
        }

        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle)
        {
            return LocalWorkshop.SetTitle(handle, pchTitle);
        }

        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription)
        {
            return LocalWorkshop.SetDescription(handle, pchDescription);
        }

        /// <summary>The stand-in keeps one language: titles and descriptions are not split by language.</summary>
        public static bool SetItemUpdateLanguage(UGCUpdateHandle_t handle, string pchLanguage)
        {
            // The handle is not checked: any non-empty language succeeds.
            return !string.IsNullOrEmpty(pchLanguage);
        }

        public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData)
        {
            return LocalWorkshop.SetMetadata(handle, pchMetaData);
        }

        public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility)
        {
            return LocalWorkshop.SetVisibility(handle, eVisibility);
        }

        public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags, bool bAllowAdminTags = false)
        {
            // bAllowAdminTags is dropped; only the tag list is passed on.
            return LocalWorkshop.SetTags(updateHandle, pTags);
        }

        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder)
        {
            return LocalWorkshop.SetContent(handle, pszContentFolder);
        }

        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile)
        {
            return LocalWorkshop.SetPreview(handle, pszPreviewFile);
        }

        public static bool AddItemPreviewFile(UGCUpdateHandle_t handle, string pszPreviewFile, EItemPreviewType type)
        {
            return LocalWorkshop.AddPreviewFile(handle, pszPreviewFile, type);
        }

        public static bool AddItemPreviewVideo(UGCUpdateHandle_t handle, string pszVideoID)
        {
            return LocalWorkshop.AddPreviewVideo(handle, pszVideoID);
        }

        public static bool UpdateItemPreviewFile(UGCUpdateHandle_t handle, uint index, string pszPreviewFile)
        {
            return LocalWorkshop.UpdatePreviewFile(handle, index, pszPreviewFile);
        }

        public static bool UpdateItemPreviewVideo(UGCUpdateHandle_t handle, uint index, string pszVideoID)
        {
            return LocalWorkshop.UpdatePreviewVideo(handle, index, pszVideoID);
        }

        public static bool RemoveItemPreview(UGCUpdateHandle_t handle, uint index)
        {
            return LocalWorkshop.RemovePreview(handle, index);
        }

        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            return LocalWorkshop.SubmitItemUpdate(handle, pchChangeNote);
        }

        public static EItemUpdateStatus GetItemUpdateProgress(UGCUpdateHandle_t handle, out ulong punBytesProcessed, out ulong punBytesTotal)
        {
            return LocalWorkshop.GetUpdateProgress(handle, out punBytesProcessed, out punBytesTotal);
        }

        // ---- subscriptions, favourites, votes ----

        public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            return LocalWorkshop.Subscribe(nPublishedFileID);
        }

        public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            return LocalWorkshop.Unsubscribe(nPublishedFileID);
        }

        public static uint GetNumSubscribedItems()
        {
            return LocalWorkshop.GetNumSubscribed();
        }

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            return LocalWorkshop.GetSubscribed(pvecPublishedFileID, cMaxEntries);
        }

        public static SteamAPICall_t AddItemToFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
        {
            // nAppId is dropped; only the file id is passed on.
            return LocalWorkshop.SetFavorite(nPublishedFileID, true);
        }

        public static SteamAPICall_t RemoveItemFromFavorites(AppId_t nAppId, PublishedFileId_t nPublishedFileID)
        {
            return LocalWorkshop.SetFavorite(nPublishedFileID, false);
        }

        public static SteamAPICall_t SetUserItemVote(PublishedFileId_t nPublishedFileID, bool bVoteUp)
        {
            return LocalWorkshop.SetVote(nPublishedFileID, bVoteUp);
        }

        public static SteamAPICall_t GetUserItemVote(PublishedFileId_t nPublishedFileID)
        {
            return LocalWorkshop.GetVote(nPublishedFileID);
        }

        // ---- installs ----

        public static uint GetItemState(PublishedFileId_t nPublishedFileID)
        {
            return LocalWorkshop.GetItemState(nPublishedFileID);
        }

        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            return LocalWorkshop.GetInstallInfo(nPublishedFileID, out punSizeOnDisk, out pchFolder, cchFolderSize, out punTimeStamp);
        }

        /// <summary>Downloads finish at once here, so there is never a download in progress to report.</summary>
        public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
        {
            punBytesDownloaded = 0;
            punBytesTotal = 0;
            return false;
        }

        public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority)
        {
            // bHighPriority is dropped here.
            return LocalWorkshop.Download(nPublishedFileID);
        }
    }
}
