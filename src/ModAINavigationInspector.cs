using ImGuiNET;
using UnityEngine;

public class ModAINavigationInspector : ModInspector //Mustn't have the same name as another ModXInspector script - They are found automatically by name
{
    public void OnInspector(ModReflectedType component)
    {
        // The cast only checks that the target is a ModAINavigation; no fields of it are drawn.
        ModAINavigation navigation = (ModAINavigation)component.GetTarget();
    }
}
