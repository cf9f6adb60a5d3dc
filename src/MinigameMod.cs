using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A mod that adds a new minigame to the game.
/// </summary>
public class MinigameMod : PummelMod
{
    #region Variables
    
    /// <summary>
    /// The mod specific settings for this mod. Includes
    /// a reference to the prefabs and other assets that
    /// make up the content of this mod.
    /// </summary>
    protected MinigameModSettings m_modSettings;
    
    /// <summary>
    /// The minigame details for this minigame.
    /// </summary>
    private readonly MinigameDefinition m_minigameDefinition = ScriptableObject.CreateInstance<MinigameDefinition>();

    /// <summary>
    /// The id given to the last minigame mod added to the game; the built-in minigames' ids are
    /// 256 and below.
    /// </summary>
    private static int s_lastMinigameID = 256;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the type of this mod.
    /// </summary>
    public override PummelModType ModType
    {
        get { return PummelModType.Minigame; }
    }
    
    /// <summary>
    /// Gets the name of the folder in "Pummel Party_Data/Mods/" where
    /// mods of this type are stored by default.
    /// </summary>
    public override string FolderName
    {
        get { return "Minigames"; }
    }

    /// <summary>
    /// Gets the name of the scene root for this mod type.
    /// </summary>
    public override string SceneRootName 
    {
        get { return "MinigameRoot"; }
    }

