using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.ResourceLocations;

///<summary>
/// Global library of all the ModAssets in the current mod. Contains methods
/// for adding, removing, and searching for assets.
///
/// Should not be modified at runtime, as contained assets are saved to disk.
///</summary>
[CreateAssetMenu(fileName = "ModAssetList", menuName = "ModAssets/ModAssetList")]
public class ModAssetList : ScriptableObject
{
    /// <summary>
    /// Orders by guid only; GetAssetWithGuid and AddAssetSorted both rely on the list being sorted
    /// with this same ordering.
    /// </summary>
    private class UnityObjectToGUIDComparer : IComparer<ModAsset>
    {
        public int Compare(ModAsset a, ModAsset b)
        {
            return a.guid.CompareTo(b.guid);
        }
    }


    /// <summary>
    /// The asssets that are contained in this global asset library.
    /// </summary>
    public List<ModAsset> assets = new List<ModAsset>();
    public Texture2D[] iconAtlas;
    public string[] iconAtlasDirectory = new string[] { };

    public nint[] atlasPtrs = new nint[] { };
    public int[] gridSizes = new int[] { };


    private readonly System.Reflection.MethodInfo m_getAssetOfTypeMethod = typeof(ModAssetList).GetMethod("GetAllAssetsOfType", new Type[] { });
    /// <summary>
    /// Reused as a probe for binary search so lookups allocate no new ModAsset; this makes guid
    /// lookup not reentrant.
    /// </summary>
    private readonly ModAsset m_cachedGuidMatchModAsset = new ModAsset();

    /// <summary>
    /// Serialized order cannot be trusted, and binary search returns wrong results on an unsorted
    /// list.
    /// </summary>
    private void OnEnable()
    {
        //To be safe, re-sort the assets by their guid on enable so searching the list always works correctly.
        SortAssetsByGuid();
    }

    private void SortAssetsByGuid()
    {
        assets.Sort((a, b) => { return a.guid.CompareTo(b.guid); });
    }

    /// <summary>
    /// The total number of assets contained within this asset bank.
    /// </summary>
    public int AssetCount => assets.Count;

    /// <summary>
    /// Unloads cached UnityObjects.
    /// </summary>
    public void UnloadAssets()
    {
        foreach (var asset in assets)
        {
            // Only assets with both a Unity object and an addressable object loaded are unloaded.
            if (asset.unityObject != null && asset.unityObjectAddressable != null)
                asset.Unload();
        }
    }

    /// <summary>
    /// Render a thumbnail preview for all ModAssets in this asset bank whose BaseType is the passed in type.
    /// </summary>
    public void RenderItemPreviews(Type type)
    {
        // Texture assets have no preview to render and are skipped.
        if (type.Equals(typeof(Texture2D)))
            return;

        // We only want ModAsset derived metadatas, no texture assets
        List<ModAsset> subAssets = new List<ModAsset>();
        foreach (var asset in assets)
        {
            if (asset != null && asset.GetBaseType() == type)
                subAssets.Add(asset);
        }

        PummelPreviewRenderer previewRenderer = PummelPreviewRenderer.GetPreviewRenderer(type);
        if (previewRenderer != null)
        {
            previewRenderer.Render(subAssets);
        }
        else
            Debug.LogWarning("Couldn't render preview for Type: " + type);
    }


    /// <summary>
    /// Return a 2D texture that stores the preview thumbnail for all the assets in this library.
    /// A thumbnail is found through it's grid location, found be referencing the GridLocation variable in it's ModAsset.
    /// </summary>
    public Texture2D GetIconAtlas(int index)
    {
        // The cache is rebuilt, dropping loaded textures, whenever its length no longer matches
        // the directory list.
        if(iconAtlas == null || iconAtlas.Length != iconAtlasDirectory.Length)
            iconAtlas = new Texture2D[iconAtlasDirectory.Length];

        if(iconAtlas[index] == null)
            iconAtlas[index] = Addressables.LoadAssetAsync<Texture2D>(iconAtlasDirectory[index]).WaitForCompletion();

        return iconAtlas[index];
    }

    #region Lookup


    /// <summary>
    /// Gets a ModAsset with the passed in UnityObject.
    /// Returns null if none exists.
    ///
    /// O(n) time
    /// </summary>
    public ModAsset GetAssetWithObject(object objectToFind)
    {
        // A GameObject is matched through its Transform, so asset unityObjects for scene objects
        // are expected to be Transforms.
        bool isTransform = objectToFind.GetType() == typeof(GameObject);
        UnityEngine.Object a = (UnityEngine.Object)objectToFind;

        if (isTransform)
            a = ((GameObject)objectToFind).transform;

        return assets.Find(curModAsset => a == curModAsset.unityObject);
    }

    /// <summary>
    /// Gets a ModAsset with the passed in guid.
    /// Returns null if none exists.
    ///
    /// O(log(n)) time
    /// </summary>
    public ModAsset GetAssetWithGuid(SerializableGuid guid)
    {
        // Empty guid always means "no asset" and never matches.
        if (guid == SerializableGuid.Empty)
            return null;

        m_cachedGuidMatchModAsset.guid = guid;
        var index = assets.BinarySearch(m_cachedGuidMatchModAsset, new UnityObjectToGUIDComparer()); 

        // A negative BinarySearch result means not found.
        if (index < 0)
            return null;

        return assets[index];
    }

    #endregion

