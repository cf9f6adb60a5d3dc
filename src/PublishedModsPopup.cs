/*
 * Lists the current Steam user's published Workshop items for this app in pages of five and
 * matches each one to a locally installed mod by published file id. From each row the user can
 * open a linked mod in the editor, download a missing one and copy it into the mod folder, or view
 * it in the Steam overlay. The constructor loads local mod data synchronously and then sends a
 * Workshop query. The query result and the local loader both call LinkWorkshopAndLocalData, which
 * does nothing until both finished flags are set. Visible pages are mapped onto Steam's 50-result
 * query pages, and the popup requeries Steam only when navigation crosses into another 50-item
 * block.
 */
using System;
using System.Collections.Generic;
using ImGuiNET;
using Steamworks;
using System.IO;
using UnityEngine;

public class PublishedModsPopup : EditorPopup
{
    public PublishedModsPopup()
    {
        m_title = "\uF7D9  Your Published Mods";

        // The popup size is a fraction of the reference resolution; with a 1920×1080 reference,
        // 0.5×0.8 gives 960×864.
        m_popupSize = m_relativePopupSize * EditorSystem.Instance.m_referenceResolution;
        // Each page button takes a third of the popup width, leaving the middle third for the page
        // label.
        m_pageButtonSize = new Vector2(m_popupSize.x / 3, m_pageButtonsHeight);

        // Two buttons are stacked beside each preview image, so each is half the image height
        // minus half the item spacing; with 4 px spacing, 62 + 4 + 62 fills the 128 px image.
        m_buttonSize = new Vector2(m_buttonWidth, m_imageSize.y / 2 - m_spacing.y / 2);

        // Both Steam handlers are created before LoadWorkshopModData, because that call binds its
        // API call to CallResult_SteamAllUGCQuery.
        CallResult_SteamAllUGCQuery = CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamUGCAllQuery);
        Callback_DownloadItemResult = Callback<DownloadItemResult_t>.Create(OnDownloadItemResult);

