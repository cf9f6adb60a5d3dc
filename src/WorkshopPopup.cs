/*
 * Runs the editor's modal popup for publishing the current mod to the Steam Workshop: it edits the
 * workshop metadata, tags and preview files, shows validation status, and starts and monitors an
 * upload. The constructor cleans up the mod's tags, builds the tag picker and sends an
 * asynchronous Steam query whose callback decides whether the item already exists with content and
 * copies its title, description and visibility back into the mod. Draw runs every frame; it reads
 * and writes the mod's workshopItem directly and polls WorkshopUIController for upload progress
 * and the last submitted result. PublishMod starts an upload, and Draw reacts to the result with a
 * single retry, error text or deletion of the item id. A successful publish closes the popup
 * through the controller's event.
 */
using Rewired.Utils;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;

public class WorkshopPopup : EditorPopup {

    /// <summary>
    /// Size of the window on the previous frame, used to centre it on the next one; it is zero
    /// until the first frame has drawn.
    /// </summary>
    Vector2 m_popupSize = Vector2.zero;
    /// <summary>
    /// Set once in Init and only read afterwards, so changes made through the validator popup are
    /// not reflected here until a new WorkshopPopup is created.
    /// </summary>
    ModValidationResult m_lastValidationResult;

    /// <summary>
    /// False until the Steam query reply reports an item with a file size above zero that belongs
    /// to the logged-in user. It switches the UI between first-publish and update modes and
    /// protects existing items from DeleteBlankWorkshopItemOnFailedPublish.
    /// </summary>
    bool m_modIsPublishedAndPopulatedOnWorkshop = false;
    bool m_isUploading = false;
    /// <summary>
    /// Set by the first FileNotFound retry so that a second FileNotFound result does not start
    /// another retry.
    /// </summary>
    bool m_isRetryingPublish = false;
    /// <summary>
    /// Passed to the controller when publishing. It is forced true for items not yet populated on
    /// the workshop, and reset to false when the query finds an existing item, so the user must opt
    /// in before existing previews are replaced.
    /// </summary>
    bool m_updatePreviewFiles = false;
    /// <summary>
    /// Latched from the first non-None controller result after a publish; it is reset when a new
    /// publish starts, so each publish latches its own result and attempt count.
    /// </summary>
    EResult m_lastPublishResult = EResult.k_EResultNone;
    /// <summary>
    /// Counts the results latched through m_lastPublishResult. A value above 1 means a FileNotFound
    /// retry has already been tried.
    /// </summary>
    int m_uploadAttempts;

    /// <summary>
    /// Indexes match the integer values of ERemoteStoragePublishedFileVisibility, because Draw
    /// casts the combo index straight to that enum.
    /// </summary>
    readonly string[] m_visibilityStrings = { "Public", "Friends Only", "Private", "Unlisted" };
    /// <summary>
    /// 1048576 = 1024 * 1024 bytes. FilterTextureBySize compares texture file sizes against this
    /// limit.
    /// </summary>
    const long MAXFILESIZE = 1048576; // 1 megabyte
    /// <summary>
    /// Looked up by FilterTextureBySize before it reads the file system.
    /// </summary>
    Dictionary<ModAsset, long> m_cachedSizes = new Dictionary<ModAsset, long>();

    /// <summary>
    /// The tag list for the mod's type, with a placeholder at index 0, so combo index 0 means no
    /// tag was chosen.
    /// </summary>
    readonly string[] m_tagOptionsArray;
    int m_selectedTagIndex = 0;
    /// <summary>
    /// Budget of user-chosen tags. ValidateModTags spends it on existing recognised tags,
    /// DrawTagsUI spends it on additions, and removing a listed tag refunds one.
    /// </summary>
    int m_remainingCustomTags = 3;

    readonly string[] m_minigameModTags = {
        "Creative",
        "Deathmatch",
        "Fast-paced",
        "Funny",
        "Hazards",
        "Items",
        "King of the hill",
        "Logic",
        "Meme",
        "Parkour",
        "Platformer",
        "Race",
        "Relaxed",
        "Shooter",
        "Skillful"
    };

    readonly string[] m_boardModTags = {
        "City",
        "Colourful",
        "Dark",
        "Fantasy",
        "Industrial",
        "Jungle",
        "Landscape",
        "Magical",
        "Medieval",
        "Meme",
        "Nature",
        "Ocean",
        "Outer space",
        "Sci-fi",
        "Sunny",
        "Underground"
    };

    /// <summary>
    /// Tags that ValidateModTags keeps or adds itself. DrawTagsUI shows them without a remove
    /// button.
    /// </summary>
    readonly string[] m_automaticTags = {
        "Minigame", "Board", "Unlocked"
    };

    /// <summary>
    /// Ordered from smallest to largest, matching the cutoffs in GetBoardModSizeTag. These tags are
    /// regenerated on every validation and cannot be removed by the user.
    /// </summary>
    readonly string[] m_boardSizeTags = {
        "Tiny","Small","Medium","Large","Huge"
    };

