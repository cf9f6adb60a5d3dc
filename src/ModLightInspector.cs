using ImGuiNET;
using UnityEngine;

public class ModLightInspector : ModInspector //Mustn't have the same name as another ModXInspector script - They are found automatically by name
{
    public void OnInspector(ModReflectedType component)
    {
        ModLight light = (ModLight)component.GetTarget();

        ModEditorGui.DrawValue("type", component);
        ModEditorGui.DrawValue("color", component);
        if(light.type != InternalLight.Directional)
        {
            ModEditorGui.DrawValue("range", component);
        }
        if (light.type == InternalLight.Spot)
        {
            light.spotAngle = ModEditorGui.InputSliderFloat("Spot Angle", light.spotAngle, 0.0f, 180.0f);
        }
        ModEditorGui.DrawValue("intensity", component);
        ModEditorGui.DrawValue("shadows", component);
    }
}
