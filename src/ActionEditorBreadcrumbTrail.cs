/*
 * Keeps an ordered list of breadcrumbs for the action editor and draws them as a horizontal row of
 * flat buttons, with the last one as the current editor and the rest greyed out. Clicking an
 * earlier crumb cuts the list off after it and reopens the action editor on that crumb's trigger
 * without adding a new entry. When the row overflows, two arrow buttons scroll it. Adding a crumb
 * asks for a scroll to the far right, which happens one drawn frame later.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trail of earlier action editors, which can be jumped to.
/// </summary>
public class ActionEditorBreadcrumbTrail
{
    /// <summary>
    /// Oldest first; the last entry is the editor currently shown.
    /// </summary>
    private readonly List<ActionEditorBreadcrumb> m_breadcrumbHistory = new List<ActionEditorBreadcrumb>();
    /// <summary>
    /// Pixels per second while an arrow button is held, scaled by Time.deltaTime, e.g. 800 * 0.016
    /// = 12.8 px in a 60 fps frame.
    /// </summary>
    private readonly float m_scrollSpeed = 800f;

    /// <summary>
    /// Set when a crumb is added or a jump is made. At the end of a draw that shows scroll buttons
    /// it is turned into m_scrollToRightNextFrame, so the jump to the right end happens on the
    /// following draw. While the row does not overflow, neither flag changes and the request stays
    /// pending.
    /// </summary>
    private bool m_scrollToRightTrigger;
    private bool m_scrollToRightNextFrame;

    public void AddBreadcrumb(ActionEditorBreadcrumb historyItem)
    {
        m_breadcrumbHistory.Add(historyItem);
        m_scrollToRightTrigger = true;
    }

    public void ClearTrail()
    {
        m_breadcrumbHistory.Clear();
    }

    public void DrawBreadcrumbs()
    {
        ImGui.SetWindowFontScale(1.1f);
        ImGui.PushStyleVarVec2(ImGuiStyleVar.WindowPadding, new Vector2(8.0f, 0.0f));
        ImGui.BeginChild("BreadcrumbsAndScrollButtons", new Vector2(-1.0f, 23.0f), true, ImGuiWindowFlags.AlwaysUseWindowPadding);
        // Leaves room for the two 24 px arrow buttons and the padding, e.g. content width 500 with
        // padding 8 gives 500 - 24 - 24 - 8 = 444.
        ImGui.BeginChild("Breadcrumbs", new Vector2(ImGui.GetWindowContentRegionWidth() - 24.0f - 24.0f - ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding).x, 23f), true, ImGuiWindowFlags.None);
        bool addedScrollButtons = false;
        int count = 0;
        for (int i = 0; i < m_breadcrumbHistory.Count; ++i)
        {
            var historyItem = m_breadcrumbHistory[i];
            ImGui.SameLine(0.0f);
            if (i > 0)
            {
                ImGui.Text(IconFont.ChevronRight);
                ImGui.SameLine(0.0f);
            }
            // If not current action editor. Gray it out.
            bool grayOut = (i != m_breadcrumbHistory.Count - 1);
            if (grayOut)
            {
                ImGui.PushStyleColor(ImGuiCol.Text, ImGui.GetStyleColorVec4(ImGuiCol.TextDisabled));
            }
            ImGui.PushStyleColor(ImGuiCol.Button, new Color(0, 0, 0, 0));
            ImGui.PushStyleVar(ImGuiStyleVar.FrameBorderSize, 0.0f);
            ImGui.PushStyleVarVec2(ImGuiStyleVar.FramePadding, Vector2.zero);
            // The ##count suffix gives each button a unique ID even when two crumbs show the same
            // text; count always equals i here.
            if (ImGui.Button($"{historyItem.GetFullnameText()}##{count}", new Vector2(0.0f, ImGui.GetFontSize())))
            {
                // Clicking the current (last) crumb does nothing. For an earlier crumb, this
                // item's pushed styles are popped here because the break skips the pops below, and
                // count stays at the clicked index.
                if (count != m_breadcrumbHistory.Count - 1)
                {
                    ImGui.PopStyleVar(2);
                    ImGui.PopStyleColor(1);
                    if (grayOut)
                    {
                        ImGui.PopStyleColor(1);
                    }
                    m_scrollToRightTrigger = true;
                    break;
                }
            }
            ImGui.PopStyleVar(2);
            ImGui.PopStyleColor(1);
            if (grayOut)
            {
                ImGui.PopStyleColor(1);
            }
            ++count;
        }

        // Scroll buttons appear only when the crumbs are wider than the inner child.
        if (ImGui.GetScrollMaxX() > 0)
        {
            addedScrollButtons = true;
        }

        ImGui.EndChild();
        if (addedScrollButtons)
        {
            float currentScrollSpeed = 0.0f;
            ImGui.SameLine(0.0f);
            ImGui.PushStyleVarVec2(ImGuiStyleVar.FramePadding, Vector2.zero);
            ImGui.Button("\uF30A", new Vector2(24.0f, ImGui.GetFontSize()));
            ImGui.SameLine(0.0f);
            if (ImGui.IsItemActive())
            {
                currentScrollSpeed = -m_scrollSpeed * Time.deltaTime;
            }
            ImGui.Button("\uF30B", new Vector2(24.0f, ImGui.GetFontSize()));
            ImGui.PopStyleVar(1);
            if (ImGui.IsItemActive())
            {
                currentScrollSpeed = m_scrollSpeed * Time.deltaTime;
            }
            ImGui.SameLine(0.0f);

            if (currentScrollSpeed != 0.0f)
            {
                // Re-enters the already ended "Breadcrumbs" child by name so that SetScrollX acts
                // on that child rather than the outer one.
                ImGui.BeginChild("Breadcrumbs", Vector2.zero, false, ImGuiWindowFlags.None);
                ImGui.SetScrollX(ImGui.GetScrollX() + currentScrollSpeed);
                ImGui.EndChild();
            }

            if (m_scrollToRightNextFrame)
            {
                m_scrollToRightNextFrame = false;
                ImGui.BeginChild("Breadcrumbs", Vector2.zero, false, ImGuiWindowFlags.None);
                ImGui.SetScrollX(ImGui.GetScrollMaxX());
                ImGui.EndChild();
            }

            if (m_scrollToRightTrigger)
            {
                m_scrollToRightTrigger = false;
                m_scrollToRightNextFrame = true;
            }
        }

        ImGui.EndChild();
        ImGui.PopStyleVar(1);
        ImGui.SetWindowFontScale(1.0f);

        // Remove the remaining breadcrumb history
        if (count != m_breadcrumbHistory.Count)
        {
            // Keeps the clicked crumb as the new last entry, e.g. with 4 crumbs and index 1
            // clicked, popCount is 4 - 1 - 1 = 2, so entries 3 and 2 are removed.
            int popCount = m_breadcrumbHistory.Count - count - 1;
            for (int i = 0; i < popCount; ++i)
            {
                m_breadcrumbHistory.RemoveAt(m_breadcrumbHistory.Count - 1);
            }

            // addToHistory is false because the crumb being shown is already last in the trail.
            EditorSystem.Instance.ActionEditor.Show(m_breadcrumbHistory[m_breadcrumbHistory.Count - 1].GetTriggerInfo(), false, false);
        }
    }
}
