using System;
using UnityEngine;

/// <summary>
/// Allows users to add/remove elements from arrays inside an inspected MonoBehaviour object using the inspector.
/// </summary>
public class ArrayContextMenu : EditorPopup
{
    private ReflectedValue value;
    private object comp;
    private Array array;
    private int index = -1;

    public ArrayContextMenu(string title, ReflectedValue value, object comp, object array, int index)
    {
        m_title = title;
        this.value = value;
        this.comp = comp;
        // Throws InvalidCastException when the object passed is not an Array.
        this.array = (Array)array;
        this.index = index;
    }

    public override void Draw()
    {
        if (ImGui.BeginPopup(m_title))
        {
            if (ImGui.Selectable("Duplicate Element"))
            {
                var t = Array.CreateInstance(array.GetType().GetElementType(), array.Length + 1);
                Array.Copy(array, t, array.Length);
                t.SetValue(array.GetValue(index), array.Length);
                // Arrays cannot grow in place, so the array built here is written back into the
                // field on comp.
                value.SetValue(comp, t);
            }
            
            if (ImGui.Selectable("Delete Element"))
            {
                // index comes from the caller and stays -1 unless one was given.
                var t = array.DeleteElement(index, value.ElementType);
                value.SetValue(comp, t);
            }
            
            if (ImGui.Selectable("Add Element"))
            {
                var t = array.AddElement(value.ElementType);
                value.SetValue(comp, t);
            }

            EndPopup();
        }
    }
}
