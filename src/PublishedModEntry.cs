/*
 * Holds one published Steam Workshop item for display. The constructor formats the item's
 * comma-separated tags, derives a board or minigame label, and starts an asynchronous UGCDownload
 * of the preview file. OnDownloadPreviewResult runs when Steamworks dispatches the call's result
 * and sets the preview texture, or MissingImage, plus its ImGui handle. Until then GetPreviewPtr
 * returns IntPtr.Zero. ReleaseTexture hands the handle back to EditorSystem.
 */
using Steamworks;
using System;
using UnityEngine;

public class PublishedModEntry
{
    /// <summary>
    /// Kept as a field so the CallResult stays referenced until the download completes.
    /// </summary>
    readonly CallResult<RemoteStorageDownloadUGCResult_t> CallResult_DownloadPreviewResult;
    SteamUGCDetails_t m_details;

    // Callback Info
    Texture2D m_previewImage;
    IntPtr m_previewImagePointer;
    string m_path;

    readonly string m_tagsFormatted;
    readonly string m_modTypeFormatted;

    public PublishedModEntry(SteamUGCDetails_t details)
    {
        m_details = details;
        // Re-joins the tags with a space after each comma: "Board,Unlocked" becomes "Board,
        // Unlocked".
        m_tagsFormatted = string.Join(", ", m_details.m_rgchTags.Split(','));

        PummelModType modType = PummelModType.Minigame;
        // A substring match: any tag text containing "Board" makes the entry a board mod; all
        // other entries are minigames.
        if (m_tagsFormatted.Contains("Board"))
        {
            modType = PummelModType.Board;
        }
        var modTypePrefix = EditorSystem.GetModPrefix(modType);
        var color = EditorSystem.GetModPrefixColor(modType);
        m_modTypeFormatted = $"{Extensions.ToImGuiStringRGBA(color)}{modTypePrefix}{EditorSystem.TextDefaultColorString} {modType} mod";

        // Load Steam Data
        CallResult_DownloadPreviewResult = CallResult<RemoteStorageDownloadUGCResult_t>.Create(OnDownloadPreviewResult);

        SteamAPICall_t imageCall = SteamRemoteStorage.UGCDownload(details.m_hPreviewFile, 0);
        CallResult_DownloadPreviewResult.Set(imageCall);
    }

    void OnDownloadPreviewResult(RemoteStorageDownloadUGCResult_t result, bool bIOFailure)
    {
        if (result.m_eResult == EResult.k_EResultOK && !bIOFailure)
        {
            // The buffer is sized from the reported file size, and the read action closes the UGC
            // handle once it has read the file.
            var pvData = new byte[result.m_nSizeInBytes];
            SteamRemoteStorage.UGCRead(result.m_hFile, pvData, result.m_nSizeInBytes, 0, EUGCReadAction.k_EUGCRead_Close);

            // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded image.
            var tex = new Texture2D(1, 1);
            tex.LoadImage(pvData);
            m_previewImage = tex;
        }
        else
        {
            m_previewImage = EditorSystem.Instance.MissingImage;
        }

        // A handle is created on both branches, so a completed download always leaves a usable
        // preview.
        m_previewImagePointer = ImGui.GetTextureShaderResourceView(m_previewImage.GetNativeTexturePtr());
    }

    public SteamUGCDetails_t GetDetails()
    {
        return m_details;
    }

    public string GetLocalInstallPath()
    {
        return m_path;
    }

    public void SetLocalInstallPath(string path)
    {
        m_path = path;
    }

    public IntPtr GetPreviewPtr()
    {
        return m_previewImagePointer;
    }

    public void ReleaseTexture()
    {
        // The shared MissingImage is never passed along for release; only a downloaded texture is.
        var resource = m_previewImage != EditorSystem.Instance.MissingImage ? m_previewImage : null;
        EditorSystem.Instance.DelayedReleaseTextureShaderResourceView(m_previewImagePointer, resource);
    }

    public string GetTagsFormatted()
    {
        return m_tagsFormatted;
    }

    public string GetModTypeString()
    {
        return m_modTypeFormatted;
    }
}
