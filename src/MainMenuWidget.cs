/*
 * Builds the editor's main menu bar each frame with File, Edit, Assets, GameObject, Window and
 * Help menus. It reads mod, play-mode and edit state from EditorSystem.Instance and acts mostly by
 * queuing popups through EditorPopupManager. GenerateModNames turns the mod lists from the
 * EditorAvailableModManager into colored labels for the Recent Mods and Delete Mod submenus.
 * Deletion takes two steps: the chosen index goes into deleteModId when the confirmation popup is
 * queued, and DeleteModResult reads it back when the popup reports its answer. Layout entries
 * delegate to a ModEditorCustomLayoutManager owned by the widget, and help pages open through the
 * Steam overlay.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MainMenuWidget : EditorWidget
{
    /// <summary>
    /// One instance serves the whole widget lifetime and is also handed to CustomLayoutPopup, so
    /// saving, loading and deleting layouts share it.
    /// </summary>
    ModEditorCustomLayoutManager m_customLayoutManager = new ModEditorCustomLayoutManager();

    /// <summary>
    /// Position in GetAvailableMods() picked in the Delete Mod submenu; DeleteModResult uses
    /// whatever entry sits at that position when the answer arrives.
    /// </summary>
    private int deleteModId;

    /// <summary>
    /// Builds one label per mod in list order: color string, type prefix, default-color string, a
    /// space, then the name. With disableCurrentMod true, the mod whose name equals the open mod's
    /// name gets a gray prefix. With it false, or with no mod open, every prefix keeps its type
    /// color. Only color is decided here; the caller decides whether the item is enabled.
    /// </summary>
    private string[] GenerateModNames(List<EditorAvailableMod> mods, bool disableCurrentMod = true)
    {
        bool hasCurrentMod = EditorSystem.Instance.CurrentMod != null;
        string[] names = new string[mods.Count];
        for (int i = 0; i < names.Length; i++)
        {
            EditorAvailableMod mod = mods[i];
            bool isEnabled = !disableCurrentMod || !hasCurrentMod || EditorSystem.Instance.CurrentMod.GetModName() != mod.ModName;
            string icon = EditorSystem.GetModPrefix(mod.ModType);
            Color iconColor = isEnabled ? EditorSystem.GetModPrefixColor(mod.ModType) : Color.gray;
            names[i] = iconColor.ToImGuiStringRGBA() + icon + EditorSystem.TextDefaultColorString + " " + mod.ModName;
        }
        return names;
    }
    public override void Draw()
    {
        if (BeginMainMenuBar())
        {
            bool hasCurrentMod = EditorSystem.Instance.CurrentMod != null;
            // Publishing is offered only for an open mod of type Minigame or Board.
            bool enablePublishButton = hasCurrentMod && (EditorSystem.Instance.CurrentMod.ModType == PummelModType.Minigame || EditorSystem.Instance.CurrentMod.ModType == PummelModType.Board);

            //enable any menu item related to things in the hierarchy
            bool currentModUsesHierarchy = (EditorSystem.Instance.CurrentMod != null && EditorSystem.Instance.CurrentMod.UsesHierarchy) || EditorSystem.Instance.CurrentPrefab != null;
            //disable any menu item that can't work in play mode
            bool isNotPlayMode = EditorSystem.Instance.State != EditorState.PlayMode && EditorSystem.Instance.State != EditorState.EnteringPlayMode && EditorSystem.Instance.State != EditorState.ExitingPlayMode;
            EditorAvailableModManager modManager = EditorSystem.Instance.GetAvailableModManager();

            if (ImGui.BeginMenu("File"))
            {
                if (ImGui.MenuItem("\uF15B  New Mod"))
                {
                    // The popup is queued only outside play mode. PlayModeOutputToLog checks the
                    // state itself and logs only during play mode, so between them one of the two
                    // actions happens.
                    if (isNotPlayMode)
                    {
                        EditorPopupManager.AddPopup(new NewModPopup("New Mod"));
                    }
                    PlayModeOutputToLog("Cannot create New Mod while game is playing.");
                }
                if (ImGui.MenuItem("\uF07B  Open Mod"))
                {
                    if (isNotPlayMode)
                    {
                        EditorPopupManager.AddPopup(new LoadModPopup("Open Mod"));
                    }
                }
                // The widest recent-mod label sets the submenu width, plus 32. The same width is
                // reused for the Delete Mod submenu, whose labels come from the full available
                // list.
                float width = 0;
                List<EditorAvailableMod> recentMods = modManager.GetRecentMods();
                // Recent labels gray out the open mod; the available-mod labels used for deletion
                // keep their type colors for every mod.
                string[] recentModNames = GenerateModNames(recentMods, true);
                string[] availableModNames = GenerateModNames(modManager.GetAvailableMods(), false);

                for (int i = 0; i < recentModNames.Length; i++)
                {
                    width = Mathf.Max(width, ImGui.CalcTextSize(recentModNames[i]).x);
                }
                ImGui.SetNextWindowSize(new Vector2(width + 32, -1), ImGuiCond.Always);
                // Enabled whenever any available mod exists, though its items come from the recent
                // list.
                if (ImGui.BeginMenu("\uF07B  Recent Mods", modManager.GetAvailableModCount() > 0))
                {

                    for (int i = 0; i < modManager.GetRecentModsCount(); i++)
                    {
                        // The open mod's own entry is disabled as well as grayed, so it cannot be
                        // opened again from here.
                        bool isEnabled = !hasCurrentMod || EditorSystem.Instance.CurrentMod.GetModName() != recentMods[i].ModName;

                        if (ImGui.MenuItem(recentModNames[i], null, false, isEnabled))
                        {
                            if (isNotPlayMode)
                            {
                                string path = System.IO.Path.Combine(EditorSystem.ModFolder, recentMods[i].ModFolderName);
                                EditorSystem.Instance.OpenModWithPopupPrompt(path);
                            }
                            PlayModeOutputToLog("Cannot Open Mods while game is playing.");
                        }
                    }

                    ImGui.EndMenu();
                }
                if (ImGui.MenuItem("\uF00D  Close Mod", null, false, hasCurrentMod))
                {
                    // With unsaved changes, the close runs only from the popup's callback;
                    // otherwise it happens at once. SetCurrentMod(null) is the close action here
                    // and in DeleteModResult.
                    if (EditorSystem.Instance.CurrentMod != null && EditorSystem.Instance.IsModDirty)
                    {
                        EditorPopupManager.AddPopup(new ModUnsavedChangesPopup(() =>
                        {
                            EditorSystem.Instance.SetCurrentMod(null);
                        }));
                    }
                    else
                    {
                        EditorSystem.Instance.SetCurrentMod(null);
                    }
                }
                ImGui.Separator();
                if (ImGui.MenuItem("\uF0C7  Save Mod", "CTRL+S", false, hasCurrentMod))
                {
                    if (isNotPlayMode)
                    {
                        EditorSystem.Instance.SaveCurrentMod(false);
                    }
                    PlayModeOutputToLog("Cannot Save Mods while game is playing.");
                }
                if (ImGui.MenuItem("\uF31C  Rename Mod", null, false, hasCurrentMod))
                {
                    if (isNotPlayMode)
                    {
                        // The popup receives the current mod's name for its title and the mod's
                        // path as the folder to rename.
                        EditorPopupManager.AddPopup(new RenameModPopup("Rename mod: " + EditorSystem.Instance.CurrentMod?.GetModName(), EditorSystem.Instance.CurrentMod.GetModPath()));
                    }
                }
                ImGui.SetNextWindowSize(new Vector2(width + 32, -1), ImGuiCond.Always);
                // Disabled during play mode or when no mod exists. With two bools, the
                // non-short-circuit & gives the same result as &&.
                if (ImGui.BeginMenu("\uF2ED  Delete Mod", modManager.GetAvailableMods().Count > 0 & isNotPlayMode))
                {

                    for (int i = 0; i < modManager.GetAvailableModCount(); i++)
                    {
                        // i indexes both availableModNames and GetAvailableMods(), since the
                        // labels were built from that list earlier in this frame.
                        if (ImGui.MenuItem(availableModNames[i], null, false, true))
                        {
                            deleteModId = i;

                            string text = "Are you sure you want to permanently delete " + modManager.GetAvailableMods()[deleteModId].ModName + " from your computer?\nThis action cannot be undone!\nNote: This will not remove your mod from the workshop if it has been published.";
                            // The labels are passed in order, and DeleteModResult treats result 0,
                            // the first label "Yes", as confirmation.
                            EditorPopupManager.AddPopup(new YesNoPopup("Delete Mod: " + modManager.GetAvailableMods()[deleteModId].ModName,
                                text,
                                new YesNoPopupEvent(DeleteModResult),
                                new string[] { "Yes", "No" }));

                        }
                    }

                    ImGui.EndMenu();
                }
                ImGui.Separator();

                if (ImGui.MenuItem("\uF03A  Validate Mod", "", false, hasCurrentMod))
                {
                    // This item, Automated Tests and Publish each clear CurrentPrefab before
                    // opening their popup.
                    EditorSystem.Instance.CurrentPrefab = null;
                    // Validation runs at the moment the item is clicked, and the popup only
                    // receives its result.
                    EditorPopupManager.AddPopup(new ModValidationPopup(EditorSystem.Instance.ValidateCurrentMod()));
                }

                // && short-circuits, so this item is not drawn at all unless automated testing is
                // enabled.
                if (AutomatedTestSystem.IsEnabled && ImGui.MenuItem("\uF188  Automated Tests", "", false, true))
                {
                    EditorSystem.Instance.CurrentPrefab = null;
                    EditorPopupManager.AddPopup(new AutomatedTestPopup());
                }
                if (ImGui.MenuItem("\uF093  Publish Mod to Workshop", null, false, enablePublishButton))
                {
                    EditorSystem.Instance.CurrentPrefab = null;
                    EditorPopupManager.AddPopup(new WorkshopPopup());

                }
                if (ImGui.MenuItem("\uF7D9  Published Mods", null, false, true))
                {
                    EditorPopupManager.AddPopup(new PublishedModsPopup());
                }
                ImGui.Separator();
                if (ImGui.MenuItem("\uF2F5  Exit to Main Menu"))
                {
                    EditorSystem.Instance.ExitModEditor(false);
                }
                ImGui.EndMenu();
            }

            // Each item's enabled state comes from the matching Can* property on
            // EditorSystem.Instance, so an action is only clickable when that property reports it
            // applies.
            if (ImGui.BeginMenu("Edit", hasCurrentMod))
            {
                if (ImGui.MenuItem("\uF0E2  Undo", "CTRL+Z", false, EditorSystem.Instance.CanUndo))
                {
                    EditorSystem.Instance.GetUndoManager().Undo();
                }
                ImGui.Separator();
                if (ImGui.MenuItem("\uF0C5  Copy", "CTRL+C", false, EditorSystem.Instance.CanCopy))
                {
                    EditorSystem.Instance.Copy();
                }
                if (ImGui.MenuItem("\uF0EA  Paste", "CTRL+V", false, EditorSystem.Instance.CanPaste))
                {
                    EditorSystem.Instance.Paste();
                }
                ImGui.Separator();
                if (ImGui.MenuItem("\uF2ED  Delete", "DEL", false, EditorSystem.Instance.CanDelete))
                {
                    EditorSystem.Instance.Delete();
                }
                ImGui.EndMenu();
            }
            // Assets and GameObject need an open mod plus a hierarchy. A prefab being edited
            // counts as a hierarchy even when the mod itself does not use one, but without an open
            // mod both menus stay disabled.
            if (ImGui.BeginMenu("Assets", hasCurrentMod && currentModUsesHierarchy))
            {
                EditorSystem.Instance.DoAssetContextMenu();
                ImGui.EndMenu();
            }
            bool hasCurrentModAndHierarchy = hasCurrentMod && currentModUsesHierarchy;
            if (ImGui.BeginMenu("GameObject", hasCurrentModAndHierarchy))
            {
                EditorSystem.Instance.DoGameObjectMenu();
                ImGui.EndMenu();
            }

            if (ImGui.BeginMenu("Window"))
            {
                if (ImGui.BeginMenu("\uF2D2 Layouts"))
                {
                    // Built-in layout names are read from the layouts folder every time this
                    // submenu is drawn.
                    foreach (string layoutName in m_customLayoutManager.GetLayoutNamesInFolder(EditorSystem.Instance.BuiltinLayoutsPath))
                    {
                        //draw all default layouts (included when project was downloaded)
                        if (ImGui.MenuItem(layoutName))
                        {
                            m_customLayoutManager.LoadBuiltinLayout(layoutName);
                        }
                    }
                    ImGui.Separator();
                    // Fetched once and reused for both the load list and the Delete Layout
                    // submenu, which appear only when at least one custom layout exists.
                    string[] customLayoutNames = m_customLayoutManager.GetCustomLayoutNames();
                    if (customLayoutNames.Length > 0)
                    {
                        //draw all custom layouts (saved by user)
                        foreach (string layoutName in customLayoutNames)
                        {
                            if (ImGui.MenuItem(layoutName))
                            {
                                m_customLayoutManager.LoadCustomLayout(layoutName);
                            }
                        }
                        ImGui.Separator();
                    }
                    //create a new custom layout
                    if (ImGui.MenuItem("Save Current Layout"))
                    {
                        EditorPopupManager.AddPopup(new CustomLayoutPopup("Enter Layout Name...", m_customLayoutManager));
                    }
                    //delete a custom layout
                    if (customLayoutNames.Length > 0)
                    {
                        if (ImGui.BeginMenu("Delete Layout"))
                        {
                            foreach (string layoutName in customLayoutNames)
                            {
                                if (ImGui.MenuItem(layoutName))
                                {
                                    m_customLayoutManager.DeleteCustomlayout(layoutName);
                                }
                            }
                            ImGui.EndMenu();
                        }
                    }
                    ImGui.EndMenu();
                }
                ImGui.Separator();
                // Only widgets that currently exist get an entry; DrawWidgetOpenButton draws
                // nothing for a type GetWindow does not return.
                DrawWidgetOpenButton(typeof(SceneViewWidget));
                DrawWidgetOpenButton(typeof(InspectorWidget));
                DrawWidgetOpenButton(typeof(HierarchyWidget));
                DrawWidgetOpenButton(typeof(FileBrowserWidget));
                DrawWidgetOpenButton(typeof(LogWidget));
                ImGui.Separator();
                if (ImGui.MenuItem("\uF015  Welcome Screen"))
                {
                    EditorPopupManager.AddPopup(new WelcomeScreenPopup("Welcome!"));
                }
                ImGui.Separator();
                // Increase is enabled below 150% and decrease above 50%; the step size comes from
                // IncreaseUIZoom and DecreaseUIZoom.
                if (ImGui.MenuItem("\uF00E Increase UI Scale", "CTRL+", false, EditorSystem.Instance.CurrentUIZoomPercent < 150))
                {
                    EditorSystem.Instance.IncreaseUIZoom();

                }
                if (ImGui.MenuItem("\uF010 Decrease UI Scale", "CTRL-", false, EditorSystem.Instance.CurrentUIZoomPercent > 50))
                {
                    EditorSystem.Instance.DecreaseUIZoom();
                }
                // A disabled item used only as a label showing the current percentage.
                ImGui.MenuItem($"Current scale: {EditorSystem.Instance.CurrentUIZoomPercent}%", null, false, false);

                ImGui.EndMenu();
            }
            if (ImGui.BeginMenu("Help"))
            {
                if (ImGui.MenuItem("\uF518  Wiki"))
                {
                    OpenLink("https://workshop.modwiki.example/");
                }
                if (ImGui.MenuItem("\uF013  Workshop"))
                {
                    OpenLink("https://steamcommunity.com/app/YOUR_STEAM_APP_ID/workshop/");
                }
                if (ImGui.MenuItem("\uF4AD  Discussions"))
                {
                    OpenLink("https://steamcommunity.com/workshop/discussions/?appid=YOUR_STEAM_APP_ID");
                }
                if (ImGui.MenuItem("\uF05A  About"))
                {
                    OpenLink("https://steamcommunity.com/workshop/about/?appid=YOUR_STEAM_APP_ID");
                }
                ImGui.EndMenu();
            }
            EndMainMenuBar();
        }
    }

    /// <summary>
    /// Opens the page in Steam's in-game overlay browser in default mode instead of an external
    /// browser.
    /// </summary>
    void OpenLink(string link)
    {
        SteamFriends.ActivateGameOverlayToWebPage(link, EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
    }
    /// <summary>
    /// Draws a menu item titled with an existing widget's WidgetName that focuses that widget when
    /// clicked. It never creates a window. isbuttonEnabled defaults to true, and every call here
    /// uses that default.
    /// </summary>
    void DrawWidgetOpenButton(Type widgetType, bool isbuttonEnabled = true)
    {
        EditorWidget existing = EditorSystem.Instance.GetWindow(widgetType);

        if (existing != null)
        {
            if (ImGui.MenuItem(existing.WidgetName, null, false, isbuttonEnabled))
            {
                existing.SetWindowFocus();
            }
        }
    }

    /// <summary>
    /// Handles the delete confirmation; any result other than 0 does nothing. If the mod being
    /// deleted is the open one, it is closed first. Its folder is then deleted recursively, and its
    /// entry at deleteModId is removed from the list. Any exception is logged and shown in an error
    /// popup, and steps that already ran stay done; for example, a closed mod is not reopened.
    /// </summary>
    private void DeleteModResult(int result)
    {
        //Yes
        if (result == 0)
        {
            try
            {
                EditorAvailableModManager availableModManager = EditorSystem.Instance.GetAvailableModManager();
                EditorAvailableMod toRemove = availableModManager.GetAvailableMods()[deleteModId];
                if (EditorSystem.Instance.CurrentMod != null && EditorSystem.Instance.CurrentMod.GetModName().Equals(toRemove.ModName))
                {
                    EditorSystem.Instance.SetCurrentMod(null);
                }
                // Deletes the whole mod folder under EditorSystem.ModFolder; the list entry is
                // removed only after this call returns without throwing.
                Directory.Delete(Path.Combine(EditorSystem.ModFolder, toRemove.ModFolderName), true);
                availableModManager.GetAvailableMods().RemoveAt(deleteModId);
                EditorPopupManager.AddPopup(new YesNoPopup("Success", "Successfully deleted mod: " + toRemove.ModName, null, new string[] { "Close" }));

            }
            catch (Exception e)
            {
                Debug.Log("Exception Deleting Mod: " + e.Message + e.StackTrace);
                EditorPopupManager.AddPopup(new YesNoPopup("Error", "Unable to delete mod.\nMake sure it is not open in any other program and try again.", null, new string[] { "Close" }));
            }
        }
    }

    /// <summary>
    /// Logs the message as an error only in the three play-mode states that isNotPlayMode excludes,
    /// and does nothing otherwise. Callers can therefore invoke it right after their guarded
    /// action.
    /// </summary>
    private void PlayModeOutputToLog(string outputMessage)
    {
        if (EditorSystem.Instance.State == EditorState.PlayMode || EditorSystem.Instance.State == EditorState.EnteringPlayMode || EditorSystem.Instance.State == EditorState.ExitingPlayMode)
        {
            Debug.LogError(outputMessage);
        }
    }
}
