using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the assets an object field of the inspector can take: the built-in assets and the
/// current mod's assets of the field's type, in the field's locations, less those the custom filter
/// refuses. Picking one (or "None") hands it to the field's callback and closes the popup.
/// </summary>
public class ChooseAssetPopup : EditorPopup
{
    private readonly Type m_type;
    private readonly ChooseAssetCallback m_callback;
    private readonly AssetLocation m_location;
    private readonly SerializableGuid m_locationGuid;
    private readonly int m_index;
    private readonly CustomAssetFilterCallback m_filterCallback;

    public ChooseAssetPopup(string title, Type type, ChooseAssetCallback callback, AssetLocation location, SerializableGuid locationGuid, int index, CustomAssetFilterCallback filterCallback)
    {
        m_title = title;
        m_type = type;
        m_callback = callback;
        m_location = location;
        m_locationGuid = locationGuid;
        m_index = index;
        m_filterCallback = filterCallback;
    }

    /// <summary>
    /// The assets the field can take, built-in ones first.
    /// </summary>
    private List<ModAsset> GetChoices()
    {
        List<ModAsset> choices = new List<ModAsset>();
        AddChoices(WorkshopController.Instance.Assets, choices);
        if (EditorSystem.Instance.CurrentMod != null)
        {
            AddChoices(EditorSystem.Instance.CurrentMod.Assets, choices);
        }
        return choices;
    }

    private void AddChoices(ModAssetList list, List<ModAsset> choices)
    {
        if (list == null)
        {
            return;
        }
        foreach (ModAsset asset in list.assets)
        {
            if (asset != null && asset.enabled && !choices.Contains(asset) && !asset.Filter(m_type, m_location, m_locationGuid, m_filterCallback))
            {
                choices.Add(asset);
            }
        }
    }

    private void Choose(ModAsset asset)
    {
        // The popup closes before the callback runs, so a callback that opens a popup keeps it.
        EditorPopupManager.CloseTopPopup();
        m_callback?.Invoke(asset, m_type, m_index);
    }

    public override void Draw()
    {
        ImGui.SetNextWindowSize(new Vector2(420f, 480f), ImGuiCond.Appearing);
        if (ImGui.BeginPopup(m_title))
        {
            ImGui.BeginChild("ChooseAssetList", Vector2.zero, false, ImGuiWindowFlags.None);
            if (ImGui.Selectable("\uF192 None"))
            {
                Choose(null);
            }

            List<ModAsset> choices = GetChoices();
            for (int i = 0; i < choices.Count; i++)
            {
                ModAsset asset = choices[i];
                if (ImGui.Selectable(asset.IconWithColorNameType() + "##" + i))
                {
                    Choose(asset);
                }
            }
            ImGui.EndChild();

            EndPopup();
        }
    }
}
