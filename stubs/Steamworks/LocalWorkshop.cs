// Stand-in for the Steam Workshop back end: holds, in memory, only the items that the local user
// creates during this run (no canned content). Uploaded content and installs are plain folder copies
// under Application.persistentDataPath/SteamStandIn; nothing reaches the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
    internal static partial class LocalWorkshop
    {
        private const int ResultsPerPage = 50;
        private const int MaxTitleLength = 128;
        private const int MaxDescriptionLength = 8000;
        private const int MaxMetadataLength = 5000;
        private const long MaxPreviewBytes = 1024 * 1024;
        private const long MinPreviewBytes = 16;

        private struct Preview
        {
            public string urlOrVideoID;
            public string originalFileName;
            public EItemPreviewType type;
        }

        private sealed class Item
        {
            public SteamUGCDetails_t details;
            public List<string> tags = new List<string>();
            public string metadata = "";
            public List<Preview> previews = new List<Preview>();
            public string uploadedContent;
        }

        private sealed class Snapshot
        {
            public SteamUGCDetails_t details;
            public string[] tags;
            public string metadata;
            public Preview[] previews;
        }

        private enum QueryKind { Details, User, All }

        private sealed class Query
        {
            public QueryKind kind;
            public PublishedFileId_t[] ids;
            public AccountID_t account;
            public EUserUGCList list;
            public EUserUGCListSortOrder sortOrder;
            public EUGCQuery queryType;
            public uint page;
            public string searchText;
            public List<string[]> requiredTagGroups = new List<string[]>();
            public Snapshot[] results;
            public bool sent;
            public bool delivered;
            public bool released;
        }

        private enum PreviewOpKind { Add, Update, Remove }

        private struct PreviewOp
        {
            public PreviewOpKind kind;
            public uint index;
            public string value;
            public EItemPreviewType type;
        }

        private sealed class Update
        {
            public PublishedFileId_t id;
            public string title;
            public string description;
            public string metadata;
            public ERemoteStoragePublishedFileVisibility? visibility;
            public List<string> tags;
            public string content;
            public string preview;
            public List<PreviewOp> previewOps = new List<PreviewOp>();
            public bool submitted;
            public ulong bytes;
        }

        private struct Install
        {
            public string folder;
            public ulong size;
            public uint timestamp;
        }

        private static readonly object s_lock = new object();
        private static ulong s_nextId;
        private static ulong s_nextHandle = 1;
        private static long s_subscriptionCounter;
        private static readonly Dictionary<ulong, Item> s_items = new Dictionary<ulong, Item>();
        private static readonly Dictionary<ulong, long> s_subscribed = new Dictionary<ulong, long>();
        private static readonly HashSet<ulong> s_favorites = new HashSet<ulong>();
        private static readonly Dictionary<ulong, bool> s_votes = new Dictionary<ulong, bool>();
        private static readonly Dictionary<ulong, Install> s_installed = new Dictionary<ulong, Install>();
        private static readonly Dictionary<ulong, Query> s_queries = new Dictionary<ulong, Query>();
        private static readonly Dictionary<ulong, Update> s_updates = new Dictionary<ulong, Update>();
        private static readonly Dictionary<ulong, byte[]> s_files = new Dictionary<ulong, byte[]>();
        private static readonly Dictionary<ulong, string> s_fileNames = new Dictionary<ulong, string>();

        private static string Root => Path.Combine(UnityEngine.Application.persistentDataPath, "SteamStandIn");

        private static uint Now => (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private static ulong NextHandle() => s_nextHandle++;

        /// <summary>Ids start from the clock, so items of different runs never share an id.</summary>
        private static PublishedFileId_t NextItemId()
        {
            if (s_nextId == 0)
                s_nextId = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() * 1000ul;
            return new PublishedFileId_t(++s_nextId);
        }

        private static AppId_t App => LocalUser.AppID;

        // ---- items ----

        internal static SteamAPICall_t CreateItem(AppId_t consumerAppId, EWorkshopFileType fileType)
        {
            PublishedFileId_t id;
            lock (s_lock)
            {
                id = NextItemId();
                uint now = Now;
                s_items[id.m_PublishedFileId] = new Item
                {
                    details = new SteamUGCDetails_t
                    {
                        m_nPublishedFileId = id,
                        m_eResult = EResult.k_EResultOK,
                        m_eFileType = fileType,
                        m_nCreatorAppID = consumerAppId,
                        m_nConsumerAppID = consumerAppId,
                        m_rgchTitle = "",
                        m_rgchDescription = "",
                        m_ulSteamIDOwner = LocalUser.SteamID.m_SteamID,
                        m_rtimeCreated = now,
                        m_rtimeUpdated = now,
                        m_eVisibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate,
                        m_rgchTags = "",
                        m_hPreviewFile = UGCHandle_t.Invalid,
                    },
                };
            }

            // The legal-agreement flag is always false here. Steam sets it when the user has not
            // yet accepted the Workshop agreement.
            return CallbackDispatcher.Complete(new CreateItemResult_t
            {
                m_eResult = EResult.k_EResultOK,
                m_nPublishedFileId = id,
                m_bUserNeedsToAcceptWorkshopLegalAgreement = false,
            });
        }

        internal static SteamAPICall_t DeleteItem(PublishedFileId_t id)
        {
            EResult result;
            string uploaded = null;
            lock (s_lock)
            {
                ulong key = id.m_PublishedFileId;
                if (!s_items.TryGetValue(key, out Item item))
                {
                    result = EResult.k_EResultFileNotFound;
                }
                else if (item.details.m_ulSteamIDOwner != LocalUser.SteamID.m_SteamID)
                {
                    result = EResult.k_EResultAccessDenied;
                }
                else
                {
                    uploaded = item.uploadedContent;
                    s_items.Remove(key);
                    s_subscribed.Remove(key);
                    s_favorites.Remove(key);
                    s_votes.Remove(key);
                    s_installed.Remove(key);
                    result = EResult.k_EResultOK;
                }
            }

            if (uploaded != null)
                TryDeleteFolder(uploaded);

            return CallbackDispatcher.Complete(new DeleteItemResult_t { m_eResult = result, m_nPublishedFileId = id });
        }

        // ---- queries ----

        internal static UGCQueryHandle_t CreateDetailsQuery(PublishedFileId_t[] ids, uint count)
        {
            if (ids == null)
                return UGCQueryHandle_t.Invalid;

            int n = (int)Math.Min(count, (uint)ids.Length);
            return AddQuery(new Query { kind = QueryKind.Details, ids = ids.Take(n).ToArray() });
        }

        internal static UGCQueryHandle_t CreateUserQuery(AccountID_t account, EUserUGCList list, EUserUGCListSortOrder sortOrder, uint page)
        {
            return AddQuery(new Query { kind = QueryKind.User, account = account, list = list, sortOrder = sortOrder, page = Math.Max(1u, page) });
        }

        internal static UGCQueryHandle_t CreateAllQuery(EUGCQuery queryType, uint page)
        {
            return AddQuery(new Query { kind = QueryKind.All, queryType = queryType, page = Math.Max(1u, page) });
        }

        private static UGCQueryHandle_t AddQuery(Query query)
        {
            lock (s_lock)
            {
                ulong handle = NextHandle();
                s_queries[handle] = query;
                return new UGCQueryHandle_t(handle);
            }
        }

        private static Query OpenQuery(UGCQueryHandle_t handle)
        {
            return s_queries.TryGetValue(handle.m_UGCQueryHandle, out Query query) && !query.sent ? query : null;
        }

        internal static bool SetSearchText(UGCQueryHandle_t handle, string text)
        {
            lock (s_lock)
            {
                Query query = OpenQuery(handle);
                if (query == null || query.kind == QueryKind.Details)
                    return false;
                query.searchText = text;
                return true;
            }
        }

        internal static bool AddRequiredTagGroup(UGCQueryHandle_t handle, IList<string> tags)
        {
            lock (s_lock)
            {
                Query query = OpenQuery(handle);
                if (query == null || tags == null)
                    return false;
                query.requiredTagGroups.Add(tags.ToArray());
                return true;
            }
        }

        /// <summary>Options that change nothing here (caching, trend days, what to return).</summary>
        internal static bool AcceptQueryOption(UGCQueryHandle_t handle)
        {
            lock (s_lock)
                return OpenQuery(handle) != null;
        }

        internal static SteamAPICall_t SendQuery(UGCQueryHandle_t handle)
        {
            Query query;
            uint total;
            lock (s_lock)
            {
                query = OpenQuery(handle);
                if (query == null)
                    return SteamAPICall_t.Invalid;

                List<Item> matches = Match(query);
                total = (uint)matches.Count;

                if (query.kind != QueryKind.Details)
                    matches = matches.Skip((int)(query.page - 1) * ResultsPerPage).Take(ResultsPerPage).ToList();

                query.results = matches.Select(TakeSnapshot).ToArray();
                query.sent = true;
            }

            return CallbackDispatcher.Complete(new SteamUGCQueryCompleted_t
            {
                m_handle = handle,
                m_eResult = EResult.k_EResultOK,
                m_unNumResultsReturned = (uint)query.results.Length,
                m_unTotalMatchingResults = total,
                m_bCachedData = false,
            }, () =>
            {
                lock (s_lock)
                {
                    query.delivered = true;
                    if (query.released)
                        s_queries.Remove(handle.m_UGCQueryHandle);
                }
            });
        }

        private static List<Item> Match(Query query)
        {
            ulong me = LocalUser.SteamID.m_SteamID;
            IEnumerable<Item> found;

            switch (query.kind)
            {
                case QueryKind.Details:
                    // Ids this client does not know are dropped, so there can be fewer results
                    // than ids. Steam returns an entry for each id, each with its own m_eResult.
                    return query.ids
                        .Select(id => s_items.TryGetValue(id.m_PublishedFileId, out Item item) ? item : null)
                        .Where(item => item != null)
                        .ToList();

                case QueryKind.User:
                    // Lists of any other account come back empty here, where Steam would return
                    // that user's items.
                    if (query.account != LocalUser.SteamID.GetAccountID())
                        return new List<Item>();

                    found = s_items.Values.Where(item => InUserList(item, query.list, me));
                    found = Filter(found, query);
                    return SortUserList(found, query.sortOrder).ToList();

                default:
                    found = s_items.Values.Where(item =>
                        item.details.m_eVisibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);
                    found = Filter(found, query);
                    return SortAll(found, query.queryType).ToList();
            }
        }

        private static bool InUserList(Item item, EUserUGCList list, ulong me)
        {
            ulong key = item.details.m_nPublishedFileId.m_PublishedFileId;
            switch (list)
            {
                case EUserUGCList.k_EUserUGCList_Published:
                    return item.details.m_ulSteamIDOwner == me;
                case EUserUGCList.k_EUserUGCList_Subscribed:
                    return s_subscribed.ContainsKey(key);
                case EUserUGCList.k_EUserUGCList_Favorited:
                    return s_favorites.Contains(key);
                case EUserUGCList.k_EUserUGCList_VotedOn:
                    return s_votes.ContainsKey(key);
                case EUserUGCList.k_EUserUGCList_VotedUp:
                    return s_votes.TryGetValue(key, out bool up) && up;
                case EUserUGCList.k_EUserUGCList_VotedDown:
                    return s_votes.TryGetValue(key, out bool upVote) && !upVote;
                default:
                    return false;
            }
        }

        private static IEnumerable<Item> Filter(IEnumerable<Item> items, Query query)
        {
            if (!string.IsNullOrEmpty(query.searchText))
            {
                string text = query.searchText;
                items = items.Where(item =>
                    (item.details.m_rgchTitle ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                    || (item.details.m_rgchDescription ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            }

            foreach (string[] group in query.requiredTagGroups)
            {
                if (group.Length == 0)
                    continue;
                string[] required = group;
                items = items.Where(item => item.tags.Any(tag => required.Contains(tag, StringComparer.OrdinalIgnoreCase)));
            }

            return items;
        }

        private static IEnumerable<Item> SortUserList(IEnumerable<Item> items, EUserUGCListSortOrder order)
        {
            switch (order)
            {
                case EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderAsc:
                    return items.OrderBy(i => i.details.m_rtimeCreated).ThenBy(i => i.details.m_nPublishedFileId.m_PublishedFileId);
                case EUserUGCListSortOrder.k_EUserUGCListSortOrder_TitleAsc:
                    return items.OrderBy(i => i.details.m_rgchTitle ?? "", StringComparer.OrdinalIgnoreCase);
                case EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc:
                    return items.OrderByDescending(i => i.details.m_rtimeUpdated).ThenByDescending(i => i.details.m_nPublishedFileId.m_PublishedFileId);
                case EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc:
                    return items.OrderByDescending(i => s_subscribed.TryGetValue(i.details.m_nPublishedFileId.m_PublishedFileId, out long order) ? order : -1);
                case EUserUGCListSortOrder.k_EUserUGCListSortOrder_VoteScoreDesc:
                    return items.OrderByDescending(i => (long)i.details.m_unVotesUp - i.details.m_unVotesDown);
                default:
                    return items.OrderByDescending(i => i.details.m_rtimeCreated).ThenByDescending(i => i.details.m_nPublishedFileId.m_PublishedFileId);
            }
        }

        private static IEnumerable<Item> SortAll(IEnumerable<Item> items, EUGCQuery queryType)
        {
            switch (queryType)
            {
                // All three rank by up-votes alone here, then by newest. Down-votes and trend days
                // play no part.
                case EUGCQuery.k_EUGCQuery_RankedByVote:
                case EUGCQuery.k_EUGCQuery_RankedByVotesUp:
                case EUGCQuery.k_EUGCQuery_RankedByTrend:
                    return items.OrderByDescending(i => i.details.m_unVotesUp).ThenByDescending(i => i.details.m_rtimeCreated);
                default:
                    return items.OrderByDescending(i => i.details.m_rtimeCreated).ThenByDescending(i => i.details.m_nPublishedFileId.m_PublishedFileId);
            }
        }

        private static Snapshot TakeSnapshot(Item item)
        {
            SteamUGCDetails_t details = item.details;
            details.m_rgchTags = string.Join(",", item.tags);
            return new Snapshot
            {
                details = details,
                tags = item.tags.ToArray(),
                metadata = item.metadata ?? "",
                previews = item.previews.ToArray(),
            };
        }

        private static Snapshot GetResult(UGCQueryHandle_t handle, uint index)
        {
            if (!s_queries.TryGetValue(handle.m_UGCQueryHandle, out Query query) || query.results == null)
                return null;
            return index < query.results.Length ? query.results[index] : null;
        }

        internal static bool GetQueryResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t details)
        {
            lock (s_lock)
            {
                Snapshot snapshot = GetResult(handle, index);
                details = snapshot != null ? snapshot.details : default(SteamUGCDetails_t);
                return snapshot != null;
            }
        }

        internal static uint GetQueryNumTags(UGCQueryHandle_t handle, uint index)
        {
            lock (s_lock)
                return (uint)(GetResult(handle, index)?.tags.Length ?? 0);
        }

        internal static bool GetQueryTag(UGCQueryHandle_t handle, uint index, uint tagIndex, out string value)
        {
            lock (s_lock)
            {
                Snapshot snapshot = GetResult(handle, index);
                bool ok = snapshot != null && tagIndex < snapshot.tags.Length;
                value = ok ? snapshot.tags[tagIndex] : "";
                return ok;
            }
        }

        internal static bool GetQueryMetadata(UGCQueryHandle_t handle, uint index, out string metadata)
        {
            lock (s_lock)
            {
                Snapshot snapshot = GetResult(handle, index);
                metadata = snapshot?.metadata ?? "";
                return snapshot != null;
            }
        }

        internal static uint GetQueryNumAdditionalPreviews(UGCQueryHandle_t handle, uint index)
        {
            lock (s_lock)
                return (uint)(GetResult(handle, index)?.previews.Length ?? 0);
        }

        internal static bool GetQueryAdditionalPreview(UGCQueryHandle_t handle, uint index, uint previewIndex,
            out string urlOrVideoID, out string originalFileName, out EItemPreviewType type)
        {
            lock (s_lock)
            {
                Snapshot snapshot = GetResult(handle, index);
                bool ok = snapshot != null && previewIndex < snapshot.previews.Length;
                Preview preview = ok ? snapshot.previews[previewIndex] : default(Preview);
                urlOrVideoID = preview.urlOrVideoID ?? "";
                originalFileName = preview.originalFileName ?? "";
                type = preview.type;
                return ok;
            }
        }

        /// <summary>
        /// A query released while its answer is still on the way is kept until the answer has been
        /// handed to its CallResult, so the handler can still read the results.
        /// </summary>
        internal static bool ReleaseQuery(UGCQueryHandle_t handle)
        {
            lock (s_lock)
            {
                if (!s_queries.TryGetValue(handle.m_UGCQueryHandle, out Query query))
                    return false;

                if (query.sent && !query.delivered)
                    query.released = true;
                else
                    s_queries.Remove(handle.m_UGCQueryHandle);
                return true;
            }
        }

        // ---- item updates ----

        internal static UGCUpdateHandle_t StartItemUpdate(AppId_t consumerAppId, PublishedFileId_t id)
        {
            lock (s_lock)
            {
                ulong handle = NextHandle();
                // consumerAppId is ignored, and whether the item exists is not checked until
                // submit.
                s_updates[handle] = new Update { id = id };
                return new UGCUpdateHandle_t(handle);
            }
        }

        /// <summary>Applies a change to a pending (not yet submitted) update.</summary>
        private static bool Change(UGCUpdateHandle_t handle, Func<Update, bool> change)
        {
            lock (s_lock)
            {
                if (!s_updates.TryGetValue(handle.m_UGCUpdateHandle, out Update update) || update.submitted)
                    return false;
                return change(update);
            }
        }

        internal static bool SetTitle(UGCUpdateHandle_t handle, string title) =>
            Change(handle, u => { if (title == null || title.Length > MaxTitleLength) return false; u.title = title; return true; });

        internal static bool SetDescription(UGCUpdateHandle_t handle, string description) =>
            Change(handle, u => { if (description == null || description.Length > MaxDescriptionLength) return false; u.description = description; return true; });

        internal static bool SetMetadata(UGCUpdateHandle_t handle, string metadata) =>
            Change(handle, u => { if (metadata == null || metadata.Length > MaxMetadataLength) return false; u.metadata = metadata; return true; });

        internal static bool SetVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility visibility) =>
            Change(handle, u => { u.visibility = visibility; return true; });

        internal static bool SetTags(UGCUpdateHandle_t handle, IList<string> tags) =>
            Change(handle, u => { if (tags == null) return false; u.tags = tags.Where(t => !string.IsNullOrEmpty(t)).ToList(); return true; });

        internal static bool SetContent(UGCUpdateHandle_t handle, string folder) =>
            Change(handle, u => { if (string.IsNullOrEmpty(folder)) return false; u.content = folder; return true; });

        internal static bool SetPreview(UGCUpdateHandle_t handle, string file) =>
            Change(handle, u => { if (string.IsNullOrEmpty(file)) return false; u.preview = file; return true; });

        private static bool AddPreviewOp(UGCUpdateHandle_t handle, PreviewOpKind kind, uint index, string value, EItemPreviewType type) =>
            Change(handle, u => { u.previewOps.Add(new PreviewOp { kind = kind, index = index, value = value, type = type }); return true; });

        internal static bool AddPreviewFile(UGCUpdateHandle_t handle, string file, EItemPreviewType type) =>
            AddPreviewOp(handle, PreviewOpKind.Add, 0, file, type);

        internal static bool AddPreviewVideo(UGCUpdateHandle_t handle, string videoId) =>
            AddPreviewOp(handle, PreviewOpKind.Add, 0, videoId, EItemPreviewType.k_EItemPreviewType_YouTubeVideo);

        internal static bool UpdatePreviewFile(UGCUpdateHandle_t handle, uint index, string file) =>
            AddPreviewOp(handle, PreviewOpKind.Update, index, file, EItemPreviewType.k_EItemPreviewType_Image);

        internal static bool UpdatePreviewVideo(UGCUpdateHandle_t handle, uint index, string videoId) =>
            AddPreviewOp(handle, PreviewOpKind.Update, index, videoId, EItemPreviewType.k_EItemPreviewType_YouTubeVideo);

        internal static bool RemovePreview(UGCUpdateHandle_t handle, uint index) =>
            AddPreviewOp(handle, PreviewOpKind.Remove, index, null, EItemPreviewType.k_EItemPreviewType_Image);

        /// <summary>
        /// changeNote is ignored here, while Steam keeps it in the item's change history.
        /// </summary>
        internal static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string changeNote)
        {
            Update update;
            lock (s_lock)
            {
                if (!s_updates.TryGetValue(handle.m_UGCUpdateHandle, out update) || update.submitted)
                    return SteamAPICall_t.Invalid;
                update.submitted = true;
            }

            // Like the upload, the content is read in the background, after the call returns.
            return CallbackDispatcher.CompleteLater(() => new SubmitItemUpdateResult_t
            {
                m_eResult = Apply(update),
                m_bUserNeedsToAcceptWorkshopLegalAgreement = false,
                m_nPublishedFileId = update.id,
            }, () =>
            {
                lock (s_lock)
                    s_updates.Remove(handle.m_UGCUpdateHandle);
            });
        }

        /// <summary>
        /// A submitted update only ever reports CommittingChanges, with processed equal to total.
        /// Steam also passes through preparing and uploading stages with growing byte counts.
        /// </summary>
        internal static EItemUpdateStatus GetUpdateProgress(UGCUpdateHandle_t handle, out ulong processed, out ulong total)
        {
            lock (s_lock)
            {
                if (s_updates.TryGetValue(handle.m_UGCUpdateHandle, out Update update) && update.submitted)
                {
                    processed = update.bytes;
                    total = update.bytes;
                    return EItemUpdateStatus.k_EItemUpdateStatusCommittingChanges;
                }
            }

            processed = 0;
            total = 0;
            return EItemUpdateStatus.k_EItemUpdateStatusInvalid;
        }

        /// <summary>
        /// Checks the update the way the Workshop does (owner, content folder, preview size) and, when
        /// it passes, uploads a copy of the content and applies the changes to the item.
        /// </summary>
        private static EResult Apply(Update update)
        {
            ulong key = update.id.m_PublishedFileId;
            lock (s_lock)
            {
                if (!s_items.TryGetValue(key, out Item owned))
                    return EResult.k_EResultFileNotFound;
                if (owned.details.m_ulSteamIDOwner != LocalUser.SteamID.m_SteamID)
                    return EResult.k_EResultAccessDenied;
            }

            try
            {
                if (update.content != null && !Directory.Exists(update.content))
                    return EResult.k_EResultFileNotFound;

                byte[] previewBytes = null;
                if (update.preview != null)
                {
                    if (!File.Exists(update.preview))
                        return EResult.k_EResultFileNotFound;
                    long length = new FileInfo(update.preview).Length;
                    if (length < MinPreviewBytes)
                        return EResult.k_EResultInvalidParam;
                    if (length > MaxPreviewBytes)
                        return EResult.k_EResultLimitExceeded;
                    previewBytes = File.ReadAllBytes(update.preview);
                }

                foreach (PreviewOp op in update.previewOps)
                {
                    if (op.kind == PreviewOpKind.Remove || op.type != EItemPreviewType.k_EItemPreviewType_Image)
                        continue;
                    if (string.IsNullOrEmpty(op.value) || !File.Exists(op.value))
                        return EResult.k_EResultFileNotFound;
                    if (new FileInfo(op.value).Length > MaxPreviewBytes)
                        return EResult.k_EResultLimitExceeded;
                }

                string uploaded = null;
                ulong size = 0;
                if (update.content != null)
                {
                    uploaded = Path.Combine(Root, "ugc", key.ToString());
                    TryDeleteFolder(uploaded);
                    size = CopyFolder(update.content, uploaded);
                }

                lock (s_lock)
                {
                    if (!s_items.TryGetValue(key, out Item item))
                        return EResult.k_EResultFileNotFound;

                    update.bytes = size;

                    if (update.title != null)
                        item.details.m_rgchTitle = update.title;
                    if (update.description != null)
                        item.details.m_rgchDescription = update.description;
                    if (update.metadata != null)
                        item.metadata = update.metadata;
                    if (update.visibility.HasValue)
                        item.details.m_eVisibility = update.visibility.Value;
                    if (update.tags != null)
                        item.tags = update.tags;

                    if (uploaded != null)
                    {
                        item.uploadedContent = uploaded;
                        item.details.m_nFileSize = (int)Math.Min(size, int.MaxValue);
                    }

                    if (previewBytes != null)
                    {
                        UGCHandle_t file = new UGCHandle_t(NextHandle());
                        s_files[file.m_UGCHandle] = previewBytes;
                        s_fileNames[file.m_UGCHandle] = Path.GetFileName(update.preview);
                        item.details.m_hPreviewFile = file;
                    }

                    ApplyPreviewOps(item, update.previewOps);

                    uint now = Now;
                    item.details.m_rtimeUpdated = now > item.details.m_rtimeUpdated ? now : item.details.m_rtimeUpdated + 1;
                    item.details.m_rgchTags = string.Join(",", item.tags);
                }

                return EResult.k_EResultOK;
            }
            catch (UnauthorizedAccessException)
            {
                return EResult.k_EResultAccessDenied;
            }
            catch (IOException)
            {
                return EResult.k_EResultLockingFailed;
            }
        }

        /// <summary>Indices name the item's previews as they were before this update.</summary>
        private static void ApplyPreviewOps(Item item, List<PreviewOp> ops)
        {
            Preview?[] current = item.previews.Select(p => (Preview?)p).ToArray();
            List<Preview> added = new List<Preview>();

            foreach (PreviewOp op in ops)
            {
                Preview preview = new Preview
                {
                    urlOrVideoID = op.type == EItemPreviewType.k_EItemPreviewType_Image ? Path.GetFileName(op.value ?? "") : op.value,
                    originalFileName = op.type == EItemPreviewType.k_EItemPreviewType_Image ? Path.GetFileName(op.value ?? "") : "",
                    type = op.type,
                };

                switch (op.kind)
                {
                    case PreviewOpKind.Add:
                        added.Add(preview);
                        break;
                    case PreviewOpKind.Update:
                        if (op.index < current.Length && current[op.index].HasValue)
                            current[op.index] = preview;
                        break;
                    case PreviewOpKind.Remove:
                        if (op.index < current.Length)
                            current[op.index] = null;
                        break;
                }
            }

            item.previews = current.Where(p => p.HasValue).Select(p => p.Value).Concat(added).ToList();
        }

        // ---- subscriptions, favourites, votes ----

        internal static SteamAPICall_t Subscribe(PublishedFileId_t id)
        {
            EResult result;
            lock (s_lock)
            {
                if (s_items.ContainsKey(id.m_PublishedFileId))
                {
                    if (!s_subscribed.ContainsKey(id.m_PublishedFileId))
                        s_subscribed[id.m_PublishedFileId] = ++s_subscriptionCounter;
                    result = EResult.k_EResultOK;
                }
                else
                {
                    result = EResult.k_EResultFileNotFound;
                }
            }

            if (result == EResult.k_EResultOK)
                CallbackDispatcher.Post(new RemoteStoragePublishedFileSubscribed_t { m_nPublishedFileId = id, m_nAppID = App });

            return CallbackDispatcher.Complete(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = result, m_nPublishedFileId = id });
        }

        internal static SteamAPICall_t Unsubscribe(PublishedFileId_t id)
        {
            EResult result;
            lock (s_lock)
            {
                bool known = s_items.ContainsKey(id.m_PublishedFileId);
                bool removed = s_subscribed.Remove(id.m_PublishedFileId);
                result = known || removed ? EResult.k_EResultOK : EResult.k_EResultFileNotFound;
            }

            // No RemoteStoragePublishedFileUnsubscribed_t is posted here, unlike Steam, which
            // posts one when an item is unsubscribed.
            return CallbackDispatcher.Complete(new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = result, m_nPublishedFileId = id });
        }

        internal static uint GetNumSubscribed()
        {
            lock (s_lock)
                return (uint)s_subscribed.Count;
        }

        internal static uint GetSubscribed(PublishedFileId_t[] ids, uint max)
        {
            if (ids == null)
                return 0;

            lock (s_lock)
            {
                uint n = 0;
                foreach (ulong key in s_subscribed.OrderBy(pair => pair.Value).Select(pair => pair.Key))
                {
                    if (n >= max || n >= ids.Length)
                        break;
                    ids[n++] = new PublishedFileId_t(key);
                }
                return n;
            }
        }

        internal static SteamAPICall_t SetFavorite(PublishedFileId_t id, bool add)
        {
            lock (s_lock)
            {
                if (add)
                    s_favorites.Add(id.m_PublishedFileId);
                else
                    s_favorites.Remove(id.m_PublishedFileId);
            }

            return CallbackDispatcher.Complete(new UserFavoriteItemsListChanged_t
            {
                m_nPublishedFileId = id,
                m_eResult = EResult.k_EResultOK,
                m_bWasAddRequest = add,
            });
        }

        internal static SteamAPICall_t SetVote(PublishedFileId_t id, bool voteUp)
        {
            lock (s_lock)
            {
                ulong key = id.m_PublishedFileId;
                bool hadVote = s_votes.TryGetValue(key, out bool previous);
                s_votes[key] = voteUp;

                if (s_items.TryGetValue(key, out Item item))
                {
                    if (hadVote)
                    {
                        if (previous)
                            item.details.m_unVotesUp--;
                        else
                            item.details.m_unVotesDown--;
                    }
                    if (voteUp)
                        item.details.m_unVotesUp++;
                    else
                        item.details.m_unVotesDown++;
                }
            }

            return CallbackDispatcher.Complete(new SetUserItemVoteResult_t
            {
                m_nPublishedFileId = id,
                m_eResult = EResult.k_EResultOK,
                m_bVoteUp = voteUp,
            });
        }

        internal static SteamAPICall_t GetVote(PublishedFileId_t id)
        {
            bool hasVote;
            bool up;
            lock (s_lock)
                hasVote = s_votes.TryGetValue(id.m_PublishedFileId, out up);

            // m_bVoteSkipped is always false here, while Steam reports a skipped vote.
            return CallbackDispatcher.Complete(new GetUserItemVoteResult_t
            {
                m_nPublishedFileId = id,
                m_eResult = EResult.k_EResultOK,
                m_bVotedUp = hasVote && up,
                m_bVotedDown = hasVote && !up,
                m_bVoteSkipped = false,
            });
        }

        // ---- installs ----

        internal static uint GetItemState(PublishedFileId_t id)
        {
            // Only Subscribed, Installed and NeedsUpdate are ever set. Steam also reports
            // downloading and download-pending states.
            lock (s_lock)
            {
                ulong key = id.m_PublishedFileId;
                EItemState state = EItemState.k_EItemStateNone;
                if (s_subscribed.ContainsKey(key))
                    state |= EItemState.k_EItemStateSubscribed;
                if (s_installed.TryGetValue(key, out Install install))
                {
                    state |= EItemState.k_EItemStateInstalled;
                    if (s_items.TryGetValue(key, out Item item) && item.details.m_rtimeUpdated != install.timestamp)
                        state |= EItemState.k_EItemStateNeedsUpdate;
                }
                return (uint)state;
            }
        }

        /// <summary>
        /// folderSize is ignored and the whole path is returned. Steam cuts the folder path to that
        /// buffer size.
        /// </summary>
        internal static bool GetInstallInfo(PublishedFileId_t id, out ulong sizeOnDisk, out string folder, uint folderSize, out uint timeStamp)
        {
            lock (s_lock)
            {
                if (s_installed.TryGetValue(id.m_PublishedFileId, out Install install))
                {
                    sizeOnDisk = install.size;
                    folder = install.folder;
                    timeStamp = install.timestamp;
                    return true;
                }
            }

            sizeOnDisk = 0;
            folder = "";
            timeStamp = 0;
            return false;
        }

        /// <summary>
        /// Copies the item's uploaded content into the install folder straight away, then posts the
        /// download and install callbacks. Items this client does not know cannot be downloaded.
        /// </summary>
        internal static bool Download(PublishedFileId_t id)
        {
            ulong key = id.m_PublishedFileId;
            string source;
            uint timestamp;
            lock (s_lock)
            {
                if (!s_items.TryGetValue(key, out Item item))
                    return false;
                source = item.uploadedContent;
                timestamp = item.details.m_rtimeUpdated;
            }

            EResult result = EResult.k_EResultOK;
            if (source == null || !Directory.Exists(source))
            {
                result = EResult.k_EResultFileNotFound;
            }
            else
            {
                try
                {
                    string target = Path.Combine(Root, "workshop", "content", App.m_AppId.ToString(), key.ToString());
                    TryDeleteFolder(target);
                    ulong size = CopyFolder(source, target);
                    lock (s_lock)
                        s_installed[key] = new Install { folder = target, size = size, timestamp = timestamp };
                }
                catch (IOException)
                {
                    result = EResult.k_EResultFail;
                }
                catch (UnauthorizedAccessException)
                {
                    result = EResult.k_EResultAccessDenied;
                }
            }

            CallbackDispatcher.Post(new DownloadItemResult_t { m_unAppID = App, m_nPublishedFileId = id, m_eResult = result });
            if (result == EResult.k_EResultOK)
                CallbackDispatcher.Post(new ItemInstalled_t { m_unAppID = App, m_nPublishedFileId = id });
            return true;
        }

        // ---- UGC files (preview images) ----

        internal static SteamAPICall_t Download(UGCHandle_t file)
        {
            if (file == UGCHandle_t.Invalid)
                return SteamAPICall_t.Invalid;

            RemoteStorageDownloadUGCResult_t result;
            lock (s_lock)
            {
                if (s_files.TryGetValue(file.m_UGCHandle, out byte[] data))
                {
                    ulong owner = s_items.Values.Where(i => i.details.m_hPreviewFile == file)
                        .Select(i => i.details.m_ulSteamIDOwner).FirstOrDefault();
                    result = new RemoteStorageDownloadUGCResult_t
                    {
                        m_eResult = EResult.k_EResultOK,
                        m_hFile = file,
                        m_nAppID = App,
                        m_nSizeInBytes = data.Length,
                        m_pchFileName = s_fileNames.TryGetValue(file.m_UGCHandle, out string name) ? name : "",
                        m_ulSteamIDOwner = owner,
                    };
                }
                else
                {
                    result = new RemoteStorageDownloadUGCResult_t
                    {
                        m_eResult = EResult.k_EResultFileNotFound,
                        m_hFile = file,
                        m_nAppID = App,
                        m_pchFileName = "",
                    };
                }
            }

            return CallbackDispatcher.Complete(result);
        }

        internal static int Read(UGCHandle_t file, byte[] buffer, int count, uint offset)
        {
            if (buffer == null || count <= 0)
                return 0;

            lock (s_lock)
            {
                if (!s_files.TryGetValue(file.m_UGCHandle, out byte[] data) || offset >= data.Length)
                    return 0;

                int n = Math.Min(Math.Min(count, buffer.Length), data.Length - (int)offset);
                Array.Copy(data, (int)offset, buffer, 0, n);
                return n;
            }
        }

        // ---- folders ----

        private static ulong CopyFolder(string source, string target)
        {
            ulong size = 0;
            Directory.CreateDirectory(target);
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(target, Path.GetRelativePath(source, dir)));
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string destination = Path.Combine(target, Path.GetRelativePath(source, file));
                File.Copy(file, destination, true);
                size += (ulong)new FileInfo(destination).Length;
            }
            return size;
        }

        private static void TryDeleteFolder(string folder)
        {
            try
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
