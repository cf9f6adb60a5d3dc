using System.Collections.Generic;

/// <summary>
/// Keeps the stack of the editor's popups. Only the top popup is drawn; ImGui is asked to open it
/// at the start of the frame it is first drawn in (and again when the popup above it closes), and a
/// popup that ImGui closed itself (its close button, a click outside) leaves the stack.
/// </summary>
public static class EditorPopupManager
{
    private static readonly List<EditorPopup> m_popups = new List<EditorPopup>();

    /// <summary>
    /// The popup whose Draw is running, so that closing it from inside can close it in ImGui too.
    /// </summary>
    private static EditorPopup m_drawingPopup;

    /// <summary>
    /// Titles of popups that left the stack while ImGui had them open; any still open in ImGui are
    /// closed at the start of the next Draw.
    /// </summary>
    private static readonly List<string> m_staleImGuiPopups = new List<string>();

    /// <summary>
    /// The top popup when ImGui closed it in the last frame; Update takes it off the stack.
    /// </summary>
    private static EditorPopup m_closedByImGui;

    public static EditorPopup CurrentPopup => m_popups.Count > 0 ? m_popups[m_popups.Count - 1] : null;

    public static void AddPopup(EditorPopup popup)
    {
        EditorPopup covered = CurrentPopup;
        if (covered != null && covered.m_isOpenInImGui)
        {
            // The covered popup is closed in ImGui at the next Draw and opened again when it is on
            // top once more.
            covered.m_isOpenInImGui = false;
            m_staleImGuiPopups.Add(covered.m_title);
        }

        m_popups.Add(popup);
        popup.Init();
    }

    public static void CloseTopPopup()
    {
        EditorPopup popup = CurrentPopup;
        if (popup != null)
        {
            ClosePopup(popup);
        }
    }

    /// <summary>
    /// Takes the popup off the stack wherever it is; a popup that is not on the stack is left
    /// alone.
    /// </summary>
    internal static void ClosePopup(EditorPopup popup)
    {
        if (!m_popups.Remove(popup))
        {
            return;
        }

        if (popup.m_isOpenInImGui)
        {
            // Inside the popup's Begin/EndPopup ImGui closes it at once; otherwise (or when it was
            // already ended) it is closed at the start of the next Draw.
            if (popup == m_drawingPopup)
            {
                ImGui.CloseCurrentPopup();
            }
            m_staleImGuiPopups.Add(popup.m_title);
            popup.m_isOpenInImGui = false;
        }
        popup.Close();
    }

    public static void CloseAllPopups()
    {
        while (m_popups.Count > 0)
        {
            CloseTopPopup();
        }
    }

    /// <summary>
    /// Drops the top popup when ImGui closed it during the last frame.
    /// </summary>
    public static void Update()
    {
        EditorPopup popup = CurrentPopup;
        if (popup != null && popup == m_closedByImGui)
        {
            ClosePopup(popup);
        }
        m_closedByImGui = null;
    }

    /// <summary>
    /// Called inside the editor's ImGui frame, after the widgets.
    /// </summary>
    public static void Draw()
    {
        // In play mode the editor's Update does not run, so the closed popup is dropped here.
        Update();

        for (int i = 0; i < m_staleImGuiPopups.Count; i++)
        {
            if (ImGui.IsPopupOpen(m_staleImGuiPopups[i]))
            {
                ImGui.ClosePopupToLevel(0, true);
            }
        }
        m_staleImGuiPopups.Clear();

        EditorPopup popup = CurrentPopup;
        if (popup == null)
        {
            return;
        }

        if (!popup.m_isOpenInImGui)
        {
            ImGui.OpenPopup(popup.m_title);
            popup.m_isOpenInImGui = true;
        }

        m_drawingPopup = popup;
        popup.Draw();
        m_drawingPopup = null;

        // Still on the stack but no longer open in ImGui: closed by its close button or by a click
        // outside it.
        if (popup == CurrentPopup && popup.m_isOpenInImGui && !ImGui.IsPopupOpen(popup.m_title))
        {
            popup.m_isOpenInImGui = false;
            m_closedByImGui = popup;
        }
    }
}
