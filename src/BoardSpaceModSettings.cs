/*
 * Holds a board-space mod's settings, adding only an explanatory line to the shared inspector.
 */
using UnityEngine;
using ModSystem;

public class BoardSpaceModSettings : ModSettings
{
    public BoardSpaceModSettings()
    {

    }

    public BoardSpaceModSettings(PummelMod mod) : base(mod)
    {

    }

    public override void DrawInspectorUI()
    {
        base.DrawInspectorUI();

        ImGui.TextWrapped("Custom board spaces can replace some spaces on the gameboard to make playing your favourite boards more interesting.");
    }
}
