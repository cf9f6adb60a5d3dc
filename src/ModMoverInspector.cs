/*
 * Draws a mover's linear and rotational settings, each as a direction or axis choice followed by a
 * speed. The custom direction vector and custom rotation axis appear only when their type is
 * Custom. Each type is read from the target after it is drawn, so a change shows the extra field
 * on the same frame.
 */
using ImGuiNET;
using UnityEngine;

public class ModMoverInspector : ModInspector
{
    public void OnInspector(ModReflectedType component)
    {
        ModMover modMover = (ModMover)component.GetTarget();

        ModEditorGui.HelpMarker("Direction is relative to the local transform's orientation.");
        ModEditorGui.DrawValue("DirectionType", component);
        if(modMover.DirectionType == ModMover.ModMoverDirection.Custom)
        {
            ImGui.Indent(16);
            ModEditorGui.DrawValue("Direction", component);
            ImGui.Unindent(16);
        }
        ModEditorGui.HelpMarker("Movement speed in units/s.");
        ModEditorGui.DrawValue("Speed", component);
        ModEditorGui.HelpMarker("Rotation is relative to the local transform's orientation.");
        ModEditorGui.DrawValue("RotationAxisType", component);
        if (modMover.RotationAxisType == ModMover.ModMoverRotationAxis.Custom)
        {
            ImGui.Indent(16);
            ModEditorGui.DrawValue("RotationAxis", component);
            ImGui.Unindent(16);
        }
        ModEditorGui.HelpMarker("Rotation speed in degrees/s.");
        ModEditorGui.DrawValue("RotationSpeed", component);
    }
}
