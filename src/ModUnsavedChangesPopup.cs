/*
 * Modal that asks whether the current mod's unsaved changes should be saved before a pending
 * action goes on. Save closes the popup, saves the current mod and then runs the continuation;
 * Don't Save closes it and continues without saving; Cancel only closes it, so the action is
 * dropped. The three buttons share the content width minus two spacing gaps.
 */
using UnityEngine;

/// <summary>
/// Popup asking whether current mod should be saved or discarded
/// </summary>
public class ModUnsavedChangesPopup : EditorPopup
{
    /// <summary>
    /// Callback run after Save or Don't Save, never after Cancel.
    /// </summary>
    readonly UnsavedModChangesContinueEvent m_continueFunction;
    public ModUnsavedChangesPopup(UnsavedModChangesContinueEvent continueAction) 
    {
        m_title = "\uF0C7 Unsaved changes...";
        m_continueFunction = continueAction;
    }

    public override void Draw()
    {
        bool b_open = true;
        if (ImGui.BeginPopupModal(m_title, ref b_open, ImGuiWindowFlags.AlwaysAutoResize | ImGuiWindowFlags.NoSavedSettings))
        {
            float path_button_width = ImGui.GetWindowContentRegionWidth() - ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x * 2f;
            Vector2 buttonSize = new Vector2(path_button_width / 3f, 32f);

            // Reads CurrentMod every frame, so a current mod must be set while this popup is
            // shown.
            ImGui.Text($"The mod \"{EditorSystem.Instance.CurrentMod.GetModName()}\" has some unsaved changes.\nWould you like to save them now?");
            if (ImGui.Button("Save", buttonSize))
            {
                // The popup is closed before saving and continuing, so the callback runs with this
                // popup no longer on top.
                EditorPopupManager.CloseTopPopup();
                EditorSystem.Instance.SaveCurrentMod(false);
                m_continueFunction();
            }

            ImGui.SameLine();
            if (ImGui.Button("Don't Save", buttonSize))
            {
                EditorPopupManager.CloseTopPopup();
                m_continueFunction();
            }

            ImGui.SetItemDefaultFocus();
            ImGui.SameLine();
            if (ImGui.Button("Cancel", buttonSize))
            {
                EditorPopupManager.CloseTopPopup();
            }

            EndPopup();
        }
    }
}
