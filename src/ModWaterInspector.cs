/*
 * Edits a water surface's grid size, cell size, colors and wave settings. It rebuilds the surface
 * only when the width, height or cell size changed during this draw.
 */
using UnityEngine;
using ModSystem;
using ImGuiNET;

public class ModWaterInspector : ModInspector
{
    public void OnInspector( ModReflectedType component )
    {
        ModWater cast = ( ModWater )component.GetTarget();

        // The previous values are captured before any input is drawn, so the resize test below can
        // compare against them.
        int prevWidth = cast.Width;
        int prevHeight = cast.Height;
        float prevCellSize = cast.CellSize;

        cast.Width = ModEditorGui.InputInt( "Width", cast.Width );
        cast.Height = ModEditorGui.InputInt( "Height", cast.Height );

        // Cell size is clamped to 0.1..10, so 0 becomes 0.1 and 25 becomes 10. Width and height
        // are not clamped here.
        cast.CellSize = Mathf.Clamp( ModEditorGui.InputFloat( "Cell Size", cast.CellSize ), 0.1f, 10.0f );

        cast.DeepColor = ModEditorGui.InputColorPicker4( "Deep Color", cast.DeepColor, ImGuiColorEditFlags.None );
        cast.ShallowColor = ModEditorGui.InputColorPicker4( "Shallow Color", cast.ShallowColor, ImGuiColorEditFlags.None );
        cast.FrothColor = ModEditorGui.InputColorPicker4( "Froth Color", cast.FrothColor, ImGuiColorEditFlags.None );

        cast.WaveHeight = ModEditorGui.InputSliderFloat( "Wave Height", cast.WaveHeight, 0.0f, 1.0f );
        cast.WaveSpeed = ModEditorGui.InputSliderFloat( "Wave Speed", cast.WaveSpeed, 0.0f, 10.0f );

        // Colors and wave settings don't cause a rebuild. Changing Width from 10 to 12, for
        // example, calls Build once.
        bool resize = prevWidth != cast.Width || prevHeight != cast.Height || prevCellSize != cast.CellSize;
        if ( resize )
        {
            cast.Build();
        }
    }
}
