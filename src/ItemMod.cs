using System.IO;
using UnityEngine;

/// <summary>
/// A mod that adds a new item to the game.
/// </summary>
public class ItemMod : PummelMod
{
    #region Variables

    /// <summary>
    /// The mod specific settings for this mod. Includes
    /// a reference to the prefabs and other assets that
    /// make up the content of this mod.
    /// </summary>
    protected ItemModSettings m_modSettings;

    /// <summary>
    /// The item details for this item.
    /// </summary>
    private readonly ItemDetails m_itemDetails = ScriptableObject.CreateInstance<ItemDetails>();

    #endregion

    #region Properties

    /// <summary>
    /// Gets the type of this mod.
    /// </summary>
    public override PummelModType ModType
    {
        get { return PummelModType.Item; }
    }
    
    /// <summary>
    /// Gets the name of the folder in "Pummel Party_Data/Mods/" where
    /// mods of this type are stored by default.
    /// </summary>
    public override string FolderName
    {
        get { return "Items"; }
    }

    /// <summary>
    /// Gets whether or not this mod type uses an inheritance hierarchy.
    /// </summary>
    public override bool UsesHierarchy
    {
        get { return false; }
    }

    /// <summary>
    /// Gets whether or not this mod type uses Lighting.json files.
    /// </summary>
    public override bool UsesLighting 
    { 
        get { return false; }
    }

    /// <summary>
    /// Gets whether or not this mod type uses PostProcessing.json files.
    /// </summary>
    public override bool UsesPostProcessing 
    { 
        get { return false; }
    }

