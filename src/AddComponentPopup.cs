/*
 * Shows a popup at the mouse that lists component types which can be added to the selected game
 * objects. Types are found either by browsing a folder tree or by a case-insensitive search over
 * all reflected types. The constructor prepares the addability checks for the selection; each
 * listed type is then checked, and types that cannot be added are shown disabled with the reason
 * as a tooltip. Choosing a type, by click or by Enter while searching, passes it to the callback
 * and closes the popup. Each frame, the popup's last position is clamped so it stays inside the
 * reference resolution.
 */
using System.Collections.Generic;
using UnityEngine;
using VisualScripting;

/// <summary>
/// Popup for adding components - can search the components available.
/// </summary>
public class AddComponentPopup : EditorPopup
{
    public AddComponentResult callback;

    private string m_searchInput = "";
    /// <summary>
    /// Folder being browsed. It starts at the root of the reflected types and changes only while
    /// the search text is empty.
    /// </summary>
    private FilterFolder m_currentFolder = ModReflectionSystem.ReflectedTypesRootFolder;
    /// <summary>
    /// Zero until the popup has been drawn once; on later frames it is used to clamp the popup
    /// inside the screen.
    /// </summary>
    private Vector2 m_lastWindowPos = Vector2.zero;
    private Vector2 m_lastWindowSize = Vector2.zero;

    public AddComponentPopup(AddComponentResult callback, List<GameObject> selectedGameObjects)
    {
        this.callback = callback;
        m_title = "Add Component";
        // Runs before any Draw, since the addability checks in DisplayComponent work on the
        // selection set up here.
        ModEditorComponentAdderRemover.SetupComponentAddabilityCheck(selectedGameObjects);
    }

    public override void Draw()
    {
        // On first appearance, centres the 300 px wide popup horizontally on the mouse; a height
        // of 0 lets it fit its contents.
        Vector2 mousePos = ImGui.GetMousePos() - new Vector2(150, 0);
        ImGui.SetNextWindowSize(new Vector2(300.0f, 0.0f), ImGuiCond.Always);
        ImGui.SetNextWindowPos(mousePos, ImGuiCond.Appearing);

        if (m_lastWindowPos != Vector2.zero)
        {
            // Largest x and y that keep the popup 10 px inside the reference resolution, e.g. a
            // 1920 px width and a 300 px popup give 1610. Only the right and bottom edges are
            // clamped.
            float offsetX = EditorSystem.Instance.m_referenceResolution.x - m_lastWindowSize.x - 10.0f;
            float offsetY = EditorSystem.Instance.m_referenceResolution.y - m_lastWindowSize.y - 10.0f;
            m_lastWindowPos.x = Mathf.Min(m_lastWindowPos.x, offsetX);
            m_lastWindowPos.y = Mathf.Min(m_lastWindowPos.y, offsetY);
            ImGui.SetNextWindowPos(m_lastWindowPos, ImGuiCond.Always);
        }
        
        if (ImGui.BeginPopup(m_title, ImGuiWindowFlags.NoResize))
        {
            m_lastWindowPos = ImGui.GetWindowPos();
            m_lastWindowSize = ImGui.GetWindowSize();
            
            ImGui.Text(IconFont.MagnifyingGlass);
            ImGui.SameLine(0.0f);
            ImGui.PushItemWidth(-1f);
            // Keeps keyboard focus in the search field while the popup is focused and no widget is
            // active, so typing starts a search at once.
            if (ImGui.IsWindowFocused(ImGuiFocusedFlags.RootAndChildWindows) && !ImGui.IsAnyItemActive())
            {
                ImGui.SetKeyboardFocusHere();
            }
            ImGui.InputTextField("##Search", ref m_searchInput, "Search...", ImGuiInputTextFlags.AutoSelectAll);
            m_searchInput = m_searchInput.ToLower();
            ImGui.PopItemWidth();
            ImGui.Separator();
            ImGui.Dummy(new Vector2(0.0f, 2.0f));
            Color col = ImGui.GetStyleColorVec4(ImGuiCol.WindowBg);
            ImGui.PushStyleColor(ImGuiCol.Button, col);
            ImGui.PushStyleVar(ImGuiStyleVar.ChildBorderSize, 0.0f);
            ImGui.PushStyleVarVec2(ImGuiStyleVar.ItemSpacing, new Vector2(0.0f, 4.0f));
            ImGui.PushStyleVar(ImGuiStyleVar.FrameBorderSize, 0.0f);
            ImGui.PushStyleVarVec2(ImGuiStyleVar.ButtonTextAlign, new Vector2(0.0f, 0.5f));
            
            if (string.IsNullOrEmpty(m_searchInput))
            {
                // The chosen folder takes effect only after the whole listing is drawn, so each
                // frame draws a single folder.
                FilterFolder nextFolder = m_currentFolder;
    
                // Make "Back" button that takes user back to the prev filter folder
                if (m_currentFolder.parent != null)
                {
                    if (ImGui.Button($"\uF34B {m_currentFolder.parent.name}", new Vector2(-1, 28)))
                    {
                        nextFolder = m_currentFolder.parent;
                    }
                    ImGui.Separator();
                }
    
                //Draw all folders that have the parent folder of the scrollview as the parent folder.
                foreach (KeyValuePair<string, FilterFolder> folder in m_currentFolder.children)
                {
                    // Folders named "Default" are not listed.
                    if (folder.Value.name != "Default")
                    {
                        bool btn = ImGui.Button(EditorIcons.GetIconString(folder.Value.iconCol, folder.Value.icon) + " " + folder.Value.name , new Vector2(-1, 28));
                        // Draws a chevron 28 px inside the right end of the button just drawn,
                        // then puts the cursor back at the start of the next line so layout
                        // carries on normally.
                        Vector2 screenItemPos = ImGui.GetCursorScreenPos();
                        ImGui.SameLine(0.0f);
                        Vector2 stackedIconPos = ImGui.GetCursorScreenPos();
                        stackedIconPos.x -= 28;
                        ImGui.SetCursorScreenPos(stackedIconPos);
                        ImGui.Text("\uF30B");
                        ImGui.SetCursorScreenPos(screenItemPos);
                        if (btn)
                        {
                            nextFolder = folder.Value;
                        }
                    }
                }
    
                for (int i = 0; i < m_currentFolder.objects.Count; i++) //For every object in the current folder
                {
                    // DisplayComponent returns true once a type has been chosen and the popup
                    // closed, which ends the listing.
                    if (DisplayComponent((ModReflectedType)m_currentFolder.objects[i]))
                    {
                        break;
                    }
                }
    
                m_currentFolder = nextFolder;
            }
            else //Not searching folders (Displaying all the objects)
            {
                // Searches every reflected type by index and ignores the folder tree.
                for (int i = ModReflectionSystem.TypeCount, j = 0; j < i; j++)
                {
                    var c = ModReflectionSystem.GetType(j);
                    if ((m_searchInput == "" || (c.uiName.ToLower().Contains(m_searchInput.ToLower()))) && DisplayComponent(c))
                    {
                        break;
                    }
                }
            }
            
            ImGui.PopStyleVar(4);
            ImGui.PopStyleColor(1);
            ImGui.Dummy(new Vector2(0.0f, 2.0f));
            ImGui.Separator();

            if (ImGui.Button("Cancel", new Vector2(-1, 32)))
            {
                EditorPopupManager.CloseTopPopup();
            }
            EndPopup();
        }
    }

