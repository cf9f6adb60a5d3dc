/*
 * Previews a spawner by drawing its first prefab's meshes at each place it can spawn: on the
 * spawner, at its spawn points, or both, as its location flags select. An item prefab is shown by
 * its item prefab, or the default item prefab when that is missing; a missing first prefab falls
 * back to default meshes.
 */
using System.Collections.Generic;
using UnityEngine.AddressableAssets;
using UnityEngine;

public class ModSpawnerGizmo : ModPrefabGizmo
{
    private ModSpawner m_spawner;
    List<Transform> targets = new();

    /// <summary>
    /// Loaded synchronously when the gizmo is constructed.
    /// </summary>
    readonly GameObject m_defaultItemPrefab = Addressables.LoadAssetAsync<GameObject>("ModItemDefaultPrefab").WaitForCompletion();

    public override void OnDrawConstantGizmo()
    {
        m_spawner = (ModSpawner)Behaviour;

        // Turned on so the base loop treats every target but the first differently.
        m_randomColor = true;

        targets.Clear();

        if (m_spawner.LocationType.HasFlag(ModSpawnerLocationType.OnSpawner))
            targets.Add(m_spawner.transform);

        if (m_spawner.LocationType.HasFlag(ModSpawnerLocationType.OnTargets))
            targets.AddRange(m_spawner.SpawnPoints);

        // Rebuilt every frame, so changes to flags or spawn points show at once.
        m_transforms = targets.ToArray();

        if (m_spawner.Prefabs == null || m_spawner.Prefabs.Length == 0 || m_spawner.Prefabs[0] == null || m_spawner.Prefabs[0].PrefabObject == null)
        {
            SetVisualObject(null);
        }
        else
        {
            if (m_spawner.Prefabs[0] != null && m_spawner.Prefabs[0].PrefabObject.TryGetComponent<ModItem>(out ModItem item))
            {
                if (item.ItemPrefab != null && item.ItemPrefab.PrefabObject != null)
                    SetVisualObject(item.ItemPrefab.PrefabObject);
                else
                    SetVisualObject(m_defaultItemPrefab);
            }
            else
            {
                SetVisualObject(m_spawner.Prefabs[0].PrefabObject);
            }
        }

        base.OnDrawConstantGizmo();
    }
}
