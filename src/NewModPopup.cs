/*
 * Shows a tabbed modal for creating a new mod from a template. One tab lists built-in templates
 * plus two empty starters; the other lists unlocked mods that are installed from Steam Workshop
 * subscriptions or that come from internal mod paths. The constructor fills both option lists by
 * reading each folder's Data/Meta.json and loading a description and preview texture. Both tabs
 * share m_selectedIndex and m_modName. DrawBottomButtons turns an OK click into CreateNewMod,
 * which may wait behind an unsaved-changes popup, and Close releases every option's preview
 * texture handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class NewModPopup : ModSelectPopup
{
    /// <summary>
    /// One selectable template. PreviewImagePointer is the ImGui texture handle made from
    /// PreviewImage at construction, and the two Empty options carry a null Path.
    /// </summary>
    struct NewModOption
    {
        public readonly string Name;
        public readonly string Path;
        public readonly string Description;
        public readonly PummelModType ModType;
        public readonly Texture2D PreviewImage;
        public readonly IntPtr PreviewImagePointer;

        public NewModOption(string name, string path, string description, PummelModType modType, Texture2D previewImage)
        {
            Name = name;
            Path = path;
            Description = description;
            ModType = modType;
            PreviewImage = previewImage;
            // Creating the handle calls GetNativeTexturePtr, so previewImage must be non-null.
            // Close hands each handle back to EditorSystem for release.
            PreviewImagePointer = ImGui.GetTextureShaderResourceView(previewImage.GetNativeTexturePtr());
        }
    }

    /// <summary>
    /// Row index into whichever list the visible tab draws; it starts at 0 and is not reset when
    /// the tab changes.
    /// </summary>
    int m_selectedIndex;

    /// <summary>
    /// Shared by both tabs, checked by IsValidModnameInput, and used as the folder name under
    /// EditorSystem.ModFolder.
    /// </summary>
    string m_modName = "";

    readonly List<NewModOption> m_builtinModOptions = new List<NewModOption>();
    readonly List<NewModOption> m_unlockedWorkshopModOptions = new List<NewModOption>();

    readonly string[] m_modTemplateTableHeadings = { "Preview", "Mod", "Description" };
    readonly string[] m_builtinTemplateTableHeadings = { "Preview", "Template", "Description" };

    /// <summary>
    /// Joined onto each template or mod folder to find its preview image.
    /// </summary>
    readonly string m_previewImageRelativePath = "Data/Preview.jpg";

    public NewModPopup(string title) : base(title, null)
    {
        // Leaves room below the list for the bottom buttons and a fixed 24 + 128 + 16 = 168 units;
        // a popup height of 800 with 40-high buttons gives a 592-high list.
        m_scrollAreaSize.y = m_popupSize.y - m_bottomButtonHeight - 24f - 128f - 16;
        // Templates are loaded before the two Empty options are appended, so the empty starters
        // come after the templates in the list.
        LoadBuiltinModTemplates();

        m_builtinModOptions.AddRange(new List<NewModOption>()
        {
            new NewModOption("Empty", null, "Create a minigame mod from scratch.", PummelModType.Minigame, EditorSystem.Instance.EmptyMinigameImage),
            new NewModOption("Empty", null, "Create a board mod from scratch.", PummelModType.Board, EditorSystem.Instance.EmptyBoardImage),
        });

        LoadSubscribedWorkshopMods();
    }

    /// <summary>
    /// Each directory under WorkshopTemplates in streaming assets is a group whose own subfolders
    /// are individual templates.
    /// </summary>
    void LoadBuiltinModTemplates()
    {
        var buildPath = Path.Combine(Application.streamingAssetsPath, "WorkshopTemplates");
        var templateFolders = Directory.GetDirectories(buildPath);

        foreach (var folder in templateFolders)
        {
            LoadModTemplatesInFolder(Path.Combine(buildPath, folder));
        }
    }

    /// <summary>
    /// Each subfolder is treated as one template with a Data/Meta.json. Folders whose metadata
    /// fails to load or is null are skipped without notice, and loaded options are added directly
    /// to m_builtinModOptions.
    /// </summary>
    List<NewModOption> LoadModTemplatesInFolder(string folderPath)
    {
        var templates = new List<NewModOption>();
        var subfolders = Directory.GetDirectories(folderPath);
        
        for (int i = 0; i < subfolders.Length; i++)
        {
            var loadResult = ModDataReaderWriter.LoadObjectFromJson(Path.Combine(subfolders[i], "Data/Meta.json"), out ModMetaData data);
            if (loadResult != ModLoadResult.Success)
                continue;

            if (data != null)
            {
                // The metadata's integer ModType is cast to PummelModType, and the description and
                // preview are read from the same subfolder.
                var option = new NewModOption(data.Name, subfolders[i], LoadModDescription((PummelModType)data.ModType, subfolders[i]),
                                              (PummelModType)data.ModType, LoadPreviewImage(Path.Combine(subfolders[i], m_previewImageRelativePath)));
                m_builtinModOptions.Add(option);
                // The color tag is Unity console rich text.
                Debug.Log("<color=green>Loaded mod "+ data.Name + " as a builtin template!</color>");
            }
        }

        return templates;
    }

    /// <summary>
    /// Gets the subscription count, fills an id array of that size, and adds only items for which
    /// GetItemInstallInfo succeeds, meaning they have an install folder. Internal mod paths are
    /// added next, and the combined list is sorted by name with string.CompareTo, which is
    /// culture-sensitive.
    /// </summary>
    void LoadSubscribedWorkshopMods()
    {
        var subscribedItems = Steamworks.SteamUGC.GetNumSubscribedItems();
        var subscribedItemIds = new Steamworks.PublishedFileId_t[subscribedItems];
        Steamworks.SteamUGC.GetSubscribedItems(subscribedItemIds, subscribedItems);

        for (var i = 0; i < subscribedItems; i++)
        {
            // 256 is the size limit passed for the returned folder string; the size-on-disk and
            // timestamp outputs are discarded.
            if (Steamworks.SteamUGC.GetItemInstallInfo(subscribedItemIds[i], out ulong _, out string folder, 256, out uint _))
                AddUnlockedMod(folder);
        }

        foreach (var folder in WorkshopUIController.GetInternalModPaths())
        {
            AddUnlockedMod(folder + "/");
        }

        m_unlockedWorkshopModOptions.Sort((mod1, mod2) => mod1.Name.CompareTo(mod2.Name));
    }

    /// <summary>
    /// Creates a ScriptableObject of the type matching the mod, fills it from the folder's Data
    /// directory and returns its description. Any other mod type yields an empty string.
    /// </summary>
    string LoadModDescription(PummelModType modType, string folder)
    {
        var dataPath = Path.Combine(folder, "Data");
        var description = "";
        if (modType == PummelModType.Minigame)
        {
            var minigameDef = ScriptableObject.CreateInstance<MinigameDefinition>();
            ModDataReaderWriter.LoadMinigameDefinition(dataPath, minigameDef);
            description = minigameDef.description;
        }
        else if (modType == PummelModType.Board)
        {
            var map = ScriptableObject.CreateInstance<MapDetails>();
            ModDataReaderWriter.LoadMapDetails(dataPath, map, false);
            description = map.description;
        }

        return description;
    }

    /// <summary>
    /// Adds a mod only when its metadata loads and marks it as unlocked; every other mod is
    /// skipped.
    /// </summary>
    void AddUnlockedMod(string folder)
    {
        var loadResult = ModDataReaderWriter.LoadObjectFromJson(Path.Combine(folder, "Data/Meta.json"), out ModMetaData data);
        if (loadResult != ModLoadResult.Success)
            return;

        if (data != null && data.IsUnlocked)
        {
            var option = new NewModOption(data.Name, folder, LoadModDescription((PummelModType)data.ModType, folder),
                                          (PummelModType)data.ModType, LoadPreviewImage(Path.Combine(folder, m_previewImageRelativePath)));
            m_unlockedWorkshopModOptions.Add(option);
        }
    }

    /// <summary>
    /// Draws the name field and the OK and Cancel buttons. OK is enabled only when the name is
    /// valid and the shared index falls within this tab's list.
    /// </summary>
    void DrawBottomButtons(List<NewModOption> modOptions)
    {
        // Subtracts one item spacing so the two half-width buttons fit on one line: 800 - 8 = 792,
        // so each button is 396 wide.
        var buttonWidth = ImGui.GetWindowContentRegionWidth() - ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;

        var nameIsValid = IsValidModnameInput(m_modName);
        var canCreate = nameIsValid && m_selectedIndex < modOptions.Count;

        ModEditorGui.StartForceItemWidth(-1f);
        ModEditorGui.CalcLabelMinWidth(new string[] { "Mod Name" });

        // The push and the pop both test the nameIsValid value computed before the input, so they
        // stay paired even if the input edits m_modName this frame.
        if(!nameIsValid)
        {
            ImGui.PushStyleColor(ImGuiCol.Border, EditorSystem.Instance.m_errorIconColor);
        }

        ModEditorGui.InputText("Mod Name", ref m_modName, "Mod name...");

        if(!nameIsValid)
        {
            ImGui.PopStyleColor(1);
        }

        ModEditorGui.EndForceItemWidth();

        ImGui.Separator();

        ImGui.StartButtonStatus(canCreate);
        // The button is always drawn and reports clicks; the trailing canCreate check keeps a
        // click from acting while creation is not allowed.
        if (ImGui.Button("OK", new Vector2(buttonWidth / 2f, m_bottomButtonHeight)) && canCreate)
        {
            // All popups close first. With unsaved changes, the unsaved-changes popup gets a
            // continuation that captures this popup, so m_modName and m_selectedIndex are read
            // only when that continuation runs.
            EditorPopupManager.CloseAllPopups();

            if (EditorSystem.Instance.CurrentMod != null && EditorSystem.Instance.IsModDirty)
            {
                EditorPopupManager.AddPopup(new ModUnsavedChangesPopup(new UnsavedModChangesContinueEvent(() => CreateNewMod(modOptions))));
            }
            else
            {
                CreateNewMod(modOptions);
            }
        }

        ImGui.EndButtonStatus(canCreate);
        ImGui.SetItemDefaultFocus();
        ImGui.SameLine();

        if (ImGui.Button("Cancel", new Vector2(buttonWidth / 2f, m_bottomButtonHeight)))
        {
            EditorPopupManager.CloseTopPopup();
        }
    }

    /// <summary>
    /// Builds the new mod's folder under ModFolder, asks EditorSystem to create it from the chosen
    /// option's type and template path, then registers it as an available mod, with the name in
    /// both name arguments and the current time.
    /// </summary>
    void CreateNewMod(List<NewModOption> modOptions)
    {
        var modPath = Path.Combine(EditorSystem.ModFolder, m_modName);
        // The index comes from whichever tab's list was drawn; it is shared by both tabs, so
        // moving to a shorter list can leave it out of range, and OK is then disabled.
        EditorSystem.Instance.CreateNewMod(modPath, modOptions[m_selectedIndex].ModType, modOptions[m_selectedIndex].Path);
        EditorSystem.Instance.GetAvailableModManager().AddAvailableMod(new EditorAvailableMod(m_modName, m_modName, modOptions[m_selectedIndex].ModType, DateTime.Now));
    }

    /// <summary>
    /// Each row is a selectable spanning the whole row with the preview, name and description
    /// columns drawn over it at absolute cursor positions. itemSpacing is a copy of the style value
    /// whose y serves as the running row top: with spacing 4, row height 128 and a gap of 8, rows
    /// start at 4, 140 and 276.
    /// </summary>
    void DrawModList(List<NewModOption> modOptions)
    {
        ImGui.BeginChild("ScrollArea", m_scrollAreaSize, false, ImGuiWindowFlags.None);
        var itemSpacing = ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing);

        for (int i = 0; i < modOptions.Count; ++i)
        {
            // PushID scopes the hidden selectable label and the per-row child names, so the two
            // options both named Empty do not collide.
            ImGui.PushID(i);
            var buttonLabel = string.Format("##Object {0}", i);

            ImGui.ImGuiSetCursorPos(new Vector2(itemSpacing.x, itemSpacing.y));

            if (ImGui.Selectable(buttonLabel, i == m_selectedIndex, ImGuiSelectableFlags.None, new Vector2(m_selectableOptionWidth, m_selectableOptionHeight)))
            {
                m_selectedIndex = i;
            }

            // Without this, the column widgets drawn on top could not receive hover and clicks
            // over the selectable.
            ImGui.SetItemAllowOverlap(); // allow having other control widgets stuck onto the selectable

            for (int col = 0; col < 3; ++col)
            {
                // Columns are positioned from the base class's column offsets plus the row's
                // horizontal spacing.
                var x = GetColumnOffset(col) + itemSpacing.x;
                ImGui.ImGuiSetCursorPos(new Vector2(x, itemSpacing.y));

                switch (col)
                {
                    case 0:
                        {
                            ImGui.Image(modOptions[i].PreviewImagePointer, m_previewImageSize);
                            break;
                        }

                    case 1:
                        {
                            // The child ignores mouse and navigation input, leaving clicks to the
                            // selectable underneath.
                            ImGui.BeginChild(modOptions[i].Name + " name", new Vector2(m_columnWidths[col], m_selectableOptionHeight), false, ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoBackground | ImGuiWindowFlags.NoMouseInputs | ImGuiWindowFlags.NoNavInputs | ImGuiWindowFlags.NoNavFocus);
                            DrawModTypeIcon(modOptions[i].ModType);
                            // The ?? guards a null value in the mapping.
                            ImGui.Text(m_modNameMapping[modOptions[i].ModType] ?? "");
                            ImGui.Separator();
                            // The name is drawn at 1.25x scale, and the scale is reset before the
                            // child ends so later text is unaffected.
                            ImGui.SetWindowFontScale(1.25f);
                            ImGui.TextWrapped(modOptions[i].Name ?? "");
                            ImGui.SetWindowFontScale(1f);
                            ImGui.EndChild();
                            break;
                        }

                    case 2:
                        {
                            // The description starts one font height lower, and its child shrinks
                            // by the same amount so its bottom lines up with the row's.
                            var yPosOffset = ImGui.GetFontSize();
                            ImGui.ImGuiSetCursorPos(new Vector2(x, itemSpacing.y + yPosOffset));
                            ImGui.BeginChild(modOptions[i].Name + " description", new Vector2(m_columnWidths[col], m_selectableOptionHeight - yPosOffset), false, ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoBackground | ImGuiWindowFlags.NoMouseInputs | ImGuiWindowFlags.NoNavInputs | ImGuiWindowFlags.NoNavFocus);
                            ImGui.TextWrapped(modOptions[i].Description);
                            ImGui.EndChild();
                            break;
                        }
                }
            }

            itemSpacing.y += m_selectableOptionHeight + m_spacingBetweenOptions;
            ImGui.PopID();
        }

        ImGui.EndChild();
    }

    /// <summary>
    /// The size is applied only when the popup appears, while the position is forced to the centre
    /// every frame. Each tab draws its own list and bottom buttons, so OK creates from the list on
    /// the visible tab.
    /// </summary>
    public override void Draw()
    {
        var show = true;
        ImGui.SetNextWindowSize(m_popupSize, ImGuiCond.Appearing);
        ImGui.SetNextWindowPos(EditorSystem.Instance.m_referenceResolution / 2 - m_popupSize / 2, ImGuiCond.Always);
        if (ImGui.BeginPopupModal(m_title, ref show, ImGuiWindowFlags.NoResize | ImGuiWindowFlags.NoMove | ImGuiWindowFlags.NoSavedSettings))
        {
            if (ImGui.BeginTabBar("NewModTemplateTabBar", ImGuiTabBarFlags.FittingPolicyScroll))
            {
                if (ImGui.BeginTabItem("Built-in Templates", false))
                {
                    ImGui.TextWrapped("Get started by building from one of these provided mod templates.");

                    DrawTableHeadings(m_builtinTemplateTableHeadings, m_tableheadingSpacing);
                    DrawModList(m_builtinModOptions);

                    ImGui.Separator();
                    DrawBottomButtons(m_builtinModOptions);
                    ImGui.EndTabItem();
                }

                if (ImGui.BeginTabItem("Unlocked Workshop Mods", false))
                {
                    ImGui.TextWrapped("Any subscribed workshop mods tagged as \"Unlocked\" are displayed here. These can be used as templates to build your mods.");

                    DrawTableHeadings(m_modTemplateTableHeadings, m_tableheadingSpacing);

                    // With no unlocked mods, a message is shown in a scroll area of the same size
                    // so the layout below does not move.
                    if(m_unlockedWorkshopModOptions.Count == 0)
                    {
                        ImGui.BeginChild("ScrollArea", m_scrollAreaSize, false, ImGuiWindowFlags.AlwaysVerticalScrollbar);
                        ImGui.SetWindowFontScale(1.25f);
                        ImGui.NewLine();
                        ImGui.NewLine();
                        ImGui.TextCentered("Subscribe to some workshop mods with the \"Unlocked\" tag to use them here as a template.");
                        ImGui.SetWindowFontScale(1f);
                        ImGui.EndChild();
                    }
                    else
                    {
                        DrawModList(m_unlockedWorkshopModOptions);
                    }

                    ImGui.Separator();
                    DrawBottomButtons(m_unlockedWorkshopModOptions);
                    ImGui.EndTabItem();
                }

                ImGui.EndTabBar();
            }

            EndPopup();
        }
    }

    /// <summary>
    /// Built-in and workshop options are both released here.
    /// </summary>
    public override void Close()
    {
        // Release data
        foreach (var option in m_builtinModOptions.Concat(m_unlockedWorkshopModOptions))
        {
            var texture = option.PreviewImage;
            // The shared editor placeholder images are replaced by null, so only textures loaded
            // for this popup are passed along with their handles.
            if (texture == EditorSystem.Instance.MissingImage || texture == EditorSystem.Instance.EmptyBoardImage || texture == EditorSystem.Instance.EmptyMinigameImage)
            {
                texture = null;
            }

            EditorSystem.Instance.DelayedReleaseTextureShaderResourceView(option.PreviewImagePointer, texture);
        }

        // Base cleanup runs after all handles have been queued for release.
        base.Close();
    }
}
