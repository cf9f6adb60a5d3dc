/*
 * Edits a simple animator: its shared timing options, a popup that appends one of four animation
 * layer kinds, and a collapsible header for each existing layer whose close button removes that
 * layer. Layers are drawn in list order and each is given its index. Removal waits until every
 * header has been drawn.
 */
using UnityEngine;
using ModSystem;
using ImGuiNET;
using System.Collections.Generic;

public class ModSimpleAnimatorInspector : ModInspector
{
    public void OnInspector( ModReflectedType component )
    {
        ModSimpleAnimator anim = ( ModSimpleAnimator )component.GetTarget();

        ModEditorGui.DrawValue( "UseLocalPosition", component );
        ModEditorGui.DrawValue( "UseLocalRotation", component );
        ModEditorGui.DrawValue( "UseLateUpdate", component );
        ModEditorGui.DrawValue( "TimeOffset", component );

        // OpenPopup and BeginPopup use the same id string, which is what ties the button to the
        // popup.
        if ( ImGui.Button( "Add Animation" ) )
        {
            ImGui.OpenPopup( "AddAnimationPopup" );
        }

        if ( ImGui.BeginPopup( "AddAnimationPopup" ) )
        {
            if ( ImGui.Selectable( "Move Along Line" ) )
            {
                anim.AddAnimation( new ModSimpleAnimations.MoveAlongLineAnimation() );
            }

            if ( ImGui.Selectable( "Orbit Position" ) )
            {
                anim.AddAnimation( new ModSimpleAnimations.OrbitAnimation() );
            }

            if ( ImGui.Selectable( "Rotate Around Axis" ) )
            {
                anim.AddAnimation( new ModSimpleAnimations.RotateAnimation() );
            }

            if ( ImGui.Selectable( "Custom Animation" ) )
            {
                anim.AddAnimation( new ModSimpleAnimations.CustomAnimation() );
            }

            ImGui.EndPopup();
        }

        // The removal is applied after the loop, so the list is not changed while it is being
        // indexed. If several headers are closed in one frame, only the last one found is removed.
        ModSimpleAnimations.ModSimpleAnimation removal = null;
        List<ModSimpleAnimations.ModSimpleAnimation> animations = anim.GetAnimations();
        for ( int i = 0; i < animations.Count; i++ )
        {
            bool success = DrawAnimationLayerUI( animations[i], i );
            if ( !success )
            {
                removal = animations[i];
            }
        }

        if ( removal != null )
        {
            anim.RemoveAnimation( removal );
        }
    }

    /// <summary>
    /// Returns false when the header's close button was pressed this frame and true otherwise.
    /// Whether the header is expanded only decides if the layer's own UI is drawn.
    /// </summary>
    private bool DrawAnimationLayerUI( ModSimpleAnimations.ModSimpleAnimation layer, int index )
    {
        bool open = true;
        // The "##index" suffix leaves the visible label unchanged but gives each header its own
        // ImGui id. Two layers of the same kind, such as rotations at index 0 and 1, therefore
        // don't share open state.
        bool result = ImGui.CloseableCollapsingHeader( $"{layer.GetAnimationName()}##{index}", ref open );

        // Places the help marker on the header's line, 32 pixels short of the content region's
        // width.
        ImGui.SameLine( ImGui.GetWindowContentRegionMax().x - ImGui.GetWindowContentRegionMin().x - 32 );
        ImGui.HelpMarker( layer.GetHelpText() );

        if ( result )
        {
            ImGui.Indent( 16 );
            layer.DrawUI( index );
            ImGui.Unindent( 16 );
        }

        if ( !open )
        {
            return false;
        }

        return true;
    }
}
