/*
 * Shows a modal popup with a message and one equal-width button per option. A click closes the top
 * popup, then passes the clicked option's index to yesNoEvent.
 */
using ImGuiNET;
using UnityEngine;

/// <summary>
/// Popup for confirming actions with a message and buttons, e.g. Yes/No, Accept/Deny, etc.
/// </summary>
public class YesNoPopup : EditorPopup
{
    string message;
    public YesNoPopupEvent yesNoEvent;
    string[] options = new string[] { "Ok", "Cancel" };

    public YesNoPopup(string title, string message, YesNoPopupEvent yesNoEvent, params string[] options)
    {
        this.m_title = title;
        this.message = message;
        // A null options array keeps the Ok and Cancel defaults.
        if (options != null)
        {
            this.options = options;
        }
        this.yesNoEvent = yesNoEvent;
    }

    public override void Draw()
    {
        if (ImGui.BeginPopupModal(m_title, ImGuiWindowFlags.AlwaysAutoResize | ImGuiWindowFlags.NoSavedSettings))
        {
            PummelMod currentMod = EditorSystem.Instance.CurrentMod;

            ImGui.TextParse(this.message, true);
            ImGui.Separator();


            float maxButtonWidth = ImGui.GetWindowContentRegionWidth();
            // The width left after the gaps between buttons is split evenly: 300 pixels, spacing 8
            // and two options give (300 - 8) / 2 = 146 each.
            maxButtonWidth -= ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x * (options.Length - 1); // Account for padding between buttons
            Vector2 buttonSize = new Vector2(maxButtonWidth / options.Length, 0);


            for (int i = 0; i < options.Length; i++)
            {
                if (i != 0)
                {
                    ImGui.SameLine(0);
                }
                // The last option gets default focus.
                if (i == options.Length - 1)
                {
                    ImGui.SetItemDefaultFocus();
                }
                if (ImGui.Button(options[i], buttonSize))
                {
                    // The popup closes before the callback runs; the callback gets the option's
                    // index, 0 for the first.
                    EditorPopupManager.CloseTopPopup();
                    yesNoEvent?.Invoke(i);
                }
            }
            // Reached only when BeginPopupModal returned true, so EndPopup pairs with an open
            // popup.
            EndPopup();
        }
    }
}