    /// <summary>
    /// Gets whether or not this item is active.
    /// </summary>
    public override bool EnabledInRuleset
    {
        get { return m_itemDetails.GetIsActive(); }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Creates a new ItemMod object.
    /// </summary>
    /// <param name="path">The path to the folder containing this mod.</param>
    /// <param name="loadType">Was this mod created in the editor, or in the game client?</param>
    public ItemMod(string path, ModLoadType loadType) : base(path, loadType)
    {
        // Records this mod's type in the metadata so the saved metadata identifies the mod as an
        // item mod.
        m_metaData.ModType = (int)ModType;

        // Settings hold the same ItemDetails instance as this mod, so edits made in the inspector
        // change the details this mod saves and registers.
        m_modSettings = new ItemModSettings(this, m_itemDetails);
    }

    /// <summary>
    /// Gets a reference to an object of the ItemModSettings type.
    /// </summary>
    /// <returns>An instance of ItemModSettings for this mod.</returns>
    public override ModSettings GetModSettings()
    {
        return m_modSettings;
    }

    public override void FinishTemplateSetup()
    {
        // The returned name is discarded here; only the call itself is made before the base setup
        // runs.
        GetModName();

        base.FinishTemplateSetup();
    }

    /// <summary>
    /// Returns the scriptable object containing all item details.
    /// </summary>
    /// <returns>The scriptable object containing the item details.</returns>
    public ItemDetails GetItemDetails()
    {
        return m_itemDetails;
    }

    /// <summary>
    /// Loads item details if it exists.
    /// </summary>
    private void LoadItemDetails()
    {
        // The details are filled on the main thread, so they may not be populated yet when
        // LoadModSpecificData continues.
        GameManager.RunOnMainThread(() =>
        {
            ModDataReaderWriter.LoadItemDetails(FullDataFolder, m_itemDetails);
            // Marks the item as workshop content and ties its item ID to the published file ID, so
            // two items with the same published ID share an ID.
            m_itemDetails.isWorkshop = true;
            m_itemDetails.workshopFolder = GetModPath();
            m_itemDetails.itemID = workshopItem.publishedFileId;
            m_itemDetails.publishedFileId = workshopItem.publishedFileId;
        });
    }

    /// <summary>
    /// Loads the item mod, and all of its sub-assets.
    /// </summary>
    /// <returns>The result of the mod load process.</returns>
    public override ModLoadResult LoadModSpecificData()
    {
        LoadItemDetails();

        // When no settings file exists, the load still reports success and fresh settings are
        // used.
        if (File.Exists(ModSettingsFile))
        {
            if (ModDataReaderWriter.LoadObjectFromJson(ModSettingsFile, out m_modSettings) == ModLoadResult.Success)
            {
                // The settings are deserialized from JSON without the details or owner, so both
                // are attached again after a successful load.
                m_modSettings.SetItemDetails(m_itemDetails);
                m_modSettings.SetMod(this);
            }
            else
            {
                Debug.LogError("Failed loading Item Mod data");
                m_modSettings = new ItemModSettings(this, m_itemDetails);
            }
        }
        else
        {
            // Without a settings file, new settings are built from the current details.
            m_modSettings = new ItemModSettings(this, m_itemDetails);
        }

        return ModLoadResult.Success;
    }

    /// <summary>
    /// Saves the item mod, and all of its sub-assets.
    /// </summary>
    public override void SaveModSpecificData()
    {
        ModDataReaderWriter.SaveItemDetails(FullDataFolder, m_itemDetails);
        ModDataReaderWriter.SaveObjectToJson(ModSettingsFile, m_modSettings);
    }

    public override void OnRuntimeLoadSuccessful() 
    {
        // A loaded mod knows its prefabs by the guids saved in its item details.
        m_itemDetails.PummelPrefab ??= Assets.GetAssetWithGuid(m_itemDetails.prefabGuid) as PummelPrefab;
        m_itemDetails.PummelRecievePrefab ??= Assets.GetAssetWithGuid(m_itemDetails.recievePrefabGuid) as PummelPrefab;
        m_itemDetails.PummelHeldPrefab ??= Assets.GetAssetWithGuid(m_itemDetails.heldPrefabGuid) as PummelPrefab;

        // Copies the underlying GameObject out of each assigned prefab asset; unassigned slots
        // keep whatever object they held before.
        if (m_itemDetails.PummelPrefab != null)
        {
            m_itemDetails.prefab = m_itemDetails.PummelPrefab.PrefabObject;
        }

        if (m_itemDetails.PummelRecievePrefab != null)
        {
            m_itemDetails.recievePrefab = m_itemDetails.PummelRecievePrefab.PrefabObject;
        }

        if (m_itemDetails.PummelHeldPrefab != null)
        {
            m_itemDetails.heldPrefab = m_itemDetails.PummelHeldPrefab.PrefabObject;
        }
    
        // The network prefab name follows the use prefab's object name, so renaming that object
        // changes the name it is looked up by.
        if (m_itemDetails.prefab != null)
        {
            m_itemDetails.netPrefabName = m_itemDetails.prefab.name;
        }

        PummelPrefab[] prefabs = Assets.GetAllAssetsOfType<PummelPrefab>();

        bool foundItem = false;

        // Both loops stop at the first Item behaviour found, including inactive children, so only
        // one Item in the mod gets these details.
        for (int i = 0; i < prefabs.Length && !foundItem; ++i)
        {
            WELLAVIO.Net.NetBehaviour[] behaviours = prefabs[i].PrefabObject.GetComponentsInChildren<WELLAVIO.Net.NetBehaviour>(true);

            for (int j = 0; j < behaviours.Length && !foundItem; ++j)
            {
                // Matches Item and any subclass of it, not only the exact Item type.
                if (typeof(Item).IsAssignableFrom(behaviours[j].GetType()))
                {
                    ((Item)behaviours[j]).details = m_itemDetails;
                    foundItem = true;
                }
            }
        }

        base.OnRuntimeLoadSuccessful(); 
    }

    /// <summary>
    /// Closes this PummelMod instance and cleans up.
    /// </summary>
    public override void Close(bool doGarbageCollection = true)
    {
        base.Close(doGarbageCollection);
    }

    /// <summary>
    /// Loads the board game level.
    /// </summary>
    public override void OnEditorPlay()
    {
        GameManager.OpenScene("PirateMap_Scene");
    }

    /// <summary>
    /// Runtime-only function to add this mod to the game manager.
    /// </summary>
    public override void RuntimeAddToGameManager()
    {
        // Registers the same details instance this mod edits, so later changes to it are seen by
        // the game manager.
        GameManager.AddItem(m_itemDetails);
    }

    /// <summary>
    /// Runtime-only, reverses AddToGameManager.
    /// </summary>
    public override void RuntimeRemoveFromGameManager()
    {
        // Unregisters before destroying, so the manager is not left holding a destroyed details
        // object.
        GameManager.RemoveItem(m_itemDetails);

        GameObject.Destroy(m_itemDetails);
    }

    #endregion
}
