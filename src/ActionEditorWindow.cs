/*
 * Runs an editing window for the actions of one logic trigger. It is opened through Show with a
 * bundle of trigger details, and that bundle is also stored as a breadcrumb so the user can jump
 * back to earlier triggers. Show copies the bundle into the window and into shared static fields,
 * rebuilds the list of action types allowed for the trigger, and updates the shared breadcrumb
 * trail. Each Draw renders the trail, a searchable list of allowed action types grouped by
 * category, and the trigger's actions on the right. Actions are added by dragging a type onto the
 * list, reordered by dragging one action over another, and removed with each header's close
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ModSystem.Logic;
using UnityEngine;

/// <summary>
/// Immutable set of values that Show needs. Each breadcrumb keeps one whole, so jumping back
/// replays Show with the same names, default targets and usage flags.
/// </summary>
public readonly struct ActionWindowTriggerInfo
{
    private readonly ModLogicTrigger m_trigger;
    private readonly string m_recieverName;
    private readonly string m_sourceName;
    private readonly bool m_hideSourceFlag;
    private readonly ModActionTargets m_defaultTargets;
    private readonly AdditionalActionUsageFlags m_flags;
    private readonly string m_objectInfo;
    private readonly string m_triggerName;

    public ActionWindowTriggerInfo(ModLogicTrigger trigger, string recieverName, string sourceName, bool hideSourceFlag,
        ModActionTargets defaultTargets, AdditionalActionUsageFlags flags, string objectInfo, string triggerName)
    {
        m_trigger = trigger;
        m_recieverName = recieverName;
        m_sourceName = sourceName;
        m_hideSourceFlag = hideSourceFlag;
        m_defaultTargets = defaultTargets;
        m_flags = flags;
        m_objectInfo = objectInfo;
        m_triggerName = triggerName;
    }

    public ModLogicTrigger Trigger => m_trigger;

    public string ReceiverName => m_recieverName;

    public string SourceName => m_sourceName;

    public bool HideSourceFlag => m_hideSourceFlag;

    public ModActionTargets DefaultTargets => m_defaultTargets;

    public AdditionalActionUsageFlags Flags => m_flags;

    public string ObjectInfo => m_objectInfo;

    public string TriggerName => m_triggerName;
}

public class ActionEditorWindow : EditorWidget
{
    private static readonly Color m_titleCol = new Color32(23, 25, 33, 255);
    private static readonly Color m_buttonCol = new Color32(0, 0, 0, 0);
    /// <summary>
    /// Static, so one trail is shared by every ActionEditorWindow instance.
    /// </summary>
    private static readonly ActionEditorBreadcrumbTrail m_breadcrumbTrail = new ActionEditorBreadcrumbTrail();

    /// <summary>
    /// Reused buffer that receives the type-name payload of a dropped new action.
    /// </summary>
    private readonly StringBuilder m_dragAndDropOutput = new StringBuilder(256);
    /// <summary>
    /// Action types allowed for the current trigger, in the order GetAllActions yields them.
    /// m_actionsPerCategory holds the same entries grouped by category, and m_actionsToShow is the
    /// subset matching the search, rebuilt on every draw.
    /// </summary>
    private readonly List<KeyValuePair<Type, ModActionMeta>> m_availableActionTypes = new List<KeyValuePair<Type, ModActionMeta>>();
    private readonly Dictionary<ActionCategory, List<KeyValuePair<Type, ModActionMeta>>> m_actionsPerCategory = new Dictionary<ActionCategory, List<KeyValuePair<Type, ModActionMeta>>>();
    private readonly List<KeyValuePair<Type, ModActionMeta>> m_actionsToShow = new List<KeyValuePair<Type, ModActionMeta>>();

    private string m_searchInput;
    private ModLogicTrigger m_trigger;
    private AdditionalActionUsageFlags m_usageFlags;

    public ActionEditorWindow()
    {
        WidgetName = EditorIcons.GetIconString(IconColor.LightningYellow, IconType.BoltLightning) + "Action Editor";
        IsOpen = false;
    }

    /// <summary>
    /// Every Show overwrites these, so they always hold the values of the most recently shown
    /// trigger.
    /// </summary>
    public static ModActionTargets m_defaultTargets = ModActionTargets.Receiver;
    public static string CurrentReceiverName = "Receiver";
    public static string CurrentSourceName = "Source";
    public static bool HideSourceFlag = false;

    public void Show(ActionWindowTriggerInfo triggerInfo, bool clearHistory, bool addToHistory = true)
    {
        m_trigger = triggerInfo.Trigger;
        IsOpen = true;
        CurrentReceiverName = triggerInfo.ReceiverName;
        CurrentSourceName = triggerInfo.SourceName;
        HideSourceFlag = triggerInfo.HideSourceFlag;
        m_defaultTargets = triggerInfo.DefaultTargets;
        m_usageFlags = triggerInfo.Flags;

        // Runs before the trail is updated, using the m_usageFlags just set.
        GetAvailableActionTypes();
        // Clearing before adding means a fresh trail starts with this trigger's crumb.
        if (clearHistory)
            m_breadcrumbTrail.ClearTrail();
        if (addToHistory)
            m_breadcrumbTrail.AddBreadcrumb(new ActionEditorBreadcrumb(triggerInfo));
    }

    public override void Draw()
    {
        // Begin gui rendering
        ImGui.SetNextWindowSize(new Vector2(1100.0f, 800.0f), ImGuiCond.Appearing);
        // Centres the 1100x800 window when it appears, e.g. a 1920x1080 reference resolution gives
        // (960 - 550, 540 - 400) = (410, 140).
        ImGui.SetNextWindowPos(EditorSystem.Instance.m_referenceResolution / 2 - new Vector2(550, 400), ImGuiCond.Appearing);
        ImGui.PushStyleVarVec2(ImGuiStyleVar.WindowTitleAlign, new Vector2(0.0f, 0.5f));
        if (!BeginCloseableWindow(ImGuiWindowFlags.NoSavedSettings | ImGuiWindowFlags.NoDocking))
        {
            // End gui rendering
            EndWindow();
            // The title-align style is popped on both paths so that pushes and pops stay balanced.
            ImGui.PopStyleVar(1);
            return;
        }

        m_breadcrumbTrail.DrawBreadcrumbs();
        DrawTitle();
        DrawPropertyPanel();
        ImGui.SameLine(0.0f);
        DrawActionPanel();
        // End gui rendering
        EndWindow();
        ImGui.PopStyleVar(1);
    }

    private void DrawTitle()
    {
        ImGui.SetWindowFontScale(1.1f);
        ImGui.PushStyleColor(ImGuiCol.ChildBg, m_titleCol);
        ImGui.BeginChild("ActionTitle", new Vector2(300.0f, 23f), true, ImGuiWindowFlags.NoScrollbar);
        ImGui.TextCentered("Actions");
        ImGui.EndChild();
        ImGui.SameLine(0.0f);
        ImGui.BeginChild("ActionsListTitle", new Vector2(-1.0f, 23f), true, ImGuiWindowFlags.NoScrollbar);
        ImGui.TextCentered("Action List");
        ImGui.EndChild();
        ImGui.PopStyleColor(1);
        ImGui.SetWindowFontScale(1.0f);
    }

    private void DrawActionPanel()
    {
        ImGui.BeginChild("Actions", new Vector2(-1.0f, -1.0f), false, ImGuiWindowFlags.AlwaysUseWindowPadding);
        if (m_trigger == null || m_trigger.Actions == null)
        {
            ImGui.EndChild();
            return;
        }
        // i advances only when the action is kept. After a deletion the next action moves into
        // index i and is drawn in the same pass.
        for (int i = 0; i < m_trigger.Actions.Length;)
        {
            ModAction modAction = m_trigger.Actions[i];

            ModEditorGui.StartLabelAlign(modAction);
            ModActionMeta metaTypeData = ModActionMeta.GetActionMeta(modAction.GetType());
            // Falls back to the last dot-separated part of the type's full name, e.g. "A.B.Wait"
            // becomes "Wait".
            string actionName = metaTypeData != null ? metaTypeData.UIString : modAction.GetType().ToString().Split('.').Last();
            int hashCode = modAction.GetHashCode();
            // The hash-based ID keeps widget IDs apart for actions with the same display name. The
            // same hash is the drag payload used to find the action again.
            ImGui.PushID(modAction.GetHashCode());
            Vector2 pos = ImGui.GetCursorPos();
            bool open = true;
            bool headerOpen = ImGui.CloseableCollapsingHeader(actionName, ref open, ImGuiTreeNodeFlags.None);
            if (!open)
            {
                // The header's close button removes the action from the array.
                m_trigger.Actions = (ModAction[])Extensions.DeleteElement(m_trigger.Actions, i, typeof(ModAction));
                ImGui.PopID();
            }
            else
            {
                if (ImGui.BeginDragDropSource())
                {
                    ImGui.SetDragDropPayload("ActionsDragDrop", hashCode);
                    ImGui.Text(actionName);
                    ImGui.EndDragDropSource();
                }

                if (ImGui.BeginDragDropTarget())
                {
                    // With AcceptBeforeDelivery the payload is accepted while the pointer is still
                    // hovering. The dragged action is therefore swapped with this one as the
                    // pointer passes over it, not only on release.
                    if (ImGui.AcceptDragDropPayloadInt("ActionsDragDrop", out int itemHash, out bool swap, ImGuiDragDropFlags.AcceptBeforeDelivery))
                    {
                        int itemToSwap = Array.FindIndex(m_trigger.Actions, 0, m_trigger.Actions.Length, modAction =>
                        modAction.GetHashCode() == itemHash);

                        (m_trigger.Actions[i], m_trigger.Actions[itemToSwap]) =
                            (m_trigger.Actions[itemToSwap], m_trigger.Actions[i]);
                    }

                    // A type dropped onto an existing action is created with its parameterless
                    // constructor and inserted directly after that action.
                    if (ImGui.AcceptDragDropPayloadString("NewActionsDragDrop", m_dragAndDropOutput, out bool addNewAction))
                    {
                        Type newAction = Type.GetType(m_dragAndDropOutput.ToString());
                        List<ModAction> actions = new List<ModAction>(m_trigger.Actions);
                        actions.Insert(i + 1, (ModAction)Activator.CreateInstance(newAction));
                        m_trigger.Actions = actions.ToArray();
                    }
                    ImGui.EndDragDropTarget();
                }

                // pos is the cursor position taken before the header, so the button is placed
                // relative to the header row.
                ModEditorGui.DrawWikiURLButton(modAction.GetType(), pos, "##WikiButton" + actionName, 48.0f);

                ImGui.Indent(16.0f);
                if (headerOpen)
                    ModEditorGui.InputModAction("Type", ref m_trigger.Actions[i]);
                ImGui.Unindent(16.0f);
                ImGui.PopID();
                ++i;
            }
        }

        ImGui.PushStyleColor(ImGuiCol.Button, m_buttonCol);
        ImGui.PushStyleVar(ImGuiStyleVar.FrameBorderSize, 2.0f);
        ImGui.SetWindowFontScale(1.2f);
        ImGui.StartButtonStatus(false);
        ImGui.Button("Drag New Action Here", new Vector2(-1, 256));
        ImGui.EndButtonStatus(false);
        ImGui.SetWindowFontScale(1.0f);
        ImGui.PopStyleVar(1);
        ImGui.PopStyleColor(1);

        // Dropping onto the large button appends the new action at the end. A TargetAction
        // subclass also gets the window's default targets unless those are None.
        if (ImGui.BeginDragDropTarget())
        {
            if (ImGui.AcceptDragDropPayloadString("NewActionsDragDrop", m_dragAndDropOutput, out bool drag))
            {
                Type newAction = Type.GetType(m_dragAndDropOutput.ToString());
                m_trigger.Actions = (ModAction[])Extensions.AddElement(m_trigger.Actions, typeof(ModAction));
                m_trigger.Actions.SetValue(Activator.CreateInstance(newAction), m_trigger.Actions.Length - 1);
                if (newAction.IsSubclassOf(typeof(TargetAction)) && m_defaultTargets != ModActionTargets.None)
                    ((TargetAction)m_trigger.Actions[m_trigger.Actions.Length - 1]).TargetFlags = m_defaultTargets;
            }
            ImGui.EndDragDropTarget();
        }
        ImGui.EndChild();
    }

    private void GetAvailableActionTypes()
    {
        m_availableActionTypes.Clear();
        m_actionsPerCategory.Clear();
        m_actionsToShow.Clear();

        // An action is kept only if the editor allows its mod types and every bit of its
        // UsageFlags is set in m_usageFlags. For example, an action needing two flags is dropped
        // when only one is allowed, and an action with no flags always passes HasFlag.
        foreach (KeyValuePair<Type, ModActionMeta> meta in ModActionMeta.GetAllActions())
        {
            // Check if the action is allowed to be used in the logic box
            if (EditorSystem.CanUseItem(meta.Value.ModTypes) && m_usageFlags.HasFlag(meta.Value.UsageFlags))
            {
                m_availableActionTypes.Add(meta);
                // A category list is created on first use, so only categories with at least one
                // allowed action exist.
                if (!m_actionsPerCategory.ContainsKey(meta.Value.Category))
                    m_actionsPerCategory.Add(meta.Value.Category, new List<KeyValuePair<Type, ModActionMeta>>());
                m_actionsPerCategory[meta.Value.Category].Add(meta);
            }
        }
    }

    private void DrawPropertyPanel()
    {
        ImGui.BeginChild("_ActionPropertyPanel", new Vector2(300.0f, -1.0f), false, ImGuiWindowFlags.AlwaysUseWindowPadding);
        ImGui.Text(IconFont.MagnifyingGlass);
        ImGui.SameLine(0.0f);
        ImGui.PushItemWidth(-1f);
        ImGui.InputTextField("##Search", ref m_searchInput, "Search...", ImGuiInputTextFlags.AutoSelectAll);
        // Lowercased so that matching against the lowercased UI strings ignores case.
        m_searchInput = m_searchInput.ToLower();
        ImGui.PopItemWidth();
        ImGui.Separator();
        ImGui.Dummy(new Vector2(0.0f, 2.0f));
        ImGui.PushStyleVar(ImGuiStyleVar.ChildBorderSize, 0.0f);
        ImGui.PushStyleVarVec2(ImGuiStyleVar.ItemSpacing, new Vector2(0.0f, 4.0f));
        ImGui.PushStyleVar(ImGuiStyleVar.FrameBorderSize, 0.0f);
        ImGui.PushStyleVarVec2(ImGuiStyleVar.ButtonTextAlign, new Vector2(0.0f, 0.5f));

        // Refresh the search results
        m_actionsToShow.Clear();
        foreach (KeyValuePair<Type, ModActionMeta> action in m_availableActionTypes)
        {
            // An empty search shows every allowed action.
            if (m_searchInput == "" ||
                action.Value.UIString.ToLower().Contains(m_searchInput.ToLower()))
            {
                m_actionsToShow.Add(action);
            }
        }

        // Draw every category that has actions matching the search.
        foreach (KeyValuePair<ActionCategory, List<KeyValuePair<Type, ModActionMeta>>> categorytoAction in
            m_actionsPerCategory)
        {
            // A category heading is drawn only when at least one of its actions matches the
            // search. Matching entries keep their order within the category.
            if (m_actionsToShow.Any(t => t.Value.Category == categorytoAction.Key))
            {
                ImGui.Text(ModActionMeta.GetCategoryName(categorytoAction.Key) ?? "");
                foreach (var action in categorytoAction.Value)
                {
                    if (m_actionsToShow.Contains(action))
                    {
                        DrawActionPropertyButton(action);
                    }
                }

                ImGui.Separator();
            }
        }

        // Pops the four style variables pushed above.
        ImGui.PopStyleVar(4);
        ImGui.EndChild();
    }

    private void DrawActionPropertyButton(KeyValuePair<Type, ModActionMeta> actionMeta)
    {
        // Clicking does nothing by itself; the button is a drag source. Its payload is the type's
        // name, which the drop targets in DrawActionPanel turn back into a type with Type.GetType.
        ImGui.Button(actionMeta.Value.UIString, new Vector2(-1, 28));
        if (ImGui.BeginDragDropSource())
        {
            ImGui.SetDragDropPayload("NewActionsDragDrop", actionMeta.Key.ToString());
            ImGui.Text(actionMeta.Value.UIString);
            ImGui.EndDragDropSource();
        }
        // Puts the help marker 20 px before the right edge of the content region.
        ImGui.SameLine(ImGui.GetWindowContentRegionMax().x - ImGui.GetWindowContentRegionMin().x - 20.0f);
        ImGui.HelpMarker(actionMeta.Value.HelpText);
    }
}
