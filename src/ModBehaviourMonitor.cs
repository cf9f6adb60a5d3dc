using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.ResourceManagement.Util;

/// <summary>
/// Monitors the scene to find all mod behaviours and then updates the current mod with them
/// </summary>
public class ModBehaviourMonitor : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so the last monitor to wake is the one used.
    /// </summary>
    public static ModBehaviourMonitor Instance;

    public bool                         active;

    private List<ModBehaviour>          m_newModBehaviours      = new List<ModBehaviour>();
    private List<SerializableGuid>      m_nullBehaviours        = new List<SerializableGuid>(); // parents of the deleted assets
    private List<ModAsset>              m_newAssets             = new List<ModAsset>();
    private List<int>                   m_orderedNullBehaviourIndices = new List<int>();

    private bool                        m_updateCalledThisFrame = false;

    private PummelMod                   CurMod                  => WorkshopController.CurrentActiveMod;

    #region Unity Funcitons

    private void Awake()
    {
        // Applied to a component, this keeps its whole game object across scene loads.
        DontDestroyOnLoad(this);

        Instance = this;

        // Runs every frame after rendering, so assets whose objects were lost during the frame are
        // removed before the next frame.
        StartCoroutine(EndOfFrame());
    }

    public void Clear()
    {
        m_newModBehaviours.Clear();
        m_nullBehaviours.Clear();
        m_newAssets.Clear();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // Nothing is synced until Steam is initialized.
        if (!SteamManager.Initialized)
        {
            return;
        }

        if (active)
        {
            // A direct UpdateBehaviours call this frame makes this pass unnecessary. The flag is
            // cleared only here, so a direct call made after this Update has run also skips the
            // next frame's pass.
            if (!m_updateCalledThisFrame)
            {
                
                UpdateBehaviours();
            }
            m_updateCalledThisFrame = false;
        }
    }

    /// <summary>
    /// Create an an enumerator to wait until the end of the frame
    /// </summary>
    /// <returns></returns>
    private IEnumerator EndOfFrame()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (active)
            {
                ClearNullBehaviours();
            }
        }
    }

    #endregion

    #region Update Functions

    /// <summary>
    /// Update all behaviours beneath a given component
    /// </summary>
    /// <param name="root"></param>
    public void UpdateAllBehaviours(Transform root)
    {
        // Inactive children are included.
        ModBehaviour[] behaviours = root.GetComponentsInChildren<ModBehaviour>(true);

        for (int i = 0; i < behaviours.Length; i++)
        {
            AddOrUpdateModBehaviours(behaviours[i]);
        }

        AddNewAssetsToArray();
    }

    /// <summary>
    /// Update a behaviour
    /// </summary>
    /// <param name="mb"></param>
    public void AddOrUpdateModBehaviours(ModBehaviour mb)
    {
        // make sure the behaviour is valid
        if (mb == null || mb.transform == null || mb.gameObject == null || mb.Component == null)
        {
            return;
        }

        ModPrefabInstance mp = mb.transform.gameObject.GetComponentInParent<ModPrefabInstance>(true);
        ModPrefab prefab = mb.transform.gameObject.GetComponentInParent<ModPrefab>(true);

        // Inside a prefab instance, only a behaviour on the instance's own root object is tracked.
        if (mp != null && mp.gameObject != mb.transform.gameObject)
        {
            return;
        }

        // set the guid of the object
        SerializableGuid objectGUID;
        // Behaviours under a ModPrefab that is not an instance are located by the target prefab's
        // guid. All others are marked Runtime.
        if(mp == null && prefab != null && prefab.targetPrefab != null)
        {
            objectGUID = prefab.targetPrefab.guid;
        }
        else
        {
            objectGUID = AssetLocationGuid.Runtime;
        }

        // create an asset reference if the behaviour doesn't have one
        ModAsset m = mb.AssetReference;
        // A new asset is created and queued only once per behaviour. Later calls refresh the same
        // object in place.
        if (m == null)
        {
            m = new ModAsset();
            mb.AssetReference = m;
            m_newAssets.Add(m);
        }

        // set up the minute data
        m.name = mb.gameObject.name;
        m.guid = mb.guid;
        m.assetLocation = objectGUID;
        m.unityObjectAddressable = mb.Component;

        // set up the serializable variables for this asset
        m.SetupVariables();
    }

    /// <summary>
    /// Add a behaviour to ensure it exists after assets were deleted
    /// </summary>
    /// <param name="mb"></param>
    public void AddBehaviourCheck(ModBehaviour mb)
    {
        if (!m_newModBehaviours.Contains(mb))
        {
            m_newModBehaviours.Add(mb);
        }

        // A behaviour that is added again no longer counts as deleted.
        if (m_nullBehaviours.Contains(mb.guid))
        {
            m_nullBehaviours.Remove(mb.guid);
        }
    }

    /// <summary>
    /// Add a behaviour to update on next update
    /// </summary>
    /// <param name="mb"></param>
    public void AddBehaviour(ModBehaviour mb)
    {
        // There is no duplicate check here. A repeated entry just refreshes the same asset twice.
        m_newModBehaviours.Add(mb);
    }

    /// <summary>
    /// Update the mod with new behaviours
    /// </summary>
    public void UpdateBehaviours()
    {
        m_updateCalledThisFrame = true;

        // Stale entries are removed before the new ones are added.
        ClearNullBehaviours();

        foreach(ModBehaviour mb in m_newModBehaviours)
        {
            AddOrUpdateModBehaviours(mb);
        }

        m_newModBehaviours.Clear();

        AddNewAssetsToArray();
    }

    private void AddNewAssetsToArray()
    {
        foreach(ModAsset newAsset in m_newAssets)
        {
            CurMod.Assets.AddAssetSorted(newAsset);
        }

        m_newAssets.Clear();
    }

    /// <summary>
    /// Clear all null behaviours in the array
    /// </summary>
    public void ClearNullBehaviours()
    {
        if (CurMod == null || CurMod.Assets == null || CurMod.Assets.assets == null)
        {
            return;
        }

        FindAndRemoveNullBehaviours();
    }

    /// <summary>
    /// Remove parent behaviours where asset is null
    /// </summary>
    public void FindAndRemoveNullBehaviours()
    {
        m_orderedNullBehaviourIndices.Clear();

        for (int i = 0; i < CurMod.Assets.AssetCount; i++)
        {
            // An entry is dropped when it is neither internal nor external and its addressable
            // object is null.
            if(CurMod.Assets.assets[i].InternalAsset == false && CurMod.Assets.assets[i].ExternalAsset == false && CurMod.Assets.assets[i].unityObjectAddressable == null)
            {
                m_orderedNullBehaviourIndices.Add(i);
            }
        }

        RemoveBehaviourIndices();
    }

    private void RemoveBehaviourIndices()
    {
        if (m_orderedNullBehaviourIndices.Count > 0)
        {
            // Indices are removed from highest to lowest so each removal leaves the lower pending
            // ones unshifted. Removing 2 first would make an old 5 sit at 4.
            foreach (int index in m_orderedNullBehaviourIndices.OrderByDescending(v => v))
            {
                CurMod.Assets.assets.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Remove any behaviours that are in the list
    /// </summary>
    /// <param name="behaviours"></param>
    public void RemoveBehaviours(List<ModBehaviour> behaviours)
    {
        // The index list is shared, so earlier indices are cleared before collecting.
        m_orderedNullBehaviourIndices.Clear();

        foreach (ModBehaviour behaviour in behaviours)
        {
            AddBehaviourToBeRemoved(behaviour);
        }

        RemoveBehaviourIndices();
    }

    public void RemoveBehaviour(ModBehaviour behaviour)
    {
        m_orderedNullBehaviourIndices.Clear();

        AddBehaviourToBeRemoved(behaviour);

        RemoveBehaviourIndices();
    }

    private void AddBehaviourToBeRemoved(ModBehaviour behaviour)
    {
        for (int i = 0; i < CurMod.Assets.AssetCount; i++)
        {
            // Every asset whose object is this behaviour's component is collected, not just the
            // first.
            if (CurMod.Assets.assets[i].unityObject == behaviour.Component)
            {
                m_orderedNullBehaviourIndices.Add(i);
            }
        }
    }

    /// <summary>
    /// Clear the mod behaviours these aren't destroyed on reload.
    /// </summary>
    /// <param name="t"></param>
    public void ClearModBehaviours(GameObject t, bool removeModPrefab)
    {
        // Only ModPrefab components are destroyed, including those on inactive children. Unity
        // destroys them at the end of the frame.
        foreach (ModPrefab m in t.GetComponentsInChildren<ModPrefab>(true))
        {
            Destroy(m);
        }
    }
    #endregion
}