    /// <summary>
    /// Each row holds four strings. Draw reads only the third column, capitalised, to build the
    /// language combo, and row 7 is its default.
    /// </summary>
    string[][] m_languages = {
        new [] { "Arabic", "العربية", "arabic", "ar" },
        new [] { "Bulgarian", "български език", "bulgarian", "bg" },
        new [] { "Chinese (Simplified)", "简体中文", "schinese", "zh-CN" },
        new [] { "Chinese (Traditional)", "繁體中文", "tchinese", "zh-TW" },
        new [] { "Czech", "čeština", "czech", "cs" },
        new [] { "Danish", "Dansk", "danish", "da" },
        new [] { "Dutch", "Nederlands", "dutch", "nl" },
        new [] { "English", "English", "english", "en" },
        new [] { "Finnish", "Suomi", "finnish", "fi" },
        new [] { "French", "Français", "french", "fr" },
        new [] { "German", "Deutsch", "german", "de" },
        new [] { "Greek", "Ελληνικά", "greek", "el" },
        new [] { "Hungarian", "Magyar", "hungarian", "hu" },
        new [] { "Italian", "Italiano", "italian", "it" },
        new [] { "Japanese", "日本語", "japanese", "ja" },
        new [] { "Korean", "한국어", "koreana", "ko" },
        new [] { "Norwegian", "Norsk", "norwegian", "no" },
        new [] { "Polish", "Polski", "polish", "pl" },
        new [] { "Portuguese", "Português", "portuguese", "pt" },
        new [] { "Portuguese-Brazil", "Português-Brasil", "brazilian", "pt-BR" },
        new [] { "Romanian", "Română", "romanian", "ro" },
        new [] { "Russian", "Русский", "russian", "ru" },
        new [] { "Spanish-Spain", "Español-España", "spanish", "es" },
        new [] { "Spanish-Latin America", "Español-Latinoamérica", "latam", "es-419" },
        new [] { "Swedish", "Svenska", "swedish", "sv" },
        new [] { "Thai", "ไทย", "thai", "th" },
        new [] { "Turkish", "Türkçe", "turkish", "tr" },
        new [] { "Ukrainian", "Українська", "ukrainian", "uk" },
        new [] { "Vietnamese", "Tiếng Việt", "vietnamese", "vn" }
    };

    /// <summary>
    /// Indexed by the integer value of EItemUpdateStatus to label the progress bar, so its order
    /// must follow that enum.
    /// </summary>
    readonly string[] m_updateStatus = {
        "Invalid", "Preparing Config", "Preparing Content", "Uploading Content", "Uploading Preview File", "Comitting Changes"
    };

    /// <summary>
    /// The order matters: tags are cleaned before the picker is built, and the workshop query is
    /// sent last. Its reply can arrive on any later frame and overwrite title, description and
    /// visibility.
    /// </summary>
    public WorkshopPopup() {
        m_title = "\uf093  Publish Mod to Steam Workshop";

        // Clears any result left over from an earlier popup, so Draw does not treat a stale result
        // as this session's outcome.
        WorkshopUIController.Instance.ClearLastSubmittedItemResult();
        // ClosePopup removes this subscription again, so each open popup adds exactly one handler.
        WorkshopUIController.Instance.OnSuccessfulWorkshopPublish += ClosePopup;

        ValidateModTags(EditorSystem.Instance.CurrentMod);

        List<string> l = new List<string>();

        if (EditorSystem.Instance.CurrentMod.ModType == PummelModType.Minigame) {
            l = new List<string>(m_minigameModTags);
        } else if (EditorSystem.Instance.CurrentMod.ModType == PummelModType.Board) {
            l = new List<string>(m_boardModTags);
        }

        // The placeholder goes at index 0. For a mod that is neither Minigame nor Board, the
        // picker holds only this entry.
        l.Insert(0, "Select a tag to add...");

        m_tagOptionsArray = l.ToArray();

        CheckIfModIsPublishedAndPopulated();
    }

    /// <summary>
    /// Kept in a field so that the pending call result stays referenced until Steam delivers the
    /// query reply.
    /// </summary>
    protected CallResult<SteamUGCQueryCompleted_t> Callback_SteamUGCQuery;