    private bool DisplayComponent(ModReflectedType type)
    {
        // Types that are not addable, or not allowed by the editor, are not listed at all.
        if (type.addable && EditorSystem.CanUseItem(type.modTypeFlags))
        {
            (bool isNotAddable, string reason) = ModEditorComponentAdderRemover.PerformChecksForComponentAddability(type);
            
            // Disable add button when the user selects an unaddable component
            ImGui.PushItemFlag(ImGuiItemFlags.Disabled, isNotAddable);
            // Unaddable types are drawn disabled at half opacity. The alpha is reset right after
            // so later widgets are unaffected.
            ImGui.SetStyleAlpha(isNotAddable ? 0.5f : 1.0f);
            
            // Draws a button with the icon of the component's class with the default icon color, water colored icon, and its name
            bool btn = ImGui.Button(isNotAddable ? type.DisabledIconAndName() : type.IconWithColorToDefaultAndName(), new Vector2(-1, 28));
            ImGui.SetStyleAlpha(1f); // undo setting the button alpha under normal circumstances
            ImGui.PopItemFlag();
            if (isNotAddable && ImGui.IsItemHovered())
            {
                ImGui.BeginTooltip();
                ImGui.PushTextWrapPos(ImGui.GetFontSize() * 35.0f);
                ImGui.TextUnformatted(reason);
                ImGui.PopTextWrapPos();
                ImGui.EndTooltip();
            }

            // Adding components with the enter key. 
            var enter = (ImGui.IsKeyDown(ImGuiKey.Enter) || ImGui.IsKeyDown(ImGuiKey.KeyPadEnter)) && m_searchInput != "" && !isNotAddable;

            // Enter counts only while searching and only for an addable type. Because the listing
            // stops at the first choice, Enter adds the first addable match shown.
            if (btn || enter)
            {
                // Returns true so the caller stops listing once the popup has closed.
                callback?.Invoke(false, type);
                EditorPopupManager.CloseTopPopup();
                return true;
            }
        }

        return false;
    }
}
