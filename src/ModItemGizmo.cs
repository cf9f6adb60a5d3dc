/*
 * Chooses which prefab's meshes stand in for an item in the editor, then lets the prefab gizmo
 * base draw them each frame. A distinct dropped prefab wins when it has an object; otherwise the
 * item prefab; otherwise null, which makes the base load this class's default meshes.
 */
using UnityEngine;

public class ModItemGizmo : ModPrefabGizmo
{
    ModItem m_modItem;

    public override void OnDrawConstantGizmo()
    {
        m_modItem = (ModItem)Behaviour;

        if (m_modItem.UniqueDropPrefab && m_modItem.DroppedItemPrefab != null && m_modItem.DroppedItemPrefab.PrefabObject != null)
        {
            SetVisualObject(m_modItem.DroppedItemPrefab.PrefabObject);
        }
        else if (m_modItem.ItemPrefab != null && m_modItem.ItemPrefab.PrefabObject != null)
        {
            SetVisualObject(m_modItem.ItemPrefab.PrefabObject);
        }
        else
        {
            SetVisualObject(null);
        }

        base.OnDrawConstantGizmo();
    }

    protected override Color m_normalColor => new Color(200 / 255f, 1f, 161 / 255f, 1f);
    protected override Color m_highlightColor => new Color(250 / 255f, 1f, 212 / 255f, 1f);
    protected override Color m_selectedColor => new Color(1f, 220 / 255f, 20 / 255f, 1f);

    // Can't assign this as const or static.
    protected override MeshFilter[] GetDefaultMeshFilters()
    {
        // Blocks until the addressable asset loads, then returns its mesh filters; SetVisualObject
        // calls this on every frame the visual object is null.
        return UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>("ModItemDefaultPrefab").WaitForCompletion().GetComponentsInChildren<MeshFilter>();
    }
}
