/*
 * Small popup that shows a message prefixed with an icon chosen by its type, sized once from the
 * message text plus 40 by 16 units of padding.
 */
using UnityEngine;

/// <summary>
/// Simple popup that shows a message
/// </summary>
public class MessagePopup : EditorPopup
{
    private string m_text = "Default";
    private Vector2 m_size = Vector2.zero;
    public MessagePopup(string text, MessagePopupType type)
    {
        switch (type)
        {
            case MessagePopupType.Message:
                m_text = LogWidget.LogIcon;
                break;
            case MessagePopupType.Warning:
                m_text = LogWidget.WarningIcon;
                break;
            case MessagePopupType.Error:
                m_text = LogWidget.ErrorIcon;
                break;
        }

        // Joins the icon, the default colour string and the message; a type outside the three
        // cases keeps "Default" as the prefix.
        m_text = m_text + EditorSystem.TextDefaultColorString + " " + text;
        // The size is measured from the message alone, without the icon prefix.
        m_size = ImGui.CalcTextSize(text) + new Vector2(40f, 16f);
    }

    public override void Draw()
    {
        ImGui.SetNextWindowSize(m_size, ImGuiCond.Always);
        if (ImGui.BeginPopup(m_title, ImGuiWindowFlags.NoResize))
        {
            ImGui.Text(m_text);
            EndPopup();
        }
    }
}
