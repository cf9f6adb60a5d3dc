/*
 * Shows a modal ImGui popup listing the validation issues of the editor's current mod, rebuilt on
 * every call to Draw. Draw sizes and centres the window from the reference resolution and offers a
 * fix-all button, an optional run button and three severity filter toggles whose state lives on
 * EditorSystem. It then passes the error, warning and information lists to OutputIssueList in that
 * order. Any fix replaces m_result with a fresh ValidateCurrentMod result, so counts and rows come
 * from new data. Button wraps ImGui.Button with active or inactive colours and pops every colour
 * it pushes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModValidationPopup : EditorPopup
{
    /// <summary>
    /// Size in reference-resolution units, recomputed on every Draw so it follows changes to the
    /// reference resolution; a 1920x1080 reference gives 0.7*1920 by 0.8*1080 = 1344x864.
    /// </summary>
    Vector2 m_popupSize;
    /// <summary>
    /// Latest validation result, possibly null; when null the counts stay zero and the no-issues
    /// row is drawn. It is replaced after each fix.
    /// </summary>
    ModValidationResult m_result;
    /// <summary>
    /// Fractions of the reference width and height taken by the popup.
    /// </summary>
    readonly Vector2 m_popupRelativeSize = new Vector2(0.7f, 0.8f);
    public string[] m_issueTypeIcons = new string[]
    {
        "\uF06A",
        "\uF06A",
        "\uF071",
        "\uF4AD",
        "\uF06A",
    };

    /// <summary>
    /// Issue whose description is expanded under its row; a second click on the same title clears
    /// it.
    /// </summary>
    ModIssueInfo m_selectedIssue;
    /// <summary>
    /// Size of each of the three filter toggles; together they take 3 * 48 = 144 units at the right
    /// edge of the header row.
    /// </summary>
    Vector2 m_buttonSize = new Vector2(48, 32);
    /// <summary>
    /// Reset before each pass over the lists and incremented for every issue, shown or hidden, so
    /// an issue's button IDs do not shift when a filter is toggled.
    /// </summary>
    int m_issueIndex; // Used for uniquely naming the buttons

    /// <summary>
    /// When true, Draw adds a button that continues into play and closes this popup.
    /// </summary>
    readonly bool m_runAnywayButton;

    /// <summary>
    /// The title is also the name passed to BeginPopupModal, which ImGui uses to identify the modal
    /// across frames.
    /// </summary>
    public ModValidationPopup(ModValidationResult validationResult, bool runAnywayButton = false) : base()
    {
        m_title = "\uF03A  Mod Validator";
        m_result = validationResult;      

        m_runAnywayButton = runAnywayButton;

        m_popupSize = Vector2.Scale(EditorSystem.Instance.m_referenceResolution, m_popupRelativeSize);
    }
    public override void Draw()
    {
        // Recomputed here so a changed reference resolution resizes the popup on the next frame.
        m_popupSize = Vector2.Scale(EditorSystem.Instance.m_referenceResolution, m_popupRelativeSize);

        ImGui.SetNextWindowSize(m_popupSize, ImGuiCond.Always);
        // Centres the window: with a 1920x1080 reference and a 1344x864 popup the position is
        // (960-672, 540-432) = (288, 108). ImGuiCond.Always reapplies it every frame.
        ImGui.SetNextWindowPos(EditorSystem.Instance.m_referenceResolution / 2 - m_popupSize / 2, ImGuiCond.Always);

        var show = true;
        // Nothing is drawn unless a mod is loaded and the modal is open; every path that enters
        // this block calls EndPopup.
        if (EditorSystem.Instance.CurrentMod != null && ImGui.BeginPopupModal(m_title, ref show, ImGuiWindowFlags.AlwaysAutoResize | ImGuiWindowFlags.NoSavedSettings))
        {
            // Counts stay zero when there is no result, so the toggles still render.
            int infoCount = 0;
            int warningCount = 0;
            int errorCount = 0;

            if (m_result != null)
            {
                infoCount = m_result.InformationCount;
                warningCount = m_result.WarningCount;
                errorCount = m_result.ErrorCount;
            }

            // The same flag goes to BeginDisabled and EndDisabled so the two calls stay paired.
            var disabled = !(m_result != null && m_result.HasFixableIssues);
            ModEditorGui.BeginDisabled(disabled);
            ImGui.SameLine(0);

            // A width of zero lets ImGui size the button to its label.
            if (Button("\uF7D9 Fix All Issues", true, new Vector2(0, 32), false))
            {
                if (m_result != null)
                {
                    m_result.FixAllIssues();
                    // Revalidating right after fixing makes the counts and lists show only what
                    // remains.
                    m_result = EditorSystem.Instance.ValidateCurrentMod();
                }
            }
            
            ModEditorGui.EndDisabled(disabled);

            if (m_runAnywayButton)
            {
                ImGui.SameLine(0);
                if (Button($"{Extensions.ToImGuiStringRGBA(new Color32(176, 209, 61, 255))}\uF04B{EditorSystem.TextDefaultColorString} Run With Errors", true, new Vector2(140, 32), false))
                {
                    // In the editing state this requests the switch to play mode; in any other
                    // state it only sets Time.timeScale back to 1.
                    if (EditorSystem.Instance.State == EditorState.Editing)
                        EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
                    else
                        Time.timeScale = 1;

                    // The early return skips the EndPopup at the end of the block, so it is called
                    // here to close the modal scope before ClosePopup removes the popup from the
                    // manager.
                    EndPopup();
                    ClosePopup();

                    return;
                }
            }

            // The toggles are offset so their right edge meets the content region's right edge: in
            // a 1300-wide region they start at 1300 - 144 = 1156.
            var disabledWidth = m_buttonSize.x * 3;
            ImGui.SameLine(ImGui.GetWindowContentRegionWidth() - disabledWidth);

            // Each toggle shows its count, is drawn active while its filter is on, and flips the
            // filter flag on EditorSystem that OutputIssueList reads.
            if (Button(InformationIcon + string.Format("{0} {1}", EditorSystem.TextDefaultColorString, infoCount), EditorSystem.Instance.ShowValidationInfo, m_buttonSize, false))
                EditorSystem.Instance.ShowValidationInfo = !EditorSystem.Instance.ShowValidationInfo;

            ImGui.SameLine(0);

            if (Button(WarningIcon + string.Format("{0} {1}", EditorSystem.TextDefaultColorString, warningCount), EditorSystem.Instance.ShowValidationWarning, m_buttonSize, false))
                EditorSystem.Instance.ShowValidationWarning = !EditorSystem.Instance.ShowValidationWarning;

            ImGui.SameLine(0);

            if (Button(ErrorIcon + string.Format("{0} {1}", EditorSystem.TextDefaultColorString, errorCount), EditorSystem.Instance.ShowValidationError, m_buttonSize, false))
                EditorSystem.Instance.ShowValidationError = !EditorSystem.Instance.ShowValidationError;


            ImGui.Separator();
            // A zero size makes the child fill the remaining space. The two style vars pushed next
            // are popped together by PopStyleVar(2) after the lists.
            ImGui.BeginChild("ValidationScrolling", Vector2.zero, false, ImGuiWindowFlags.AlwaysUseWindowPadding);
            ImGui.PushStyleVarVec2(ImGuiStyleVar.ItemSpacing, new Vector2(2, 0));
            ImGui.PushStyleVarVec2(ImGuiStyleVar.WindowPadding, new Vector2(4, 4));

            if (m_result == null || !m_result.HasIssues)
                DrawNoIssuesDetected();
            else
            {
                // The index must restart at zero on every frame so the same issue gets the same ID
                // each time.
                m_issueIndex = 0;

                // Errors are listed first, then warnings, then information.
                OutputIssueList(m_result.Errors);
                OutputIssueList(m_result.Warnings);
                OutputIssueList(m_result.Info);
            }

            ImGui.PopStyleVar(2);
            ImGui.EndChild();
            // Closes the scope opened by BeginPopupModal above.
            EndPopup();
        }
    }

    /// <summary>
    /// Closes whichever popup is on top of the EditorPopupManager stack, not this instance
    /// specifically.
    /// </summary>
    public void ClosePopup() => EditorPopupManager.CloseTopPopup();

    /// <summary>
    /// Each icon is a colour tag prefix followed by a glyph, built once and shared by all
    /// instances.
    /// </summary>
    private static readonly string InformationIcon = string.Concat(Extensions.ToImGuiStringRGBA(new Color32(255, 255, 255, 255)), "\uF4AD");
    private static readonly string WarningIcon = string.Concat(Extensions.ToImGuiStringRGBA(new Color32(253, 184, 0, 255)), "\uF071");
    private static readonly string ErrorIcon = string.Concat(Extensions.ToImGuiStringRGBA(new Color32(255, 69, 69, 255)), "\uF06A");
    private static readonly string NoIssuesIcon = string.Concat(Extensions.ToImGuiStringRGBA(new Color32(176, 209, 61, 255)), "\uF058");

    /// <summary>
    /// Draws one row for each issue whose severity filter is on: a title button that toggles
    /// selection, a Fix button and a Help button, with the wrapped description below the row when
    /// that issue is selected. A severity outside the three handled cases leaves show false, so
    /// that issue is skipped but still advances m_issueIndex.
    /// </summary>
    void OutputIssueList(List<ModIssueInfo> issues)
    {
        for (int i = 0; i < issues.Count; i++)
        {
            var issue = issues[i];

            var show = false;
            string icon = "";

            switch (issue.Severity)
            {
                case ModIssueSeverity.Information: show = EditorSystem.Instance.ShowValidationInfo; icon = InformationIcon; break;
                case ModIssueSeverity.Warning: show = EditorSystem.Instance.ShowValidationWarning; icon = WarningIcon; break;

                case ModIssueSeverity.Error: show = EditorSystem.Instance.ShowValidationError; icon = ErrorIcon; break;
            }

            if (show)
            {
                // btnWidth adds padding on both sides of the content width. With a 1000-wide
                // region and padding 4 it is 1008, so Fix starts at 4 + 715.68 and Help at 4 +
                // 866.88, and the title button is 700 wide.
                ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding, out var padding);
                var windowWidth = ImGui.GetWindowContentRegionWidth();
                var btnWidth = windowWidth + padding.x * 2f;

                // A selected row uses the text-selection background so it stands out from the
                // others.
                if (m_selectedIssue == issue)
                    ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.TextSelectedBg));
                else
                    ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrab));

                ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrabHovered));

                // Left-aligns and vertically centres the label; this style var and the frame
                // padding pushed next are popped at the end of the row along with the two colours.
                ImGui.PushStyleVarVec2(ImGuiStyleVar.ButtonTextAlign, new Vector2(0, 0.5f));

                ImGui.PushStyleVarVec2(ImGuiStyleVar.FramePadding, new Vector2(8, 8));
                // Text after ## is hidden but forms part of the ID, so two issues with the same
                // title do not collide.
                if (ImGui.Button($"{icon} {EditorSystem.TextDefaultColorString} {issue.Title}##{m_issueIndex}", new Vector2(windowWidth * 0.7f, 32)))
                {
                    if (m_selectedIssue == issue)
                        m_selectedIssue = null;
                    else
                        m_selectedIssue = issue;
                }

                ImGui.SameLine(padding.x + (btnWidth * 0.71f));

                // The same flag is passed to BeginDisabled and EndDisabled so the pair stays
                // balanced.
                var disabled = !issue.HasFixAction();
                ModEditorGui.BeginDisabled(disabled);

                if (Button("\uF7D9 Fix Issue##" + m_issueIndex, true, new Vector2(windowWidth * 0.14f, 32), false))
                {
                    issue.FixIssue();
                    // The rest of this call still iterates the list it was given; the lists of the
                    // new result are drawn by the following calls and frames.
                    m_result = EditorSystem.Instance.ValidateCurrentMod();
                }
           
                ModEditorGui.EndDisabled(disabled);
                ImGui.SameLine(padding.x + (btnWidth * 0.86f));

                // Help is disabled when the issue has no link text.
                disabled = issue.HelpLink == "";
                ModEditorGui.BeginDisabled(disabled);

                if (Button("\uF059 Help##" + m_issueIndex, true, new Vector2(windowWidth * 0.14f, 32), false))
                {
                    Debug.LogError("Help Link " + issue.HelpLink);
                    // Hands the link to Process.Start.
                    System.Diagnostics.Process.Start(issue.HelpLink);
                }

                ModEditorGui.EndDisabled(disabled);

                // Adds 8 units of vertical space below the row.
                ImGui.Dummy(new Vector2(-1, 8));

                if (m_selectedIssue == issue)
                {
                    // The cursor is saved so the description can be indented by 8 without moving
                    // the line that follows it.
                    var posBeforeDraw = ImGui.GetCursorPos();

                    // Draw the text with an edgepadding
                    ImGui.ImGuiSetCursorPos(posBeforeDraw + new Vector2(8, 0));
                    ImGui.TextWrapped(issue.Description);

                    var textHeight = Vector2.zero;
                    // Measures the wrapped text just drawn so the cursor can be moved below it.
                    ImGui.GetItemRectSize(out textHeight);

                    ImGui.ImGuiSetCursorPos(posBeforeDraw);

                    var p1 = posBeforeDraw;
                    var p2 = new Vector2(p1.x + ImGui.GetWindowContentRegionWidth(), p1.y + textHeight.y);

                    // Moves the cursor to the left edge at the bottom of the text: text 40 high
                    // starting at y 200 puts the cursor at y 240, followed by an 8-unit gap.
                    ImGui.ImGuiSetCursorPos(new Vector2(p1.x, p2.y));
                    ImGui.Dummy(new Vector2(-1, 8));
                }
                

                // Pops the two style vars and two colours pushed for this row, keeping the push
                // and pop counts equal on every row.
                ImGui.PopStyleVar(2);
                ImGui.PopStyleColor(2);
            }

            m_issueIndex++;
        }
    }

    /// <summary>
    /// Draws a full-width (-1) button in the list colours to act as a styled label; its click
    /// result is ignored.
    /// </summary>
    void DrawNoIssuesDetected()
    {
        ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrab));
        ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrabHovered));
        ImGui.PushStyleVarVec2(ImGuiStyleVar.ButtonTextAlign, new Vector2(0, 0.5f));
        ImGui.Button($"{NoIssuesIcon} {EditorSystem.TextDefaultColorString} No Issues Detected", new Vector2(-1, 32));
        ImGui.PopStyleVar(1);
        ImGui.PopStyleColor(2);
    }

    /// <summary>
    /// Maps a severity to an icon colour held on EditorSystem; any severity other than warning or
    /// error gets the log colour.
    /// </summary>
    Color GetIconColor(ModIssueSeverity severity)
    {
        switch (severity)
        {
            case ModIssueSeverity.Warning:
                return EditorSystem.Instance.m_warningIconColor;

            case ModIssueSeverity.Error:
                return EditorSystem.Instance.m_errorIconColor;

            default:
                return EditorSystem.Instance.m_logIconColor;
        }
    }

    /// <summary>
    /// Both branches push two colours, so PopStyleColor(2) always balances. Only the base colour
    /// differs; the hover colour is the same. Every call in this class passes sameLine as false.
    /// </summary>
    bool Button(string icon, bool active, Vector2 size, bool sameLine = true)
    {
        if (active)
        {
            ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrab));
            ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrabHovered));
        }
        else
        {
            ImGui.PushStyleColor(ImGuiCol.Button, ImGui.GetStyleColorVec4(ImGuiCol.MenuBarBg));
            ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ImGui.GetStyleColorVec4(ImGuiCol.ScrollbarGrabHovered));
        }

        var performedAction = ImGui.Button(icon, size);

        ImGui.PopStyleColor(2);

        if (sameLine)
            ImGui.SameLine(0);

        return performedAction;
    }
}