    /// <summary>
    /// Removes the passed in asset from the list, if it exists in the list.
    /// 
    /// O(n) worst case time because we don't know the index of the item, so
    /// first we must search for it before we can remove it.
    ///
    /// Use GetAssetWithGuid if you need to find it by ID first.
    /// </summary>
    /// <param name="modAsset"></param>
    public void RemoveAsset(ModAsset modAsset)
    {
        assets.Remove(modAsset);

        if ((EditorSystem.Instance != null && EditorSystem.Instance.CurrentMod != null && EditorSystem.Instance.CurrentMod.IsEditor))
        {
            EditorSystem.Instance.OnRemoveAsset.Invoke(modAsset);
        }
    }

    public List<ModAssetExternal> GetAllExternalAssets()
    {
        List<ModAssetExternal> assets = new List<ModAssetExternal>();
        // Relies on the ExternalAsset flag agreeing with the runtime type; the cast throws
        // otherwise.
        for (int i = 0; i < AssetCount; i++)
            if (this.assets[i].ExternalAsset)
                assets.Add((ModAssetExternal)this.assets[i]);
        return assets;
    }

    /// <summary>
    /// Returns all ModAssets in the list of the passed in type T   
    /// </summary>
    public ModAsset[] GetAllAssetsOfType<T>(Type dummy = null)
    {
        List<ModAsset> foundAssets = new List<ModAsset>();
        for (int i = 0; i < AssetCount; i++)
        {
            // Exact type match only; subclasses of T are not returned.
            if (assets[i].AssetType == typeof(T))
                foundAssets.Add(assets[i]);
        }
        return foundAssets.ToArray();
    }

    public T[] GetAllAssetsOfType<T>() where T : ModAsset
    {
        List<T> foundAssets = new List<T>();
        for (int i = 0; i < AssetCount; i++)
        {
            if (assets[i].AssetType == typeof(T))
                foundAssets.Add(assets[i] as T);
        }
        return foundAssets.ToArray();
    }

    private readonly Dictionary<Type, System.Reflection.MethodInfo> m_cachedGenericMethods = new Dictionary<Type, System.Reflection.MethodInfo>();
    /// <summary>
    /// Calls the generic overload by reflection for a runtime Type; the closed method is cached per
    /// type to avoid rebuilding it.
    /// </summary>
    public ModAsset[] GetAllAssetsOfType(Type type)
    {
        if(!m_cachedGenericMethods.TryGetValue(type, out var method))
        {
            method = m_getAssetOfTypeMethod.MakeGenericMethod(new Type[] { type });
            m_cachedGenericMethods.Add(type, method);
        }

        return (ModAsset[])method.Invoke(this, null);
    }

    /// <summary>
    /// Adds the passed in ModAsset to this list, keeping the list sorted by guid.
    /// If an asset with the same guid already exists in this list,
    /// it updates its name, object, location and atlas data (and file info for
    /// external assets) with those of the passed in ModAsset to keep everything up to date.
    /// </summary>
    /// <param name="newAsset"></param>
    /// <param name="isLoadInBackground"></param>
    public void AddAsset(ModAsset newAsset, bool isLoadInBackground = false)
    {
        // Duplicate guids are merged into the existing entry instead of inserted, so the list
        // keeps at most one asset per guid.
        ModAsset existingAsset = GetAssetWithGuid(newAsset.guid);

        if (existingAsset != null)
        {
            existingAsset.name = newAsset.name;
            existingAsset.unityObjectAddressable = newAsset.unityObjectAddressable;
            existingAsset.assetLocation = newAsset.assetLocation;
            existingAsset.SetAtlasIndex(newAsset.atlasIndex);
            existingAsset.atlasPtr = newAsset.atlasPtr;
            existingAsset.atlasPtrIndex = newAsset.atlasPtrIndex;
            // IsSubclassOf excludes ModAssetExternal itself, so file info is copied only for
            // derived external types.
            if(existingAsset.GetType().IsSubclassOf(typeof(ModAssetExternal)))
            {
                ModAssetExternal ExistingExternalModAsset = (ModAssetExternal)existingAsset;
                ModAssetExternal NewExternalModAsset = ((ModAssetExternal)newAsset);
                ExistingExternalModAsset.fileName = NewExternalModAsset.fileName;
                ExistingExternalModAsset.filePath = NewExternalModAsset.filePath;
                ExistingExternalModAsset.runtimeAtlas = NewExternalModAsset.runtimeAtlas;
            }
            existingAsset.SetupVariables();
            return;
        }

        // Insertion keeps the guid order that lookup depends on.
        AddAssetSorted(newAsset);
        newAsset.SetupVariables();

        // Background loads skip the add event so listeners are not notified for bulk loading.
        if (!isLoadInBackground)
        {
            if (WorkshopController.Instance != null && WorkshopController.CurrentActiveMod != null && WorkshopController.CurrentActiveMod.IsEditor)
                EditorSystem.Instance.OnAddAsset.Invoke(newAsset);
        }
    }

    public void AddAssetSorted(ModAsset modAsset)
    {
        int index = assets.BinarySearch(modAsset, new UnityObjectToGUIDComparer());
        // ~index turns the not-found result into the insertion point; an equal guid is inserted
        // next to it.
        if (index < 0)
            index = ~index;
        assets.Insert(index, modAsset);
    }

    /// <summary>
    /// Destroys all references to external meta file runtime objects.
    /// </summary>
    public void Release(bool isRunTime)
    {
        if (assets != null)
        {
            for (int i = 0; i < AssetCount; ++i)
            {
                // Each asset frees its atlas slot and objects before the list is discarded; the
                // list is unusable afterwards.
                assets[i].OnDestroy(isRunTime);

                assets[i] = null;
            }
            assets = null;
        }
    }
}
