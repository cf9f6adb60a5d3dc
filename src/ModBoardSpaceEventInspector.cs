/*
 * Lets the editor set the two board space triggers, one for a player landing on the space and one
 * for a player passing over it. Each trigger is copied into a local and edited by ref through
 * ModEditorGui.InputModLogicTrigger. It is then cast back to BoardSpaceTrigger and stored, because
 * a property cannot be passed by ref.
 */
using ImGuiNET;
using UnityEngine;

public class ModBoardSpaceEventInspector : ModInspector
{
    public void OnInspector(ModReflectedType component)
    {
        ModBoardSpaceEvent boardSpaceEvent = (ModBoardSpaceEvent)component.GetTarget();

        ModEditorGui.HelpMarker("This event fires when a player ends their turn on this board space.\nIt does not fire if they just pass over the space.");
        ModSystem.Logic.ModLogicTrigger triggerLand = boardSpaceEvent.OnEnterTrigger;
        ModEditorGui.InputModLogicTrigger("On Player Land", ref triggerLand, "This Board Space", "This Player", false, ModSystem.Logic.ModActionTargets.Advanced, AdditionalActionUsageFlags.BoardSpaceOnly, true, "", $"\uf1b2 {boardSpaceEvent.gameObject.name} \uf312 Board Space Event");
        // The cast throws InvalidCastException if the edited trigger is not a BoardSpaceTrigger;
        // the same holds for the passing trigger below.
        boardSpaceEvent.OnEnterTrigger = (ModSystem.Logic.BoardSpaceTrigger)triggerLand;

        ModEditorGui.HelpMarker("This event fires any time a player passes over this board space.\nThey don't need to end their turn here for the event to fire, just walking over the space is enough.");
        ModSystem.Logic.ModLogicTrigger triggerPass = boardSpaceEvent.OnPassTrigger;
        ModEditorGui.InputModLogicTrigger("On Player Passing", ref triggerPass, "This Board Space", "This Player", false, ModSystem.Logic.ModActionTargets.Advanced, AdditionalActionUsageFlags.BoardSpaceOnly, true, "", $"\uf1b2 {boardSpaceEvent.gameObject.name} \uf312 Board Space Event");
        boardSpaceEvent.OnPassTrigger = (ModSystem.Logic.BoardSpaceTrigger)triggerPass;
    }
}
