/*
 * Shows a prefab instance's reference and an Edit Prefab button that opens that prefab, and dims
 * the button while no prefab is assigned.
 */
using UnityEngine;
using ModSystem;
using ImGuiNET;

public class ModPrefabInstanceInspector : ModInspector
{
    public void OnInspector( ModReflectedType component )
    {
        ModPrefabInstance cast = ( ModPrefabInstance )component.GetTarget();

        ModEditorGui.DrawValue( "PrefabReference", component );

        // With no reference, the button is drawn at a quarter of the current alpha and marked
        // disabled. The style var and item flag pushed here are popped again below.
        bool useDisabled = cast.PrefabReference == null;
        if ( useDisabled )
        {
            float alpha = ImGui.GetStyleFloat( ImGuiStyleVar.Alpha );
            ImGui.PushStyleVar( ImGuiStyleVar.Alpha, alpha * 0.25f );
            ImGui.PushItemFlag( ImGuiItemFlags.Disabled, true );
        }

        if ( ImGui.Button( "Edit Prefab", new Vector2( -1, 24 ) )
            && cast.PrefabReference != null )
        {
            // The null check keeps Open from being called on a missing reference.
            cast.PrefabReference.Open();
        }

        if ( useDisabled )
        {
            ImGui.PopStyleVar( 1 );
            ImGui.PopItemFlag();
        }
    }
}