    /// <summary>
    /// Only mods that carry a non-default workshop id are queried. Other mods keep the flag false
    /// and are treated as new items.
    /// </summary>
    void CheckIfModIsPublishedAndPopulated() {
        m_modIsPublishedAndPopulatedOnWorkshop = false;

        PummelMod pm = EditorSystem.Instance.CurrentMod;

        if (pm.workshopItem.publishedFileId != ModWorkshopItem.DefaultWorkshopID) {
            UGCQueryHandle_t queryResult = SteamUGC.CreateQueryUGCDetailsRequest(new PublishedFileId_t[] { new PublishedFileId_t(pm.workshopItem.publishedFileId) }, 1);

            // The reply is routed to OnSteamUGCQueryCheckFileSizeForPublished when Steam callbacks
            // are next run.
            Callback_SteamUGCQuery = CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamUGCQueryCheckFileSizeForPublished);
            Callback_SteamUGCQuery.Set(SteamUGC.SendQueryUGCRequest(queryResult));

            // The completion callback reads results through the handle carried in the reply and
            // releases it afterwards.
        }
    }

    /// <summary>
    /// Fields are updated only when the query succeeded and returned at least one entry. The query
    /// handle is released in every case, including failures.
    /// </summary>
    void OnSteamUGCQueryCheckFileSizeForPublished(SteamUGCQueryCompleted_t result, bool bIOFailure) {
        SteamUGCDetails_t workshopDetails;
        if (result.m_eResult == EResult.k_EResultOK && result.m_unNumResultsReturned >= 1 && SteamUGC.GetQueryUGCResult(result.m_handle, 0, out workshopDetails)) {
            // A published item with no content counts as not populated, so a failed publish may
            // still delete it and the first-publish UI is shown.
            m_modIsPublishedAndPopulatedOnWorkshop = workshopDetails.m_nFileSize > 0;

            // Handle if the user has accidentally imported a mod that isn't theirs or is corrupted
            // which prompts them to re-upload the mod as a new entry
            if (workshopDetails.m_ulSteamIDOwner != SteamUser.GetSteamID().m_SteamID) {
                Debug.LogWarning("This mod is not owned by the current logged in user or has been deleted. It will be uploaded as a new item.");
                // The id is replaced so the next publish creates a new item instead of targeting
                // one this user does not own. The flag is cleared so that a failed publish may
                // delete the replacement item.
                EditorSystem.Instance.CurrentMod.workshopItem.publishedFileId = 256;
                m_modIsPublishedAndPopulatedOnWorkshop = false;
            }

            PummelMod pm = EditorSystem.Instance.CurrentMod;

            pm.workshopItem.title = workshopDetails.m_rgchTitle;
            pm.workshopItem.description = workshopDetails.m_rgchDescription;
            pm.workshopItem.visibility = workshopDetails.m_eVisibility;

            // An existing item starts with preview replacement unticked. Draw only forces it on
            // when the item is not populated.
            m_updatePreviewFiles = false;
        }

        SteamUGC.ReleaseQueryUGCRequest(result.m_handle);
    }

    public override void Init() {
        base.Init();

        // Validation runs once, when the popup is initialised, not on every frame.
        m_lastValidationResult = EditorSystem.Instance.ValidateCurrentMod();
    }

    /// <summary>
    /// Makes the tag list agree with the edit-lock state: it removes "Unlocked" when locked and
    /// adds it when unlocked. Adding is skipped if the tag is already present, so calling this
    /// every frame causes no duplicates.
    /// </summary>
    void SetUnlockedTag(List<string> tags, bool isLocked) {
        if (isLocked) {
            if (tags.Contains("Unlocked")) {
                tags.Remove("Unlocked");
            }
        } else {
            if (tags.Contains("Unlocked") == false) {
                // Relies on ValidateModTags having placed the type tag first. An empty list would
                // make this insert index out of range.
                tags.Insert(1, "Unlocked"); // Insert at index 1, after "Minigame" or "Board"
            }
        }
    }

    /// <summary>
    /// Immediate-mode drawing: every widget reads and writes the mod's fields directly on each
    /// frame. Style and item-flag pushes must stay balanced with their pops before EndPopup.
    /// </summary>
    public override void Draw() {
        // Width is fixed at 720; height may grow to 80% of the reference resolution. With
        // AlwaysAutoResize this means content that is too tall scrolls.
        ImGui.SetNextWindowSizeConstraints(new Vector2(720f, 0f), new Vector2(720f, EditorSystem.Instance.m_referenceResolution.y * 0.8f));

        bool open = true;

        ImGuiWindowFlags pFlags = ImGuiWindowFlags.NoMove | ImGuiWindowFlags.AlwaysAutoResize | ImGuiWindowFlags.NoSavedSettings;

        if (m_isUploading) {
            pFlags |= ImGuiWindowFlags.NoTitleBar;
        }

        // Centres the window using last frame's measured size. Example: with a reference of
        // 1920x1080 and a 720x600 popup, the position is (600, 240).
        ImGui.SetNextWindowPos(EditorSystem.Instance.m_referenceResolution * 0.5f - m_popupSize * 0.5f, ImGuiCond.Always);
        if (EditorSystem.Instance.CurrentMod != null && ImGui.BeginPopupModal(m_title, ref open, pFlags)) {
            m_popupSize = ImGui.GetWindowSize();
            ModEditorGui.StartLabelAlign(this);

            // While an upload runs, every control down to the validation section is disabled and
            // faded. These are popped before the publish section, which sets its own state.
            ImGui.PushItemFlag(ImGuiItemFlags.Disabled, m_isUploading);

            ImGui.SetStyleAlpha(m_isUploading ? 0.5f : 1f);

            float contentIndent = ImGui.GetWindowContentRegionWidth();
            contentIndent -= ImGui.GetStyleVec2(ImGuiStyleVar.PopupBorderSize).x;
            contentIndent += ImGui.GetStyleVec2(ImGuiStyleVar.FramePadding).x;

            PummelMod pm = EditorSystem.Instance.CurrentMod;

            ImGui.SetWindowFontScale(1.3f);
            ImGui.Text("Workshop Information");
            ImGui.SetWindowFontScale(1f);
            ImGui.Separator();

            ImGui.Indent(16);

            ModEditorGui.InputText("Title", ref pm.workshopItem.title, "MyMod");
            ModEditorGui.InputTextMultiline("Description", ref pm.workshopItem.description, "", new Vector2(0, ImGui.GetFontSize() * 6 + 8f), true);

            // Row 7 of m_languages is English. It is used whenever the stored language matches no
            // row.
            const int defaultLangaugeIndex = 7;
            int selectedIndex = defaultLangaugeIndex;

            string[] readableLanguages = new string[m_languages.Length];
            for (int i = 0; i < readableLanguages.Length; ++i) {
                readableLanguages[i] = m_languages[i][2];
                // Uppercases only the first letter of the third column, e.g. "schinese" becomes
                // "Schinese" and "latam" becomes "Latam". This capitalised form is what gets
                // stored in workshopItem.language.
                readableLanguages[i] = readableLanguages[i].First().ToString().ToUpper() + readableLanguages[i].Substring(1);

                if (readableLanguages[i] == pm.workshopItem.language) {
                    selectedIndex = i;
                }
            }

            // The stored language is rewritten every frame from the combo, so an unknown stored
            // value becomes "English" as soon as the popup draws.
            pm.workshopItem.language = readableLanguages[ModEditorGui.InputCombo("Language", readableLanguages, selectedIndex)];

            // Assumes the stored visibility value is a valid index into m_visibilityStrings (0 to
            // 3).
            pm.workshopItem.visibility = (ERemoteStoragePublishedFileVisibility)ModEditorGui.InputCombo("Visibility", m_visibilityStrings, (int)pm.workshopItem.visibility);
            // The edit-lock option is only offered for non-private items. The tag list is then
            // synced every frame so "Unlocked" follows the checkbox.
            if (pm.workshopItem.visibility != ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate) {
                ModEditorGui.HelpMarker("When you upload your mod to the workshop, you can allow subscribers of your mod to open it in the mod editor as a template. This allows them to modify your mod and upload the result to their own Steam Workshop. If you decide to keep your mod locked, other users cannot choose to use your mod as a template for their own mods.");
                pm.SetEditLock(ModEditorGui.InputBool("Unlock for editing", pm.IsUnlockedForEditing()));
                SetUnlockedTag(pm.workshopItem.tags, !pm.IsUnlockedForEditing());
            } else {
                // Private items are passed false, the same value an unchecked "Unlock for editing"
                // box gives, and their "Unlocked" tag is removed.
                pm.SetEditLock(false);
                SetUnlockedTag(pm.workshopItem.tags, true);
            }

            DrawTagsUI(pm);

            ImGui.Unindent(16);

            ImGui.Separator();
            ImGui.SetWindowFontScale(1.3f);
            ImGui.Text("Workshop Preview Images/Videos");
            ImGui.SetWindowFontScale(1f);
            ImGui.Separator();

            ImGui.Indent(16);

            ModEditorGui.InputObject("\uf03e Thumbnail Preview", "PreviewImage", typeof(ModWorkshopItem), pm.workshopItem.PreviewImage, pm.workshopItem, AssetLocation.External, 0, SerializableGuid.Empty, new CustomAssetFilterCallback(FilterTextureBySize));

            ImGui.Separator();

            // The opt-in checkbox only makes sense when there is existing workshop content to
            // replace. A new or empty item always uploads the previews set here.
            if (m_modIsPublishedAndPopulatedOnWorkshop) {
                ModEditorGui.HelpMarker("Set the preview videos and images for your workshop page. This will REPLACE all existing videos/images on the workshop page with those set here.\n\nIf you have added images or videos directly through the Steam workshop page, they are not automatically included here as they are not mod assets. You should import those images to the mod and add them here, or leave this option unchecked and continue using Steam directly to add/remove preview files.");
                m_updatePreviewFiles = ModEditorGui.InputBool("Update Videos/Images?", m_updatePreviewFiles); 
            } else {
                m_updatePreviewFiles = true;
            }

            if (m_updatePreviewFiles) {
                ImGui.Text("Additional Preview Images/Videos");

                int imgIndex = 0, vidIndex = 0;

                // The counters number videos and images separately for display. The "##" suffix
                // uses the list index, so ImGui IDs stay unique even when labels repeat.
                for (int i = 0; i < pm.workshopItem.previewFiles.Count; i++) {
                    ModEditorGui.HasButton();

                    if (pm.workshopItem.previewFiles[i].type == EItemPreviewType.k_EItemPreviewType_YouTubeVideo) {
                        vidIndex++;
                        ModEditorGui.InputText($"{"\uf008"} Video {vidIndex}##Video{i}", ref pm.workshopItem.previewFiles[i].path, "YouTube video ID. (e.g. \"oiYG0Ov5jKE\")");
                    } else {
                        imgIndex++;
                        ModEditorGui.InputObject($"{"\uf03e"} Image {imgIndex}##Image{i}", "Tex", typeof(WorkshopPreviewFile), pm.workshopItem.previewFiles[i].Tex, pm.workshopItem.previewFiles[i], AssetLocation.External, 0, SerializableGuid.Empty, new CustomAssetFilterCallback(FilterTextureBySize));
                    }

                    ImGui.SameLine();
                    ImGui.PushStyleColor(ImGuiCol.Button, new Color(0.8f, 0.2f, 0.2f, 1.0f));
                    if (ImGui.Button($"{"\uf057"}##ModPreFile{i}", new Vector2(32f, 0f))) {
                        // Stepping i back makes the next pass visit the element that shifted into
                        // this slot. Its widgets are drawn immediately within the same frame.
                        pm.workshopItem.previewFiles.RemoveAt(i);
                        i--;
                    }
                    ImGui.PopStyleColor();
                }

                contentIndent = ImGui.GetWindowContentRegionWidth();
                contentIndent -= 16f;

                // Splits the width between two buttons, minus one item spacing. Example: 688 wide
                // with 8 spacing gives two buttons of 340.
                float buttonWidths = (contentIndent - ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x) / 2f;

                if (ImGui.Button("\uf03e Add Image", new Vector2(buttonWidths, 0f))) {
                    pm.workshopItem.previewFiles.Add(new WorkshopPreviewFile(EItemPreviewType.k_EItemPreviewType_Image, (string)null));
                }

                ImGui.SameLine();
                if (ImGui.Button("\uf008 Add Youtube Video", new Vector2(buttonWidths, 0f))) {
                    // After the loop, vidIndex equals the number of videos, so a new video is
                    // inserted at that position while images are appended at the end. When videos
                    // are at the front of the list, the new one lands after them.
                    pm.workshopItem.previewFiles.Insert(vidIndex, new WorkshopPreviewFile(EItemPreviewType.k_EItemPreviewType_YouTubeVideo, ""));
                }
            }

            ImGui.Unindent(16);

            ImGui.Separator();
            ImGui.SetWindowFontScale(1.3f);
            ImGui.Text("Mod Validation");
            ImGui.SetWindowFontScale(1f);
            ImGui.Separator();

            ImGui.Indent(16);

            // An error count above zero blocks publishing. Issues without errors only warn; the
            // button then opens the validator on the same result object.
            if (m_lastValidationResult != null) {
                if (m_lastValidationResult.HasIssues) {
                    if (m_lastValidationResult.ErrorCount > 0) {
                        ImGui.TextWrapped($"{new Color32(255, 69, 69, 255).ToImGuiStringRGBA()}{FontAwesome.fa_times}{EditorSystem.TextDefaultColorString} There are outstanding issues that affect the playability of the mod. You must resolve these before the mod can be published.");
                    } else {
                        ImGui.TextWrapped($"{new Color32(253, 184, 0, 255).ToImGuiStringRGBA()}{"\uf068"}{EditorSystem.TextDefaultColorString} There are outstanding issues with the mod. You are not restricted from publishing your mod, however you should consider resolving these issues as they will improve the mod for other players.");
                    }

                    if (ImGui.Button("\uf03a  Open Validator", new Vector2(contentIndent, 0f))) {
                        EditorPopupManager.AddPopup(new ModValidationPopup(m_lastValidationResult, false));
                    }
                } else {
                    ImGui.Text($"{new Color32(176, 209, 61, 255).ToImGuiStringRGBA()}{FontAwesome.fa_check}{EditorSystem.TextDefaultColorString} Mod automatically validated without any issues!");
                }
            }

            ImGui.Unindent(16);

            ImGui.Separator();

            // Restores full alpha and pops the upload-time disabled flag pushed above, balancing
            // that push before the publish section.
            ImGui.SetStyleAlpha(1f);
            ImGui.PopItemFlag();

            ImGui.SetWindowFontScale(1.3f);
            ImGui.Text("Publish To Workshop");
            ImGui.SetWindowFontScale(1f);
            ImGui.Separator();

            ImGui.Indent(16);

            // Publishing requires IsModValid. Otherwise a permanently disabled button is drawn so
            // the layout stays the same.
            if (m_lastValidationResult != null && m_lastValidationResult.IsModValid) {
                if (m_modIsPublishedAndPopulatedOnWorkshop) {
                    ImGui.PushItemFlag(ImGuiItemFlags.Disabled, m_isUploading);
                    ModEditorGui.InputTextMultiline("Change notes", ref pm.workshopItem.changeNote, "", new Vector2(0, ImGui.GetFontSize() * 3 + 8f), true);
                    ImGui.PopItemFlag();
                }

                ImGui.PushStyleColor(ImGuiCol.ButtonHovered, new Color(0.43f, 0.66f, 0.90f, 1f));
                if (ImGui.TextParse("By submitting this item, you agree to the <https://steamcommunity.com/sharedfiles/workshoplegalagreement>Workshop Terms of Service.<>")) {
                    SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/sharedfiles/workshoplegalagreement");
                }
                ImGui.PopStyleColor();

                // These defaults apply when the controller instance is null, giving the label
                // "Publishing" at 0%.
                bool hasItemUpdateProgress = false;
                EItemUpdateStatus progressStatus = EItemUpdateStatus.k_EItemUpdateStatusInvalid;
                float progress = 0.0f;
                
                if (WorkshopUIController.Instance != null) {
                    WorkshopUIController.Instance.GetItemUpdateProgress(out hasItemUpdateProgress, out progressStatus, out progress);
                }

                // The bar stays visible after a successful publish, so the final state remains on
                // screen until the popup closes.
                if (m_isUploading || m_lastPublishResult == EResult.k_EResultOK) {
                    string label = hasItemUpdateProgress ? m_updateStatus[(int)progressStatus] : "Publishing";
                    if (m_isUploading) {
                        label += " " + progress.ToString("0%");
                    }

                    // It sometimes fails to update the bar before it closes
                    if (hasItemUpdateProgress == false && m_lastPublishResult == EResult.k_EResultOK) {
                        // When an OK result arrives but the controller no longer reports progress,
                        // the bar is forced to a full "Complete!" state.
                        label = "Complete!";
                        progress = 1f;
                    }

                    ImGui.PushStyleColor(ImGuiCol.PlotHistogram, ImGui.GetStyleColorVec4(ImGuiCol.TextSelectedBg));
                    ImGui.ProgressBar(progress, new Vector2(-1, 0), label);
                    ImGui.PopStyleColor();
                }

                EResult resultCode = WorkshopUIController.Instance.GetLastSubmittedItemResult();

                // Any non-None result ends the uploading state. The result is only latched and
                // counted on the first frame it is seen after each publish.
                if (WorkshopUIController.Instance != null && resultCode != EResult.k_EResultNone) {
                    m_isUploading = false;

                    if (m_lastPublishResult == EResult.k_EResultNone) {
                        m_uploadAttempts++;
                        m_lastPublishResult = resultCode;
                    }

                    ImGui.PushStyleColor(ImGuiCol.Text, new Color(1, 0.27058823529f, 0.27058823529f));
                    string errText = $"Error publishing mod ({resultCode}). \n";

                    switch (resultCode) {
                        case EResult.k_EResultOK:
                            errText = "Mod published successfully!";
                            break;
                        case EResult.k_EResultFail:
                            errText += "Try again later.";
                            DeleteBlankWorkshopItemOnFailedPublish(pm);
                            break;
                        case EResult.k_EResultInvalidParam:
                            errText += "The preview file is smaller than 16 bytes. Use a larger preview image.";
                            DeleteBlankWorkshopItemOnFailedPublish(pm);
                            break;
                        case EResult.k_EResultAccessDenied:
                            errText += "Access Denied.";
                            DeleteBlankWorkshopItemOnFailedPublish(pm);
                            break;
                        case EResult.k_EResultFileNotFound:
                            // The first FileNotFound clears the controller result and publishes
                            // again under the default id. Since PublishMod resets
                            // m_lastPublishResult, the next result is latched as attempt 2. A
                            // second FileNotFound skips the retry and shows the error.
                            if (!m_isRetryingPublish) {
                                ResetPublishFileIdAndRetryPublish(pm);
                            }

                            // On attempt 1 the text is blanked, so nothing is shown while the
                            // retry is in flight.
                            if (m_uploadAttempts > 1) {
                                errText += "Failed to get the workshop info for the item or failed to read the preview image.";
                                DeleteBlankWorkshopItemOnFailedPublish(pm);
                            } else {
                                errText = "";
                            }
                            break;
                        case EResult.k_EResultLockingFailed:
                            errText += "Close any external programs that may be accessing the mod's assets, otherwise try again later.";
                            DeleteBlankWorkshopItemOnFailedPublish(pm);
                            break;
                        case EResult.k_EResultLimitExceeded:
                            errText += "One or more preview images are too large, preview images must be less than 1 Megabyte in size.";
                            DeleteBlankWorkshopItemOnFailedPublish(pm);
                            break;
                        case EResult.k_EResultRateLimitExceeded:
                            // The item id is kept here, so a later publish can reuse it once the
                            // wait is over.
                            errText += "You've published a mod recently. You must wait some time between publishing mods. Try again in a few minutes.";
                            // Don't delete the published file here
                            break;
                    }

                    // Covers the blanked FileNotFound case. Results with no case of their own keep
                    // the generic "Error publishing mod" text.
                    if (errText != "") {
                        ImGui.TextWrapped(errText);
                    }

                    ImGui.PopStyleColor();
                }

                // Uses SteamUser.BLoggedOn. While logged off, publishing is blocked and the button
                // label says so.
                bool steamOffline = !IsSteamOnline();

                // The Disabled flag pushed here is popped at the end of this branch, along with
                // the alpha reset.
                ImGui.PushItemFlag(ImGuiItemFlags.Disabled, m_isUploading || steamOffline);
                if (m_isUploading || steamOffline) {
                    ImGui.SetStyleAlpha(0.5f);
                }

                // The label depends on whether the workshop query found populated content; until
                // the reply arrives, it reads "Publish mod to workshop".
                string publishBtnLabel = m_modIsPublishedAndPopulatedOnWorkshop ? "Publish update to workshop" : "Publish mod to workshop";

                if (steamOffline) {
                    publishBtnLabel = "Cannot publish mod while offline";
                }

                if (ImGui.Button(publishBtnLabel, new Vector2(contentIndent, 0f))) {
                    PublishMod(pm);
                }

                ImGui.SetStyleAlpha(1f);
                ImGui.PopItemFlag();
            } else {
                ImGui.PushStyleColor(ImGuiCol.Text, new Color(1, 69f/255f, 70f/255f));
                ImGui.TextWrapped("Cannot publish mod while there are validation errors. Use the mod validator to identify changes to make. Return to this window when the changes have been made.");
                ImGui.PopStyleColor();

                ImGui.PushItemFlag(ImGuiItemFlags.Disabled, true);
                ImGui.SetStyleAlpha(0.5f);
                ImGui.Button(m_modIsPublishedAndPopulatedOnWorkshop ? "Publish update to workshop" : "Publish mod to workshop", new Vector2(contentIndent, 0f));
                ImGui.SetStyleAlpha(1f);
                ImGui.PopItemFlag();
            }

            ImGui.Unindent(16);

            ModEditorGui.EndLabelAlign();

            EndPopup();
        }
    }

    bool IsSteamOnline() {
        return SteamUser.BLoggedOn();
    }

    /// <summary>
    /// Only Minigame and Board mods are published. It does nothing unless the controller exists and
    /// Steam is logged on.
    /// </summary>
    void PublishMod(PummelMod pm) {

        if (pm.ModType != PummelModType.Minigame && pm.ModType != PummelModType.Board) {
            return;
        }

        if (WorkshopUIController.Instance != null && IsSteamOnline()) {
            // Both the controller result and the local latch are cleared, so Draw waits for this
            // publish's own result instead of reacting to the previous one.
            WorkshopUIController.Instance.ClearLastSubmittedItemResult();
            m_lastPublishResult = EResult.k_EResultNone;

            // The mod is saved before upload, so the uploaded content matches what is shown in the
            // editor.
            pm.Save();

            // If we have published a mod before, reinstall it on exit so the updated data is used
            if (pm.workshopItem.publishedFileId != 256) {
                // Any mod that already carries an id is queued for reinstall on exit.
                EditorSystem.Instance.AddModToReinstallOnExit(pm.workshopItem.publishedFileId);
            }

            // The preview flag must be set before PublishItem so this upload uses the current
            // choice.
            WorkshopUIController.Instance.SetUpdateAdditionalPreviewFiles(m_updatePreviewFiles);
            WorkshopUIController.Instance.PublishItem();

            // Set last, so it only becomes true when an upload was actually started.
            m_isUploading = true;
        }
    }

    /// <summary>
    /// Clears the controller result first, so Draw does not react to the same FileNotFound again on
    /// the next frame. It then publishes under the default id.
    /// </summary>
    void ResetPublishFileIdAndRetryPublish(PummelMod pm) {
        WorkshopUIController.Instance.ClearLastSubmittedItemResult();
        m_isRetryingPublish = true;
        pm.workshopItem.publishedFileId = ModWorkshopItem.DefaultWorkshopID;

        PublishMod(pm);
    }

    /// <summary>
    /// The item and its id are kept when the query confirmed populated content. Otherwise the item
    /// with the current id is deleted and the mod is reset to the default id, so the next publish
    /// starts fresh.
    /// </summary>
    void DeleteBlankWorkshopItemOnFailedPublish(PummelMod pm) {
        if (m_modIsPublishedAndPopulatedOnWorkshop == false) {
            SteamUGC.DeleteItem(new PublishedFileId_t(pm.workshopItem.publishedFileId));
            pm.workshopItem.publishedFileId = ModWorkshopItem.DefaultWorkshopID;
        }
    }

    /// <summary>
    /// Rebuilds the tag list from scratch, in this order: keep recognised tags, add the type tag,
    /// add "Unlocked", remove wrong type and lock tags, then add a board size tag.
    /// </summary>
    void ValidateModTags(PummelMod mod) {
        if (mod == null) {
            return;
        }

        // Only automatic tags and tags from the mod type's list survive; anything else is dropped.
        // This includes old size tags, which are added again below. Duplicate automatic tags
        // collapse to one.
        List<string> currentTags = new List<string>();
        foreach (string tag in mod.workshopItem.tags) {
            if (m_automaticTags.Contains(tag)) {
                if (!currentTags.Contains(tag)) {
                    currentTags.Add(tag);
                }
            } else if ((mod.ModType == PummelModType.Minigame && m_minigameModTags.Contains(tag)) || (mod.ModType == PummelModType.Board && m_boardModTags.Contains(tag))) {
                // Recognised custom tags are kept in order until the budget of 3 runs out.
                // Example: a minigame with "Funny", "Race", "Meme", "Parkour" keeps the first
                // three, drops "Parkour", and leaves 0 remaining.
                if (m_remainingCustomTags > 0) {
                    currentTags.Add(tag);
                    m_remainingCustomTags--;
                }
            }
        }

        // Replaces the mod's list with the new one, so the removals below act on the rebuilt list.
        mod.workshopItem.tags = currentTags;

        // The type tag is appended only when missing. A mod with no surviving tags therefore gets
        // it at index 0, which SetUnlockedTag relies on.
        if (mod.ModType == PummelModType.Minigame && !mod.workshopItem.tags.Contains("Minigame")) {
            mod.workshopItem.tags.Add("Minigame");
        } else if (mod.ModType == PummelModType.Board && !mod.workshopItem.tags.Contains("Board")) {
            mod.workshopItem.tags.Add("Board");
        }

        if (mod.IsUnlockedForEditing() && !mod.workshopItem.tags.Contains("Unlocked")) {
            mod.workshopItem.tags.Add("Unlocked");
        }

        // Remove MINIGAME or BOARD if one of the two have been selected in error
        if (mod.workshopItem.tags.Contains("Minigame") && mod.ModType != PummelModType.Minigame) {
            mod.workshopItem.tags.Remove("Minigame");
        }
        if (mod.workshopItem.tags.Contains("Board") && mod.ModType != PummelModType.Board) {
            mod.workshopItem.tags.Remove("Board");
        }

        // Remove Unlocked if its been set in error
        if (mod.workshopItem.tags.Contains("Unlocked") && !mod.IsUnlockedForEditing()) {
            mod.workshopItem.tags.Remove("Unlocked");
        }

        // Count the spaces on the board to determine the board size class
        if (mod.ModType == PummelModType.Board) {
            int spaces = 0;
            // Counts the BoardNode objects loaded in the scene, so the size reflects whatever
            // board is loaded when the popup opens.
            BoardNode[] spawnedNodes = UnityEngine.Object.FindObjectsOfType<BoardNode>();

            foreach (BoardNode node in spawnedNodes) {
                if (node.BaseNodeType != BoardNodeType.Graveyard) {
                    spaces++;
                }
            }

            // Exactly one size tag is added here, because any earlier size tag was dropped when
            // the list was rebuilt.
            mod.workshopItem.tags.Add(GetBoardModSizeTag(spaces));
        }
    }

    /// <summary>
    /// Each cutoff is inclusive. Example: 20 spaces gives "Tiny", 61 gives "Medium", 140 gives
    /// "Large" and 141 gives "Huge".
    /// </summary>
    string GetBoardModSizeTag(int numberOfSpaces) {
        const int tinyCutoff = 20;
        const int smallCutOff = 60;
        const int mediumCutOff = 90;
        const int largeCutOff = 140;

        if (numberOfSpaces <= tinyCutoff) {
            return m_boardSizeTags[0];
        } else if (numberOfSpaces <= smallCutOff) {
            return m_boardSizeTags[1];
        } else if (numberOfSpaces <= mediumCutOff) {
            return m_boardSizeTags[2];
        } else if (numberOfSpaces <= largeCutOff) {
            return m_boardSizeTags[3];
        } else {
            return m_boardSizeTags[4];
        }
    }

    /// <summary>
    /// Draws tags as wrapped boxes. Removable tags get a close glyph covered by an invisible
    /// button, and a combo below adds tags while the budget lasts.
    /// </summary>
    void DrawTagsUI(PummelMod pm) {
        ModEditorGui.StartItem("Tags");

        // Right edge of the content region in screen space, used to decide whether the next tag
        // fits on the current line.
        float max = ImGui.GetWindowPos().x + ImGui.GetWindowContentRegionMax().x;
        Vector2 o = ImGui.CalcTextSize("\uf057");
        Vector2 o2 = ImGui.GetCursorPos();
        for (int i = 0; i < pm.workshopItem.tags.Count; i++) {

            // Automatic and size tags are shown but cannot be removed, because ValidateModTags
            // controls them.
            bool enableRemove = !m_automaticTags.Contains(pm.workshopItem.tags[i]) && !m_boardSizeTags.Contains(pm.workshopItem.tags[i]);
            string text = " " + pm.workshopItem.tags[i] + " " + (enableRemove ? "\uf057" : "");

            ImGui.RectEmpty(ImGui.CalcTextSize(text), new Color(0.1529f, 0.2392f, 0.3098f, 1.0f), new Color(0.2627f, 0.7137f, 0.9607f, 1.0f), 2f);
            ImGui.Text(text);

            bool buttonPressed = false;

            if (enableRemove) {
                ImGui.SameLine();

                // Moves the cursor back over the glyph's width, plus one item spacing, so the
                // invisible button sits on top of the glyph at the end of the text just drawn.
                Vector2 p = ImGui.GetCursorPos();
                p.x -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
                p.x -= o.x;

                ImGui.ImGuiSetCursorPos(p);

                buttonPressed = ImGui.InvisibleButton("##tag" + i.ToString(), o);
            }

            // A tag stays on the same line if its right edge, plus spacing and the width of the
            // next tag, is still inside the content region. Otherwise the cursor returns to the
            // starting x on the next line.
            if (i != pm.workshopItem.tags.Count - 1) {
                string nextString = " " + pm.workshopItem.tags[i + 1] + " \uf059";

                if (ImGui.GetItemRectMax().x + ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x + ImGui.CalcTextSize(nextString).x < max) {
                    ImGui.SameLine();
                } else {
                    ImGui.ImGuiSetCursorPos(new Vector2(o2.x, ImGui.GetCursorPos().y));
                }
            }

            // Removal happens after layout for this tag, and i steps back so the shifted next tag
            // is not skipped.
            if (buttonPressed) {
                string removedTag = pm.workshopItem.tags[i];
                pm.workshopItem.tags.RemoveAt(i);
                // Only tags from the picker list refund the budget. Removable tags from outside
                // that list do not.
                if (m_tagOptionsArray.Contains(removedTag)) {
                    m_remainingCustomTags++; // We removed a regular tag, we have more tags to fill!
                }
                i--;
            }
        }

        if (m_remainingCustomTags > 0) {
            string plural = m_remainingCustomTags > 1 ? "s" : "";

            ModEditorGui.HelpMarker($"Add up to {m_remainingCustomTags} more workshop tag{plural} to help others find your mod");

            // The combo is always drawn with index 0, so it snaps back to the placeholder every
            // frame after a choice is made.
            m_selectedTagIndex = ModEditorGui.InputCombo("Add tag", m_tagOptionsArray, 0);

            // A chosen tag that is already present is ignored and costs no budget.
            if (m_selectedTagIndex != 0 && !pm.workshopItem.tags.Contains(m_tagOptionsArray[m_selectedTagIndex])) {
                pm.workshopItem.tags.Add(m_tagOptionsArray[m_selectedTagIndex]);
                m_remainingCustomTags--;
            }
        }
    }


    /// <summary>
    /// Returns true for external Texture2D assets whose file size is at or above MAXFILESIZE. Every
    /// other asset returns false.
    /// </summary>
    bool FilterTextureBySize(ModAsset od, Type type, AssetLocation location, SerializableGuid locationGuid) {
        // Filter by file size (above 1mb)
        if (od.AssetType == typeof(Texture2D)) {
            if (od.ExternalAsset) {
                long fileSize = 0;
                // Uses the cached size when available; otherwise it reads the size from disk. A
                // missing file counts as size 0.
                if (m_cachedSizes.ContainsKey(od)) {
                    fileSize = m_cachedSizes[od];
                } else {
                    string path = EditorSystem.Instance.CurrentMod.FullTexturesFolder + od.name;
                    if (File.Exists(path)) {
                        fileSize = new FileInfo(path).Length;
                    }
                }
                // Example: a file of exactly 1048576 bytes returns true, and one of 1048575 bytes
                // returns false.
                if (fileSize >= MAXFILESIZE) // 1 megabyte
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Called by the controller's successful-publish event. It unsubscribes first so the handler
    /// does not fire again for a later popup.
    /// </summary>
    public void ClosePopup() {
        WorkshopUIController.Instance.OnSuccessfulWorkshopPublish -= ClosePopup;
        EditorSystem.Instance.CurrentMod.workshopItem.changeNote = "";

        // Closes whichever popup is on top of the popup stack.
        EditorPopupManager.CloseTopPopup();
    }
}
