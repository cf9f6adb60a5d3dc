/*
 * Edits a trigger: its shape and size, the events that fire it with their action lists, and the
 * use rules. When TriggerOnHit is on or the shape is Custom, only the hit actions are shown.
 * Otherwise the enter, exit and stay events can each be enabled, each with its own action list.
 * Every action list is copied out, edited by ref through InputModLogicTrigger with a shared header
 * string, and then assigned back.
 */
using UnityEngine;
using ModSystem;
using ModSystem.Logic;
using ImGuiNET;

public class ModTriggerInspector : ModInspector
{
    public void OnInspector( ModReflectedType component )
    {
        ModTrigger cast = ( ModTrigger )component.GetTarget();
        // The same header text is passed to every action list editor below.
        string Header = "\uF1B2 " + cast.gameObject.name + " \uF085 Trigger";

        //------------- trigger shape
        ModEditorGui.HelpMarker( "Define the shape and size of the trigger. You should set the trigger size here, rather than through the Transform component." );
        ModEditorGui.DrawValue( "TriggerShape", component );


        // Center is shared by the Box, Sphere and Capsule shapes and is hidden for Custom.
        if ( cast.TriggerShape != ModTriggerShape.Custom )
        {
            ModEditorGui.DrawValue( "Center", component );
        }

        if ( cast.TriggerShape == ModTriggerShape.Box )
        {
            ModEditorGui.DrawValue( "Size", component );
        }
        else if ( cast.TriggerShape == ModTriggerShape.Sphere )
        {
            ModEditorGui.DrawValue( "Radius", component );
        }
        else if ( cast.TriggerShape == ModTriggerShape.Capsule )
        {
            // Capsules reuse the Radius field and add Height.
            ModEditorGui.DrawValue( "Radius", component );
            ModEditorGui.DrawValue( "Height", component );
        }
        else if ( cast.TriggerShape == ModTriggerShape.Custom )
        {
            ImGui.TextWrapped( "Note : Custom collider requires at least one of box, sphere, capsule or mesh collider components " +
                    "be on this object.\n\nCustom collider only supports Trigger On Hit. It cannot be used with " +
                    "Trigger On Enter, Exit or Stay." );
        }


        //------------- trigger event
        ImGui.Separator();
        ModEditorGui.HelpMarker( "The trigger will react to punches and weapon hits (melee and bullet).\nThe trigger shape is solid while using this trigger event." );
        ModEditorGui.DrawValue( "TriggerOnHit", component );
        // A Custom shape forces this hit branch even when TriggerOnHit is off, which matches the
        // note above that custom colliders support only Trigger On Hit.
        if ( cast.TriggerOnHit || cast.TriggerShape == ModTriggerShape.Custom )
        {
            ImGui.Indent( 16 );
            ModLogicTrigger onHitActions = cast.OnHitActions;
            // The hit list passes ModActionTargets.None, while the enter, exit and stay lists pass
            // ModActionTargets.Source. The other arguments are the same for all four lists except
            // for the labels.
            ModEditorGui.InputModLogicTrigger( "On Hit Actions", ref onHitActions,
                "This Trigger", "Activator", false, ModActionTargets.None, AdditionalActionUsageFlags.None, true, "On Hit", Header );
            cast.OnHitActions = onHitActions;

            ImGui.Unindent( 16 );
        }
        else
        {

            // Enter, exit and stay can only be reached when hit mode is off and the shape isn't
            // Custom. While hidden, their flags keep whatever values they hold.
            ModEditorGui.HelpMarker( "Fires when the player enters the trigger." );
            ModEditorGui.DrawValue( "TriggerOnEnter", component );
            if ( cast.TriggerOnEnter )
            {
                ImGui.Indent( 16 );
                ModLogicTrigger onTriggerEnterActions = cast.OnEnterActions;
                ModEditorGui.InputModLogicTrigger( "On Enter Actions", ref onTriggerEnterActions,
                    "This Trigger", "Activator", false, ModActionTargets.Source, AdditionalActionUsageFlags.None, true, "On Enter", Header );
                cast.OnEnterActions = onTriggerEnterActions;

                ImGui.Unindent( 16 );
            }

            ModEditorGui.HelpMarker( "Fires when the player leaves the trigger." );
            ModEditorGui.DrawValue( "TriggerOnExit", component );
            if ( cast.TriggerOnExit )
            {
                ImGui.Indent( 16 );
                ModLogicTrigger onTriggerExitActions = cast.OnExitActions;
                ModEditorGui.InputModLogicTrigger( "On Exit Actions", ref onTriggerExitActions,
                "This Trigger", "Activator", false, ModActionTargets.Source, AdditionalActionUsageFlags.None, true, "On Exit", Header );
                cast.OnExitActions = onTriggerExitActions;

                ImGui.Unindent( 16 );
            }

            ModEditorGui.HelpMarker( "Fires every frame that a player is inside the trigger." );
            ModEditorGui.DrawValue( "TriggerOnStay", component );
            if ( cast.TriggerOnStay )
            {
                ImGui.Indent( 16 );
                ModLogicTrigger onTriggerStayActions = cast.OnStayActions;
                ModEditorGui.InputModLogicTrigger( "On Stay Actions", ref onTriggerStayActions,
                "This Trigger", "Activator", false, ModActionTargets.Source, AdditionalActionUsageFlags.None, true, "On Stay", Header );
                cast.OnStayActions = onTriggerStayActions;

                // The stay interval has a floor of 0.1: entering 0.02 or a negative number stores
                // 0.1, and larger values pass through unchanged.
                cast.StayTriggerInterval = ModEditorGui.InputFloat( "Trigger Interval", cast.StayTriggerInterval );
                if ( cast.StayTriggerInterval < 0.1f )
                {
                    cast.StayTriggerInterval = 0.1f;
                }

                ImGui.Unindent( 16 );
            }

        }


        //------------- use rule
        ImGui.Separator();

        // The use rules are drawn after both branches, so they appear for every shape and event
        // mode.
        ModEditorGui.HelpMarker( "Each player can only cause this trigger to activate a single time." );
        ModEditorGui.DrawValue( "OneUsePerPlayer", component );

        ModEditorGui.HelpMarker( "Once this trigger is activated by any player, the trigger will immediately be disabled for everyone." );
        ModEditorGui.DrawValue( "DisableAfterTriggered", component );
    }
}
