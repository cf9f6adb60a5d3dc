/*
 * Represents one mod folder on disk and drives its whole life cycle: creating folders, loading,
 * saving, renaming, importing assets and unloading. LoadModAsync runs LoadModInternal on a worker
 * thread. That method walks ModLoadingStage in order, reading workshop details, metadata, asset
 * files, lighting, post processing and the scene, and stops at the first stage whose result is not
 * Success. Work that touches Unity objects is handed to GameManager.RunOnMainThread. Progress goes
 * out through OnLoadingProgressChange using the weights in m_loadingBarProgressStages, and
 * PostLoadCleanup then fires the finish callbacks and sets IsLoaded. Subclasses listed in ModTypes
 * hook in through the virtual Uses* flags and the mod-specific load, save and runtime methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Pummel.Compiler;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public abstract class PummelMod {
    /// <summary>
    /// Compared with each mod's stored ModVersion at the end of LoadModInternal; a mod with a lower
    /// value is raised to this through UpdateModVersion, and the constructor gives new mods this as
    /// both current and created version.
    /// </summary>
    public static readonly short VERSION = 1;

    /// <summary>
    /// GetType(string) indexes this array with the integer ModType read from Meta.json, so each
    /// entry's position is the stored value that selects it: 0 gives ItemMod and 3 gives
    /// MinigameMod. Reordering it changes the class existing mods load as, and a stored value of 4
    /// or more throws IndexOutOfRangeException.
    /// </summary>
    public static readonly Type[] ModTypes = new Type[]
    {
        typeof(ItemMod),
        typeof(BoardMod),
        typeof(BoardSpaceMod),
        typeof(MinigameMod)
    };

    public abstract ModSettings GetModSettings();

    /// <summary>
    /// These relative folders are joined to GetModPath by the Full* properties below; CreateFolders
    /// makes the root and each of them except VisualScriptFolder.
    /// </summary>
    public static readonly string DataFolder = "Data/";
    public static readonly string AssetsFolder = "Assets/";
    public static readonly string TexturesFolder = AssetsFolder + "Textures/";
    public static readonly string MaterialsFolder = AssetsFolder + "Materials/";
    public static readonly string VisualScriptFolder = AssetsFolder + "VisualScripts/";
    public static readonly string PrefabsFolder = AssetsFolder + "Prefabs/";

    /// <summary>
    /// Is folder where the mod stores more data beyond its metadata
    /// </summary>
    public string FullDataFolder => Path.Combine(GetModPath(), DataFolder);

    /// <summary>
    /// Is folder where the mod stores Asset data beyond its metadata
    /// </summary>
    public string FullAssetsFolder => Path.Combine(GetModPath(), AssetsFolder);

    public string FullTexturesFolder => Path.Combine(GetModPath(), TexturesFolder);
    public string FullMaterialsFolder => Path.Combine(GetModPath(), MaterialsFolder);
    public string FullVisualScriptFolder => Path.Combine(GetModPath(), VisualScriptFolder);
    public string FullPrefabsFolder => Path.Combine(GetModPath(), PrefabsFolder);

    /// <summary>
    /// Sits in the Data folder beside Meta.json, WorkshopItem.json, Lighting.json,
    /// PostProcessing.data and MainScene.scene, which the load and save methods address by literal
    /// name.
    /// </summary>
    public string ModSettingsFile => Path.Combine(FullDataFolder, "ModSettings.json");

    /// <summary>
    /// Receives the fixed stage weights and also the per-file-type and per-asset-type slices that
    /// RefreshImportedFiles and RenderItemPreviews report; Close clears it and the two events below
    /// when in the editor.
    /// </summary>
    public System.Action<LoadingBarProgressStage> OnLoadingProgressChange;

    public System.Action<ModLoadResult> OnFinishedLoading;
    /// <summary>
    /// PostLoadCleanup invokes this only on success, before the ModBehaviour finish hooks run,
    /// while OnFinishedLoading is invoked from Cleanup on every outcome with the final lastResult.
    /// </summary>
    public System.Action<ModLoadResult> OnBeforeFinishedLoading;

    /// <summary>
    /// Indexed by casting a ModLoadingStage to int, so entries must stay in the enum's order;
    /// RefreshImportedFiles reads entry 3 and RenderItemPreviews reads entry 8 directly to split
    /// their weight into slices.
    /// </summary>
    readonly private LoadingBarProgressStage[] m_loadingBarProgressStages =
    {
        new LoadingBarProgressStage("Setup",                            .015f),
        new LoadingBarProgressStage("Loading Workshop Item Details",    .021f),
        new LoadingBarProgressStage("Loading Meta Data",                .021f),
        new LoadingBarProgressStage("Loading Assets",                   .5f),
        new LoadingBarProgressStage("Loading Lighting",                 .015f),
        new LoadingBarProgressStage("Loading Post Processing",          .021f),
        new LoadingBarProgressStage("Loading Scene",                    .05f),
        new LoadingBarProgressStage("Loading Mod Specific Data",        .015f),
        new LoadingBarProgressStage("Rendering Asset Previews",         .18f),
    };

    /// <summary>
    /// LoadModInternal loops over every value of this enum from 0 upward, so declaration order is
    /// load order; Setup has no case in its switch and does no work.
    /// </summary>
    enum ModLoadingStage
    {
        Setup,
        LoadingWorkshopItemDetails,
        LoadingMetaData,
        LoadingAssets,
        LoadingLighting,
        LoadingPostProcessing,
        LoadingScene,
        LoadingModSpecificData,
        RenderingAssetPreviews
    }

    /// <summary>
    /// IsRunTime covers both in-game modes and is passed to the asset load, destroy and release
    /// calls; IsBackgroundInit is passed to every Assets.AddAsset call.
    /// </summary>
    public bool IsEditor => loadType == ModLoadType.Editor;
    public bool IsRunTime => loadType == ModLoadType.IngameRuntime || loadType == ModLoadType.IngameTest;
    public bool IsBackgroundInit => loadType == ModLoadType.BackgroundInitialize;
    /// <summary>
    /// These flags are read by SetupNewMod, which the base constructor calls, so a subclass
    /// override runs before the subclass's own constructor body and must not rely on fields that
    /// body sets.
    /// </summary>
    public virtual bool UsesHierarchy => true;
    public virtual bool UsesLighting => true;
    public virtual bool UsesPostProcessing => true;
    /// <summary>
    /// Set by Cleanup from lastResult and cleared by Close and UnloadAssetsExcludingPreviewImage;
    /// DelayedSaveRoutine waits for it before saving.
    /// </summary>
    public bool IsLoaded { get; set; } = false;

    /// <summary>
    /// Starts as Success and is overwritten by each load stage; LoadModInternal stops at the first
    /// other value, and PostLoadCleanup chooses between the finish hooks and the failure popup by
    /// it.
    /// </summary>
    public ModLoadResult lastResult = ModLoadResult.Success;

    /// <summary>
    /// Created with the object and destroyed in Close; imported assets are listed here, and Save,
    /// GetAllVisualScripts and the unload methods walk it.
    /// </summary>
    public ModAssetList Assets = ScriptableObject.CreateInstance<ModAssetList>();

    public string m_modRootDirectory;
    /// <summary>
    /// Set by the scene and import failure paths and handed to the failure popup in
    /// PostLoadCleanup.
    /// </summary>
    public Exception lastException;

    /// <summary>
    /// lighting is the set applied to render settings and CustomLighting the mod's own editable
    /// set; with the custom preset selected both hold the same object, otherwise lighting holds a
    /// preset read from StreamingAssets.
    /// </summary>
    public ModLightingSettings lighting;
    public ModLightingSettings CustomLighting;
    public ModPostProcessSettings CustomPostProcess;

    /// <summary>
    /// Replaced on load from WorkshopItem.json; its publishedFileId names the runtime prefab root
    /// built by GetPrefabRoot.
    /// </summary>
    public ModWorkshopItem workshopItem;

    public virtual bool EnabledInRuleset => true;
    public virtual string SceneRootName => "";
    public CompileResult CompileResult { get; private set; }

    public virtual PummelModType ModType => PummelModType.Minigame;
    public virtual string FolderName => "";

    protected ModMetaData m_metaData;

    /// <summary>
    /// Starts at Setup, its default value, so SetLoadingStage reports no progress for the first
    /// Setup stage.
    /// </summary>
    ModLoadingStage m_curLoadStage;

    public ModLoadType loadType { get; private set; }

    /// <summary>
    /// Initialised here so postProcess has a value for a subclass whose UsesPostProcessing is
    /// false; otherwise SetupNewMod replaces it with CustomPostProcess.
    /// </summary>
    public ModPostProcessSettings postProcess = new ModPostProcessSettings("Custom");

    private Transform m_prefabRoot;

    /// <summary>
    /// Assets added since the last preview render; RenderItemPreviews consumes and clears it, and
    /// the unload paths clear it without rendering.
    /// </summary>
    private List<ModAssetExternal> m_newAssets = new List<ModAssetExternal>();
    /// <summary>
    /// The mod name is the last path segment, e.g. a path ending in Mods/MyBoard gives MyBoard;
    /// LoadModMetaData later replaces this provisional metadata with Meta.json's contents.
    /// </summary>
    public PummelMod(string path, ModLoadType loadType) {
        this.loadType = loadType;
        m_modRootDirectory = path;

        m_metaData = new ModMetaData() {
            Name = Path.GetFileName(path),
            ModVersion = VERSION,
            ModCreatedVersion = VERSION
        };

        SetupNewMod();
    }

    /// <summary>
    /// Sets both preset selections to "Default", builds new custom lighting and post processing and
    /// makes them active, and starts a workshop item titled with the mod name; only Minigame and
    /// Board mods get a tag.
    /// </summary>
    public void SetupNewMod() {
        m_metaData.SelectedLightingPreset = "Default";
        m_metaData.SelectedPostProcessingPreset = "Default";

        if (UsesLighting) {
            CustomLighting = new ModLightingSettings();
            lighting = CustomLighting;
        }
        if (UsesPostProcessing) {
            CustomPostProcess = new ModPostProcessSettings("Custom");
            postProcess = CustomPostProcess;
        }

        workshopItem = new ModWorkshopItem(GetModName());

        if (ModType == PummelModType.Minigame)
            workshopItem.tags.Add("Minigame");
        else if (ModType == PummelModType.Board)
            workshopItem.tags.Add("Board");
    }

    public void UpdateLoadType(ModLoadType newType) {
        this.loadType = newType;
    }

    /// <summary>
    /// The type must be a PummelMod subclass with a public (string, ModLoadType) constructor;
    /// otherwise Activator throws MissingMethodException or the cast throws InvalidCastException.
    /// </summary>
    public static PummelMod CreatePummelModObject(string path, ModLoadType loadType, Type type) {
        return (PummelMod)Activator.CreateInstance(type, new object[] { path, loadType });
    }

    /// <summary>
    /// With null metadata the current version falls back to VERSION and the created version to 0.
    /// </summary>
    public int GetVersion() {
        if (m_metaData != null)
            return m_metaData.ModVersion;
        return VERSION;
    }

    public int GetCreatedVersion() {
        if (m_metaData != null)
            return m_metaData.ModCreatedVersion;
        return 0;
    }

    /// <summary>
    /// In the editor every mod shares EditorSystem's prefab root. Elsewhere a root named after the
    /// published file id is created once under WorkshopController's root; once Close destroys it,
    /// Unity's null comparison lets the next call build a fresh one.
    /// </summary>
    public Transform GetPrefabRoot() {
        if (IsEditor) return EditorSystem.Instance.m_prefabsRoot;

        if (m_prefabRoot == null) {
            GameObject root = new GameObject(workshopItem.publishedFileId.ToString());
            root.transform.SetParent(WorkshopController.Instance.prefabRoot);
            m_prefabRoot = root.transform;
        }

        return m_prefabRoot;
    }

    #region Mod Name and timestamps

    public string GetModName() {
        return m_metaData.Name;
    }

    /// <summary>
    /// SaveMetaData stores LastModified in round-trip "O" format; if it is null or unparsable,
    /// TryParse leaves dt at default(DateTime), which is DateTime.MinValue.
    /// </summary>
    public DateTime GetDateTimeLastModified() {
        DateTime dt;
        DateTime.TryParse(m_metaData.LastModified, out dt);
        return dt;
    }

    /// <summary>
    /// Works from the JSON files alone, without loading the mod: it reads Meta.json and
    /// WorkshopItem.json from the Data folder under newModFolderPath, returns the first failed
    /// read's result, and otherwise writes the new name into both files plus the board map details
    /// or minigame definition.
    /// </summary>
    public static ModLoadResult RenameUnloadedMod(string newModFolderPath, string newName) {
        string dataFolder = Path.Combine(newModFolderPath, "Data");

        string metaDataFile = Path.Combine(dataFolder, "Meta.json");
        string workshopDataFile = Path.Combine(dataFolder, "WorkshopItem.json");

        ModLoadResult result = ModDataReaderWriter.LoadObjectFromJson(metaDataFile, out ModMetaData metaData);
        if (result != ModLoadResult.Success) {
            Debug.LogError("Failed loading mod data.");
            return result;
        }

        result = ModDataReaderWriter.LoadObjectFromJson(workshopDataFile, ModLoadResult.WorkshopFileMissing, out ModWorkshopItem workshopItem);
        if (result != ModLoadResult.Success) {
            Debug.LogError("Failed loading workshop data.");
            return result;
        }

        // Both objects are created whatever the type; only the one matching ModType is loaded,
        // renamed and saved, and other mod types touch neither.
        MapDetails mapDetails = ScriptableObject.CreateInstance<MapDetails>();
        MinigameDefinition minigameDetails = ScriptableObject.CreateInstance<MinigameDefinition>();
        if (metaData.ModType == (int)PummelModType.Board) {
            ModDataReaderWriter.LoadMapDetails(dataFolder, mapDetails, false);
        } else if (metaData.ModType == (int)PummelModType.Minigame) {
            ModDataReaderWriter.LoadMinigameDefinition(dataFolder, minigameDetails);
        }

        // Update name
        metaData.Name = newName;
        workshopItem.title = newName;

        if (metaData.ModType == (int)PummelModType.Board) {
            mapDetails.mapName = newName;
            ModDataReaderWriter.SaveMapDetails(dataFolder, mapDetails);
        } else if (metaData.ModType == (int)PummelModType.Minigame) {
            minigameDetails.minigameName = newName;
            ModDataReaderWriter.SaveMinigameDefinition(dataFolder, minigameDetails);
        }

        // Restamped in the same "O" format SaveMetaData uses, so GetDateTimeLastModified can parse
        // it.
        metaData.LastModified = System.DateTime.Now.ToString("O");
        ModDataReaderWriter.SaveObjectToJson(metaDataFile, metaData);
        ModDataReaderWriter.SaveObjectToJson(workshopDataFile, workshopItem);

        Debug.Log("<color=yellow>Renamed mod to " + newName + ". The mod is now in the folder " + Path.Combine(EditorSystem.ModFolder, newName) + "</color>");
        return ModLoadResult.Success;
    }

    /// <summary>
    /// The root path becomes a sibling of the current folder named newName, so .../Mods/Old with
    /// "New" gives .../Mods/New. The saves then write under that path, with SaveMetaData and
    /// SaveWorkshopItemDetails creating its Data folder if needed, and RefreshImportedFiles rescans
    /// its Assets folder.
    /// </summary>
    public virtual void RenameMod(string newName) {
        // Update name
        m_metaData.Name = newName;
        m_modRootDirectory = Path.Combine(Directory.GetParent(GetModPath()).FullName, newName);
        workshopItem.title = newName;

        SaveMetaData();
        SaveWorkshopItemDetails();
        RefreshImportedFiles();

        Debug.Log("<color=yellow>Renamed mod to " + newName + ". The mod is now in the folder " + m_modRootDirectory + "</color>");
    }

    /// <summary>
    /// Resolves a relative m_modRootDirectory against the process's current directory; every Full*
    /// property and ModSettingsFile pass through here, so changing m_modRootDirectory redirects
    /// them all.
    /// </summary>
    public string GetModPath() {
        return Path.GetFullPath(m_modRootDirectory);
    }

    /// <summary>
    /// IsUnlocked lives in metadata, so SetEditLock only reaches disk through SaveMetaData or Save.
    /// </summary>
    public bool IsUnlockedForEditing() {
        return m_metaData.IsUnlocked;
    }

    public void SetEditLock(bool allowedAsTemplate) {
        m_metaData.IsUnlocked = allowedAsTemplate;
    }
    #endregion

    #region Lighting

    /// <summary>
    /// A null or empty selection reads as "Custom", while SetupNewMod starts new mods on "Default";
    /// the post processing getter below follows the same rule, and the IsUsingCustom* checks
    /// compare against these results.
    /// </summary>
    public string GetSelectedLightingPreset() {
        if (m_metaData.SelectedLightingPreset == null || m_metaData.SelectedLightingPreset == "") {
            return "Custom";
        }
        return m_metaData.SelectedLightingPreset;
    }

    public string GetSelectedPostProcessingPreset() {
        if (m_metaData.SelectedPostProcessingPreset == null || m_metaData.SelectedPostProcessingPreset == "") {
            return "Custom";
        }
        return m_metaData.SelectedPostProcessingPreset;
    }

    public bool IsUsingCustomLighting() {
        return GetSelectedLightingPreset() == "Custom";
    }

    public bool IsUsingCustomPostProcessing() {
        return GetSelectedPostProcessingPreset() == "Custom";
    }

    /// <summary>
    /// Only metadata changes here; the active settings are not reloaded until LoadLightingSettings
    /// or LoadPostProceessing runs.
    /// </summary>
    public void SetSelectedLightingPreset(string presetName) {
        m_metaData.SelectedLightingPreset = presetName;
    }

    public void SetSelectedPostProcessingPreset(string presetName) {
        m_metaData.SelectedPostProcessingPreset = presetName;
    }
    #endregion

    #region Loading
    /// <summary>
    /// Runs the whole load on a new thread and returns at once, with completion signalled through
    /// OnFinishedLoading. Each stage already catches its own exceptions inside LoadModInternal, so
    /// this catch only logs what escapes the stages.
    /// </summary>
    public void LoadModAsync() {
        new Thread(() => {
            try {
                LoadModInternal();
            } catch (Exception e) {
                Debug.LogError("Error Loading Mod: " + e.Message + "\n" + e.StackTrace);
            }
        }).Start();
    }

    /// <summary>
    /// For a freshly created mod: creates the folder tree and loads lighting, then sets lastResult
    /// to Success so PostLoadCleanup, called directly on this thread, takes its success branch.
    /// </summary>
    public void LoadEmptyMod() {
        CreateFolders();

        if (UsesLighting) {
            lastResult = LoadLightingSettings();
        }
        lighting.ApplyLightingChangesToRenderSettings(true);
        lastResult = ModLoadResult.Success;

        PostLoadCleanup();
    }

    /// <summary>
    /// Each iteration announces its stage and runs it inside its own try, so an exception becomes
    /// ModLoadResult.Failed, and the loop breaks on the first result other than Success. The
    /// version upgrade and the queued PostLoadCleanup run after the loop on every outcome.
    /// </summary>
    private void LoadModInternal() {
        int loadStages = Enum.GetNames(typeof(ModLoadingStage)).Length;
        for (int j = 0; j < loadStages; j++) {
            var curStage = (ModLoadingStage)j;
            SetLoadingStage(curStage);

            try {
                switch (curStage)
                {
                    case ModLoadingStage.LoadingWorkshopItemDetails:
                        lastResult = LoadWorkshopItemDetails();
                        break;
                    case ModLoadingStage.LoadingMetaData:
                        lastResult = LoadModMetaData();
                        break;
                    case ModLoadingStage.LoadingAssets:
                        // Script compilation also happens inside this stage, between the .pmat and
                        // .pfab groups.
                        lastResult = RefreshImportedFiles();
                        break;
                    case ModLoadingStage.LoadingLighting:
                        if (UsesLighting) {
                            lastResult = LoadLightingSettings();
                        }
                        break;
                    case ModLoadingStage.LoadingPostProcessing:
                        if (UsesPostProcessing) {
                            lastResult = LoadPostProceessing(EditorSystem.Instance.m_postProcessVolume);
                        }
                        break;
                    case ModLoadingStage.LoadingScene:
                        if (UsesHierarchy) {
                            lastResult = LoadScene(EditorSystem.Instance.m_hierarchyRoot);
                        }
                        break;
                    case ModLoadingStage.LoadingModSpecificData:
                        // Queued to the main thread; the subclass result reaches lastResult inside
                        // the callback.
                        GameManager.RunOnMainThread(() => {
                            lastResult = LoadModSpecificData();
                        });
                        break;
                    case ModLoadingStage.RenderingAssetPreviews:
                        // Resets the shared preview atlas before RenderItemPreviews, which renders
                        // only types among assets added since the last render.
                        PummelPreviewRenderer.ResetAtlas();
                        RenderItemPreviews();
                        break;
                    default:
                        break;
                }
            } catch (Exception e) {
                lastResult = ModLoadResult.Failed;
                Debug.LogError("Exception Loading Mod: " + e.Message + "\n" + e.StackTrace);
            }

            if (lastResult != ModLoadResult.Success) {
                break;
            }
        }

        // Example: with VERSION 1 and stored ModVersion 0, UpdateModVersion leaves
        // ModCreatedVersion 0, MetaDataVersion 1 and ModVersion 1. This runs after a failed stage
        // too, and nothing here writes the change to disk.
        if (m_metaData.ModVersion < VERSION) {
            UpdateModVersion();
        }

        GameManager.RunOnMainThread(() => {
            PostLoadCleanup();
        });
    }

    private void UpdateModVersion() {
        // Only a version of zero or below resets the created and metadata versions; a positive
        // older version just has ModVersion raised.
        if (m_metaData.ModVersion <= 0) {
            m_metaData.ModCreatedVersion = 0;
            m_metaData.MetaDataVersion = 1;
        }
        m_metaData.ModVersion = VERSION;
    }

    /// <summary>
    /// On success it applies the active lighting, fires OnBeforeFinishedLoading, then runs the
    /// finish hooks under the scene root and afterwards the prefab root. Cleanup runs on every
    /// outcome before the failure branch, so OnFinishedLoading listeners hear a failure before the
    /// popup shows and the editor's current mod is cleared.
    /// </summary>
    private void PostLoadCleanup() {
        // Finish
        if (lastResult == ModLoadResult.Success) {
            if (UsesLighting) {
                lighting.ApplyLightingChangesToRenderSettings(true);
            }

            OnBeforeFinishedLoading?.Invoke(lastResult);
            CallOnFinishedLoad(EditorSystem.Instance.m_hierarchyRoot);
            CallOnFinishedLoad(EditorSystem.Instance.m_prefabsRoot);

        }


        Cleanup();

        if (lastResult != ModLoadResult.Success) {
            Debug.Log(lastResult);
            EditorSystem.Instance.ShowLoadFailedPopup(lastResult, lastException);
            EditorSystem.Instance.SetCurrentMod(null);
        }
    }

    /// <summary>
    /// Clears the ModBehaviourMonitor only when no EditorSystem exists, then unloads unreferenced
    /// Unity assets and forces a GC before publishing IsLoaded and OnFinishedLoading.
    /// </summary>
    public void Cleanup() {
        if (EditorSystem.Instance == null) {
            ModBehaviourMonitor.Instance.Clear();
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        IsLoaded = lastResult == ModLoadResult.Success;

        OnFinishedLoading?.Invoke(lastResult);
    }

    /// <summary>
    /// Passing true includes inactive objects, and the root's own components are included too. The
    /// two passes mean every OnFinishedLoad under the root has run before any
    /// OnFinishedLoadPostPrefabInstantiate.
    /// </summary>
    public static void CallOnFinishedLoad(Transform root) {
        ModBehaviour[] comps = root.GetComponentsInChildren<ModBehaviour>(true);
        foreach (var m in comps) {
            m.OnFinishedLoad();
        }
        foreach (var m in comps) {
            m.OnFinishedLoadPostPrefabInstantiate();
        }
    }

    /// <summary>
    /// Reports only real stage changes, and skips LoadingAssets and RenderingAssetPreviews because
    /// RefreshImportedFiles and RenderItemPreviews report those weights themselves in slices.
    /// </summary>
    private void SetLoadingStage(ModLoadingStage newStage) {
        ModLoadingStage oldStage = m_curLoadStage;
        this.m_curLoadStage = newStage;
        if (oldStage != m_curLoadStage) {
            if (m_curLoadStage != ModLoadingStage.LoadingAssets && m_curLoadStage != ModLoadingStage.RenderingAssetPreviews) {
                OnLoadingProgressChange?.Invoke(m_loadingBarProgressStages[(int)m_curLoadStage]);
            }
        }
    }

    /// <summary>
    /// The empty entry in directories makes the mod root itself; each folder is created only if it
    /// does not exist yet.
    /// </summary>
    public void CreateFolders() {
        for (int i = 0; i < directories.Length; i++) {
            if (!Directory.Exists(Path.Combine(GetModPath(), directories[i])))
                Directory.CreateDirectory(Path.Combine(GetModPath(), directories[i]));
        }
    }
    #endregion

    #region Saving

    /// <summary>
    /// Titles the workshop item with the mod name, empties its description and saves once the mod
    /// has finished loading.
    /// </summary>
    public virtual void FinishTemplateSetup() {
        Debug.Log("FinishTemplate");
        workshopItem.title = GetModName();
        workshopItem.description = "";
        DelayedSave();
    }

    public virtual void OnRuntimeLoadSuccessful() {
    }

    /// <summary>
    /// Close calls RuntimeRemoveFromGameManager whenever the mod is not in the editor.
    /// </summary>
    public virtual void RuntimeAddToGameManager() {
    }

    public virtual void RuntimeRemoveFromGameManager() {
    }

    /// <summary>
    /// Writes the metadata with a fresh LastModified, the workshop details, CustomLighting rather
    /// than the active preset, postProcess, the editor scene and the subclass data, then each
    /// listed external asset not marked HideAndDontSave. IsSubclassOf leaves out assets whose type
    /// is exactly ModAssetExternal. The method always returns true.
    /// </summary>
    public virtual bool Save() {
        SaveMetaData();
        SaveWorkshopItemDetails();
        if (UsesLighting) {
            ModDataReaderWriter.SaveLightingSettings(FullDataFolder, "Lighting.json", CustomLighting);
        }
        if (UsesPostProcessing) {
            ModDataReaderWriter.SavePostProcessSettings(FullDataFolder, "PostProcessing.data", postProcess);
        }
        if (UsesHierarchy) {
            // The scene always comes from EditorSystem's hierarchy root, so this branch needs an
            // EditorSystem instance.
            ModDataReaderWriter.SaveScene(FullDataFolder, "MainScene.scene", EditorSystem.Instance.m_hierarchyRoot);
        }
        SaveModSpecificData();

        foreach (ModAsset a in Assets.assets) {
            if (a != null && a.GetType().IsSubclassOf(typeof(ModAssetExternal)) && !((ModAssetExternal)a).HideAndDontSave) {
                ((ModAssetExternal)a).Save();
            }
        }

        return true;
    }

    private void SaveWorkshopItemDetails() {
        if (!Directory.Exists(FullDataFolder)) {
            Directory.CreateDirectory(FullDataFolder);
        }

        ModDataReaderWriter.SaveObjectToJson(Path.Combine(FullDataFolder, "WorkshopItem.json"), workshopItem);
    }

    private void DoTiming(System.Diagnostics.Stopwatch sw, string text) {
    }
    #endregion

    #region Asset Loading

    /// <summary>
    /// On the main thread the custom set is always read from Lighting.json, so Save still has it
    /// while a preset is active; a preset is read from
    /// StreamingAssets/LightingPresets/&lt;name&gt;.json. Success is returned whatever the callback
    /// does, so failures inside it never reach lastResult.
    /// </summary>
    public ModLoadResult LoadLightingSettings() {
        GameManager.RunOnMainThread(() => {
            CustomLighting = ModDataReaderWriter.LoadLightingSettings(Path.Combine(FullDataFolder, "Lighting.json"));
            lighting = (GetSelectedLightingPreset() != "Custom")
            ? ModDataReaderWriter.LoadLightingSettings(Path.Combine(Application.streamingAssetsPath, "LightingPresets", GetSelectedLightingPreset() + ".json"))
            : CustomLighting;
            lighting.ApplyLightingChangesToRenderSettings(true);
        });
        return ModLoadResult.Success;
    }

    /// <summary>
    /// The out argument overwrites the provisional metadata from the constructor with whatever the
    /// reader assigns, even on a failed read.
    /// </summary>
    public ModLoadResult LoadModMetaData() {
        return ModDataReaderWriter.LoadObjectFromJson(Path.Combine(FullDataFolder, "Meta.json"), ModLoadResult.MetaDataFileMissing, out m_metaData);
    }

    public ModLoadResult LoadWorkshopItemDetails() {
        ModLoadResult result = ModDataReaderWriter.LoadObjectFromJson(Path.Combine(FullDataFolder, "WorkshopItem.json"), ModLoadResult.WorkshopFileMissing, out workshopItem);

        if (result == ModLoadResult.Success) {
            // A mod keeps isInternal only if its data path contains "InbuiltMods" as a
            // case-sensitive substring; for any other copy the flag is cleared in memory.
            if (workshopItem.isInternal && !FullDataFolder.Contains("InbuiltMods")) {
                workshopItem.isInternal = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Same split as lighting: CustomPostProcess comes from PostProcessing.data and a preset from
    /// StreamingAssets/PostProcessPresets/&lt;name&gt;.data. The chosen profile becomes the
    /// volume's shared profile, and a PostEffectsSettings on the volume, if present, is refreshed
    /// to match.
    /// </summary>
    public ModLoadResult LoadPostProceessing(PostProcessVolume volume) {
        ModLoadResult result = ModLoadResult.Success;
        GameManager.RunOnMainThread(() => {
            CustomPostProcess = ModDataReaderWriter.LoadPostProcessSettings(Path.Combine(FullDataFolder, "PostProcessing.data"));
            postProcess = GetSelectedPostProcessingPreset() != "Custom"
            ? ModDataReaderWriter.LoadPostProcessSettings(Path.Combine(Application.streamingAssetsPath, "PostProcessPresets", GetSelectedPostProcessingPreset() + ".data"))
            : CustomPostProcess;

            volume.sharedProfile = postProcess.GetPostProcessProfile();
            if (volume.TryGetComponent(out PostEffectsSettings processSettings)) {
                processSettings.UpdateEffects();
            }
        });
        return result;
    }

    /// <summary>
    /// The scene is read on the main thread; result stays Success until the callback assigns
    /// LoadSceneInternal's result.
    /// </summary>
    public ModLoadResult LoadScene(Transform root) {
        ModLoadResult result = ModLoadResult.Success;
        GameManager.RunOnMainThread(() => {
            result = LoadSceneInternal(root);
        });
        return result;
    }

    /// <summary>
    /// A missing MainScene.scene gives SceneFileMissing, and any exception is logged, stored in
    /// lastException for the failure popup and mapped to SceneException. WaitForFile runs before
    /// the open, and the using block closes the reader even when deserialising throws.
    /// </summary>
    private ModLoadResult LoadSceneInternal(Transform root) {
        try {
            string scenePath = Path.Combine(FullDataFolder, "MainScene.scene");
            if (File.Exists(scenePath)) {
                ModDataReaderWriter.WaitForFile(scenePath);
                using (BinaryReader br = new BinaryReader(File.OpenRead(scenePath))) {
                    ModHierarchySerializer.LoadTransform(br, root, true, false);
                }
            } else {
                return ModLoadResult.SceneFileMissing;
            }
        } catch (Exception e) {
            Debug.LogError("Error loading Main Scene: " + e.Message + "\n" + e.StackTrace);
            lastException = e;
            return ModLoadResult.SceneException;
        }

        return ModLoadResult.Success;
    }

    public virtual ModLoadResult LoadModSpecificData() {
        return ModLoadResult.Success;
    }
    #endregion

    #region Asset Saving

    public virtual void SaveModSpecificData() {
    }
    public void SaveMetaData() {
        if (!Directory.Exists(FullDataFolder)) {
            Directory.CreateDirectory(FullDataFolder);
        }

        m_metaData.LastModified = System.DateTime.Now.ToString("O");
        ModDataReaderWriter.SaveObjectToJson(Path.Combine(FullDataFolder, "Meta.json"), m_metaData);
    }

    /// <summary>
    /// Looks for a public, parameterless instance SetupComponents declared on the component's exact
    /// runtime type; because of DeclaredOnly, one inherited from a base class is not found, and
    /// then nothing is invoked.
    /// </summary>
    public static void CallSetup(Component c) {
        System.Reflection.MethodInfo m = c.GetType().GetMethod("SetupComponents", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        if (m != null)
            m.Invoke(c, null);
    }
    #endregion

    /// <summary>
    /// Closes the mod, destroying any prefab instances
    /// </summary>
    public virtual void Close(bool doGarbageCollection = true) {
        // Editor mods share the editor's roots, so only their children are destroyed and the three
        // callbacks are cleared; outside the editor the subclass removes the mod from GameManager.
        // Then lighting and post processing are released, followed by each asset, the asset list
        // itself and the runtime prefab root.
        if (IsEditor) {
            if (EditorSystem.Instance.m_hierarchyRoot != null) {
                DestroyChildrenRecursive(EditorSystem.Instance.m_hierarchyRoot, true);
            }
            if (EditorSystem.Instance.m_prefabsRoot != null) {
                DestroyChildrenRecursive(EditorSystem.Instance.m_prefabsRoot, true);
            }
            OnFinishedLoading = null;
            OnBeforeFinishedLoading = null;
            OnLoadingProgressChange = null;
        } else {
            RuntimeRemoveFromGameManager();
        }

        UnloadLightingAndPostProcessing();

        if (Assets != null) {
            Assets.Release(IsRunTime);
            UnityEngine.Object.Destroy(Assets);
        }
        m_newAssets.Clear();

        if (m_prefabRoot != null) {
            UnityEngine.Object.Destroy(m_prefabRoot.gameObject);
        }

        IsLoaded = false;

        if (doGarbageCollection) {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }

    /// <summary>
    /// Keeps the preview image asset, releases the other assets, audio references and lighting, and
    /// moves an IngameRuntime mod back to BackgroundInitialize, so IsRunTime is false afterwards.
    /// </summary>
    public void Unload() {
        UnloadAssetsExcludingPreviewImage();
        ClearAudioReferences();
        UnloadLightingAndPostProcessing();

        if (loadType == ModLoadType.IngameRuntime) {
            UpdateLoadType(ModLoadType.BackgroundInitialize);
        }
    }

    /// <summary>
    /// The index steps back after each removal. With assets [A, P, B] where P is the preview: A
    /// goes and i returns to 0, P is skipped, B at index 1 goes, leaving [P]. AssetCount is reread
    /// on every iteration.
    /// </summary>
    public void UnloadAssetsExcludingPreviewImage() {
        if (Assets != null && Assets.assets != null) {
            for (int i = 0; i < Assets.AssetCount; i++) {
                ModAsset asset = Assets.assets[i];

                if (asset.guid == GetPreviewImageGuid()) continue;

                asset.OnDestroy(IsRunTime);

                Assets.RemoveAsset(asset);
                i--;
            }
        }

        m_newAssets.Clear();

        if (m_prefabRoot != null) {
            UnityEngine.Object.Destroy(m_prefabRoot.gameObject);
        }

        IsLoaded = false;
    }

    /// <summary>
    /// With a preset active, lighting and CustomLighting are different objects and both are
    /// released; with custom active they are one object, so the first block is skipped and the
    /// second releases it once. Post processing follows the same rule.
    /// </summary>
    public void UnloadLightingAndPostProcessing() {
        if (UsesLighting) {
            if (lighting != CustomLighting) {
                CustomLighting.Release();
                CustomLighting = null;
            }
            if (lighting != null) {
                lighting.Release();
                lighting = null;
            }
        }
        if (UsesPostProcessing) {
            if (postProcess != CustomPostProcess) {
                CustomPostProcess.Release();
                CustomPostProcess = null;
            }
            if (postProcess != null) {
                postProcess.Release();
                postProcess = null;
            }
        }
    }

    public virtual void ClearAudioReferences() {
    }

    /// <summary>
    /// Depth-first, so children go before their parent. Object.Destroy takes effect at the end of
    /// the frame, so childCount and the GetChild indices stay stable during the loop.
    /// </summary>
    private void DestroyChildrenRecursive(Transform t, bool dontDestroyThisTransform = false) {
        for (int i = 0; i < t.childCount; i++) {
            DestroyChildrenRecursive(t.GetChild(i));
        }

        if (!dontDestroyThisTransform)
            UnityEngine.Object.Destroy(t.gameObject);
    }

    /// <summary>
    /// For external assets the loaded object is destroyed and the file and its ".pmeta" sidecar are
    /// deleted from disk; every asset then gets OnRemove and leaves the list.
    /// </summary>
    public void RemoveAsset(ModAsset pa) {
        if (pa.GetType().IsSubclassOf(typeof(ModAssetExternal))) {
            ModAssetExternal ae = (ModAssetExternal)pa;
            ae.OnDestroy(IsRunTime);


            FileInfo file = new FileInfo(((ModAssetExternal)pa).filePath);
            if (file != null) {
                DeleteFile(((ModAssetExternal)pa).filePath);
            }
        }

        pa.OnRemove(IsRunTime);
        Assets.RemoveAsset(pa);
    }

    /// <summary>
    /// Two separate try blocks let the sidecar deletion run even when deleting the main file
    /// throws; errors are logged, not rethrown.
    /// </summary>
    private void DeleteFile(string path) {
        try {
            if (File.Exists(path)) {
                File.Delete(path);
            }
        } catch (System.Exception e) {
            Debug.LogError("Exception Deleting Asset: " + e.Message);
        }

        try {
            if (File.Exists(path + ".pmeta")) {
                File.Delete(path + ".pmeta");
            }
        } catch (System.Exception e) {
            Debug.LogError("Exception Deleting Asset: " + e.Message);
        }
    }

    /// <summary>
    /// Also recorded in m_newAssets, so the next RenderItemPreviews draws its preview.
    /// </summary>
    public void AddAsset(ModAssetExternal asset) {
        m_newAssets.Add(asset);
        Assets.AddAsset(asset, IsBackgroundInit);
    }

    /// <summary>
    /// Example: duplicating rock.png while rock.png and rock.png.pmeta exist. The first loop pass
    /// recomputes the same name with i at 0 and raises i to 1, and the second pass yields
    /// rock(1).png, ending the loop if that file and its sidecar are free. The sidecar is copied as
    /// well, so the source must have one.
    /// </summary>
    public List<ModAssetExternal> AddDuplicatedAsset(string filepath) {

        string outputPath = filepath;
        string pmetaOutputPath = filepath + ".pmeta"; // asset.jpg.pmeta

        FileInfo file = new FileInfo(filepath);

        string filename = Path.GetFileNameWithoutExtension(filepath);
        string folder = Path.GetDirectoryName(filepath);

        if (!Directory.Exists(folder)) {
            Directory.CreateDirectory(folder);
        }

        int i = 0;

        // Generate a file name that does not conflict (just going by number to keep it simple)
        outputPath = Path.Combine(folder, filename + (i == 0 ? "" : "(" + i + ")") + file.Extension);
        pmetaOutputPath = Path.Combine(folder, filename + (i == 0 ? "" : "(" + i + ")") + file.Extension + ".pmeta");
        while (File.Exists(outputPath) || File.Exists(pmetaOutputPath)) {
            outputPath = Path.Combine(folder, filename + (i == 0 ? "" : "(" + i + ")") + file.Extension);
            pmetaOutputPath = Path.Combine(folder, filename + (i == 0 ? "" : "(" + i + ")") + file.Extension + ".pmeta"); // asset.jpg.pmeta
            i++;

        }

        File.Copy(filepath, outputPath);
        File.Copy(filepath + ".pmeta", pmetaOutputPath);

        // The copied sidecar matches the source's, so ImportFile is asked to force a new guid;
        // without an EditorSystem, ImportFile drops any asset whose guid is already listed.
        return ImportFile(new FileInfo(outputPath), true);
    }

    /// <summary>
    /// When copy is true the file goes into Assets/folder under the first free name among name,
    /// name(1) up to name(99), so a second tree.fbx becomes tree(1).fbx; when it is false the file
    /// is imported in place. A failed import removes a copied file and its sidecar and shows the
    /// import failure popup, and every failure returns null.
    /// </summary>
    public List<ModAssetExternal> AddAsset(string filepath, string folder, bool copy = true) {
        string outputPath = filepath;

        if (copy) {
            try {
                FileInfo file = new FileInfo(filepath);
                string filename = Path.GetFileNameWithoutExtension(filepath);
                string fullFolderPath = Path.Combine(FullAssetsFolder, folder);
                if (!Directory.Exists(fullFolderPath)) {
                    Directory.CreateDirectory(fullFolderPath);
                }

                for (int i = 0; i < 100; i++) {
                    // Generate a file name that does not conflict (just going by number to keep it simple)
                    outputPath = Path.Combine(fullFolderPath, filename + (i == 0 ? "" : "(" + i + ")") + file.Extension);
                    if (!File.Exists(outputPath)) // we found one that does not conflict
                    {
                        break;
                    }
                }

                File.Copy(filepath, outputPath);
            } catch (System.Exception e) {
                Debug.LogError(e.Message);
                DeleteFailedAsset(outputPath);
                return null;
            }
        }

        List<ModAssetExternal> paa = ImportFile(new FileInfo(outputPath));

        if (copy && paa == null) {
            DeleteFailedAsset(outputPath);
        }

        if (paa == null) {
            EditorSystem.Instance.ShowFailedToImportCustomAssetPopup(filepath);
        }
        return paa;
    }

    /// <summary>
    /// Deletes the file and its sidecar if present; unlike DeleteFile, exceptions propagate to the
    /// caller.
    /// </summary>
    private void DeleteFailedAsset(string path) {
        if (File.Exists(path)) {
            File.Delete(path);
        }
        if (File.Exists(path + ".pmeta")) {
            File.Delete(path + ".pmeta");
        }
    }

    /// <summary>
    /// Files are grouped by their case-sensitive extension. Ordinary types load first, then .pmat,
    /// then scripts compile if any .pgf or .cs exists, then .pfab. Each group reports its share of
    /// the assets weight: with 200 files that is 0.5/200 = 0.0025 per file, so 40 files report 0.1.
    /// With no files the ratio is infinite, but no group reports. Any exception becomes
    /// ImportFilesException with lastException set.
    /// </summary>
    public ModLoadResult RefreshImportedFiles(Func<FileInfo, bool> filter = null) {
        try {
            FileInfo[] filesInfos = ReadAssetFileInfos(filter);

            Dictionary<string, List<FileInfo>> typesDict = new Dictionary<string, List<FileInfo>>();

            foreach (var fileInfo in filesInfos) {
                if (!typesDict.ContainsKey(fileInfo.Extension)) {
                    typesDict.Add(fileInfo.Extension, new List<FileInfo>());
                }
                typesDict[fileInfo.Extension].Add(fileInfo);
            }

            int totalCount = filesInfos.Length;
            float fileToProgressRatio = m_loadingBarProgressStages[3].ProgressDelta / totalCount;

            foreach (var entry in typesDict) {
                if (entry.Key == ".pfab" ||
                    entry.Key == ".pmat") continue;

                LoadAndAddFilesToAssets(entry.Value.ToArray());

                OnLoadingProgressChange?.Invoke(new LoadingBarProgressStage(
                    "Loading " + entry.Key + " files...",
                    entry.Value.Count * fileToProgressRatio));
            }

            if (typesDict.ContainsKey(".pmat")) {
                LoadAndAddFilesToAssets(typesDict[".pmat"].ToArray());

                OnLoadingProgressChange?.Invoke(new LoadingBarProgressStage(
                    "Loading .pmat files...",
                   typesDict[".pmat"].Count * fileToProgressRatio));
            }

            // Prefabs can hold script components, so the mod's scripts are compiled before them.
            if (typesDict.ContainsKey(".pgf") || typesDict.ContainsKey(".cs")) {
                CompileScripts();
            }

            if (typesDict.ContainsKey(".pfab")) {
                LoadAndAddFilesToAssets(typesDict[".pfab"].ToArray());

                OnLoadingProgressChange?.Invoke(new LoadingBarProgressStage(
                    "Loading .pfab files...",
                    typesDict[".pfab"].Count * fileToProgressRatio));
            }
            return ModLoadResult.Success;
        } catch (System.Exception e) {
            Debug.LogError("Error Importing Files: " + e.Message + "\n" + e.StackTrace);
            lastException = e;
            return ModLoadResult.ImportFilesException;
        }
    }

    /// <summary>
    /// Scans Assets recursively, leaving out ".pmeta" sidecars and ".meta" files, and creates the
    /// folder first so an empty mod yields an empty array instead of DirectoryNotFoundException.
    /// </summary>
    private FileInfo[] ReadAssetFileInfos(Func<FileInfo, bool> filter = null) {
        string assetDirectory = FullAssetsFolder;

        if (!Directory.Exists(assetDirectory)) {
            Directory.CreateDirectory(assetDirectory);
        }

        IEnumerable<FileInfo> files = new DirectoryInfo(assetDirectory).GetFiles("*.*", SearchOption.AllDirectories)
            .Where(fileName => fileName.Extension != ".pmeta" && fileName.Extension != ".meta");

        if (filter != null) {
            files = files.Where(filter);
        }

        return files.ToArray();
    }

    /// <summary>
    /// Returns each ".pmeta" under folder, recursively, creating the folder if absent;
    /// LoadPreviewImage reads guids from these without importing anything.
    /// </summary>
    public FileInfo[] ReadPMetaFileInfosInFolder(string folder, Func<FileInfo, bool> filter = null) {
        if (!Directory.Exists(folder)) {
            Directory.CreateDirectory(folder);
        }

        IEnumerable<FileInfo> files = new DirectoryInfo(folder).GetFiles("*.*", SearchOption.AllDirectories)
            .Where(fileName => fileName.Extension == ".pmeta" && fileName.Extension != ".meta");

        if (filter != null) {
            files = files.Where(filter);
        }

        return files.ToArray();
    }

    /// <summary>
    /// The guid snapshot is taken before loading. Without an EditorSystem, a loaded asset whose
    /// guid is already listed is destroyed and dropped, so a repeat load does not list it twice; in
    /// the editor every loaded asset is kept.
    /// </summary>
    private void LoadAndAddFilesToAssets(FileInfo[] filesToLoad) {
        var currentGuids = new List<SerializableGuid>();
        foreach (ModAsset a in Assets.assets) {
            currentGuids.Add(a.guid);
        }

        var paa = PummelAssetImporter.LoadFiles(this, filesToLoad, IsRunTime, IsBackgroundInit, false);
        for (int i = 0; i < paa.Count; i++) {
            ModAssetExternal a = paa[i];
            if (EditorSystem.Instance == null && currentGuids.Contains(a.guid)) {
                a.OnDestroy(IsRunTime);
                paa.RemoveAt(i);
                i--;
                continue;
            }

            m_newAssets.Add(a);
            Assets.AddAsset(a, IsBackgroundInit);
        }
    }

    /// <summary>
    /// Applies the same duplicate rule to a single file. A null result from the importer is logged
    /// and returned, and otherwise the returned list holds only the assets actually added.
    /// </summary>
    public List<ModAssetExternal> ImportFile(FileInfo file, bool forceNewGuid = false) {
        var currentGuids = new List<SerializableGuid>();
        foreach (ModAsset a in Assets.assets) {
            currentGuids.Add(a.guid);
        }

        var paa = PummelAssetImporter.LoadFile(this, file, IsRunTime, IsBackgroundInit, forceNewGuid);
        if (paa != null) {
            for (int i = 0; i < paa.Count; i++) {
                ModAssetExternal a = paa[i];
                if (EditorSystem.Instance == null && currentGuids.Contains(a.guid)) {
                    a.OnDestroy(IsRunTime);
                    paa.RemoveAt(i);
                    i--;
                    continue;
                }

                m_newAssets.Add(a);
                Assets.AddAsset(a, IsBackgroundInit);
            }
        } else {
            Debug.LogError("Couldn't import: " + file.FullName);
        }
        return paa;
    }

    public void OnPostImport() {
        RenderItemPreviews();
    }

    public virtual SerializableGuid GetPreviewImageGuid() {
        return SerializableGuid.Empty;
    }

    protected virtual void SetPreviewImage(Texture2D texture) { }

    /// <summary>
    /// Reads each .pmeta under Textures as PummelTexture JSON only to get its guid. On the first
    /// match, the image file at the sidecar path minus ".pmeta" is imported, its first asset's
    /// Unity object goes to SetPreviewImage as a Texture2D, and the search stops whether or not the
    /// import worked.
    /// </summary>
    public void LoadPreviewImage() {
        SerializableGuid previewGuid = GetPreviewImageGuid();

        var metaFiles = ReadPMetaFileInfosInFolder(FullTexturesFolder);
        foreach (var metaFile in metaFiles) {
            var bytes = File.ReadAllBytes(metaFile.FullName);
            var guid = JsonUtility.FromJson<PummelTexture>(Encoding.UTF8.GetString(bytes)).guid;

            if (guid == previewGuid) {
                FileInfo fileInfo = new FileInfo(metaFile.FullName.Replace(".pmeta", ""));
                var loadedList = ImportFile(fileInfo);
                if (loadedList != null && loadedList.Count >= 1) {
                    var imageAsset = (PummelTexture)loadedList[0];

                    var texture = (Texture2D)imageAsset.unityObject;

                    SetPreviewImage(texture);

                    return;
                }

                Debug.Log("Couldn't load preview image for minigame mod " + GetModName());
                return;
            }
        }
    }

    /// <summary>
    /// On the main thread it collects the distinct base types of the new assets and splits the
    /// previews weight across them, so 0.18 over 3 types gives 0.06 each. It queues one
    /// Assets.RenderItemPreviews per type, then clears m_newAssets. The selected editor object is
    /// then reserialised from this thread, which needs an EditorSystem.
    /// </summary>
    public void RenderItemPreviews() {
        if (m_newAssets.Count == 0) return; // Nothing to do

        List<Type> importedTypes = new List<Type>();
        GameManager.RunOnMainThread(() => {
            for (int i = 0; i < m_newAssets.Count; i++) {
                Type type = m_newAssets[i].GetBaseType();
                if (!importedTypes.Contains(type)) {
                    importedTypes.Add(type);
                }

                // Prime the asset + thumbnail
                var unused = m_newAssets[i].unityObjectAddressable;
            }

            float fileToProgressRatio = m_loadingBarProgressStages[8].ProgressDelta / importedTypes.Count;
            for (int i = 0; i < importedTypes.Count; i++) {
                string typeName = importedTypes[i].ToString().Split('.').Last();
                Type importedType = importedTypes[i];

                GameManager.RunOnMainThread(() => {
                    // The lambda captures this iteration's type, so a queued callback renders it.
                    Assets.RenderItemPreviews(importedType);
                });

                OnLoadingProgressChange?.Invoke(new LoadingBarProgressStage("Rendering " + typeName + " Previews", fileToProgressRatio));
            }

            m_newAssets.Clear();
        });

        // Reload the selected object to get the thumbnail
        EditorSystem.Instance.GetSelectionManager().SerializeSelectedObject();
    }

    /// <summary>
    /// g must carry a ModTransform; it is parented to t keeping its world position, then given
    /// position, rotation and scale with the local flag passed through.
    /// </summary>
    protected void SetTRS(GameObject g, Transform t, Vector3 p, Vector3 r, Vector3 s, bool local = false, bool worldPositionStays = true) {
        var tr = g.GetComponent<ModTransform>();
        tr.SetParent(t, true);
        tr.SetTRS(p, r, s, local);
    }

    protected void SetTRS(GameObject g, Vector3 p, Vector3 r, Vector3 s, bool local = false) {
        var tr = g.GetComponent<ModTransform>();
        tr.SetTRS(p, r, s, local);
    }

    protected void SetParent(GameObject g, Transform t, bool worldPositionStays = true) {
        var tr = g.GetComponent<ModTransform>();
        tr.SetParent(t, worldPositionStays);
    }

    /// <summary>
    /// Starts the coroutine from the main thread. The routine waits at least one frame and then
    /// until IsLoaded is true, so a save requested during loading runs only after Cleanup marks the
    /// load successful.
    /// </summary>
    public void DelayedSave() {
        GameManager.RunOnMainThread(() => {
            GameManager.DoCoroutine(DelayedSaveRoutine());
        });
    }

    public IEnumerator DelayedSaveRoutine() {
        yield return null;
        while (!IsLoaded) {
            yield return null;
        }
        Save();
    }

    public virtual void OnEditorPlay() {

    }
    #region ModBehaviours

    /// <summary>
    /// Compiles the mod's C# files and the code generated from its visual scripts into one assembly.
    /// </summary>
    public void CompileScripts() {
        // Every .cs file under Assets is read as text and joined with the ScriptString of each
        // visual script already in Assets, so those assets must be loaded first. Each compile gets
        // a fresh assembly name from a new Guid in "N" format (32 hex digits, no hyphens).
        // CompileResult is kept even when errors is non-null; errors are only logged.
        IEnumerable<string> sources = Directory.GetFiles(FullAssetsFolder, "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText)
            .Concat(GetAllVisualScripts().Select(s => s.ScriptString));
        CompileResult = ScriptCompiler.Compile("ModScripts_" + Guid.NewGuid().ToString("N"), sources);
        if (CompileResult.errors != null) {
            Debug.LogError("Failed compiling the scripts of " + GetModName() + ":\n" + string.Join("\n", CompileResult.errors));
        }
    }

    /// <summary>
    /// Matches the exact PummelVisualScript type, so subclass instances are not returned; null
    /// slots are skipped.
    /// </summary>
    public PummelVisualScript[] GetAllVisualScripts() {
        List<PummelVisualScript> scripts = new List<PummelVisualScript>();
        for (int i = 0; i < Assets.AssetCount; i++) {
            if (Assets.assets[i] != null) {
                if (Assets.assets[i].GetType() == typeof(PummelVisualScript)) {
                    scripts.Add((PummelVisualScript)Assets.assets[i]);
                }
            }
        }
        return scripts.ToArray();
    }
    #endregion

    /// <summary>
    /// Order matters only in that the empty entry makes the mod root before the folders inside it.
    /// </summary>
    private static readonly string[] directories =
{
        "",
        DataFolder,
        AssetsFolder,
        TexturesFolder,
        MaterialsFolder,
        PrefabsFolder
    };

    /// <summary>
    /// Picks the mod class for a folder from the ModType in Data/Meta.json via ModTypes. It falls
    /// back to MinigameMod when that file is absent, which is logged, or fails to load.
    /// </summary>
    public static System.Type GetType(string path) {
        var modType = typeof(MinigameMod);
        if (File.Exists(Path.Combine(path, "Data", "Meta.json"))) {
            ModLoadResult res = ModDataReaderWriter.LoadObjectFromJson(Path.Combine(path, "Data", "Meta.json"), out ModMetaData mmd);

            if (res == ModLoadResult.Success) {
                modType = PummelMod.ModTypes[mmd.ModType];
            }
        } else {
            Debug.LogError("Mod is missing Meta.json");
        }

        return modType;
    }
}
