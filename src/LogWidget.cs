/*
 * Draws a log window that lists console entries from Console's parallel lists, filtered by a
 * lower-cased search term and by three level toggles stored on EditorSystem.Instance. Each Draw
 * pass builds a toolbar (Clear, Copy, search field and three level buttons showing per-level
 * totals), then a scrolling child region with one icon and one selectable row per visible entry.
 * Clicking a row stores its index in selected. Copy later uses that index to put the entry's stack
 * trace on the system clipboard, and Clear resets it before emptying the Console.
 */
using System.Linq;
using UnityEngine;

public class LogWidget : EditorWidget
{
    /// <summary>
    /// Each icon puts the color string from ToImGuiStringRGBA in front of a glyph; the level
    /// buttons append EditorSystem.TextDefaultColorString after it so the count that follows is
    /// drawn in the default color.
    /// </summary>
    public static readonly string LogIcon = new Color32(255, 255, 255, 255).ToImGuiStringRGBA() + "\uF4AD";
    public static readonly string WarningIcon = new Color32(253, 184, 0, 255).ToImGuiStringRGBA() + "\uF071";
    public static readonly string ErrorIcon = new Color32(255, 69, 69, 255).ToImGuiStringRGBA() + "\uF06A";

    /// <summary>
    /// Indexed by (int)LogType, so the order follows Unity's LogType values: Error 0, Assert 1,
    /// Warning 2, Log 3, Exception 4. The three error-like levels share one glyph, and no color is
    /// included here; the row color is pushed separately from GetIconColor.
    /// </summary>
    public string[] logTypeIcons =
    {
            "\uF06A",
            "\uF06A",
            "\uF071",
            "\uF4AD",
            "\uF06A",
        };

    /// <summary>
    /// Nothing here sets this to false, so the list keeps following new entries whenever the view
    /// already sits at the bottom.
    /// </summary>
    private bool autoScroll = true;
    /// <summary>
    /// -1 means no row is selected; otherwise it is an index shared by Console.entriesClean,
    /// Console.entryTypes and Console.stackTraces.
    /// </summary>
    private int selected = -1;
    private string m_searchInput = "";
    private Vector2 m_buttonSize = new Vector2(48, 32);
    private Vector4 m_buttonActiveCol = new Vector4(0.409f, 0.609f, 0.409f, 1.00f);
    private Vector4 m_buttonActiveHoverCol = new Vector4(0.509f, 0.709f, 0.509f, 1.00f);
    private float m_logDetailsAreaHeightPercentage = 0.5f;
    private float m_maxLogDetailsAreaHeight = 200;

    public LogWidget()
    {
        // Keeps the window usable while the game is in play mode, so entries logged there stay
        // visible.
        m_disableWindowOnPlayMode = false;
        WidgetName = "\uF4AD  Log";
    }

