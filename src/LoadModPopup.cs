/*
 * Shows a modal table of the mods found in the editor's mod folder, with a preview image, type,
 * name and last-modified time for each, and lets the user open, rename, delete or browse to one.
 * LoadModData rebuilds m_loadModOptions from disk in name order and releases the texture views of
 * the previous list. Draw renders the table each frame through DrawModList and DrawBottomButtons.
 * Row clicks and the Open button only set m_selectedIndex and m_shouldLoadMod, and the load itself
 * runs after the modal block has ended. Rename and delete hand off to further popups: a rename
 * makes the list reload on the next frame, and a confirmed delete reloads it at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class LoadModPopup : ModSelectPopup
{
    /// <summary>
    /// Per-row record of one mod folder: its metadata, folder path, preview texture, the ImGui
    /// handle for that texture, and workshop data, which is a fresh ModWorkshopItem when none could
    /// be read.
    /// </summary>
    private readonly struct LoadModOption
    {
        public readonly ModMetaData MetaData;
        public readonly string Path;
        public readonly Texture2D PreviewImage;
        /// <summary>
        /// Handle passed to ImGui.Image in the preview column, created from PreviewImage in the
        /// constructor.
        /// </summary>
        public readonly IntPtr PreviewImagePointer;
        public readonly ModWorkshopItem ModWorkshopItem;


        public LoadModOption(ModMetaData metaData, string path, Texture2D previewImage, ModWorkshopItem modWorkshopItem)
        {
            MetaData = metaData;
            Path = path;
            PreviewImage = previewImage;
            // The view handle is released in Close or when the list is read again, so every option
            // added to the list must later pass through one of them.
            PreviewImagePointer = ImGui.GetTextureShaderResourceView(previewImage.GetNativeTexturePtr(), true);
            ModWorkshopItem = modWorkshopItem;
        }
    }

    /// <summary>
    /// Options in name order; m_selectedIndex and m_deleteModId are indexes into this sorted list.
    /// </summary>
    private readonly List<LoadModOption> m_loadModOptions = new();
    private readonly string[] m_tableHeadings = {
        "Preview","Mod Name","Last Modified",""};

    /// <summary>
    /// Highlighted row; starts at 0, and with an empty list Open stays disabled because canOpen
    /// checks the range.
    /// </summary>
    private int m_selectedIndex = 0;
    /// <summary>
    /// Raised by the Open button or a row double-click and read at the end of Draw, which then
    /// calls LoadModIntoEditor.
    /// </summary>
    private bool m_shouldLoadMod = false;
    /// <summary>
    /// Index of the row whose delete button was pressed, kept until the YesNoPopup reports its
    /// answer to DeleteModResult.
    /// </summary>
    private int m_deleteModId = 0;
    /// <summary>
    /// Raised when Rename is clicked; the next DrawModList call reloads the list at its start and
    /// clears the flag.
    /// </summary>
    private bool m_forceModDataReload = false;

    /// <summary>
    /// Passes four relative column widths (preview, name, last modified, buttons) in place of the
    /// base defaults; m_popupSize is already set by the base constructor, so the scroll height can
    /// leave room for the bottom buttons plus 80 units.
    /// </summary>
    public LoadModPopup(string title) : base(title, new float[] { 0.2f, 0.28f, 0.24f, 0.28f })
    {
        m_scrollAreaSize.y = m_popupSize.y - m_bottomButtonHeight - 80f;
        LoadModData();
    }

    #region data loading
    /// <summary>
    /// Asks the available-mod manager to rescan the mod folder, then builds one option per listed
    /// mod from Data/Meta.json, Data/Preview.jpg and Data/WorkshopItem.json inside that mod's
    /// folder.
    /// </summary>
    private void LoadModData()
    {
        EditorAvailableModManager availableModManager = EditorSystem.Instance.GetAvailableModManager();
        availableModManager.ReadListOfAvailableMods(EditorSystem.ModFolder);

        // Releases the views of the previous options before clearing, so a reload does not leave
        // them held; the shared MissingImage texture is not handed over, only its view handle.
        foreach (LoadModOption option in m_loadModOptions)
        {
            EditorSystem.Instance.DelayedReleaseTextureShaderResourceView(option.PreviewImagePointer, option.PreviewImage != EditorSystem.Instance.MissingImage? option.PreviewImage : null);
        }
        m_loadModOptions.Clear();
        for (int i = 0;i < availableModManager.GetAvailableModCount();i++)
        {
            //Get folder
            string modFolder = Path.Combine(EditorSystem.ModFolder, availableModManager.GetAvailableMods()[i].ModFolderName);

            //load metadata
            string modMetaDataPath = Path.Combine(modFolder, "Data", "Meta.json");
            // A mod whose metadata cannot be read is logged and left out of the list entirely.
            ModLoadResult result = ModDataReaderWriter.LoadObjectFromJson(modMetaDataPath, out ModMetaData modMetaData);
            if(result != ModLoadResult.Success)
            {
                Debug.LogError("Failed loading mod data");
                continue;
            }

            //load preview image
            string previewImageFilePath = Path.Combine(modFolder, "Data", "Preview.jpg");

            //Load stored workshop item data of file exists
            string ModWorkshopItemPath = Path.Combine(modFolder, "Data", "WorkshopItem.json");
            // Any result other than Success, a missing file included, falls back to a new
            // ModWorkshopItem below, so unpublished mods still get a row.
            result = ModDataReaderWriter.LoadObjectFromJson(ModWorkshopItemPath, ModLoadResult.WorkshopFileMissing, out ModWorkshopItem modWorkshopItem);

            if(result != ModLoadResult.Success)
                modWorkshopItem = new ModWorkshopItem();

            // LoadPreviewImage gives the shared MissingImage when the preview file is absent or
            // cannot be decoded.
            m_loadModOptions.Add(new LoadModOption(modMetaData, modFolder,LoadPreviewImage(previewImageFilePath), modWorkshopItem));
        }

        // Sorts by mod name with string.Compare, which places null names before all others.
        m_loadModOptions.Sort((mod1, mod2) => { return string.Compare(mod1.MetaData.Name, mod2.MetaData.Name); });
    }

    /// <summary>
    /// Acts only while the editor is in the Editing state; it closes every popup, this one
    /// included, before handing the folder path to OpenModWithPopupPrompt.
    /// </summary>
    private void LoadModIntoEditor(int modOptionIndex)
    {
        if (EditorSystem.Instance.State == EditorState.Editing)
        {
            string selectedMod = m_loadModOptions[modOptionIndex].Path;
            EditorPopupManager.CloseAllPopups();
            EditorSystem.Instance.OpenModWithPopupPrompt(selectedMod);
        }
    }
    #endregion

    private void DrawBottomButtons()
    {
        const string OpenButtonText = "Open";
        // The two buttons share the content width minus one item spacing gap, each taking half.
        float buttonWidth = ImGui.GetWindowContentRegionWidth() - ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;

        // Open is enabled only when the selected index lies inside the list and that mod's
        // metadata has a name.
        bool canOpen = m_selectedIndex >= 0 && m_selectedIndex < m_loadModOptions.Count &&
            m_loadModOptions[m_selectedIndex].MetaData.Name != null;
        ImGui.StartButtonStatus(canOpen);
        if (ImGui.Button(OpenButtonText, new Vector2(buttonWidth / 2.0f, m_bottomButtonHeight)))
        {
            m_shouldLoadMod = true;
        }
        ImGui.EndButtonStatus(canOpen);
        // Gives the Open button default focus when the popup appears.
        ImGui.SetItemDefaultFocus();

        ImGui.SameLine();
        if (ImGui.Button("Cancel", new Vector2(buttonWidth / 2.0f, m_bottomButtonHeight)))
        {
            EditorPopupManager.CloseTopPopup();
        }
    }

    /// <summary>
    /// Draws each option as a full-width selectable row and then lays the four columns over it by
    /// moving the cursor to absolute positions inside the scroll area.
    /// </summary>
    private void DrawModList(List<LoadModOption> modOptions) 
    {


        //Reload data if rename was requested previous frame
        //No no non-threadsafe, as save reflects in ModOptions but saving may still be happening
        //We have to request reload in one frame but reload in the next
        if (m_forceModDataReload)
        {
            LoadModData();
            m_forceModDataReload = false;
        }

        // Rows start one item spacing in from the top-left of the scroll area.
        Vector2 startCursorPos = ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing);

        EditorAvailableModManager availableMods = EditorSystem.Instance.GetAvailableModManager();
        for (int i = 0; i < modOptions.Count; i++)
        {
            // Per-row ID scope keeps the identical button labels in each row distinct; each early
            // return below pops it itself so the ID stack stays balanced.
            ImGui.PushID(i);

            //Draw area for entire row
            string id = $"##Object {i}";
            ImGui.ImGuiSetCursorPos(new Vector2(startCursorPos.x, startCursorPos.y));
            // AllowDoubleClick lets a double-click both select the row and request loading it.
            if(ImGui.Selectable(id, i == m_selectedIndex,ImGuiSelectableFlags.AllowDoubleClick, new Vector2(m_selectableOptionWidth, m_selectableOptionHeight)))
            {
                m_selectedIndex = i;
                if (ImGui.IsMouseDoubleClicked(ImGuiMouseButton.Left))
                {
                    m_shouldLoadMod = true;
                }
            }
            // Lets the buttons drawn on top of the row take clicks in place of the selectable.
            ImGui.SetItemAllowOverlap();

            //Draw elements for each column
            for (int j = 0; j < 4; j++)
            {
                // Column start from GetColumnOffset, shifted by the same margin as the row.
                float posX = GetColumnOffset(j)+startCursorPos.x;
                ImGui.ImGuiSetCursorPos(new Vector2(posX, startCursorPos.y));

                switch (j)
                {
                    case 0:
                        ImGui.Image(modOptions[i].PreviewImagePointer, m_previewImageSize);
                        break;
                    case 1:
                        // Child window with mouse and navigation input turned off holds the type
                        // line and wrapped name within the column width and row height, so clicks
                        // reach the row underneath.
                        ImGui.BeginChild($"{i} name", new Vector2(m_columnWidths[j], m_selectableOptionHeight), false, ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoBackground | ImGuiWindowFlags.NoMouseInputs | ImGuiWindowFlags.NoNavInputs | ImGuiWindowFlags.NoNavFocus);

                        ImGui.Separator();
                        DrawModTypeIcon((PummelModType)modOptions[i].MetaData.ModType);
                        // Type label from the base class mapping, drawn on the same line as the
                        // coloured prefix.
                        ImGui.Text(m_modNameMapping[(PummelModType)modOptions[i].MetaData.ModType] ?? "");
                        ImGui.Separator();
                        ImGui.SetWindowFontScale(1.25f);
                        // A record without a name is shown as a load failure; such a row cannot be
                        // opened because canOpen also checks the name.
                        ImGui.TextWrapped($"{modOptions[i].MetaData.Name ?? "Failed to load mod"}");
                        ImGui.SetWindowFontScale(1f);

                        ImGui.EndChild();
                        break;
                    case 2:
                        // The date sits one font height plus 8 units below the row top, and its
                        // child is shortened by the same amount to stay inside the row.
                        float moveStep = ImGui.GetFontSize() + 8;
                        ImGui.ImGuiSetCursorPos(new Vector2(posX, startCursorPos.y + moveStep));
                        // When LastModified does not parse as a date, this column is left empty.
                        if (DateTime.TryParse(modOptions[i].MetaData.LastModified, out DateTime lastModifiedTimeParsed))
                        {
                            ImGui.BeginChild($"{i} last modified", new Vector2(m_columnWidths[j], m_selectableOptionHeight - moveStep), false, ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoBackground | ImGuiWindowFlags.NoMouseInputs | ImGuiWindowFlags.NoNavInputs | ImGuiWindowFlags.NoNavFocus);
                            ImGui.TextWrapped($"{lastModifiedTimeParsed}");
                            ImGui.EndChild();
                        }
                        break;
                    case 3:
                        // Rename fills the space from the column start to 68 units before the
                        // right edge, leaving room for the folder and delete buttons.
                        float rename_width = ImGui.GetWindowContentRegionWidth() - posX - 36f - 32f;
                        if (ImGui.Button("\uF303 Rename", new Vector2(rename_width, 0f)))
                        {
                            // The row ID is popped and the rest of the list is skipped this frame;
                            // the raised flag makes the next frame reload the list.
                            EditorPopupManager.AddPopup(new RenameModPopup("Rename mod...", modOptions[i].Path));
                            ImGui.PopID();
                            m_forceModDataReload = true;
                            return;
                        }
                        ImGui.ImGuiSetCursorPos(new Vector2(posX + rename_width + ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x, startCursorPos.y));
                        if(ImGui.Button("\uF07B"))
                        {
                            // Opens the mod's Assets subfolder in the system file browser.
                            EditorSystem.OpenFileInExplorer(Path.Combine(modOptions[i].Path,"Assets"));
                        }

                        //Delete
                        ImGui.ImGuiSetCursorPos(new Vector2(ImGui.GetWindowContentRegionWidth() -32, startCursorPos.y));

                        // EditorSystem.Red channels are divided by 255 to give the 0 to 1 range
                        // that Color takes.
                        Color deleteButtonColor = new(EditorSystem.Red.r/255.0f, EditorSystem.Red.g/255f, EditorSystem.Red.b/255f);
                        ImGui.PushStyleColor(ImGuiCol.Button, deleteButtonColor);
                        if (ImGui.Button("\uF2ED"))
                        {
                            // Both the colour and the row ID pushed for this row are popped before
                            // returning, keeping ImGui's stacks balanced.
                            ImGui.PopStyleColor(1);
                            ImGui.PopID();
                            // Stored because DeleteModResult later receives only the chosen button
                            // index.
                            m_deleteModId = i;

                            //Create popup
                            string modName = modOptions[m_deleteModId].MetaData.Name;
                            string message = $"Are you sure you want to permanently delete {modName} from your computer?\nThis action cannot be undone!\nNote: This will not remove your mod from the workshop if it has been published.";
                            // Button 0 is Yes, which DeleteModResult treats as confirmation.
                            EditorPopupManager.AddPopup(new YesNoPopup($"Delete Mod: {modName}", message, DeleteModResult, new string[] { "Yes", "No" }));

                            return;
                        }
                        ImGui.PopStyleColor(1);


                        ImGui.ImGuiSetCursorPos(new Vector2(posX, startCursorPos.y + 30));
                        // The workshop page button is disabled and drawn at half alpha when
                        // publishedFileId equals 256.
                        bool b_publishedButtonEnabled = modOptions[i].ModWorkshopItem.publishedFileId != 256;
                        if (!b_publishedButtonEnabled)
                        {
                            ImGui.PushItemFlag(ImGuiItemFlags.Disabled, true);
                            ImGui.SetStyleAlpha(0.5f);
                        }
                        if(ImGui.Button("\uF7D9 Steam Workshop Page", new Vector2(ImGui.GetWindowContentRegionWidth() - posX - ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x, 0)))
                        {
                            // Opens the mod's community file page in the Steam overlay, built from
                            // its published file id.
                            Steamworks.SteamFriends.ActivateGameOverlayToWebPage("steam://url/CommunityFilePage/" + modOptions[i].ModWorkshopItem.publishedFileId.ToString());
                        }
                        if (!b_publishedButtonEnabled)
                        {
                            ImGui.SetStyleAlpha(1);
                            ImGui.PopItemFlag();
                        }


                        break;
                    default:
                        break;
                }
            }


            // Next row starts one row height plus the option spacing lower.
            startCursorPos.y += m_selectableOptionHeight + m_spacingBetweenOptions;
            ImGui.PopID();
        }
    }

    /// <summary>
    /// On Yes (result 0) deletes the mod folder with all its contents, removes the entry from the
    /// available-mod manager and shows a success popup; any exception shows an error popup instead.
    /// In both cases the list is read again, which also rescans the mod folder.
    /// </summary>
    private void DeleteModResult(int result)
    {
        if (result == 0)
        {
            try 
            {
                EditorAvailableModManager availableMods = EditorSystem.Instance.GetAvailableModManager();

                LoadModOption modOption = m_loadModOptions[m_deleteModId];

                DirectoryInfo parentFolder = new DirectoryInfo(modOption.Path);

                //Sets current mod to null to avoid holding references if the current mod is deleted
                if(EditorSystem.Instance.CurrentMod != null && EditorSystem.Instance.CurrentMod.GetModName().Equals(modOption.MetaData.Name))
                {
                    EditorSystem.Instance.SetCurrentMod(null);
                }

                // The path is rebuilt from ModFolder and the last part of the option's path, so a
                // path ending in MyMod deletes ModFolder/MyMod recursively.
                Directory.Delete(Path.Combine(EditorSystem.ModFolder, parentFolder.Name), true);
                availableMods.GetAvailableMods().RemoveAt(m_deleteModId);

                //Popup success
                EditorPopupManager.AddPopup(new YesNoPopup($"Success", $"Successfully deleted mod: {modOption.MetaData.Name}", null, new string[] { "Close" }));
            }
            catch(Exception e)
            {
                // can fail if dir is still opened (editor/explorer)
                Debug.Log("Exception Deleting Mod: " + e.Message + e.StackTrace);
                EditorPopupManager.AddPopup(new YesNoPopup("Error", "Unable to delete mod.\nMake sure it is not open in any other program and try again.", null, new string[] { "Close" }));
            }
            LoadModData();
        }
    }

    /// <summary>
    /// Places the modal each frame centred on the reference resolution; its size is applied only
    /// when it appears.
    /// </summary>
    public override void Draw()
    {
        bool shouldClose = true;

        ImGui.SetNextWindowSize(m_popupSize, ImGuiCond.Appearing);
        ImGui.SetNextWindowPos((EditorSystem.Instance.m_referenceResolution / 2) - (m_popupSize / 2), ImGuiCond.Always, Vector2.zero);
        // Passing shouldClose gives the modal a close button in its title bar.
        if (ImGui.BeginPopupModal(m_title, ref shouldClose, ImGuiWindowFlags.NoResize | ImGuiWindowFlags.NoMove | ImGuiWindowFlags.NoSavedSettings))
        {
            DrawTableHeadings(m_tableHeadings, m_tableheadingSpacing);

            ImGui.BeginChild("ScrollArea", m_scrollAreaSize, false, ImGuiWindowFlags.None);

            //Initial info text to create first mod
            if (m_loadModOptions.Count == 0)
            {
                ImGui.NewLine();
                ImGui.NewLine();
                ImGui.TextCentered("There are no mods to load!\nUse File > New Mod to create your first mod.");
            }
            else
            {
                DrawModList(m_loadModOptions);
            }


            ImGui.EndChild();

            //Needs to happen within the modal else we are missing parent window context which is important for organisation
            ImGui.Separator();
            DrawBottomButtons();

            EndPopup();
        }

        // Runs after the modal block, so the load, which closes all popups, happens outside
        // BeginPopupModal and EndPopup.
        if (m_shouldLoadMod)
        {
            LoadModIntoEditor(m_selectedIndex);
        }
    }

    /// <summary>
    /// Releases each option's texture view in the same way as LoadModData and empties the list
    /// before base.Close.
    /// </summary>
    public override void Close()
    {
        //Release textures
        foreach (LoadModOption option in m_loadModOptions)
        {
            EditorSystem.Instance.DelayedReleaseTextureShaderResourceView(option.PreviewImagePointer, option.PreviewImage != EditorSystem.Instance.MissingImage? option.PreviewImage : null);
        }
        m_loadModOptions.Clear();

        base.Close();
    }
}
