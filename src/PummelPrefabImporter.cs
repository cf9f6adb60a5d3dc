/*
 * Loads one or more prefab files into GameObject hierarchies and registers them as PummelPrefab
 * assets, all inside one main-thread action. The passes run in a fixed order over parallel lists
 * indexed by prefab. LoadMetaData fills m_newPrefabs, LoadHierarchy opens one reader per file and
 * builds objects, LoadComponents adds components, and LoadValues reads their values, each
 * continuing from where the previous pass left the same reader. The finally block disposes the
 * readers and clears the lists, so their contents last only for one call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class PummelPrefabImporter : PummelAssetImporter
{
    readonly List<PummelPrefab> m_newPrefabs = new List<PummelPrefab>();
    readonly List<List<GameObject>> m_objectLists = new List<List<GameObject>>();
    readonly List<List<ModBehaviour>> m_behaviourLists = new List<List<ModBehaviour>>();
    readonly List<BinaryReader> m_binaryReaders = new List<BinaryReader>();
    /// <summary>
    /// Load returns this list itself, so the next call clears and refills the same instance.
    /// </summary>
    readonly List<ModAssetExternal> newAssets = new List<ModAssetExternal>();
    
    public override List<ModAssetExternal> Load(FileInfo[] files, bool runTime, bool loadingInBackground, bool forceNewGuid = false)
    {
        GameManager.RunOnMainThread(() =>
        {
            try
            {
            LoadMetaData(files, forceNewGuid);
            newAssets.Clear();
            // newAssets keeps m_newPrefabs' order, so index i below matches m_objectLists[i].
            newAssets.AddRange(m_newPrefabs.Cast<ModAssetExternal>());
            foreach (ModAssetExternal asset in newAssets)
            {
                asset.assetFolder = "/Prefabs/";
                // Assets are added to the mod before their hierarchies load.
                m_currentMod.Assets.AddAsset(asset, false);
            }

            LoadHierarchy();
            LoadComponents();
            LoadValues(forceNewGuid);

            for (int i = 0; i < newAssets.Count; i++)
            {
                var asset = newAssets[i];
                var bounds = GetBoundsOfPrefab(m_objectLists[i]);
                asset.CalculateAndSetSizeTag(bounds);
                asset.AddTag("Prefabs");
            }
            }
            finally
            {
                for (int i = 0; i < m_binaryReaders.Count; i++)
                {
                    // Readers are opened in LoadHierarchy and only closed here, once the passes
                    // have finished or failed.
                    m_binaryReaders[i].Dispose();
                }

                m_newPrefabs.Clear();
                m_objectLists.Clear();
                m_behaviourLists.Clear();
                m_binaryReaders.Clear();
            }
        });
        return this.newAssets;
    }

    /// <summary>
    /// The bounds start as a zero-size box at the origin, so the origin is always inside: a single
    /// collider centred at (5,0,0) with size 2 gives x from 0 to 6. With no colliders the result
    /// stays zero-sized.
    /// </summary>
    Bounds GetBoundsOfPrefab(List<GameObject> gameObjects)
    {
        Bounds bounds = new Bounds()
        {
            size = Vector3.zero,
        };
        List<Collider> colliders = new List<Collider>();
        foreach (GameObject gameObject in gameObjects)
        {
            // Only the first Collider on each object counts.
            Collider collider = gameObject.GetComponent<Collider>();
            if (collider != null)
                colliders.Add(collider);
        }

        foreach (Collider collider in colliders)
        {
            bounds.Encapsulate(collider.bounds);
        }

        return bounds;
    }

    void LoadMetaData(FileInfo[] files, bool forceNewGuid = false)
    {
        for (int i = 0; i < files.Length; i++)
        {
            PummelPrefab asset = TryCreateOrLoadMetaAsset<PummelPrefab>(files[i], false, forceNewGuid);
            var prefabAsset = (PummelPrefab) GetModAsset(asset);
            // When a mod asset is already registered for this file, its old object is destroyed,
            // and that asset is re-initialised and used instead of the new one.
            if (prefabAsset != null)
            {
                //Update the ref, not the one we just serialized
                if (prefabAsset.PrefabObject != null)
                {
                    GameObject.DestroyImmediate(prefabAsset.PrefabObject);
                    ModBehaviourMonitor.Instance.ClearNullBehaviours();
                }

                asset = prefabAsset;
                asset.Init(files[i]);
            }

            m_newPrefabs.Add(asset);
        }
    }

    void LoadHierarchy()
    {
        for (int i = 0; i < m_newPrefabs.Count; i++)
        {
            m_objectLists.Add(new List<GameObject>());
            m_behaviourLists.Add(new List<ModBehaviour>());
            // Each reader is read by LoadHierarchy, LoadComponents and LoadValues in turn, so the
            // three passes must run in that order.
            m_binaryReaders.Add(new BinaryReader(File.OpenRead(m_newPrefabs[i].filePath)));
            ModHierarchySerializer.LoadVersion(m_binaryReaders[i]);
            m_newPrefabs[i].PrefabObject = ModHierarchySerializer.LoadHierarchy(m_objectLists[i], m_binaryReaders[i], m_currentMod.GetPrefabRoot(), false, false);

            //We want, by default, prefabs to be disabled, unless it's RunTIME
            bool shouldEnable = false;
            // In the editor, only the prefab being edited keeps its saved enabled state.
            if (m_currentMod.IsRunTime || (EditorSystem.Instance != null && EditorSystem.Instance.CurrentPrefab == m_newPrefabs[i]))
            {
                shouldEnable = m_newPrefabs[i].isEnabled;
            }

            m_newPrefabs[i].PrefabObject.SetActive(shouldEnable);
            if (m_currentMod.IsRunTime)
            {
                // At runtime the published file id is appended to the object's name.
                m_newPrefabs[i].PrefabObject.name += m_currentMod.workshopItem.publishedFileId.ToString();
            }
        }
    }

    void LoadComponents()
    {
        for (int i = 0; i < m_newPrefabs.Count; i++)
        {
            m_newPrefabs[i].Setup();
            ModHierarchySerializer.LoadComponents(m_objectLists[i], m_behaviourLists[i], m_binaryReaders[i]);
        }

        ModBehaviourMonitor.Instance.UpdateAllBehaviours(WorkshopController.Instance.GetCurrentPrefabRoot());
    }

    void LoadValues(bool forceNewGuid = false)
    {
        ModHierarchySerializer.IsLoadingPrefabs = true; //We do this to stop setters getting called

        for (int i = 0; i < m_newPrefabs.Count; i++)
        {
            ModHierarchySerializer.LoadComponentValues(m_behaviourLists[i], m_binaryReaders[i]);
        }

        // Only when forceNewGuid is set do loaded components get fresh GUIDs, with self references
        // in actions updated to match.
        if (forceNewGuid)
        {
            for (int i = 0; i < m_newPrefabs.Count; i++)
            {
                // Takes the object of each prefab just loaded.
                var prefab = m_newPrefabs[i].PrefabObject.transform;
                PummelPrefabReferenceUpdater.AssignAndRecordNewGUIDsToComponents(prefab);
                PummelPrefabReferenceUpdater.UpdateActionSelfReferences(prefab);
            }
        }
        
        ModBehaviourMonitor.Instance.UpdateAllBehaviours(WorkshopController.Instance.GetCurrentPrefabRoot());
        ModHierarchySerializer.IsLoadingPrefabs = false;
    }

    /// <summary>
    /// Wraps the single file in an array and uses the batch path.
    /// </summary>
    public override List<ModAssetExternal> Load(FileInfo file, bool runTime, bool loadingInBackground, bool forceNewGuid = false)
    {
        return Load(new FileInfo[] { file }, runTime, loadingInBackground, forceNewGuid);
    }
}
