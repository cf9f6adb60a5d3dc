using UnityEngine;

/// <summary>
/// Context menu of a component's header in the inspector: copy the component, paste the copied
/// component's values into it (same type only) and remove it (addable components only).
/// </summary>
public class ComponentContextMenu : EditorPopup
{
    private readonly Component m_component;

    public ComponentContextMenu(string title, Component component)
    {
        m_title = title;
        m_component = component;
    }

    public override void Draw()
    {
        if (ImGui.BeginPopup(m_title))
        {
            ModReflectedType reflectedType = ModReflectionSystem.GetReflectedType(m_component.GetType());
            Component copied = EditorSystem.Instance.copiedComponent;

            if (ImGui.MenuItem("\uF0C5  Copy Component"))
            {
                // Keeps a reference, not a snapshot, so a paste takes the copied component's
                // values at paste time.
                EditorSystem.Instance.copiedComponent = m_component;
                EditorPopupManager.CloseTopPopup();
            }

            // Needs the exact same runtime type, another component than this one, and reflection
            // data for its properties.
            bool canPaste = copied != null && copied != m_component && copied.GetType() == m_component.GetType() && reflectedType != null;
            if (ImGui.MenuItem("\uF0EA  Paste Component Values", "", false, canPaste))
            {
                // Copies every reflected property in list order. Properties that depend on each
                // other get set in that order.
                for (int i = 0; i < reflectedType.properties.Length; i++)
                {
                    ReflectedProperty property = reflectedType.properties[i];
                    property.SetValue(m_component, property.GetValue(copied));
                }
                EditorPopupManager.CloseTopPopup();
            }

            ImGui.Separator();

            if (ImGui.MenuItem("\uF2ED  Remove Component", "", false, reflectedType != null && reflectedType.addable))
            {
                // The popup is closed before the component is removed.
                EditorPopupManager.CloseTopPopup();
                ModEditorComponentAdderRemover.RemoveComponentFromGameObject(m_component);
            }

            EndPopup();
        }
    }
}
