/*
 * Draws the editor's top toolbar and bottom status bar every frame, reading and writing shared
 * editor state on EditorSystem.Instance and test-game settings on GameManager. Draw first updates
 * a short countdown that blocks Play while a background mod load runs and for a moment after it
 * ends. It then lays out the gizmo, pivot, space and view toggles, then screenshot, play, pause
 * and stop, then the player-count combo and the AI Only checkbox. Button is the shared helper for
 * the icon toggles. Style colours, item flags and style vars are popped in the same frame they are
 * pushed. The constructor needs EditorSystem.Instance and its scene-view camera to exist already.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using WELLAVIO.Net;

public class ToolbarWidget : EditorWidget
{
    /// <summary>
    /// Fetched once in the constructor; the Post Processing button reads and flips its enabled flag
    /// every frame with no null check, so the scene-view camera must carry a PostProcessLayer.
    /// </summary>
    private PostProcessLayer        m_editorCameraPostProcessLayer = null;

    //assets
    private Vector2                 m_buttonSize = new Vector2(32, 32);
    /// <summary>
    /// Wider size for the labelled Pivot/Center and World/Local buttons.
    /// </summary>
    private Vector2                 m_bigButtonSize = new Vector2(96, 32);
    private Vector4                 m_buttonCol = new Vector4(0.109f, 0.109f, 0.109f, 0.75f);
    private Vector4                 m_tintCol = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
    private Vector4                 m_tintActiveCol = new Vector4(0.9f, 1.0f, 0.9f, 1.0f);

    //runtime globals
    private bool                    global = true;

    /// <summary>
    /// Checkbox state; it is copied into GameManager.AIOnlyTest on every Draw.
    /// </summary>
    private bool                    m_aiOnly = false;
    /// <summary>
    /// Index into m_playerCount: 0 to 6 mean free-for-all with index + 2 players, and 7 to 11 mean
    /// team layouts. It is saved in PlayerPrefs, and the default of 2 is "4 Players".
    /// </summary>
    private int                     m_playerCountChoice = 2;
    /// <summary>
    /// Combo labels; Draw maps each position to a player count and team layout, so reordering or
    /// adding labels needs that mapping changed too.
    /// </summary>
    private readonly string[]       m_playerCount = new string[] { "2 Players", "3 Players", "4 Players", "5 Players", "6 Players", "7 Players", "8 Players", "2v2 Teams", "2v2v2 Teams", "2v2v2v2 Teams", "3v3 Teams", "4v4 Teams"};
    /// <summary>
    /// Seconds left during which Play stays blocked. It is reset to the full grace period while a
    /// background load mod exists, and counts down after that.
    /// </summary>
    private float                   m_backgroundModLoadTimer = 0.0f;
    private readonly float          m_timeAllowedFrombackgroundLoad = 1.0f;
    public ToolbarWidget()
    {
        // Cached here so the Post Processing toggle works on the scene-view camera's layer
        // directly.
        m_editorCameraPostProcessLayer = EditorSystem.Instance.m_sceneViewCamera.GetComponent<PostProcessLayer>();
        m_playerCountChoice = PlayerPrefs.GetInt("ModEditorPlayerCountChoice", 2);
    }

    /// <summary>
    /// True during a background load and for up to m_timeAllowedFrombackgroundLoad seconds after it
    /// clears.
    /// </summary>
    private bool IsDoingBackgroundModLoad()
    {
        return m_backgroundModLoadTimer > 0.0f;
    }

    public override void Draw()
    {
        // For example, at 60 frames per second Play stays disabled for about 60 frames after the
        // load ends, because the timer starts again from 1.0.
        if (WorkshopController.CurrentBackgroundLoadMod != null)
        {
            m_backgroundModLoadTimer = m_timeAllowedFrombackgroundLoad;
        }
        else if (m_backgroundModLoadTimer > 0.0f)
        {
            // Time.deltaTime is scaled by Time.timeScale, so while play mode is paused (timeScale
            // 0) the countdown stops.
            m_backgroundModLoadTimer -= Time.deltaTime;
        }

        ImGui.BeginToolbar();

        // Both flags describe the toolbar's root window; hover still counts when a popup blocks
        // it.
        IsFocused = ImGui.IsWindowFocused(ImGuiFocusedFlags.RootWindow);
        IsHovered = ImGui.IsWindowHovered(ImGuiHoveredFlags.RootWindow | ImGuiHoveredFlags.AllowWhenBlockedByPopup);
        
        // Gizmo and view toggles sit inside this disabled-window block; the screenshot and
        // playback controls come after it and are outside it.
        BeginDisabledWindow();

        // Read once, so all four mode buttons compare against the same value this frame even if
        // one of them changes it.
        var curGizmoOp = EditorSystem.Instance.CurGizmoOperation;

        if (Button("\uF255", curGizmoOp == ImGuizmoOperation.DRAG, m_buttonSize, true, "Drag (Q)"))
        {
            EditorSystem.Instance.CurGizmoOperation = ImGuizmoOperation.DRAG;
        }
        if (Button("\uF0B2", curGizmoOp == ImGuizmoOperation.TRANSLATE, m_buttonSize, true, "Translate (W)"))
        {
            EditorSystem.Instance.CurGizmoOperation = ImGuizmoOperation.TRANSLATE;
        }
        if(Button("\uF2F1", curGizmoOp == ImGuizmoOperation.ROTATE, m_buttonSize, true, "Rotate (E)"))
        {
            EditorSystem.Instance.CurGizmoOperation = ImGuizmoOperation.ROTATE;
        }
        if (Button("\uF065", curGizmoOp == ImGuizmoOperation.SCALE, m_buttonSize, true, "Scale (R)"))
        {
            EditorSystem.Instance.CurGizmoOperation = ImGuizmoOperation.SCALE;
        }

        ToolPosition curToolPos = EditorSystem.Instance.CurToolPosition;
        // The label shows the current mode, while the tooltip names the mode a click switches to.
        string posName = curToolPos == ToolPosition.PIVOT ? "Pivot" : "Center";
        string posTooltip = curToolPos == ToolPosition.PIVOT ? "Center (Z)" : "Pivot (Z)";
        if(Button("\uF21D " + posName, false, m_bigButtonSize, true, posTooltip))
        {
            if (curToolPos == ToolPosition.PIVOT)
                EditorSystem.Instance.CurToolPosition = ToolPosition.CENTER;
            else
                EditorSystem.Instance.CurToolPosition = ToolPosition.PIVOT;
        }

        ImGui.SameLine();
        ImGuizmoMode tMode = EditorSystem.Instance.CurGizmoTransformMode;
        string transformModeName = tMode == ImGuizmoMode.WORLD ? "World" : "Local";
        string transformModeTooltip = tMode == ImGuizmoMode.WORLD ? "Local (X)" : "World (X)";
        if (Button("\uF57D " + transformModeName, false, m_bigButtonSize, true, transformModeTooltip))
        {
            if (tMode == ImGuizmoMode.LOCAL)
                EditorSystem.Instance.CurGizmoTransformMode = ImGuizmoMode.WORLD;
            else
                EditorSystem.Instance.CurGizmoTransformMode = ImGuizmoMode.LOCAL;
        }

        ImGui.SameLine();
        if (Button("\uF024", EditorSystem.Instance.ShowGizmoIcons, m_buttonSize, true, "Gizmos"))
        {
            EditorSystem.Instance.ShowGizmoIcons = !EditorSystem.Instance.ShowGizmoIcons;
        }

        if (Button("\uF1E0", EditorSystem.Instance.ShowAIGizmos, m_buttonSize, true, "AI Nav Gizmos"))
        {
            EditorSystem.Instance.ShowAIGizmos = !EditorSystem.Instance.ShowAIGizmos;
        }

        if (Button("\uF84C", EditorSystem.Instance.ShowGrid, m_buttonSize, true, "Show Grid"))
        {
            EditorSystem.Instance.ShowGrid = !EditorSystem.Instance.ShowGrid;
        }

        // Toggles post-processing only in the editor view, by flipping the layer's enabled flag.
        if (Button("\uF302", m_editorCameraPostProcessLayer.enabled, m_buttonSize, true, "Post Processing"))
        {
            m_editorCameraPostProcessLayer.enabled = !m_editorCameraPostProcessLayer.enabled;
        }


        // Taken from the current style so disabled playback icons use the theme's disabled text
        // colour.
        Color enabledCol = ImGui.GetStyleColorVec4(ImGuiCol.Text);
        Color disabledCol = ImGui.GetStyleColorVec4(ImGuiCol.TextDisabled);

        EndDisabledWindow();
        
        bool screenshotDisabled = (EditorSystem.Instance.CurrentMod == null);
        // Passing false for sameLine ends the row here; the next SameLine call then sets an
        // explicit x position.
        if (Button("\uF030", false, m_buttonSize, false, "Screenshot (F10)", screenshotDisabled))
        {
            EditorSystem.Instance.TakeScreenGrab();
        }

        // Puts the playback group at half the reference width minus 54; with a reference width of
        // 1920 that is x = 906.
        ImGui.SameLine(EditorSystem.Instance.m_referenceResolution.x / 2 - 54);

        bool noModPlaying = EditorSystem.Instance.CurrentMod == null;
        // Play is enabled while editing, and in any other state only while time is stopped, so it
        // also resumes a paused play session. For example, State PlayMode with timeScale 0 leaves
        // it enabled.
        bool disableMinPlayButton = noModPlaying || (EditorSystem.Instance.State != EditorState.Editing && Time.timeScale > 0.0f) || IsDoingBackgroundModLoad();
        ImGui.PushStyleColor(ImGuiCol.Text, disableMinPlayButton ? disabledCol : enabledCol);
        ImGui.PushItemFlag(ImGuiItemFlags.Disabled, disableMinPlayButton);
        if (ImGui.Button("\uF04B", m_buttonSize))
        {
            // The selected prefab is cleared before validation and before entering play.
            if (EditorSystem.Instance.CurrentPrefab != null)
                EditorSystem.Instance.CurrentPrefab = null;

            var modValidation = EditorSystem.Instance.ValidateCurrentMod();
            // Validation only gates the step from editing; in PlayMode a click resumes by
            // restoring timeScale even if validation now fails.
            if(modValidation.IsModValid || EditorSystem.Instance.State == EditorState.PlayMode)
            {
                if (EditorSystem.Instance.State == EditorState.Editing)
                {
                    EditorSystem.Instance.SetEditorState(EditorState.EnteringPlayMode);
                }
                else
                {
                    Time.timeScale = 1.0f;
                }
            }
            else
            {
                // An invalid mod never enters play mode; the popup shows the validation result.
                EditorPopupManager.AddPopup(new ModValidationPopup(modValidation));
            }
        }
        // Colour and item-flag stacks are separate, so popping colour first still balances both.
        ImGui.PopStyleColor();
        ImGui.PopItemFlag();
        // The tooltip is only non-empty while a background load blocks Play.
        string disablePlayTooltip = IsDoingBackgroundModLoad() ? "Subscribed mods are being installed in the background. Please wait..." : "";
        if (ImGui.IsItemHovered() && !disablePlayTooltip.Equals(""))
        {
            ImGui.BeginTooltip();
            ImGui.PushTextWrapPos(ImGui.GetFontSize() * 35.0f);
            ImGui.TextUnformatted(disablePlayTooltip);
            ImGui.PopTextWrapPos();
            ImGui.EndTooltip();
        }

        // Pause is enabled only in PlayMode while time is running.
        bool disablePauseButton = noModPlaying || (EditorSystem.Instance.State != EditorState.PlayMode || Time.timeScale <= 0.0f);
        ImGui.SameLine();
        ImGui.PushStyleColor(ImGuiCol.Text, disablePauseButton ? disabledCol : enabledCol);
        ImGui.PushItemFlag(ImGuiItemFlags.Disabled, disablePauseButton);
        if (ImGui.Button("\uF04C", m_buttonSize))
        {
            // Pausing is done only through the global timeScale, and the Play button's resume path
            // undoes it.
            Time.timeScale = 0.0f;
        }
        ImGui.PopStyleColor();
        ImGui.PopItemFlag();

        // Stop is enabled in PlayMode whether or not it is paused.
        bool disableStopButton = noModPlaying || !(EditorSystem.Instance.State == EditorState.PlayMode);
        ImGui.SameLine();
        ImGui.PushStyleColor(ImGuiCol.Text, disableStopButton ? disabledCol : enabledCol);
        ImGui.PushItemFlag(ImGuiItemFlags.Disabled, disableStopButton);
        if (ImGui.Button("\uF04D", m_buttonSize))
        {
            // timeScale is reset before disconnecting, because it is global: a stop while paused
            // would otherwise leave time at 0 after leaving play mode.
            Time.timeScale = 1.0f;
            GameManager.disconnectUserEvent = DisconnectUserEventType.LeftGame;
            NetSystem.OnDisconnect(I2.Loc.LocalizationManager.GetTranslation("DisconnectReasonLeft"));
        }
        ImGui.PopStyleColor();
        ImGui.PopItemFlag();

        //player count choice
        ImGui.SameLine();
        ImGui.SetNextItemWidth(128);
        Vector2 comboOldCursorPosition;
        // The cursor moves 4 px down before the combo and checkbox, and moves back up by the same
        // amount after them.
        ImGui.ImGuiGetCursorPos(out comboOldCursorPosition);
        ImGui.ImGuiSetCursorPos(comboOldCursorPosition + new Vector2(0, 4));

        // The combo and checkbox can only be changed while editing with a mod open.
        bool disablePlayerCountDropdown = noModPlaying || EditorSystem.Instance.State != EditorState.Editing;
        ModEditorGui.BeginDisabled(disablePlayerCountDropdown);
        var oldPlayerCount = m_playerCountChoice;
        m_playerCountChoice = ModEditorGui.StartCombo("", m_playerCount, m_playerCountChoice, ImGuiComboFlags.None);
        // PlayerPrefs is written only when the choice changes, not every frame.
        if (m_playerCountChoice != oldPlayerCount)
        {
            PlayerPrefs.SetInt("ModEditorPlayerCountChoice", m_playerCountChoice);
        }

        // This runs every frame, even while the combo is disabled, so GameManager always matches
        // the choice. For example, index 3 ("5 Players") gives TeamMode 0 and 5 players.
        if (m_playerCountChoice <= 6)
        {
            GameManager.TeamMode = 0;
            GameManager.NumTestPlayers = m_playerCountChoice + 2;
        }
        else
        {
            // Each entry of the composition array is one player's team index. For example, index
            // 10 ("3v3 Teams") gives 6 players: three on team 0 and three on team 1.
            GameManager.TeamMode = 1;
            if (m_playerCountChoice == 7)
            {
                GameManager.NumTestPlayers = 4;
                GameManager.TestPlayersTeamComposition = new int[4] { 0, 0, 1, 1 };
            }
            else if (m_playerCountChoice == 8)
            {
                GameManager.NumTestPlayers = 6;
                GameManager.TestPlayersTeamComposition = new int[6] { 0, 0, 1, 1, 2, 2 };
            }
            else if (m_playerCountChoice == 9)
            {
                GameManager.NumTestPlayers = 8;
                GameManager.TestPlayersTeamComposition = new int[8] { 0, 0, 1, 1, 2, 2, 3, 3 };
            }
            else if (m_playerCountChoice == 10)
            {
                GameManager.NumTestPlayers = 6;
                GameManager.TestPlayersTeamComposition = new int[6] { 0, 0, 0, 1, 1, 1 };
            }
            else if (m_playerCountChoice == 11)
            {
                GameManager.NumTestPlayers = 8;
                GameManager.TestPlayersTeamComposition = new int[8] { 0, 0, 0, 0, 1, 1, 1, 1 };
            }

        }
        ModEditorGui.EndDisabled(disablePlayerCountDropdown);

        //AI Only Checkbox
        ModEditorGui.BeginDisabled(disablePlayerCountDropdown);
        ImGui.SameLine();
        // The field and GameManager.AIOnlyTest both take the checkbox's returned value.
        GameManager.AIOnlyTest = m_aiOnly = ImGui.Checkbox("AI Only", m_aiOnly);
        ModEditorGui.EndDisabled(disablePlayerCountDropdown);

        //reset comboOldCursorPosition
        ImGui.ImGuiGetCursorPos(out comboOldCursorPosition);
        ImGui.ImGuiSetCursorPos(comboOldCursorPosition - new Vector2(0, 4));

        ImGui.EndToolbar();

        // These two paddings apply to the status bar only; PopStyleVar(2) removes them after it
        // ends.
        ImGui.PushStyleVarVec2(ImGuiStyleVar.WindowPadding, new Vector2(8.0f,1.0f));
        ImGui.PushStyleVarVec2(ImGuiStyleVar.FramePadding, new Vector2(4.0f, 4.0f));
        ImGui.BeginStatusBar();

        string currentProgress = "Open a mod to get started";
        if (EditorSystem.Instance != null && EditorSystem.Instance.CurrentMod != null)
        {
            if (EditorSystem.Instance.State == EditorState.PlayMode)
            {
                currentProgress = "Playing Mod: " + EditorSystem.Instance.CurrentMod.GetModName();
            }
            else
            {
                // For example, a dirty mod shows "Editing Mod: Name | Unsaved Changes"; a clean
                // one ends with just a trailing space.
                currentProgress = "Editing Mod: " + EditorSystem.Instance.CurrentMod.GetModName() + " " + ((EditorSystem.Instance.IsModDirty) ? "| Unsaved Changes" : "");

            }
        }

        ImGui.Text(currentProgress);
        ImGui.EndStatusBar();
        ImGui.PopStyleVar(2);
    }

    /// <summary>
    /// Draws one icon button and returns whether it was clicked. An active button uses the
    /// highlight colours, a disabled one is drawn at half alpha and can't be clicked, a non-empty
    /// tooltip is shown on hover, and by default the next item stays on the same line.
    /// </summary>
    public bool Button(string icon, bool active, Vector2 size, bool sameLine = true, string tooltip = "", bool disabled = false)
    {
        if (active)
        {
            ImGui.PushStyleColor(ImGuiCol.Button, ModEditorGui.ButtonActiveCol);
            ImGui.PushStyleColor(ImGuiCol.ButtonHovered, ModEditorGui.ButtonActiveHoverCol);
        }

        ImGui.PushItemFlag(ImGuiItemFlags.Disabled, disabled);
        // Alpha is set back to 1 right after the button, so only this button is dimmed.
        ImGui.SetStyleAlpha(disabled ? 0.5f : 1.0f);

        bool buttonClicked = ImGui.Button(icon, size);

        ImGui.SetStyleAlpha(1.0f);
        ImGui.PopItemFlag();


        if (ImGui.IsItemHovered() && !tooltip.Equals(""))
        {
            ImGui.BeginTooltip();
            ImGui.PushTextWrapPos(ImGui.GetFontSize() * 35.0f);
            ImGui.TextUnformatted(tooltip);
            ImGui.PopTextWrapPos();
            ImGui.EndTooltip();
        }

        // Pops only when the two active colours were pushed above.
        if (active)
        {
            ImGui.PopStyleColor(2);
        }

        if(sameLine)
            ImGui.SameLine();

        return buttonClicked;
    }
}