        // Local loading finishes synchronously and sets its flag, so the link step actually runs
        // when the Steam query result arrives.
        LoadLocallyInstalledModData();
        LoadWorkshopModData();
    }

    #region Helper Members

    readonly List<PublishedModEntry> m_publishedModEntries = new();
    SteamUGCDetails_t[] m_publishedModDetails = new SteamUGCDetails_t[50]; // "Page" of 50 items from cache.
    List<LocallyInstalledModData> m_locallyInstalledMods = new();

    // Ugc handle stuff
    private CallResult<SteamUGCQueryCompleted_t> CallResult_SteamAllUGCQuery;
    private readonly Callback<DownloadItemResult_t> Callback_DownloadItemResult;
    private bool m_isFinishedLoadingWorkshopData = false;
    private bool m_isFinishedLoadingLocalData = false;
    /// <summary>
    /// m_pageIndex is the zero-based visible page, and m_maxPageIndex comes from the total result
    /// count. m_currentSteamPage is the one-based Steam query page now held in
    /// m_publishedModEntries.
    /// </summary>
    private int m_pageIndex = 0;
    private int m_maxPageIndex;
    private int m_resultsPerVisiblePage = 5;
    private uint m_currentSteamPage = 1;

    // Popup layout
    protected Vector2 m_relativePopupSize = new Vector2(0.5f, 0.8f);
    protected Vector2 m_popupSize = new Vector2(1200, 968);
    /// <summary>
    /// The width is 128 × 16/9, so previews keep a 16:9 shape at 128 px high.
    /// </summary>
    private Vector2 m_imageSize = new Vector2(227.5555555555f * 1f, 128f) * 1f;
    /// <summary>
    /// Spacing is read once, at construction, from the ImGui style active at that moment.
    /// </summary>
    private readonly Vector2 m_spacing = ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing);
    private readonly float m_pageButtonsHeight = 32f;
    private float m_buttonWidth = 200f;
    private Vector2 m_buttonSize;
    private Vector2 m_pageButtonSize;

    // Disable buttons while performing operations to avoid race conditions
    private PublishedFileId_t m_inProgressDownloadFileId;
    private bool m_disableAllButtons = false;

    #endregion
    #region Steam Page index

    /// <summary>
    /// Converts a visible page into the one-based 50-result Steam page that holds it. Page index 9
    /// gives 45/50 = 0, so page 1; page index 10 gives 50/50 = 1, so page 2.
    /// </summary>
    uint GetSteamPage(int pageIndex)
    {
        int _ret = (pageIndex * m_resultsPerVisiblePage) / (int)50;
        return (uint)(1 + _ret);
    }
    /// <summary>
    /// Moving forward past the last page wraps back to page 0.
    /// </summary>
    void IncrementPageIndex()
    {
        if (m_pageIndex < m_maxPageIndex)
        {
            m_pageIndex++;
        }
        else
        {
            m_pageIndex = 0;
        }

        UpdateSteamDataIfRequired();
    }
    /// <summary>
    /// Moving back from page 0 wraps to the last page.
    /// </summary>
    void DecrementPageIndex()
    {
        if (m_pageIndex > 0)
        {
            m_pageIndex--;
        }
        else
        {
            m_pageIndex = m_maxPageIndex;
        }

        UpdateSteamDataIfRequired();
    }
    /// <summary>
    /// Requeries only when the new visible page lies in another 50-item block. LoadWorkshopModData
    /// clears the entries at once, so the list stays empty until the callback refills it.
    /// </summary>
    void UpdateSteamDataIfRequired()
    {
        uint newPage = GetSteamPage(m_pageIndex);
        if (newPage != m_currentSteamPage)
        {
            LoadWorkshopModData(newPage);
            m_currentSteamPage = newPage;
        }
    }

    #endregion
    #region Mod Query

    /// <summary>
    /// Sets each Workshop entry's local install path from the local mod with the same published
    /// file id. It runs from both load paths and acts only once both flags are true. After a later
    /// requery, both flags are still true, so it relinks immediately.
    /// </summary>
    void LinkWorkshopAndLocalData()
    {
        // Check if both operations have finished
        if (m_isFinishedLoadingWorkshopData && m_isFinishedLoadingLocalData)
        {
            foreach (PublishedModEntry mod in m_publishedModEntries)
            {
                // When nothing matches, Find returns a default struct whose id is zero. That
                // equals PublishedFileId_t.Invalid, so the check below skips unmatched entries.
                LocallyInstalledModData modData = m_locallyInstalledMods.Find(t => t.PublishFileId == mod.GetDetails().m_nPublishedFileId);
                if (modData.PublishFileId != PublishedFileId_t.Invalid)
                {
                    mod.SetLocalInstallPath(modData.FullPath);
                }
            }
        }
    }
    /// <summary>
    /// Reads Data/Meta.json for each mod the manager lists and records the metadata, the folder
    /// path and the Workshop id read from the folder. Mods whose metadata fails to load are logged
    /// and left out. It then sets the local flag and tries to link.
    /// </summary>
    void LoadLocallyInstalledModData()
    {
        EditorAvailableModManager manager = EditorSystem.Instance.GetAvailableModManager();

        for (int i = 0; i < manager.GetAvailableModCount(); i++)
        {
            ModMetaData metaData;
            if (ModDataReaderWriter.LoadObjectFromJson<ModMetaData>(Path.Combine(EditorSystem.ModFolder, manager.GetAvailableMods()[i].ModFolderName, "Data", "Meta.json"), out metaData) == ModLoadResult.Success)
            {
                string path = Path.Combine(EditorSystem.ModFolder, manager.GetAvailableMods()[i].ModFolderName);

                PublishedFileId_t publishFileId = GetLocalModPublishedFileId(path);

                LocallyInstalledModData modData = new(metaData, path, publishFileId);
                m_locallyInstalledMods.Add(modData);
            }
            else
            {
                Debug.LogError("Failed loading mod data");
            }
        }

        m_isFinishedLoadingLocalData = true;
        LinkWorkshopAndLocalData();
    }

    /// <summary>
    /// Reads Data/WorkshopItem.json in the mod folder and wraps its publishedFileId field as a
    /// Steam file id. The load result is not checked.
    /// </summary>
    PublishedFileId_t GetLocalModPublishedFileId(string modFolderPath)
    {
        modFolderPath = Path.Combine(modFolderPath, "Data", "WorkshopItem.json");
        ModDataReaderWriter.LoadObjectFromJson(modFolderPath, out ModWorkshopItem workshopData);

        return new PublishedFileId_t(workshopData.publishedFileId);
    }
    /// <summary>
    /// Clears the current entries and queries Steam for the user's published items for this app,
    /// newest first, on the one-based result page given.
    /// </summary>
    void LoadWorkshopModData(uint page = 1)
    {
        m_publishedModEntries.Clear();

        UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(
                SteamUser.GetSteamID().GetAccountID(),
                EUserUGCList.k_EUserUGCList_Published,
                EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items,
                EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderDesc,
                SteamUtils.GetAppID(),
                SteamUtils.GetAppID(),
                page
            );

        SteamAPICall_t apiCall = SteamUGC.SendQueryUGCRequest(handle);
        CallResult_SteamAllUGCQuery.Set(apiCall);
    }

    /// <summary>
    /// On success, rebuilds the details array and the entries from the returned results and
    /// recomputes the page count. The query handle is released and the Workshop flag is set whether
    /// the query succeeded or failed, so a failure leaves an empty list rather than a stuck load.
    /// </summary>
    public void OnSteamUGCAllQuery(SteamUGCQueryCompleted_t result, bool bIOFailure)
    {
        if (result.m_eResult == EResult.k_EResultOK)
        {
            m_publishedModDetails = new SteamUGCDetails_t[50];

            // The page count comes from the total matching results, not just this 50-item batch.
            // For example, 12 results give ceil(12/5) = 3 pages, so the max index is 2. Zero
            // results clamp to index 0.
            int maxPagesFromResults = Mathf.CeilToInt((float)result.m_unTotalMatchingResults / m_resultsPerVisiblePage);
            m_maxPageIndex = Mathf.Max(0, maxPagesFromResults - 1);

            // Steam returns at most 50 results per query page, so i stays within the 50-slot
            // array.
            for (uint i = 0; i < result.m_unNumResultsReturned; i++)
            {
                if (SteamUGC.GetQueryUGCResult(result.m_handle, i, out m_publishedModDetails[i]))
                {
                    string tagsString = "";
                    uint numTags = SteamUGC.GetQueryUGCNumTags(result.m_handle, i);
                    for (uint j = 0; j < numTags; j++)
                    {
                        SteamUGC.GetQueryUGCTagDisplayName(result.m_handle, i, j, out string tagValue, 1024);
                        // Joins tag display names with commas and no spaces, so tags A and B
                        // become "A,B"; this replaces the raw tag field.
                        tagsString += (j == 0 ? "" : ",") + tagValue;
                    }
                    m_publishedModDetails[i].m_rgchTags = tagsString;

                    m_publishedModEntries.Add(new(m_publishedModDetails[i]));
                }
            }
        }
        else
        {
            Debug.LogError($"Steam returned an error retrieving UGC data: {result.m_eResult}");
        }

        SteamUGC.ReleaseQueryUGCRequest(result.m_handle);

        m_isFinishedLoadingWorkshopData = true;
        LinkWorkshopAndLocalData();
    }
    /// <summary>
    /// Steam raises this for every item download, so results for other apps and other files are
    /// ignored. Clearing the tracked id first stops the row showing "Downloading". On success, the
    /// files are copied from Steam's install folder, and that copy re-enables the buttons. On
    /// failure, a notice is shown and the buttons are re-enabled here.
    /// </summary>
    private void OnDownloadItemResult(DownloadItemResult_t result)
    {
        if (result.m_unAppID != SteamUtils.GetAppID())
        {
            return;
        }

        if (result.m_nPublishedFileId == m_inProgressDownloadFileId)
        {
            m_inProgressDownloadFileId = PublishedFileId_t.Invalid;

            if (result.m_eResult == EResult.k_EResultOK)
            {
                ulong sizeOnDisk;
                string folder;
                uint timestamp;

                SteamUGC.GetItemInstallInfo(result.m_nPublishedFileId, out sizeOnDisk, out folder, 256, out timestamp);

                CopyWorkshopModToLocalModFolder(folder);
            }
            else
            {
                EditorPopupManager.AddPopup(new YesNoPopup("Failed to download item",
                    $"Failed to download item. Steam returned an error of {result.m_eResult}",
                yesNoEvent:
                    (int _) =>
                    {

                    },
                options:
                    new string[] { "Ok" }));
                m_disableAllButtons = false;
            }
        }
    }

    /// <summary>
    /// Copies a downloaded item into the mod folder under the name given by GetModName. Any
    /// IOException, which includes a missing source directory and a file that already exists at the
    /// target, produces the help popup. Either way, the mod list and local data are reloaded and
    /// the buttons are re-enabled.
    /// </summary>
    void CopyWorkshopModToLocalModFolder(string workshopModPath)
    {
        string modName = GetModName(workshopModPath);
        try
        {
            CopyDirectory(workshopModPath, Path.Combine(EditorSystem.ModFolder, modName), true);
        }
        catch (IOException)
        {
            EditorPopupManager.AddPopup(new YesNoPopup("Failed to copy downloaded mod files to mod editor",
                "An error occured while copying the downloaded mod files to the editor's mod folder." +
                        "\nThis may be due to existing files in the target folder." +
                        "\n\nTo fix this, try the following:" +
                        "\n - Remove all files from the folder: " + Path.Combine(EditorSystem.ModFolder, modName) +
                        "\n - Close any other programs that are accessing that folder.",
                yesNoEvent:
                    (int result) =>
                    {

                    },
                options:
                    new string[] { "Ok" }));
        }

        // Reload the mod list so the newly installed mod is shows in the list.
        EditorSystem.Instance.GetAvailableModManager().ReadListOfAvailableMods(EditorSystem.ModFolder);
        // Rereading local mods relinks entries, so a copied mod's row switches to "Open in mod
        // editor".
        LoadLocallyInstalledModData();

        m_disableAllButtons = false;
    }

    /// <summary>
    /// Copies files and, when recursive, subfolders. FileInfo.CopyTo is called without overwrite,
    /// so any existing target file throws an IOException.
    /// </summary>
    private static void CopyDirectory(string sourceDir, string destinationDir, bool recursive) {
        var dir = new DirectoryInfo(sourceDir);
        if (!dir.Exists)
            throw new DirectoryNotFoundException(
                "Source directory not found: " + dir.FullName);

        // Subfolders are listed before the destination is created, so a destination inside the
        // source is not copied into itself.
        DirectoryInfo[] dirs = dir.GetDirectories();
        Directory.CreateDirectory(destinationDir);

        foreach (FileInfo file in dir.GetFiles())
        {
            string targetFilePath = Path.Combine(destinationDir, file.Name);
            file.CopyTo(targetFilePath);
        }

        if (recursive)
        {
            foreach (DirectoryInfo subDir in dirs)
            {
                string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                CopyDirectory(subDir.FullName, newDestinationDir, true);
            }
        }
    }

    /// <summary>
    /// Chooses the destination folder name: the metadata Name if it resolves to a direct child path
    /// of the mod folder, otherwise the last segment of the download path. The download path is
    /// absolute, so Path.Combine discards the mod folder and reads Meta.json from the download
    /// itself.
    /// </summary>
    string GetModName(string modRootPath)
    {
        if (ModDataReaderWriter.LoadObjectFromJson<ModMetaData>(Path.Combine(EditorSystem.ModFolder, modRootPath, "Data",  "Meta.json"), out ModMetaData metaData) == ModLoadResult.Success)
        {
            if (IsFolderInsideModFolder(metaData.Name))
            {
                return metaData.Name;
            }
            Debug.LogError("Mod name does not resolve to a folder inside the mod folder.");
            return Path.GetFileName(modRootPath);
        }
        Debug.LogError("Failed to load mod metadata.");
        return Path.GetFileName(modRootPath);
    }

    /// <summary>
    /// Resolves the name against the mod folder and accepts it only if the full path starts with
    /// the folder plus a separator and is longer than that prefix. With base /mods, "A" gives
    /// /mods/A and is accepted. "../x" gives /x and "." gives /mods, and both are rejected. Empty
    /// names and any exception from path resolution also return false; an empty mod folder means
    /// the current directory.
    /// </summary>
    private static bool IsFolderInsideModFolder(string folderName)
    {
        if (string.IsNullOrEmpty(folderName))
        {
            return false;
        }
        try
        {
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(EditorSystem.ModFolder) ? "." : EditorSystem.ModFolder);
            string target = Path.GetFullPath(Path.Combine(baseDir, folderName));
            string basePrefix = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return target.StartsWith(basePrefix, StringComparison.Ordinal) && target.Length > basePrefix.Length;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Counts as downloaded only when Steam reports the item installed and not flagged as needing
    /// an update.
    /// </summary>
    bool IsItemDownloadedFromWorkshop(PublishedModEntry mod)
    {
        EItemState itemState = (EItemState)SteamUGC.GetItemState(mod.GetDetails().m_nPublishedFileId);
        return itemState.HasFlag(EItemState.k_EItemStateInstalled) && !itemState.HasFlag(EItemState.k_EItemStateNeedsUpdate);
    }

    #endregion
    #region Drawing

    void DrawPublishedModEntry(int index)
    {
        PublishedModEntry mod = m_publishedModEntries[index];

        // A non-empty path is set only by LinkWorkshopAndLocalData, so "installed" means a local
        // mod carries this item's id.
        bool isInstalledLocally = (mod.GetLocalInstallPath() != null && mod.GetLocalInstallPath() != "");
        bool isDownloaded = IsItemDownloadedFromWorkshop(mod);

        Vector2 originalScreenPos = ImGui.GetCursorPos();
        Vector2 offset = Vector2.right * (m_spacing.x + m_imageSize.x);

        // Image and preview text
        ImGui.Image(mod.GetPreviewPtr(), m_imageSize);
        ImGui.ImGuiSetCursorPos(originalScreenPos + offset);
        ImGui.SetWindowFontScale(1.25f);
        ImGui.Text(mod.GetDetails().m_rgchTitle);
        ImGui.SetWindowFontScale(1f);
        ImGui.ImGuiSetCursorPos(originalScreenPos + offset + Vector2.up * 32f);
        ImGui.Text(mod.GetModTypeString());
        ImGui.ImGuiSetCursorPos(originalScreenPos + offset + Vector2.up * 64f);
        ImGui.Text($"Tags: {mod.GetTagsFormatted()}");
        ImGui.ImGuiSetCursorPos(originalScreenPos + offset + Vector2.up * 96f);
        ImGui.Text($"Status: {(isInstalledLocally ? "Installed" : isDownloaded ? "Downloaded, not installed" : "Not installed")}");

        // The button column starts one button width from the content's right edge, level with the
        // top of the image.
        ImGui.ImGuiSetCursorPos(new Vector2(ImGui.GetWindowContentRegionWidth() - m_buttonWidth, originalScreenPos.y));
        if (isInstalledLocally)
        {
            if (ImGui.Button("\uF07B Open in mod editor", m_buttonSize))
            {
                LoadModIntoEditor(mod.GetLocalInstallPath());
            }
        }
        else if (m_inProgressDownloadFileId != PublishedFileId_t.Invalid && m_inProgressDownloadFileId == mod.GetDetails().m_nPublishedFileId)
        {
            ImGui.Button("\uF019 Downloading\nplease wait...", m_buttonSize);
        }
        else if (ImGui.Button("\uF019 Install to mod editor", m_buttonSize))
        {
            // Buttons are disabled only if Steam accepts the download request; the high-priority
            // flag is passed as true. OnDownloadItemResult clears this state.
            if (SteamUGC.DownloadItem(mod.GetDetails().m_nPublishedFileId, true))
            {
                m_disableAllButtons = true;
                m_inProgressDownloadFileId = mod.GetDetails().m_nPublishedFileId;
            }
            else
            {
                Debug.LogError("Failed to begin download");
            }
        }
        ImGui.ImGuiSetCursorPos(new Vector2(ImGui.GetWindowContentRegionWidth() - m_buttonWidth, originalScreenPos.y + m_buttonSize.y + m_spacing.y));
        if (ImGui.Button("\uF7D9 View in Workshop", m_buttonSize))
        {
            string address = "steam://url/CommunityFilePage/";
            PublishedFileId_t fileID = mod.GetDetails().m_nPublishedFileId;

            SteamFriends.ActivateGameOverlayToWebPage(address + fileID.ToString(), EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
        }
        // Separator
        ImGui.ImGuiSetCursorPos(new Vector2(originalScreenPos.x, originalScreenPos.y + m_imageSize.y + m_spacing.y));
        ImGui.Separator();
        
    }

    /// <summary>
    /// Entries hold only one 50-item Steam block, so the visible page's offset is taken modulo 50.
    /// Page index 11 gives 55 % 50 = 5, so entries 5 to 9 are drawn. Drawing stops early when the
    /// block has fewer entries.
    /// </summary>
    void DrawModList()
    {
        int startIndex = (m_pageIndex * m_resultsPerVisiblePage) % 50;
        for (int i = startIndex; i < startIndex + m_resultsPerVisiblePage; i++)
        {
            if (i >= m_publishedModEntries.Count)
            {
                return;
            }

            // Every row has the same button labels, so the row index is pushed as an ID to keep
            // ImGui button identities apart.
            ImGui.PushID(i);
            DrawPublishedModEntry(i);
            ImGui.PopID();
        }
    }

    /// <summary>
    /// Draws the fixed, centred modal. While a download or copy runs, every item is pushed disabled
    /// and drawn at half alpha; each flag and alpha change is undone before EndPopup. The scroll
    /// child's height leaves room for two page-button heights plus window padding.
    /// </summary>
    public override void Draw()
    {
        bool isVisible = true;

        ImGui.SetNextWindowSize(m_popupSize, ImGuiCond.Appearing);
        // The size is applied only when the popup appears, but the position is applied every frame
        // to keep it centred.
        ImGui.SetNextWindowPos((EditorSystem.Instance.m_referenceResolution / 2) - m_popupSize / 2, ImGuiCond.Always);

        if (ImGui.BeginPopupModal(m_title, ref isVisible, 
            ImGuiWindowFlags.NoResize | ImGuiWindowFlags.NoMove | ImGuiWindowFlags.NoSavedSettings))
        {
            ImGui.PushItemFlag(ImGuiItemFlags.Disabled, m_disableAllButtons);
            ImGui.SetStyleAlpha(m_disableAllButtons ? 0.5f : 1f);

            ImGui.BeginChild("ScrollArea", new Vector2(0, ImGui.GetWindowContentRegionMax().y - 2 * m_pageButtonsHeight - ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding).y), false, ImGuiWindowFlags.NoBackground);
            // The empty message also appears while a requery is in flight, because
            // LoadWorkshopModData clears the entries.
            if (m_publishedModEntries.Count == 0)
            {
                ImGui.NewLine();
                ImGui.NewLine();
                ImGui.TextCentered("You have not published any mods to the Steam workshop.");
            }
            else
            {
                DrawModList();
            }
            ImGui.EndChild();

            DrawPageButtons();

            ImGui.SetStyleAlpha(1f);
            ImGui.PopItemFlag();

            EndPopup();
        }
    }
    /// <summary>
    /// Places "Previous" at the left, then the page label half a button height above the popup's
    /// bottom edge, then "Next" right-aligned at the row's starting height.
    /// </summary>
    void DrawPageButtons()
    {
        // Show navigation at bottom
        float originalY = ImGui.GetCursorPos().y;
        if (ImGui.Button("\uF30A Previous Page", m_pageButtonSize))
        {
            DecrementPageIndex();
        }
        ImGui.SameLine(0);
        ImGui.ImGuiSetCursorPosY(m_popupSize.y - (m_pageButtonsHeight / 2f));
        ImGui.TextCentered($"Page {m_pageIndex + 1}/{m_maxPageIndex + 1}");
        ImGui.SameLine(0);
        ImGui.ImGuiSetCursorPos(new Vector2(m_popupSize.x - m_pageButtonSize.x - ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding).x, originalY));
        if (ImGui.Button("Next Page \uF30B", m_pageButtonSize))
        {
            IncrementPageIndex();
        }
    }

    /// <summary>
    /// Only acts in the Editing state; it closes all popups before asking the editor to open the
    /// mod.
    /// </summary>
    void LoadModIntoEditor(string path)
    {
        if (EditorSystem.Instance.State == EditorState.Editing)
        {
            EditorPopupManager.CloseAllPopups();
            EditorSystem.Instance.OpenModWithPopupPrompt(path);
        }
    }

    /// <summary>
    /// Each entry's preview texture is released before the list is cleared.
    /// </summary>
    public override void Close()
    {
        foreach (var mod in m_publishedModEntries)
        {
            mod.ReleaseTexture();
        }

        m_publishedModEntries.Clear();
        base.Close();
    }

    /// <summary>
    /// The default value of this struct has a zero id, which LinkWorkshopAndLocalData treats as "no
    /// local match".
    /// </summary>
    readonly struct LocallyInstalledModData
    {
        public readonly ModMetaData MetaData;
        public readonly string FullPath;
        public readonly PublishedFileId_t PublishFileId;

        public LocallyInstalledModData(ModMetaData metaData, string fullPath, PublishedFileId_t publishFileId)
        {
            MetaData = metaData;
            FullPath = fullPath;
            PublishFileId = publishFileId;
        }
    }

    #endregion
}
