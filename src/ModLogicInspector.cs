/*
 * Edits the list of triggers on a ModLogic component. Each trigger is drawn in a closable header,
 * closed ones are removed, and an Add button appends a new Start trigger. Edits go into a copied
 * list that is written back to logic.Triggers as a new array at the end of each draw. The static
 * InputModLogicTrigger draws one trigger and returns it, as a new instance when its event type
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImGuiNET;
using UnityEngine;

public class ModLogicInspector : ModInspector //Mustn't have the same name as another ModXInspector script - They are found automatically by name
{
    /// <summary>
    /// Both hide lists hold only Start, so board and minigame mods are offered the same event
    /// choices.
    /// </summary>
    private static readonly int[] MinigameModHideEnumValues = { (int)ModSystem.Logic.ModTriggerType.Start };
    private static readonly int[] BoardModHideEnumValues = {
        (int)ModSystem.Logic.ModTriggerType.Start
    };

    public void OnInspector(ModReflectedType component)
    {
        ModLogic logic = (ModLogic)component.GetTarget();

        // Working on a copy lets entries be replaced by index inside the loop. Removal waits until
        // after the loop, so the indices used for ImGui IDs stay stable for this frame.
        List<ModSystem.Logic.ModLogicTrigger> allTriggers = new List<ModSystem.Logic.ModLogicTrigger>(logic.Triggers);
        List<ModSystem.Logic.ModLogicTrigger> allPendingRemove = new List<ModSystem.Logic.ModLogicTrigger>();
        for (int t = 0; t < allTriggers.Count; t++)
        {
            bool open = true;
            ModSystem.Logic.ModLogicTrigger trigger = allTriggers[t];
            allTriggers[t] = InputModLogicTrigger(t, logic, trigger, ref open);
            if (!open)
            {
                allPendingRemove.Add(trigger);
            }
        }
        foreach (ModSystem.Logic.ModLogicTrigger triggerToRemove in allPendingRemove)
        {
            allTriggers.Remove(triggerToRemove);
        }
        if (ImGui.Button("Add Trigger", new Vector2(-1, 0)))
        {
            allTriggers.Add(new ModSystem.Logic.StartTrigger());
        }
        logic.Triggers = allTriggers.ToArray();
    }

    public static ModSystem.Logic.ModLogicTrigger InputModLogicTrigger(int index, ModLogic logic, ModSystem.Logic.ModLogicTrigger modTrigger, ref bool delete)
    {
        // The index-based ID scope keeps the widgets of different triggers apart even when their
        // labels match; the PopID at the end closes it whether or not the header is open.
        ImGui.PushID("T_" + index.ToString());
        ModSystem.Logic.ModTriggerType oldTriggerType = modTrigger.TriggerType;
        if (ImGui.CloseableCollapsingHeader("Trigger On " + modTrigger.TriggerType, ref delete, ImGuiTreeNodeFlags.DefaultOpen | ImGuiTreeNodeFlags.Framed))
        {
            ImGui.Indent(16);


            // Different triggers are relevant for either minigames or boards, so we tailor the choice here based on whether this is a board or minigame
            int[] ignoreTypes = MinigameModHideEnumValues;
            // Falls back to the minigame list when no editor or mod is loaded, or when the mod is
            // neither a board nor a minigame.
            if (EditorSystem.Instance != null && EditorSystem.Instance.CurrentMod != null)
            {
                if (EditorSystem.Instance.CurrentMod.ModType == PummelModType.Board)
                {
                    ignoreTypes = BoardModHideEnumValues;
                }
                else if (EditorSystem.Instance.CurrentMod.ModType == PummelModType.Minigame)
                {
                    ignoreTypes = MinigameModHideEnumValues;
                }
            }

            ModSystem.Logic.ModTriggerType inputTriggerType = (ModSystem.Logic.ModTriggerType)ModEditorGui.InputEnum("Event", typeof(ModSystem.Logic.ModTriggerType), (int)oldTriggerType, false, ignoreTypes);
            if (oldTriggerType != inputTriggerType)
            {
                // Save actions every time it changes.
                ModSystem.Logic.ModLogicTrigger newTrigger = modTrigger.CreateInstance(inputTriggerType);
                newTrigger.Actions = modTrigger.Actions;
                // The passed-in trigger is replaced rather than modified, so callers must store
                // the returned value for a type change to stick.
                modTrigger = newTrigger;
            }

            // Hit and WeaponHit triggers get a fixed target; every other event type lets the
            // target be edited.
            bool hasEditableTarget = modTrigger.TriggerType != ModSystem.Logic.ModTriggerType.Hit && modTrigger.TriggerType != ModSystem.Logic.ModTriggerType.WeaponHit;
            ModEditorGui.InputModLogicTrigger("Actions", ref modTrigger, "This Object", "Activator", hasEditableTarget, ModSystem.Logic.ModActionTargets.Advanced, AdditionalActionUsageFlags.None, true, $"On {modTrigger.TriggerType}", $"\uf1b2 {logic.gameObject.name} \uf808 Logic");
            ImGui.Unindent(16);
        }

        ImGui.Separator();
        ImGui.PopID();

        return modTrigger;
    }
}
