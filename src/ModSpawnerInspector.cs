/*
 * Edits a spawner's type, count, timing, prefabs and locations. Interval is shown only for Timer
 * spawners and Delay only for SpawnOnDestruction ones. The spawn point list appears only when
 * OnTargets is among the location flags.
 */
using UnityEngine;
using ModSystem;
using ImGuiNET;

public class ModSpawnerInspector : ModInspector
{
    public void OnInspector( ModReflectedType component )
    {
        ModSpawner cast = ( ModSpawner )component.GetTarget();

        ModEditorGui.DrawValue( "Type", component );

        // The count is clamped to 0..20, so typing 35 stores 20 and typing -3 stores 0.
        cast.SpawnCount = Mathf.Clamp( ModEditorGui.InputInt( "Spawn Count", cast.SpawnCount ), 0, 20 );

        if ( cast.Type == ModSpawnerType.Timer )
        {
            ImGui.Indent( 16 );
            // Interval1 is copied into a local because ref can't bind to a property; the edited
            // copy is then written back. Delay below works the same way.
            ModComplexFloat interval = cast.Interval1;
            ModEditorGui.InputComplexFloat( "Interval", ref interval );
            cast.Interval1 = interval;
            ImGui.Unindent( 16 );
        }        

        if ( cast.Type == ModSpawnerType.SpawnOnDestruction )
        {
            ImGui.Indent( 16 );
            ModComplexFloat delay = cast.Delay;
            ModEditorGui.InputComplexFloat( "Delay", ref delay );
            cast.Delay = delay;
            ImGui.Unindent( 16 );
        }

        ModEditorGui.DrawValue( "Prefabs", component );

        // Locations are edited as flags through the int value, and the spawn points show whenever
        // the OnTargets bit is set.
        cast.LocationType = ( ModSpawnerLocationType )ModEditorGui.InputFlags( "Locations", typeof( ModSpawnerLocationType ), ( int )cast.LocationType );
        if ( cast.LocationType.HasFlag( ModSpawnerLocationType.OnTargets ) )
        {
            ImGui.Indent( 16 );
            ModEditorGui.DrawValue( "SpawnPoints", component );
            ImGui.Unindent( 16 );
        }       
    }
}