    public override void Draw()
    {
        // EndWindow runs on both paths, so every BeginWindow is balanced even when the window is
        // not drawn.
        if (!BeginWindow())
        {
            EndWindow();
            return;
        }

        ImGui.SameLine();

        // The Clear and Copy presses are only recorded here and acted on after the child region
        // begins.
        bool clearPressed = ImGui.Button("Clear", new Vector2(48, 32));
        ImGui.SameLine();

        //clipboard support
        bool copyPressed = ImGui.Button("Copy", new Vector2(48, 32));
        // Reserves room for the search field (30% of the content width) plus three level buttons.
        // For example, with a 600 px width the field is 180 px and the block is 180 + 3 × 48 = 324
        // px. SameLine then starts it at x = 276, so it ends at the right edge.
        float buttonWidth = (ImGui.GetWindowContentRegionWidth() * 0.3f) + (m_buttonSize.x * 3);
        ImGui.SameLine(ImGui.GetWindowContentRegionWidth() - buttonWidth);
        ImGui.SetNextItemWidth(ImGui.GetWindowContentRegionWidth() * 0.3f);
        ImGui.InputTextField("##Search", ref m_searchInput, "Search...", ImGuiInputTextFlags.AutoSelectAll);
        // The stored text itself is lower-cased every frame, so capitals typed into the field turn
        // lower case. Entries are lower-cased too before comparing, which makes the match
        // case-insensitive.
        m_searchInput = m_searchInput.ToLower();

        ImGui.SameLine();

        // These totals count every entry of each level regardless of the toggles or the search.
        // The message group is everything that is not Warning, Error, Exception or Assert.
        int hiddenMessages = Console.entryTypes.Where(e => e != LogType.Warning && (e != LogType.Error) && e != LogType.Exception && e != LogType.Assert).Count();
        int hiddenWarnings = Console.entryTypes.Where(e => e == LogType.Warning).Count();
        int hiddenErrors = Console.entryTypes.Where(e => e == LogType.Error || e == LogType.Assert || e == LogType.Exception).Count();

        string messageButtonText = LogIcon + $"{EditorSystem.TextDefaultColorString} {hiddenMessages}";
        // Button shows the toggle's state through its colors. A press flips the flag on
        // EditorSystem.Instance, and the row filter below reads the new value in the same frame.
        if (Button(messageButtonText, EditorSystem.Instance.ShowLogMessage, m_buttonSize, false))
        {
            EditorSystem.Instance.ShowLogMessage = !EditorSystem.Instance.ShowLogMessage;
        }

        ImGui.SameLine();

        string warningButtonText = WarningIcon + $"{EditorSystem.TextDefaultColorString} {hiddenWarnings}";
        if (Button(warningButtonText, EditorSystem.Instance.ShowLogWarning, m_buttonSize, false))
        {
            EditorSystem.Instance.ShowLogWarning = !EditorSystem.Instance.ShowLogWarning;
        }

        ImGui.SameLine();

        string errorButtonText = ErrorIcon + $"{EditorSystem.TextDefaultColorString} {hiddenErrors}";
        if (Button(errorButtonText, EditorSystem.Instance.ShowLogError, m_buttonSize, false))
        {
            EditorSystem.Instance.ShowLogError = !EditorSystem.Instance.ShowLogError;
        }

        ImGui.Separator();

        //scrolling area
        Vector2 availableSize = ImGui.GetWindowContentRegionMax() - ImGui.GetWindowContentRegionMin();
        // Subtracting 48 from the full content height leaves room for the toolbar row above; a
        // width of 0 fills the available width.
        ImGui.BeginChild("LogScrolling", new Vector2(0, availableSize.y - 48), false, ImGuiWindowFlags.HorizontalScrollbar);

        if (clearPressed)
        {
            Clear();
        }

        // Needs a selected row. The copied text is that entry's stack trace, not the cleaned
        // message shown in the list.
        if (copyPressed && selected >= 0)
        {
            GUIUtility.systemCopyBuffer = Console.stackTraces[selected];
        }

        // Zero item spacing packs the rows together; it is popped once after the loop, whether or
        // not any row was drawn.
        ImGui.PushStyleVarVec2(ImGuiStyleVar.ItemSpacing, Vector2.zero);
        bool success = false;
        //lists all log rows
        for (int i = 0; i < Console.entriesClean.Count; i++)
        {
            // An empty search matches every entry; otherwise the lower-cased entry must contain
            // the term. && binds before ||, so the two cases form the alternatives.
            if ((m_searchInput != "" &&
                Console.entriesClean[i].ToLower().Contains(m_searchInput) ||
                m_searchInput == ""))
            {
                // The three checks below cover disjoint level groups, so at most one of them can
                // set this flag, and only when that group's toggle is on.
                bool isValidLogLevel = false;

                if (((Console.entryTypes[i] == LogType.Assert) || Console.entryTypes[i] == LogType.Error || Console.entryTypes[i] == LogType.Exception) && EditorSystem.Instance.ShowLogError)
                {
                    isValidLogLevel = true;
                }

                if (Console.entryTypes[i] == LogType.Warning && EditorSystem.Instance.ShowLogWarning)
                {
                    isValidLogLevel = true;
                }

                if ((Console.entryTypes[i] != LogType.Warning) && (Console.entryTypes[i] != LogType.Error) && Console.entryTypes[i] != LogType.Assert && Console.entryTypes[i] != LogType.Exception && EditorSystem.Instance.ShowLogMessage)
                {
                    isValidLogLevel = true;
                }

                if (isValidLogLevel)
                {
                    //icon
                    ImGui.PushStyleColor(ImGuiCol.Text, (Vector4)GetIconColor(Console.entryTypes[i]));
                    // For example, a Warning entry (value 2) takes logTypeIcons[2], drawn in the
                    // warning color pushed above.
                    ImGui.Text(logTypeIcons[(int)Console.entryTypes[i]] + " ");
                    ImGui.PopStyleColor(1);

                    ImGui.SameLine();

                    //log message
                    if (ImGui.Selectable(Console.entriesClean[i] + "##" + i, selected == i, ImGuiSelectableFlags.None))
                    {
                        selected = i;
                    }
                    // Set once any row is drawn; if no row passes both filters, the placeholder
                    // text below appears instead.
                    success = true;
                }
            }
        }

        if (!success)
        {
            ImGui.TextWrapped("No log entries to show...");
        }
        ImGui.PopStyleVar(1);

        // Keep up at the bottom of the scroll region if we were already at the bottom at the beginning of the frame.
        // Using a scrollbar or mouse-wheel will take away from the bottom edge.
        if (autoScroll && ImGui.GetScrollY() >= ImGui.GetScrollMaxY())
            ImGui.SetScrollHereY(1.0f);

        ImGui.EndChild();
        EndWindow();
    }

    /// <summary>
    /// Error, Assert and Exception share the error color and Warning gets its own; Log and any
    /// other value fall to the log color.
    /// </summary>
    private Color GetIconColor(LogType type)
    {

        switch (type)
        {
            case LogType.Error:
            case LogType.Assert:
            case LogType.Exception:
                return EditorSystem.Instance.m_errorIconColor;
            case LogType.Warning:
                return EditorSystem.Instance.m_warningIconColor;
            case LogType.Log:
            default:
                return EditorSystem.Instance.m_logIconColor;
        }
    }

    private void Clear()
    {
        selected = -1;
        Console.Clear();
    }

    /// <summary>
    /// Draws a toggle-style button. When active it borrows the scrollbar-grab colors, otherwise the
    /// menu-bar background. Both branches push exactly two colors, so PopStyleColor(2) always
    /// balances them. The log toolbar passes sameLine as false and calls SameLine itself.
    /// </summary>
    public bool Button(string icon, bool active, Vector2 size, bool sameLine = true)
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

        bool pressed = ImGui.Button(icon, size);

        ImGui.PopStyleColor(2);
        if (sameLine)
        {
            ImGui.SameLine();
        }

        return pressed;
    }
}
