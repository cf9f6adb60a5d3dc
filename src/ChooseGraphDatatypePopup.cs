using System.Collections.Generic;
using UnityEngine;
using VisualScripting;

/// <summary>
/// Lists the data types a visual script variable or parameter can have, sorted by name; picking one
/// hands it to the callback and closes the popup.
/// </summary>
public class ChooseGraphDatatypePopup : EditorPopup
{
    private readonly DataTypeCallback m_callback;

    public ChooseGraphDatatypePopup(DataTypeCallback callback)
    {
        m_title = "Choose Data Type";
        m_callback = callback;
    }

    public override void Draw()
    {
        ImGui.SetNextWindowSize(new Vector2(360f, 480f), ImGuiCond.Appearing);
        if (ImGui.BeginPopup(m_title))
        {
            ImGui.BeginChild("ChooseDataTypeList", Vector2.zero, false, ImGuiWindowFlags.None);
            List<BaseDataType> dataTypes = GraphDefinitionSystem.instance.GetAllDataTypes();
            dataTypes.Sort((a, b) => string.CompareOrdinal(a.simpleTypeName, b.simpleTypeName));
            for (int i = 0; i < dataTypes.Count; i++)
            {
                BaseDataType dataType = dataTypes[i];
                // Internal types stay out of the choice, as they stay out of the type search folder.
                if (dataType.isInternal)
                {
                    continue;
                }
                if (ImGui.Selectable(dataType.IconString + " " + EditorSystem.TextDefaultColorString + dataType.simpleTypeName + "##" + i))
                {
                    // The popup closes before the callback runs, so a callback that opens a popup
                    // keeps it.
                    EditorPopupManager.CloseTopPopup();
                    m_callback?.Invoke(dataType);
                }
            }
            ImGui.EndChild();

            EndPopup();
        }
    }
}