    /// <summary>
    /// Gets the minigame settings object.
    /// </summary>
    public MinigameModSettings MinigameSettings
    {
        get { return m_modSettings; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Creates new MinigameMod.
    /// </summary>
    /// <param name="path">The path to the folder containing this mod.</param>
    /// <param name="loadType">The LoadState of this mod as it is being loaded from disk.</param>
    public MinigameMod(string path, ModLoadType loadType) : base(path, loadType)
    {
        // Records the minigame type in the metadata so the saved metadata identifies the mod as a
        // minigame.
        m_metaData.ModType = (int)ModType;

        // Defaults are set before the settings are built so the settings receive an already filled
        // definition.
        PopulateMinigameDefinition();
        m_modSettings = new MinigameModSettings(this, m_minigameDefinition, IsBackgroundInit);
    }

    /// <summary>
    /// Gets an reference to object of the MinigameMod type.
    /// </summary>
    /// <returns>The MinigameModSettings for this mod.</returns>
    public override ModSettings GetModSettings()
    {
        return m_modSettings;
    }

    /// <summary>
    /// Populates the minigame definition.
    /// </summary>
    private void PopulateMinigameDefinition()
    {
        m_minigameDefinition.minigameName = GetModName();
        m_minigameDefinition.description = "A minigame mod.";
        m_minigameDefinition.isWorkshop = true;
        // Defaults allow 2 to 8 players; a saved definition loaded later can overwrite them.
        m_minigameDefinition.minPlayers = 2;
        m_minigameDefinition.maxPlayers = 8;
    }

    public override void RenameMod(string newName)
    {
        base.RenameMod(newName);

        m_minigameDefinition.minigameName = newName;

        // The definition is saved at once so the new name is on disk without a full save.
        ModDataReaderWriter.SaveMinigameDefinition(FullDataFolder, m_minigameDefinition);
    }

    public override void FinishTemplateSetup()
    {
        string newModName = GetModName();

        // Update visual scripts.
        PummelVisualScript[] scripts = Assets.GetAllAssetsOfType<PummelVisualScript>();

        // Renames the template's scripts from the "Mod" prefix to the mod name; the controller
        // also has its string reference to the player updated so it still points at the renamed
        // player.
        foreach (PummelVisualScript script in scripts)
        {
            if (script.name == "ModPlayer")
            {
                script.Rename(newModName + "Player");
            }
            else if (script.name == "ModController")
            {
                script.Rename(newModName + "Controller");
                script.RenameStringNode("ModPlayer", newModName + "Player");
            }
        }

        // Prefab renames run on the main thread, so they may finish after
        // PopulateMinigameDefinition and the base setup below.
        GameManager.RunOnMainThread(() =>
        {
            // Update prefabs.
            PummelPrefab[] prefabs = Assets.GetAllAssetsOfType<PummelPrefab>();

            for (int a = 0; a < prefabs.Length; ++a)
            {
                if (prefabs[a].name == "ModPlayer")
                {
                    // Both the GameObject and the asset are renamed so their names stay equal.
                    prefabs[a].PrefabObject.name = newModName + "Player";
                    prefabs[a].Rename(newModName + "Player");
                }
                else if (prefabs[a].name == "ModController")
                {
                    prefabs[a].PrefabObject.name = newModName + "Controller";
                    prefabs[a].Rename(newModName + "Controller");
                }
            }
        });

        // Run after renaming so the definition takes the current mod name.
        PopulateMinigameDefinition();

        base.FinishTemplateSetup();
    }
    
    /// <summary>
    /// Runtime only, called when the mod has been loaded.
    /// </summary>
    public override void OnRuntimeLoadSuccessful() 
    {
        // Every loaded minigame uses the same controller prefab path, replacing any value loaded
        // from disk.
        m_minigameDefinition.minigameControllerPfbPath = "SimpleModController";
        base.OnRuntimeLoadSuccessful(); 
    }

    /// <summary>
    /// Gets the minigame definition.
    /// </summary>
    /// <returns>The mnigame definition of this minigame.</returns>
    public MinigameDefinition GetMinigameDefinition()
    {
        return m_minigameDefinition;
    }

    /// <summary>
    /// Loads the minigame mod, and all of its sub-assets.
    /// </summary>
    public override ModLoadResult LoadModSpecificData()
    {
        LoadMinigameDefinition();

        // Background loads skip the settings file and always get fresh settings.
        if (!IsBackgroundInit && File.Exists(ModSettingsFile))
        {
            if (ModDataReaderWriter.LoadObjectFromJson(ModSettingsFile, out m_modSettings) == ModLoadResult.Success)
            {
                m_modSettings.SetMinigameDefinition(m_minigameDefinition);
                m_modSettings.SetMod(this);

                if (!IsBackgroundInit)
                {
                    if (EditorSystem.Instance != null && EditorSystem.Instance.State == EditorState.Editing)
                    {
                        m_modSettings.SetupLightingWidget();
                        m_modSettings.SetupPostProcessingWidget();
                    }
                }

                // Navigation nodes are cleared only when settings load successfully from the file.
                ModAINavigation.ClearNodes();

                return ModLoadResult.Success;
            }
            else
            {
                Debug.LogError("Loading Minigame Mod data failed");
            }
        }

        m_modSettings = new MinigameModSettings(this, m_minigameDefinition, IsBackgroundInit);
        
        return ModLoadResult.Success;
    }

    /// <summary>
    /// Saves the minigame mod, and all of its sub-assets.
    /// </summary>
    public override void SaveModSpecificData()
    {
        // Controls are generated from the settings before the definition and settings are written.
        m_modSettings.GenerateMinigameControls();
        ModDataReaderWriter.SaveMinigameDefinition(FullDataFolder, m_minigameDefinition);
        ModDataReaderWriter.SaveObjectToJson(ModSettingsFile, m_modSettings);
    }

    public override SerializableGuid GetPreviewImageGuid()
    {   
        if (m_minigameDefinition != null)
        {
            return m_minigameDefinition.screenshotTextureGuid;
        }

        Debug.LogError("Can't get the preview image GUID since the minigame definition hasn't been loaded.");

        return SerializableGuid.Empty;
    }

    protected override void SetPreviewImage(Texture2D texture)
    {
        m_minigameDefinition.screenshotTexture = texture;
    }

    public void LoadMinigameDefinition()
    {
        PopulateMinigameDefinition();

        // Defaults are applied first, so fields missing from the saved definition keep those
        // values.
        ModDataReaderWriter.LoadMinigameDefinition(FullDataFolder, m_minigameDefinition);
        m_minigameDefinition.publishedFileId = workshopItem.publishedFileId;
        m_minigameDefinition.isInternalMod = workshopItem.isInternal;
    }

    /// <summary>
    /// Closes this PummelMod instance and cleans up.
    /// </summary>
    public override void Close(bool doGarbageCollection = true)
    {
        base.Close(doGarbageCollection);

        Debug.LogWarning("Closing a minigame mod.");

        // Settings are dropped after the base close; ClearAudioReferences would fail on a closed
        // mod.
        m_modSettings = null;

        GameObject.Destroy(m_minigameDefinition);
    }

    /// <summary>
    /// Loads the workshop minigame level.
    /// </summary>
    public override void OnEditorPlay()
    {
        GameManager.OpenScene("WorkshopMinigame_Scene");
    }

    /// <summary>
    /// Runtime-only function to add this mod to the game manager.
    /// </summary>
    public override void RuntimeAddToGameManager()
    {
        m_minigameDefinition.MinigameID = ++s_lastMinigameID;
        GameManager.AddMinigame(m_minigameDefinition);
    }

    /// <summary>
    /// Runtime-only, reverses AddToGameManager.
    /// </summary>
    public override void RuntimeRemoveFromGameManager()
    {
        GameManager.RemoveMinigame(m_minigameDefinition);
        // The pseudo random list is rebuilt after removal so the removed minigame is not picked.
        GameManager.UpdatePsuedoRandomMinigameList();

        // Destroyed after unregistering so the manager does not keep a destroyed definition.
        GameObject.Destroy(m_minigameDefinition);
    }

    public override void ClearAudioReferences()
    {
        base.ClearAudioReferences();

        m_modSettings.SimpleMinigameSettings.Ambience = null;
        m_modSettings.SimpleMinigameSettings.Music = null;
    }
    #endregion
}
