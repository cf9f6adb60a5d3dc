/*
 * Draws the inspector for a player spawn point and shows only the fields that apply to its current
 * shape, usage type and Advanced setting. Each dependent group sits inside an Indent of 16 that is
 * matched by an Unindent of 16, so the rows drawn after it keep their normal position.
 */
using UnityEngine;
using ModSystem;
using ImGuiNET;

public class ModPlayerSpawnInspector : ModInspector
{
    public void OnInspector( ModReflectedType component )
    {
        ModPlayerSpawn cast = ( ModPlayerSpawn )component.GetTarget();

        ModEditorGui.DrawValue( "SpawnShape", component );
        ImGui.Indent( 16 );

        // Line length is shown only for the Line shape and radius only for the Circle shape, so
        // any other shape shows neither field.
        if ( cast.SpawnShape == ModPlayerSpawnShape.Line )
        {
            ModEditorGui.DrawValue( "LineLength", component );
        }

        if ( cast.SpawnShape == ModPlayerSpawnShape.Circle )
        {
            ModEditorGui.DrawValue( "Radius", component );
        }

        // Distribution applies to both Line and Circle, so a Circle spawn shows Radius and then
        // SpawnDistribution.
        if ( cast.SpawnShape == ModPlayerSpawnShape.Line
            || cast.SpawnShape == ModPlayerSpawnShape.Circle )
        {
            ModEditorGui.DrawValue( "SpawnDistribution", component );
        }

        ImGui.Unindent( 16 );


        ModEditorGui.DrawValue( "SpawnUsageType", component );

        ImGui.Indent( 16 );
        // SpawnUsageType is a flag set, so SharedSpawn appears whenever InitialSpawn is one of the
        // chosen flags, even when other flags are also set.
        if ( cast.SpawnUsageType.HasFlag( ModSpawnUsageType.InitialSpawn ) )
        {
            ModEditorGui.HelpMarker( "Can this spawn point be occupied by more than one player in the initial spawn." );
            ModEditorGui.DrawValue( "SharedSpawn", component );
        }
        ImGui.Unindent( 16 );

        ModEditorGui.DrawValue( "Advanced", component );

        // The player filters stay hidden until Advanced is ticked.
        if ( cast.Advanced )
        {
            ImGui.Indent( 16 );            
            ModEditorGui.HelpMarker( "Sets which players can use this spawn point." );
            ModEditorGui.DrawValue( "AllowedPlayers", component );

            ModEditorGui.HelpMarker( "Allows this spawn point to only be active for specific a number of total players." );
            ModEditorGui.DrawValue( "PlayerCountMask", component );

            ImGui.Unindent( 16 );
        }
    }
}
