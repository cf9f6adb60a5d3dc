/*
 * Tracks every loaded workshop mod in one list and moves each mod through its load stages. Work
 * that touches Unity objects goes to the main thread through GameManager.RunOnMainThread.
 * AddModInBackground builds a mod, fetches its workshop details and metadata, drops any older mod
 * with the same published file id, and then lists it. PrepareModsForIngame runs on a worker
 * thread: it prepares the enabled minigame mods and the current board mod, then registers network
 * prefabs. LoadPummelMod, or its coroutine twin, then builds a mod's scene. The static active mod
 * and background-load mod are shared state that the asset lookups also search.
 */
using System.Collections.Generic;
using UnityEngine;
using WELLAVIO.Net;
using System.Threading;
using System;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;
using UnityEngine.AddressableAssets;
using System.Collections;
using UnityEngine.Networking;

using UnityEngine.Rendering.PostProcessing;
using Pummel.Compiler;

/// <summary>
/// Scene-surviving controller reached through Instance. The mod list, prefab root and built-in
/// asset list live on the instance, while the active mod and the background-load mod are static.
/// </summary>
public class WorkshopController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null until this component has woken, and a later instance's
    /// Awake replaces it.
    /// </summary>
    public static WorkshopController Instance;

    #region Editor

    /// <summary>
    /// Explicitly chosen mod. While it is null and an editor is open, CurrentActiveMod returns the
    /// editor's current mod instead.
    /// </summary>
    private static PummelMod m_currentActiveMod;
    public static PummelMod CurrentActiveMod
    {
        get
        {
            if (m_currentActiveMod == null && EditorSystem.Instance != null)
            {
                return EditorSystem.Instance.CurrentMod;
            }
            return m_currentActiveMod;
        }
    }

    /// <summary>
    /// Unlike the background-load setter, this one takes no lock.
    /// </summary>
    public static void SetCurrentActiveMod(PummelMod mod)
    {
        if (m_currentActiveMod != mod)
        {
            m_currentActiveMod = mod;
        }
    }

    #endregion

    #region Background Mod Load

    /// <summary>
    /// AddModInBackgroundInternal holds this lock for the whole load, so background loads run one
    /// at a time. Because the lock is reentrant on the same thread, the SetModBeingBackgroundLoaded
    /// calls made inside that load do not block.
    /// </summary>
    public static readonly object ChangeCurrentBackgroundLoadModLock = new object();
    private static PummelMod m_modbeingBackgroundLoaded = null;
    /// <summary>
    /// Read without taking the lock. The asset lookups search this mod too, so a mod's own assets
    /// resolve while it is still loading.
    /// </summary>
    public static PummelMod CurrentBackgroundLoadMod
    {
        get
        {
            return m_modbeingBackgroundLoaded;
        }
    }

    public static void SetModBeingBackgroundLoaded(PummelMod mod)
    {
        lock (ChangeCurrentBackgroundLoadModLock)
        {
            if (m_modbeingBackgroundLoaded != mod)
            {
                m_modbeingBackgroundLoaded = mod;
            }
        }
    }

    #endregion

    /// <summary>
    /// SetupNetPrefabs searches this transform, inactive children included, for NetBehaviour
    /// components to register.
    /// </summary>
    public Transform prefabRoot;
    /// <summary>
    /// Mods are added here by background loading. RemoveMod removes them, and so does PrepareMods
    /// when a mod fails to prepare.
    /// </summary>
    private List<PummelMod> m_mods = new List<PummelMod>();
    /// <summary>
    /// Built-in assets, which the GetAsset lookups search before any mod's assets.
    /// </summary>
    public ModAssetList Assets;

    /// <summary>
    /// Needs an active mod to be set, since it reads the prefab root of CurrentActiveMod.
    /// </summary>
    public Transform GetCurrentPrefabRoot()
    {
        return CurrentActiveMod.GetPrefabRoot();
    }

    /// <summary>
    /// Selects by ModType rather than by a type test, so the cast relies on every minigame-typed
    /// mod being a MinigameMod instance.
    /// </summary>
    public List<MinigameDefinition> GetLoadedMinigameMods()
    {
        var result = new List<MinigameDefinition>();
        foreach (var curMod in m_mods)
        {
            if (curMod.ModType == PummelModType.Minigame)
                result.Add(((MinigameMod)curMod).GetMinigameDefinition());
        }
        return result;
    }

    /// <summary>
    /// The worker thread sets this to true at the end of PrepareModsForIngame, after
    /// SetupNetPrefabs has been called. UnprepareMods resets it.
    /// </summary>
    private bool m_isDonePreparingMods = false;
    public bool IsDonePreparingMods { get { return m_isDonePreparingMods; } }

    /// <summary>
    /// Coroutines cannot return a value, so LoadPummelModCoroutine writes its outcome here on every
    /// exit path. Read CoroutineModLoadResult once the coroutine has finished.
    /// </summary>
    private ModLoadResult m_coroutineModLoadResult = ModLoadResult.Success;

    /// <summary>
    /// DontDestroyOnLoad keeps the controller and its mod list across scene changes.
    /// WaitForCompletion blocks until the Addressables asset list has loaded, so Assets is ready
    /// when Awake returns. Each asset then gets SetupVariables once.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
        Instance = this;

        Assets = Addressables.LoadAssetAsync<ModAssetList>("ScriptableObjects/ModAssetList").WaitForCompletion();
        foreach (ModAsset asset in Assets.assets)
            asset.SetupVariables();
    }

    /// <summary>
    /// On failure, if the mod got as far as having workshop details, it is removed by its published
    /// file id; this closes any listed mod with that id. Whatever the outcome, the background-load
    /// slot is cleared afterwards, so lookups stop searching the finished or abandoned mod.
    /// </summary>
    public ModLoadResult AddModInBackground(string path)
    {
        var result = AddModInBackgroundInternal(path);
        if (result != ModLoadResult.Success)
        {
            Debug.LogError("Failed to load mod: " + path + " - " + result.ToString());

            if (WorkshopController.CurrentBackgroundLoadMod != null && WorkshopController.CurrentBackgroundLoadMod.workshopItem != null)
                RemoveMod(WorkshopController.CurrentBackgroundLoadMod.workshopItem.publishedFileId);
        }
        SetModBeingBackgroundLoaded(null);
        return result;
    }

    /// <summary>
    /// Stages run in a fixed order, and the first failed stage's result is returned: create the mod
    /// object, load workshop details, remove older copies, load metadata and load mod-specific
    /// data, then load the preview image and register the mod. The values read right after each
    /// RunOnMainThread call depend on the delegate having run by then.
    /// </summary>
    private ModLoadResult AddModInBackgroundInternal(string path)
    {
        lock (ChangeCurrentBackgroundLoadModLock)
        {
            //first stage background loading
            try
            {
                PummelMod mod = null;

                // The type passed in is derived from the files at path, so the matching PummelMod
                // subclass is created.
                GameManager.RunOnMainThread(delegate ()
                {
                    mod = PummelMod.CreatePummelModObject(path, ModLoadType.BackgroundInitialize, PummelMod.GetType(path));
                });

                // Publishing the mod here lets the asset lookups find its assets during the
                // remaining stages.
                SetModBeingBackgroundLoaded(mod);

                // The publishedFileId used for the duplicate removal comes from the workshop
                // details, so this stage must come first.
                var stage1Result = WorkshopController.CurrentBackgroundLoadMod.LoadWorkshopItemDetails();
                if (stage1Result != ModLoadResult.Success)
                {
                    return stage1Result;
                }

                //next, remove if we encountered a mod with the same workshop id
                GameManager.RunOnMainThread(delegate ()
                {
                    // Closes any listed mod with the same id before this one is added, so the new
                    // copy replaces an earlier one instead of sitting beside it. The new mod is
                    // not in m_mods yet, so it is untouched.
                    RemoveMod(WorkshopController.CurrentBackgroundLoadMod.workshopItem.publishedFileId);
                });


                var stage2Result = WorkshopController.CurrentBackgroundLoadMod.LoadModMetaData();
                if (stage2Result != ModLoadResult.Success)
                {
                    return stage2Result;
                }

                // Starts as Failed, so this stage only succeeds if the main-thread delegate ran
                // and reported Success.
                ModLoadResult result = ModLoadResult.Failed;
                GameManager.RunOnMainThread(delegate ()
                {
                    result = WorkshopController.CurrentBackgroundLoadMod.LoadModSpecificData();
                });
                if (result != ModLoadResult.Success)
                {
                    return result;
                }

                //the mod data is loaded, load the preview image
                WorkshopController.CurrentBackgroundLoadMod.LoadPreviewImage();

                //initialize some runtime elements.
                m_mods.Add(WorkshopController.CurrentBackgroundLoadMod);

                WorkshopController.CurrentBackgroundLoadMod.RuntimeAddToGameManager();
            }
            catch (Exception e)
            {
                // Walks the inner-exception chain so that each wrapped cause is logged, not just
                // the outermost one.
                while (e != null)
                {
                    Debug.LogError("Error Adding Mod: " + path + " - " + e.Message + "\n" + e.StackTrace);
                    e = e.InnerException;
                }

                return ModLoadResult.Failed;
            }
        }

        return ModLoadResult.Success;
    }

    /// <summary>
    /// Returns at once; poll IsDonePreparingMods to learn when the worker thread has finished.
    /// Loading-screen updates are skipped while an editor is open. In a board game the primary bar
    /// goes to 3, then to 4 when PrepareBoardMod shows a workshop board, then to 5. Other modes go
    /// to 2 and then 3, since they have no board step.
    /// </summary>
    public void PrepareModsForIngame()
    {
        Thread modPrepareThread = new Thread(
            delegate ()
            {
                Debug.Log("<color=lime>Preparing mods.</color>");

                if (EditorSystem.Instance == null)
                {
                    GameManager.RunOnMainThread(delegate ()
                    {
                        GameManager.LoadScreen.SetStatus(I2.Loc.LocalizationManager.GetTranslation("LoadingMinigameMods", true, 0, true, false, null, null, true));
                        GameManager.LoadScreen.PrimaryLoadingBar.SetProgress(GameManager.partyGameMode == PartyGameMode.BoardGame ? 3 : 2);
                    });
                }

                // Minigames are prepared before the board mod, and both are prepared before net
                // prefabs are registered.
                PrepareMods<MinigameMod>();

                if (EditorSystem.Instance == null)
                {
                    GameManager.RunOnMainThread(delegate ()
                    {
                        GameManager.LoadScreen.SecondaryLoadingBar.Hide();
                    });
                }

                // PrepareBoardMod itself returns early unless the current map is a workshop map.
                if (GameManager.partyGameMode == PartyGameMode.BoardGame)
                {
                    PrepareBoardMod();
                }

                if (EditorSystem.Instance == null)
                {
                    GameManager.RunOnMainThread(delegate ()
                    {
                        GameManager.LoadScreen.SetStatus(I2.Loc.LocalizationManager.GetTranslation("DoingFinalPreparations", true, 0, true, false, null, null, true));
                        GameManager.LoadScreen.PrimaryLoadingBar.SetProgress(GameManager.partyGameMode == PartyGameMode.BoardGame ? 5 : 3);
                    });
                }

                // Net prefab registration runs on the main thread and comes last, so it sees
                // whatever the mod preparation left under prefabRoot.
                GameManager.RunOnMainThread(delegate ()
                {
                    SetupNetPrefabs();
                });

                // Set from the worker thread once SetupNetPrefabs has run: RunOnMainThread waits
                // for the main thread.
                m_isDonePreparingMods = true;
            });

        // It waits on the main thread, so it runs in the background and does not keep the process
        // alive once the frames stop.
        modPrepareThread.IsBackground = true;
        modPrepareThread.Start();
    }

    /// <summary>
    /// Works in two passes. The first filters m_mods down to the mods to prepare and counts the
    /// workshop minigames for the secondary loading bar; the second prepares each mod and drops
    /// those that fail. The first pass walks the list backwards, so mods are prepared newest first:
    /// if m_mods holds A, B and C and all pass, the order is C, B, A.
    /// </summary>
    public void PrepareMods<T>() where T : PummelMod
    {
        var modsToPrepare = new List<PummelMod>();

        //sort out the needed mods
        int modCountToDisplay = 0;
        for (var curModIndex = m_mods.Count - 1; curModIndex >= 0; curModIndex--)
        {
            var curMod = m_mods[curModIndex] as T;

            // Mods that are not of type T are skipped. In the editor, only the mod whose published
            // file id matches the editor's current mod passes. Otherwise a minigame must be
            // enabled in the active ruleset, and a board mod must belong to the current map.
            if (m_mods[curModIndex] is T)
            {
                if (EditorSystem.Instance != null)
                {
                    if (EditorSystem.Instance.CurrentMod.workshopItem.publishedFileId != m_mods[curModIndex].workshopItem.publishedFileId)
                        continue;
                }
                else
                {
                    if (curMod is MinigameMod)
                    {
                        //if the minigame isn't enabled locally, then don't load it.
                        if (GameManager.RulesetManager.ActiveRuleset.Minigames.IsMinigameEnabled((curMod as MinigameMod).GetMinigameDefinition()) == false)
                            continue;
                    }
                    else if (curMod is BoardMod)
                    {
                        //only prepare the board mod of the current map.
                        if (GameManager.CurMap == null || GameManager.CurMap != (curMod as BoardMod).GetMapDetails())
                            continue;
                    }
                }



                // A mod that passed the filters is still skipped unless it is enabled in the
                // ruleset.
                if (curMod.EnabledInRuleset)
                {
                    //Load and turn on needed mods
                    Debug.Log("<color=lime>Preparing mod: " + curMod.GetModName() + "</color>");

                    //count the workshop minigames shown on the loading bar.
                    if (curMod.ModType == PummelModType.Minigame)
                    {
                        var minigame = curMod as MinigameMod;
                        if (minigame != null && minigame.GetMinigameDefinition().IsWorkshopNotInternal)
                        {
                            // The count is increased on the main thread and then read by
                            // SetMaxProgress below. The bar's maximum is therefore the number of
                            // workshop minigames among the mods to prepare: for example, 2 when
                            // two workshop and three internal minigames are prepared.
                            GameManager.RunOnMainThread(delegate ()
                            {
                                modCountToDisplay++;
                            });
                        }
                    }


                    modsToPrepare.Add(curMod);
                }
            }
        }

        GameManager.LoadScreen.SecondaryLoadingBar.SetMaxProgress(modCountToDisplay);
        int currentLoadingBarProgress = 0;

        //all needed mods are sorted out, lets initialize them
        for (var curModIndex = 0; curModIndex < modsToPrepare.Count; curModIndex++)
        {
            // The mod's position in modsToPrepare, starting at 1. It is shown on the secondary bar
            // for workshop minigames.
            currentLoadingBarProgress++;
            var mod = modsToPrepare[curModIndex];

            //If we're loading a workshop minigame, update the load bar.
            if (mod.ModType == PummelModType.Minigame)
            {
                var minigameMod = mod as MinigameMod;
                // Only workshop minigames outside the editor show their name and progress on the
                // secondary bar.
                if (minigameMod != null && minigameMod.GetMinigameDefinition().IsWorkshopNotInternal && EditorSystem.Instance == null)
                {
                    GameManager.RunOnMainThread(delegate ()
                    {
                        GameManager.LoadScreen.SecondaryLoadingBar.Show();
                        GameManager.LoadScreen.SetSubStatus(minigameMod.GetModName());
                        GameManager.LoadScreen.SecondaryLoadingBar.SetProgress(currentLoadingBarProgress);
                    });
                }
            }

            var result = PrepareMod(mod);
            if (result != ModLoadResult.Success) //if the initialization fails, we no longer need this mod.
            {
                // Removing from m_mods is possible during this loop because it walks
                // modsToPrepare, not m_mods. Once removed, later lookups by id no longer find the
                // mod.
                GameManager.RunOnMainThread(delegate ()
                {
                    Debug.LogError("Failed to prepare mod " + mod.GetModName() + ". Removing.");

                    mod.RuntimeRemoveFromGameManager();
                    m_mods.Remove(mod);
                });
            }
        }

        GameManager.RunOnMainThread(delegate ()
        {
            GameManager.LoadScreen.SetSubStatus(I2.Loc.LocalizationManager.GetTranslation("Done", true, 0, true, false, null, null, true));
        });
    }

    /// <summary>
    /// Works through CurrentActiveMod, so the mod is made active first and cleared only after
    /// success; a failed step returns its result with the mod still active. Files are imported in
    /// two passes split by extension, with every non-.pfab file before any .pfab file. Mod-specific
    /// data loads after both passes.
    /// </summary>
    private ModLoadResult PrepareMod(PummelMod mod)
    {
        //first time preparing mod, mark it to stay prepared.
        if (mod.loadType == ModLoadType.BackgroundInitialize)
        {
            // UnprepareMods only unloads mods with this load type, so this change is what makes
            // the mod eligible for unloading later.
            mod.UpdateLoadType(ModLoadType.IngameRuntime);
        }

        SetCurrentActiveMod(mod);


        ModLoadResult importResult = ModLoadResult.Failed;
        GameManager.RunOnMainThread(delegate ()
        {
            importResult = CurrentActiveMod.RefreshImportedFiles(fileName => ((FileSystemInfo)fileName).Extension != ".pfab");
        });
        if (importResult != ModLoadResult.Success)
        {
            return importResult;
        }

        ModLoadResult importPrefabsResult = ModLoadResult.Failed;
        GameManager.RunOnMainThread(delegate ()
        {
            importPrefabsResult = CurrentActiveMod.RefreshImportedFiles(fileName => ((FileSystemInfo)fileName).Extension == ".pfab");
        });
        if (importPrefabsResult != ModLoadResult.Success)
        {
            return importPrefabsResult;
        }

        ModLoadResult modSpecificDataResult = ModLoadResult.Failed;
        GameManager.RunOnMainThread(delegate ()
        {
            modSpecificDataResult = CurrentActiveMod.LoadModSpecificData();
        });
        if (modSpecificDataResult != ModLoadResult.Success)
        {
            return modSpecificDataResult;
        }

        if (mod.ModType == PummelModType.Board)
        {
            // For a board mod, the game's current map becomes this mod's map details.
            GameManager.CurMap = ((BoardMod)mod).GetMapDetails();
        }

        // If the mod has a compiled script assembly, its types are handed to NetSystem; mods
        // without one skip this step.
        if (CurrentActiveMod.CompileResult != null && CurrentActiveMod.CompileResult.assembly != null)
            NetSystem.ParseTypes(CurrentActiveMod.CompileResult.assembly.GetTypes());

        mod.OnRuntimeLoadSuccessful();
        SetCurrentActiveMod(null);
        return ModLoadResult.Success;
    }

    /// <summary>
    /// Does nothing unless the current map is a workshop map with a loaded board mod, matched by
    /// published file id. A missing mod is logged and nothing is prepared.
    /// </summary>
    public void PrepareBoardMod()
    {
        if (GameManager.CurMap == null || GameManager.CurMap.isWorkshop == false)
            return;

        var md = GameManager.CurMap;
        var mapMod = m_mods.Find(p => p.ModType == PummelModType.Board && ((BoardMod)p).GetMapDetails().publishedFileId == md.publishedFileId);
        if (mapMod == null)
        {
            Debug.LogError("Board mod for map " + md.publishedFileId + " is not loaded.");
            return;
        }

        //can't show loading information if loading your own custom map
        if (((BoardMod)mapMod).GetMapDetails().IsWorkshopNotInternal)
        {
            GameManager.RunOnMainThread(delegate ()
            {
                GameManager.LoadScreen.SetStatus(I2.Loc.LocalizationManager.GetTranslation("LoadingBoardMod", true, 0, true, false, null, null, true) + " " + mapMod.GetModName() + "...");
                // Step 4 of the board-game primary bar, between steps 3 and 5 set in
                // PrepareModsForIngame.
                GameManager.LoadScreen.PrimaryLoadingBar.SetProgress(4);
            });
        }

        PrepareMod(mapMod);
    }

    /// <summary>
    /// Only mods that PrepareMod marked IngameRuntime are unloaded; they stay listed and keep that
    /// load type. Unused assets are then released and a full garbage collection is forced.
    /// IsDonePreparingMods reads false until the next preparation.
    /// </summary>
    public void UnprepareMods()
    {

        //turn off loaded mods
        foreach (var mod in m_mods)
        {
            if (mod.loadType == ModLoadType.IngameRuntime)
                UnprepareMod(mod);
        }
        m_isDonePreparingMods = false;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    private ModLoadResult UnprepareMod(PummelMod mod)
    {
        mod.Unload();

        return ModLoadResult.Success;
    }

    /// <summary>
    /// Looks the mod up by the definition's published file id. With no match, LoadPummelMod
    /// receives null and returns ModMissing.
    /// </summary>
    public ModLoadResult SetupWorkshopMinigame(MinigameDefinition md)
    {
        var minigameMod = m_mods.Find(p => p.ModType == PummelModType.Minigame && ((MinigameMod)p).GetMinigameDefinition().publishedFileId == md.publishedFileId);
        return LoadPummelMod(minigameMod);
    }

    /// <summary>
    /// The board mod's camera settings are applied before its scene is built. Yielding the inner
    /// coroutine runs it to completion before this one ends, and its outcome lands in
    /// CoroutineModLoadResult. The loading bar is shown only when IsWorkshopNotInternal is true.
    /// </summary>
    public IEnumerator SetupWorkshopMap(MapDetails md)
    {
        var mapMod = m_mods.Find(p => p.ModType == PummelModType.Board && ((BoardMod)p).GetMapDetails().publishedFileId == md.publishedFileId);

        //setup camera
        if (mapMod != null)
        {
            var settings = ((BoardModSettings)((BoardMod)mapMod).GetModSettings()).CameraSettings;
            FindObjectOfType<BoardCamera>().SetupCameraSettings(settings);
        }

        yield return LoadPummelModCoroutine(mapMod, md.IsWorkshopNotInternal);
    }

    public ModLoadResult CoroutineModLoadResult
    {
        get
        {
            return m_coroutineModLoadResult;
        }
    }
    /// <summary>
    /// Runs the same stages as LoadPummelMod, but yields one frame after each loading-screen update
    /// so the update is drawn; the secondary bar goes from 0 to 6 of 6. C# forbids yield return
    /// inside a try block that has a catch clause, so each stage sits in its own try with the yield
    /// outside it. Every exit path writes m_coroutineModLoadResult: ModMissing for a null mod,
    /// Failed for a missing root or a caught exception, a failed stage's own result, and Success at
    /// the end.
    /// </summary>
    public IEnumerator LoadPummelModCoroutine(PummelMod pm, bool showLoadingBar)
    {
        bool updateLoadingScreen = (showLoadingBar && EditorSystem.Instance == null);

        if (pm != null)
        {

            //======== UPDATE LOADING SCREEN ==========
            if (updateLoadingScreen)
            {
                GameManager.LoadScreen.SetSubStatus(I2.Loc.LocalizationManager.GetTranslation("LoadingBoardMod", true, 0, true, false, null, null, true) + " " + pm.GetModName());
                GameManager.LoadScreen.SecondaryLoadingBar.Show();
                GameManager.LoadScreen.SecondaryLoadingBar.SetProgress(0, 6);
            }
            yield return null;
            //=========================================

            SetCurrentActiveMod(pm);
            // The mod's scene root must already exist in the loaded scene under SceneRootName, and
            // GameObject.Find only finds active objects.
            GameObject root = GameObject.Find(pm.SceneRootName);
            if (root == null)
            {
                m_coroutineModLoadResult = ModLoadResult.Failed;
                yield break;
            }

            //======== UPDATE LOADING SCREEN ==========
            if (updateLoadingScreen)
            {
                GameManager.LoadScreen.SetSubStatus(I2.Loc.LocalizationManager.GetTranslation("Loading", true, 0, true, false, null, null, true) + ": " + I2.Loc.LocalizationManager.GetTranslation("PostProcessing", true, 0, true, false, null, null, true));
                GameManager.LoadScreen.SecondaryLoadingBar.SetProgress(1);
            }
            Debug.Log("<color=orange>Load post processing</color>");
            yield return null;
            //=========================================

            //POST PROCESSING
            ModLoadResult result = ModLoadResult.Success;
            try
            {
                // GetComponentInChildren searches the root and its children, and the volume it
                // returns is passed on unchanged.
                PostProcessVolume v = root.GetComponentInChildren<PostProcessVolume>();
                result = pm.LoadPostProceessing(v);
            }
            catch (Exception e)
            {
                Debug.LogError("Error Loading board mod post processing: " + GameManager.CurMap.mapName + " - " + e.Message + "\n" + e.StackTrace);
                m_coroutineModLoadResult = ModLoadResult.Failed;
                yield break;
            }


            if (result != ModLoadResult.Success)
            {
                m_coroutineModLoadResult = result;
                yield break;
            }

            //======== UPDATE LOADING SCREEN ==========
            if (updateLoadingScreen)
            {
                GameManager.LoadScreen.SetSubStatus(I2.Loc.LocalizationManager.GetTranslation("RefreshingPrefabs", true, 0, true, false, null, null, true));
                GameManager.LoadScreen.SecondaryLoadingBar.SetProgress(2);
            }
            Debug.Log("<color=orange>Refreshing prefabs</color>");
            yield return null;
            //=========================================

            result = ModLoadResult.Success;
            try
            {

                //REFRESH PREFABS
                result = CurrentActiveMod.RefreshImportedFiles((fileName) => ((FileSystemInfo)fileName).Extension == ".pfab");

            }
            catch (Exception e)
            {
                Debug.LogError("Error Loading board mod prefab refresh: " + GameManager.CurMap.mapName + " - " + e.Message + "\n" + e.StackTrace);
                m_coroutineModLoadResult = ModLoadResult.Failed;
                yield break;
            }
            if (result != ModLoadResult.Success)
            {
                m_coroutineModLoadResult = result;
                yield break;
            }

            //======== UPDATE LOADING SCREEN ==========
            if (updateLoadingScreen)
            {
                GameManager.LoadScreen.SetSubStatus(I2.Loc.LocalizationManager.GetTranslation("LoadingScene", true, 0, true, false, null, null, true));
                GameManager.LoadScreen.SecondaryLoadingBar.SetProgress(3);
            }
            Debug.Log("<color=orange>Loading Scene</color>");
            yield return null;
            //=========================================

            result = ModLoadResult.Success;
            try
            {
                //LOAD SCENE
                result = pm.LoadScene(root.transform);
            }
            catch (Exception e)
            {
                Debug.LogError("Error Loading board mod scene: " + GameManager.CurMap.mapName + " - " + e.Message + "\n" + e.StackTrace);
                m_coroutineModLoadResult = ModLoadResult.Failed;
                yield break;
            }
            if (result != ModLoadResult.Success)
            {
                m_coroutineModLoadResult = result;
                yield break;
            }

            //======== UPDATE LOADING SCREEN ==========
            if (updateLoadingScreen)
            {
                GameManager.LoadScreen.SetSubStatus(I2.Loc.LocalizationManager.GetTranslation("Lighting", true, 0, true, false, null, null, true));
                GameManager.LoadScreen.SecondaryLoadingBar.SetProgress(4);
            }
            Debug.Log("<color=orange>Loading lighting settings</color>");
            yield return null;
            //=========================================

            //LOAD LIGHTING SETTINGS
            try
            {
                result = pm.LoadLightingSettings();
            }
            catch (Exception e)
            {
                Debug.LogError("Error Loading board mod lighting: " + GameManager.CurMap.mapName + " - " + e.Message + "\n" + e.StackTrace);
                m_coroutineModLoadResult = ModLoadResult.Failed;
                yield break;
            }
            if (result != ModLoadResult.Success)
            {
                m_coroutineModLoadResult = result;
                yield break;
            }

            //======== UPDATE LOADING SCREEN ==========
            if (updateLoadingScreen)
            {
                GameManager.LoadScreen.SetSubStatus(I2.Loc.LocalizationManager.GetTranslation("DoingFinalPreparations", true, 0, true, false, null, null, true));
                GameManager.LoadScreen.SecondaryLoadingBar.SetProgress(5);
            }
            Debug.Log("<color=orange>Cleanup</color>");
            yield return null;
            //=========================================

            try
            {
                //ALL DONE!
                pm.OnBeforeFinishedLoading?.Invoke(pm.lastResult);

                // The finish callbacks run over the scene root first and then over the active
                // mod's prefab root, before Cleanup.
                PummelMod.CallOnFinishedLoad(root.transform);
                PummelMod.CallOnFinishedLoad(GetCurrentPrefabRoot());

                pm.Cleanup();
            }
            catch (Exception e)
            {
                Debug.LogError("Error in Cleanup of board mod: " + GameManager.CurMap.mapName + " - " + e.Message + "\n" + e.StackTrace);
                m_coroutineModLoadResult = ModLoadResult.Failed;
                yield break;
            }

            //======== UPDATE LOADING SCREEN ==========
            if (updateLoadingScreen)
            {
                GameManager.LoadScreen.SetSubStatus(I2.Loc.LocalizationManager.GetTranslation("Done", true, 0, true, false, null, null, true));
                GameManager.LoadScreen.SecondaryLoadingBar.SetProgress(6);
            }
            Debug.Log("<color=orange>Done</color>");
            yield return null;
            //=========================================
        }
        else
        {
            m_coroutineModLoadResult = ModLoadResult.ModMissing;
            yield break;
        }

        m_coroutineModLoadResult = ModLoadResult.Success;

        // Only the success path reaches this point, so a failed load leaves the secondary bar as
        // it was.
        if (updateLoadingScreen)
            GameManager.LoadScreen.SecondaryLoadingBar.Hide();
    }

    /// <summary>
    /// Synchronous twin of LoadPummelModCoroutine, with the same stage order and results but no
    /// frame yields and no exception handling, so a stage that throws passes the exception to the
    /// caller. The mod stays the active mod afterwards, on success as well as on failure.
    /// </summary>
    public ModLoadResult LoadPummelMod(PummelMod pm)
    {
        if (pm != null)
        {
            SetCurrentActiveMod(pm);

            GameObject root = GameObject.Find(pm.SceneRootName);
            if (root == null)
            {
                return ModLoadResult.Failed;
            }

            //POST PROCESSING
            PostProcessVolume v = root.GetComponentInChildren<PostProcessVolume>();
            var result = pm.LoadPostProceessing(v);
            if (result != ModLoadResult.Success)
            {
                return result;
            }

            //REFRESH PREFABS
            result = CurrentActiveMod.RefreshImportedFiles((fileName) => ((FileSystemInfo)fileName).Extension == ".pfab");

            if (result != ModLoadResult.Success)
            {
                return result;
            }

            //LOAD SCENE
            result = pm.LoadScene(root.transform);
            if (result != ModLoadResult.Success)
            {
                return result;
            }

            //LOAD LIGHTING SETTINGS
            result = pm.LoadLightingSettings();
            if (result != ModLoadResult.Success)
            {
                return result;
            }


            //ALL DONE!
            pm.OnBeforeFinishedLoading?.Invoke(pm.lastResult);

            PummelMod.CallOnFinishedLoad(root.transform);
            PummelMod.CallOnFinishedLoad(GetCurrentPrefabRoot());

            pm.Cleanup();
        }
        else
        {
            return ModLoadResult.ModMissing;
        }
        return ModLoadResult.Success;
    }

    /// <summary>
    /// Ignores a null mod or one without workshop details, since removal goes by published file id.
    /// </summary>
    public void RemoveMod(PummelMod mod)
    {
        if (mod != null && mod.workshopItem != null)
            RemoveMod(mod.workshopItem.publishedFileId);
    }

    //closes the mod, then removes the reference to it
    public void RemoveMod(ulong publishedFileId, bool doGarbageCollection = true)
    {
        // Walks backwards so that RemoveAt does not shift entries still to be visited, and removes
        // every entry with the id, not only the first. Each entry is closed first, and the active
        // and background-load slots are cleared if they pointed at it. Every listed mod must have
        // workshop details, since each entry's publishedFileId is read.
        for (int curIndex = m_mods.Count - 1; curIndex >= 0; curIndex--)
        {
            //if looking at the same workshop ID
            if (m_mods[curIndex].workshopItem.publishedFileId == publishedFileId)
            {
                m_mods[curIndex].Close(doGarbageCollection);

                if (CurrentActiveMod == m_mods[curIndex])
                    SetCurrentActiveMod(null);

                if (CurrentBackgroundLoadMod == m_mods[curIndex])
                    SetModBeingBackgroundLoaded(null);
                m_mods.RemoveAt(curIndex);
            }
        }
    }

    /// <summary>
    /// Replaces all runtime net prefabs with one definition per NetBehaviour found under
    /// prefabRoot, inactive objects included, each named after its GameObject. A GameObject
    /// carrying two NetBehaviours yields two definitions with the same name.
    /// </summary>
    public void SetupNetPrefabs()
    {
        NetSystem.ClearRunTimePrefabs();

        List<NetBehaviour> behaviours = new List<NetBehaviour>();
        List<NetPrefabDefinition> defs = new List<NetPrefabDefinition>();
        behaviours.AddRange(prefabRoot.GetComponentsInChildren<NetBehaviour>(true));

        for (var curIndex = 0; curIndex < behaviours.Count; curIndex++)
        {
            string pName = behaviours[curIndex].gameObject.name;

            NetPrefabDefinition def = new NetPrefabDefinition();
            def.runTimeCreated = true;
            def.prefab_name = pName;

            defs.Add(def);
        }

        NetSystem.AddNetPrefabs(defs.ToArray(), true);
    }

    /// <summary>
    /// The active mod is checked first, so while editing, the editor's copy is returned instead of
    /// a listed mod with the same id.
    /// </summary>
    public PummelMod GetModWithWorkshopID(ulong workshopID)
    {
        if (CurrentActiveMod != null && CurrentActiveMod.workshopItem.publishedFileId == workshopID)
            return CurrentActiveMod;
        return GetLoadedModWithWorkshopID(workshopID);
    }

    /// <summary>
    /// The mod loaded for play with that published file id; unlike GetModWithWorkshopID, never the
    /// editor's own copy of it.
    /// </summary>
    public PummelMod GetLoadedModWithWorkshopID(ulong workshopID)
    {
        return m_mods.Find(pm => pm.workshopItem.publishedFileId == workshopID);
    }

    /// <summary>
    /// Searches the built-in assets, then the active mod, then the mod being background-loaded, and
    /// returns the first hit or null.
    /// </summary>
    public ModAsset GetAssetWithGuid(SerializableGuid a)
    {
        ModAsset result = Assets.GetAssetWithGuid(a);

        if (result == null && CurrentActiveMod != null)
            result = CurrentActiveMod.Assets.GetAssetWithGuid(a);

        if (result == null && CurrentBackgroundLoadMod != null)
            result = CurrentBackgroundLoadMod.Assets.GetAssetWithGuid(a);

        return result;
    }

    /// <summary>
    /// Equals(null) also catches destroyed Unity objects, which compare equal to null. Objects
    /// whose type derives from ModAsset are returned directly; anything else goes through the same
    /// three-step search as GetAssetWithGuid, this time by object.
    /// </summary>
    public ModAsset GetAssetWithObject(object objectToFind)
    {
        if (objectToFind == null || objectToFind.Equals(null))
            return null;

        // IsSubclassOf is false for the exact ModAsset type, so only derived types take this
        // shortcut.
        if (objectToFind.GetType().IsSubclassOf(typeof(ModAsset)))
            return (ModAsset)objectToFind;

        ModAsset result = Assets.GetAssetWithObject(objectToFind);
        if (result == null && CurrentActiveMod != null)
            result = CurrentActiveMod.Assets.GetAssetWithObject(objectToFind);

        if (result == null && CurrentBackgroundLoadMod != null)
            result = CurrentBackgroundLoadMod.Assets.GetAssetWithObject(objectToFind);

        return result;
    }

    /// <summary>
    /// Resolves a lazily bound asset. If curAsset is already set or the guid is empty, curAsset is
    /// returned unchanged; otherwise the guid is looked up, and a missing asset is logged and null
    /// returned. The cast throws InvalidCastException if the guid names an asset of a different
    /// type.
    /// </summary>
    public T GetWrappedAsset<T>(T curAsset, SerializableGuid guid) where T : ModAsset
    {
        if (curAsset == null && guid != SerializableGuid.Empty)
        {
            var assetIndex = this.GetAssetWithGuid(guid);
            if (assetIndex == null)
            {
                Debug.LogError("Couldn't find object with guid: " + guid);
            }
            else
            {
                curAsset = (T)assetIndex;
            }
        }

        return curAsset;
    }

    /// <summary>
    /// Inverse of GetWrappedAsset: stores an asset as its guid, and null becomes
    /// SerializableGuid.Empty, which GetWrappedAsset treats as nothing to resolve.
    /// </summary>
    public SerializableGuid SetWrappedAsset(ModAsset curValue)
    {
        if (curValue != null)
            return curValue.guid;
        return SerializableGuid.Empty;
    }

    /// <summary>
    /// Returns a one-element array holding the active mod's compiled assembly, so it requires an
    /// active mod with a compile result.
    /// </summary>
    public Assembly[] GetScriptAssemblies()
    {
        var result = new List<Assembly>();

        result.Add(CurrentActiveMod.CompileResult.assembly);

        UnityEngine.Debug.LogError($"Getting {result.Count} assemblies");

        return result.ToArray();
    }
}
