/*
 * Edits the on-hit trigger of a destructible object. The trigger is copied into a local so it can
 * be edited by ref, then cast back to HitTrigger and stored.
 */
using ImGuiNET;
using UnityEngine;

public class ModDestructibleInspector : ModInspector //Mustn't have the same name as another ModXInspector script - They are found automatically by name
{
    public void OnInspector(ModReflectedType component)
    {
        ModDestructible destructible = (ModDestructible)component.GetTarget();

        ModEditorGui.HelpMarker("Define the shape and size of the trigger. You should set the trigger size here, rather than through the Transform component.");
        ModSystem.Logic.ModLogicTrigger triggerWall = destructible.OnHitActions;
        ModEditorGui.InputModLogicTrigger("On Hit", ref triggerWall, "This (Destructible)", "Hitter", false, ModSystem.Logic.ModActionTargets.Advanced, AdditionalActionUsageFlags.None, true, "On Hit", "Destructable");
        // The cast throws if the edited trigger is not a HitTrigger.
        destructible.OnHitActions = (ModSystem.Logic.HitTrigger)triggerWall;
    }
}
