/*
 * Shows the convex option and, for a collider with no linked renderer, the mesh field; a linked
 * collider shows a note in its place because its mesh comes from the MeshRenderer.
 */
using System.Linq;
using ImGuiNET;
using UnityEngine;

public class ModMeshColliderInspector : ModInspector
{
    public void OnInspector(ModReflectedType component)
    {
        ModMeshCollider modMeshCollider = (ModMeshCollider)component.GetTarget();
        ModEditorGui.HelpMarker("Note : if convex is enabled the shown wire mesh will not be the same as what is used for physics");
        ModEditorGui.DrawValue("convex", component);
        if (!modMeshCollider.HasLinkedRenderer())
        {
            ModEditorGui.DrawValue("mesh", component);
        }
        else 
        {
            ImGui.TextWrapped("Using Mesh from MeshRenderer component");
        }
    }
}
