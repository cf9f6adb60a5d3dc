/*
 * Modal that asks for a new name for the mod at a given path, prefilled with the folder name. OK
 * closes the popup and asks the editor to rename; Cancel just closes it.
 */
using System.IO;
using ImGuiNET;
using UnityEngine;

public class RenameModPopup : ModSelectPopup
{
    /// <summary>
    /// Makes keyboard focus go to the text field only on the first frame, so the user can type at
    /// once without focus being pulled back every frame.
    /// </summary>
    private bool m_hasFocusedInput = false;
    private string m_modName = "";
    private readonly string m_modPath = "";

    public RenameModPopup(string title, string modPath) : base(title)
    {
        m_modPath = modPath;
        m_modName = Path.GetFileName(m_modPath);
    }

    #region Drawing

    public override void Draw()
    {
        bool isVisible = true;
        if (ImGui.BeginPopupModal(m_title, ref isVisible, ImGuiWindowFlags.AlwaysAutoResize | ImGuiWindowFlags.NoSavedSettings))
        {
            // Item spacing is subtracted so that two half-width buttons plus the SameLine gap fit
            // the row.
            float contentWidth = ImGui.GetWindowContentRegionWidth() - ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;

            if (!m_hasFocusedInput)
            {
                ImGui.SetKeyboardFocusHere();
                m_hasFocusedInput = true;
            }

            ImGui.InputTextField("##ModNameText", ref m_modName, "New name...");

            float halfWidth = contentWidth / 2;
            float height = 32;

            // The current name is rechecked every frame, and the result brackets the OK button
            // through StartButtonStatus and EndButtonStatus.
            bool validName = IsValidModnameInput(m_modName);
            ImGui.StartButtonStatus(validName);
            if (ImGui.Button("OK", new Vector2(halfWidth, height)))
            {
                // The popup closes before the rename is requested.
                EditorPopupManager.CloseTopPopup();
                EditorSystem.Instance.RenameMod(m_modPath, m_modName);
            }
            ImGui.EndButtonStatus(validName);
            ImGui.SetItemDefaultFocus();

            ImGui.SameLine();

            if (ImGui.Button("Cancel", new Vector2(halfWidth, height)))
            {
                EditorPopupManager.CloseTopPopup();
            }

            EndPopup();
        }
    }

    #endregion
}
