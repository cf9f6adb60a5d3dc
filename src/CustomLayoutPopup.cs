using UnityEngine;

/// <summary>
/// Asks for the name under which the current editor layout is saved as a custom layout; the name
/// becomes the layout's file name, so it follows the rules of a mod name.
/// </summary>
public class CustomLayoutPopup : EditorPopup
{
    private readonly ModEditorCustomLayoutManager m_layoutManager;
    private string m_layoutName = "";
    private bool m_hasFocusedInput = false;

    public CustomLayoutPopup(string title, ModEditorCustomLayoutManager layoutManager)
    {
        m_title = title;
        m_layoutManager = layoutManager;
    }

    public override void Draw()
    {
        bool isVisible = true;
        if (ImGui.BeginPopupModal(m_title, ref isVisible, ImGuiWindowFlags.AlwaysAutoResize | ImGuiWindowFlags.NoSavedSettings))
        {
            if (!m_hasFocusedInput)
            {
                ImGui.SetKeyboardFocusHere();
                m_hasFocusedInput = true;
            }

            ImGui.InputTextField("##LayoutNameText", ref m_layoutName, "Layout name...");

            float halfWidth = (ImGui.GetWindowContentRegionWidth() - ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x) / 2f;
            bool validName = IsValidModnameInput(m_layoutName);
            ImGui.StartButtonStatus(validName);
            if (ImGui.Button("Save", new Vector2(halfWidth, 32f)))
            {
                EditorPopupManager.CloseTopPopup();
                m_layoutManager.SaveCustomLayout(m_layoutName);
            }
            ImGui.EndButtonStatus(validName);

            ImGui.SameLine();
            if (ImGui.Button("Cancel", new Vector2(halfWidth, 32f)))
            {
                EditorPopupManager.CloseTopPopup();
            }

            EndPopup();
        }
    }
}
