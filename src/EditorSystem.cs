/*
 * Runs the in-game mod editor as a single Unity behaviour: it holds the open mod and the prefab
 * being edited, owns the ImGui context and the list of editor widgets, and moves between editing
 * and play mode. Awake creates the ImGui context and keeps the editor's cameras and scene roots
 * alive across scene loads, and Start runs Init, which builds the widgets, key map, layout and mod
 * folder. Each frame Update samples input, applies queued widget changes, updates widgets, records
 * undo snapshots and handles hotkeys. A coroutine begun in OnEnable draws ImGui after the cameras
 * render and then frees queued texture views. Scene loads and network disconnects drive the editor
 * state, and OnDestroy tears down the owned objects before destroying the ImGui context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using I2.Loc;
using ImGuiNET;
using QuickEngine.Extensions;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using WELLAVIO.Utility;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class EditorSystem : MonoBehaviour
{
    /// <summary>
    /// GetUniqueAssetName falls back to these base names when it gets no prefix, so asking it for a
    /// type missing here with a null prefix throws KeyNotFoundException from the dictionary
    /// indexer.
    /// </summary>
    public static readonly Dictionary<Type, string> AssetFilePrefixes = new Dictionary<Type, string>
    {
        {typeof(PummelPrefab), "Prefab"},
        {typeof(Material), "Material"},
        {typeof(PummelVisualScript), "Script"}
    };

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the first Awake and after the
    /// editor is destroyed; Awake overwrites it, so the most recently awakened editor is the one
    /// returned.
    /// </summary>
    public static EditorSystem Instance => m_instance;
    public ActionEditorWindow ActionEditor => m_actionEditor;
    public HierarchyWidget HierarchyWidget => m_hierarchy;
    public SceneViewWidget SceneViewWidget => m_sceneView;
    /// <summary>
    /// Forwards to the controller's shared asset list rather than the open mod's own list;
    /// GetAssetWithGuid searches this list first and falls back to CurrentMod.Assets.
    /// </summary>
    public ModAssetList Assets => WorkshopController.Instance.Assets;


    /// <summary>
    /// Reads flags that Update samples only in its editing branch, so while play mode runs they
    /// keep whatever values they had on the last editing frame.
    /// </summary>
    public bool IsMultiSelecting => leftControlDown || leftShiftDown;

    public bool IsLoading => m_isLoading;

    /// <summary>
    /// Published item IDs queued by SetEditorState when play mode exits; AddModToReinstallOnExit
    /// keeps them unique and RunExitModEditorLogic reinstalls them on a background thread.
    /// </summary>
    private List<ulong> m_modsToReInstallOnExit = new List<ulong>();

    #region Static Late/Auto Properties
    /// <summary>
    /// Overwritten by every Draw with the ImGui display size derived from the screen size and UI
    /// zoom, so 1920x1080 holds only until the first Draw.
    /// </summary>
    public Vector2 m_referenceResolution = new Vector2(1920, 1080);
    #endregion


    public Texture2D MREF;

    private static EditorSystem m_instance;

    
    #region Inspector Accessible Editor Variables
    
    public Texture2D WelcomeScreenHeaderImage;

    public Texture2D MissingImage;
    public Texture2D EmptyMinigameImage;
    public Texture2D EmptyBoardImage;
    [Header("Asset Browser Folder Icons")]
    public Texture2D FolderIcon;
    public Texture2D ShaderFolderIcon;
    public Texture2D TextureFolderIcon;
    public Texture2D AudioclipFolderIcon;
    public Texture2D MaterialFolderIcon;
    public Texture2D PropFolderIcon;
    public Texture2D PrefabFolderIcon;
    /// <summary>
    /// Shader resource views that ImGui draws with, made from the folder icon textures in Awake;
    /// GetFolderIconPtr picks one of them by asset type.
    /// </summary>
    private IntPtr m_folderIconPtr;
    private IntPtr m_prefabFolderIconPtr;
    private IntPtr m_textureFolderIconPtr;
    private IntPtr m_audioclipFolderIconPtr;
    private IntPtr m_propFolderIconPtr;
    private IntPtr m_shaderFolderIconPtr;
    private IntPtr m_materialFolderIconPtr;

    [Header("Board Popup Action Button Icons")]
    public Texture2D BoardPopupKeyIcon;
    public Texture2D BoardPopupBloodIcon;
    public Texture2D BoardPopupItemIcon;
    public Texture2D BoardPopupSwapItemIcon;
    public Texture2D BoardPopupTrophyIcon;

    [Header("Scene View")]
    public Camera m_sceneViewCamera;
    public Camera m_playModeUICamera;
    public Transform m_hierarchyRoot;
    public Transform m_prefabsRoot;
    public Transform m_audioListener;
    public PostProcessVolume m_postProcessVolume;
    public Transform m_gizmoManager;

    public ReflectionProbe m_reflectionProbe;
    /// <summary>
    /// Unscaled seconds gathered toward the next probe render; TryRenderReflectionProbe subtracts
    /// the interval each time it renders, so leftover time carries into the next interval.
    /// </summary>
    private float m_reflectionProbeTimeElapsed;
    private float m_reflectionProbeRenderInterval = 1f;
    /// <summary>
    /// int.MinValue marks that no render has been issued yet, which lets the first render start
    /// without waiting on IsFinishedRendering.
    /// </summary>
    private int m_lastReflectinProbeRenderID = int.MinValue;

    [Header("Colors")]
    [SerializeField] private Color m_outlineColor;
    public Color m_colliderColor;
    public Color m_particleSystemColor;
    public Color m_cameraColor;
    public Color m_lightColor;
    public Color m_audioSourceColor;
    public Color m_spawnPointColors;
    public Color m_internalGameObjectCol;
    public Color m_errorIconColor;
    public Color m_warningIconColor;
    public Color m_logIconColor;
    

    [Header("Prefabs")] 
    public GameObject playerBaseObject;
    public Mesh m_materialPreviewMesh;
    
    [Header("Props")] 
    public Prop cube;
    public Prop sphere;
    public Prop plane;
    public SerializableGuid cubeGuid;
    public SerializableGuid sphereGuid;
    public SerializableGuid planeGuid;
    
    [Header("Material")]
    public SerializableGuid defaultShaderGuid;

    [Header("Defaults")] 
    public Texture2D defaultMinigameImage;
    public Texture2D defaultPreviewImage;

    public LayerMask sceneViewRaycastLayers;
    public LayerMask sceneViewSpawnRaycastLayers;

    public static int spawnRaycastLayers = 1073479479;
    public static readonly string ComponentDragDropID = "CompDragDrop";

    /// <summary>
    /// These widgets are built in Init and also added to m_widgets, which is what actually updates
    /// and draws them; the fields only give direct access to specific ones.
    /// </summary>
    private InspectorWidget m_inspector;
    public SceneViewWidget m_sceneView;
    private HierarchyWidget m_hierarchy;
    private LogWidget m_logWidget;
    private FileBrowserWidget m_fileBrowser;
    private ActionEditorWindow m_actionEditor;
    private ToolbarWidget m_toolbarWidget;

    #endregion

    #region Static Variables
    public static readonly Color internalGameObjectCol = new Color(1f, 0.6423973f, 0.1556604f, 1f);

    public static readonly Color prefabColor = new Color(0.26f, 0.59f, 0.98f, 1f);
    public static readonly Color prefabErrorColor = new Color(1f, 0.000f, 0.000f, 1f);
    public static readonly Color prefabColorDisabled = new Color(0.26f, 0.59f, 0.98f, 0.4f);
    public static readonly Color modSettingsObjectColor = new Color(1f, 0.80784315f, 0.23921569f, 1f);
    public static readonly Color itemColor = new Color(0.78431374f, 1.0039216f, 0.6313726f, 1f);
    public static readonly Color boardSpaceColor = new Color(0.827451f, 0.7137255f, 0.627451f, 1f);
    /// <summary>
    /// Built from bytes, so after conversion the alpha is 128/255, about 0.5.
    /// </summary>
    public static readonly Color assetSelectedColor = new Color32(40, 98, 182, 128);
    public static readonly Color hierarchyDisabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    /// <summary>
    /// Set by Init to the WorkshopMods folder under the persistent data path; until Init runs it
    /// stays empty.
    /// </summary>
    public static string ModFolder = "";

    public static ModEditorStyles currentStyle = ModEditorStyles.Dark;

    public static float currentDpiScale = 1f;

    public static readonly Color32 Blue = new Color32(109, 158, 235, 255);
    public static readonly Color32 Green = new Color32(147, 196, 125, 255);
    public static readonly Color32 Orange = new Color32(246, 178, 107, 255);
    public static readonly Color32 Yellow = new Color32(255, 217, 102, 255);
    public static readonly Color32 Purple = new Color32(142, 124, 195, 255);
    public static readonly Color32 Cyan = new Color32(118, 165, 175, 255);
    public static readonly Color32 Red = new Color32(224, 102, 102, 255);
    public static readonly Color32 Red2 = new Color32(204, 65, 37, 255);

    /// <summary>
    /// Update, Draw, PostDraw and LateUpdate all walk this list in insertion order, so Init's order
    /// (toolbar, main menu, inspector, scene view, hierarchy, log, file browser, action editor) is
    /// also the draw order. After Init it changes only in Update, from the pending lists, so no
    /// loop over it is altered mid-iteration.
    /// </summary>
    private List<EditorWidget> m_widgets = new List<EditorWidget>();
    /// <summary>
    /// OutlineSource components added when an object is selected and destroyed when it is
    /// deselected; RespondToObjectDeselected returns early when this list is empty.
    /// </summary>
    private List<OutlineSource> m_activeOutlines = new List<OutlineSource>();

    /// <summary>
    /// Indexed 0 left, 1 right, 2 middle as in Unity's Input; refreshed on each editing frame in
    /// Update together with the clicked and released arrays.
    /// </summary>
    [HideInInspector]
    public bool[] mouseButtonDown = new bool[3];

    [HideInInspector]
    public bool[] mouseButtonClicked = new bool[3];

    [HideInInspector]
    public bool[] mouseButtonReleased = new bool[3];
    

    public static readonly Color modColor = Color.blue;
    public static readonly Color eventColor = new Color(0.6226415f, 0.9162726f, 0.6929537f, 1f);
    public static readonly Color levelColor = new Color(0.5471698f, 0f, 0.9394435f, 1f);
    public static readonly Color propColor = new Color(0.8207547f, 0.06429704f, 0.02493275f, 1f);
    public static readonly Color triggerColor = new Color(0.9611768f, 0.7358491f, 0.4521928f, 1f);
    public static readonly Color logicColor = new Color(0.7830889f, 0.9811321f, 0.972083f, 1f);
    public static readonly Color monetColor = new Color(0.7924528f, 0.2036817f, 0.5711749f, 1f);

    /// <summary>
    /// Hierarchy arrow navigation repeats: after an arrow key is held longer than minHoldTime (0.4
    /// s) the selection steps again at most every selectionInterval (0.05 s), so holding Down for
    /// one second gives one step on press plus roughly twelve more.
    /// </summary>
    private float selectionInterval = 0.05f;
    private float minHoldTime = 0.4f;
    private float lastSelectionTime = 0f;

    /// <summary>
    /// Time of the last key-down press of each arrow, used to measure how long that arrow has been
    /// held.
    /// </summary>
    private float upHeldTime = 0f;
    private float downHeldTime = 0f;

    /// <summary>
    /// Scene camera pose saved when prefab editing starts or the mod changes, and restored by the
    /// CurrentPrefab setter when editing returns to the scene.
    /// </summary>
    private Vector3 m_camLastPos = Vector3.zero;
    private Quaternion m_camLastRot = Quaternion.identity;

    /// <summary>
    /// Starts at 1, but Init loads the saved value through the clamped setter, so after Init it
    /// lies in 50..150.
    /// </summary>
    private int m_UIScaleZoomPercent = 1;

    #endregion

    #region Input Data
    /// <summary>
    /// Its select, deselect and dirty-asset events are hooked in OnEnable and unhooked in
    /// OnDisable.
    /// </summary>
    private readonly EditorSelectionManager m_selectionManager = new EditorSelectionManager();

    private readonly EditorAvailableModManager m_availableModManager = new EditorAvailableModManager();
    private PummelMod m_currentMod;
    private PummelPrefab m_currentPrefab;

    public bool leftControlDown;
    public bool leftShiftDown;
    public bool upArrowDown;
    public bool downArrowDown;
    public bool deleteClicked;
    public bool spaceClicked;
    public bool enterClicked;
    public bool upArrowClicked;
    public bool downArrowClicked;
    public bool backSpaceClicked;
    /// <summary>
    /// Changed by the Q, W, E, R, Z and X hotkeys in Update while the scene view, hierarchy or
    /// toolbar has focus.
    /// </summary>
    private ImGuizmoOperation m_curGizmoType = ImGuizmoOperation.TRANSLATE;
    private ImGuizmoMode m_curGizmoTransformMode = ImGuizmoMode.WORLD;
    private ToolPosition m_curToolPosition = ToolPosition.PIVOT;

    private bool m_showGrid = true;
    private bool m_showGizmoIcons = true;
    private bool m_showAIGizmos = false;
    /// <summary>
    /// Starts at the enum's default value and changes through SetEditorState, apart from the direct
    /// fallback to Editing when entering play mode fails.
    /// </summary>
    private EditorState m_curState;

    /// <summary>
    /// Widgets queued by AddWidget and RemoveWidget; Update moves them into m_widgets on the next
    /// editing frame and then clears these lists.
    /// </summary>
    private List<EditorWidget> m_pendAddWidg = new List<EditorWidget>();
    private List<EditorWidget> m_pendRemoveWidg = new List<EditorWidget>();
    /// <summary>
    /// SetActive(false) stores the active flags of the scene camera, hierarchy root, prefabs root,
    /// post-process volume and gizmo manager in slots 0, 1, 2, 4 and 5, and SetActive(true)
    /// restores from the same slots.
    /// </summary>
    private bool[] previousStates = new bool[7];
    #endregion

    private bool m_showLogMessage = true;
    private bool m_showLogWarning = true;
    private bool m_showLogError = true;

    private bool m_showValidationInfo = true;
    private bool m_showValidationWarning = true;
    private bool m_showValidationError = true;
    /// <summary>
    /// Views and textures queued for release; CallPluginAtEndOfFrames drains both lists right after
    /// Draw, so anything handed to ImGui this frame is released only once that frame has been
    /// drawn.
    /// </summary>
    private List<IntPtr> m_texturePtrsToRelease = new List<IntPtr>();
    private List<Texture> m_texturesToRelease = new List<Texture>();

    [HideInInspector]
    public Component copiedComponent;

    /// <summary>
    /// Undo history for scene editing; each open prefab gets its own history in m_undoManagerList
    /// instead.
    /// </summary>
    private EditorUndo m_heirarchyUndoManager = new EditorUndo();

    /// <summary>
    /// One undo history per prefab, created on demand by GetUndoManager and emptied whenever a mod
    /// is set or loaded.
    /// </summary>
    private readonly Dictionary<PummelPrefab, EditorUndo> m_undoManagerList = new Dictionary<PummelPrefab, EditorUndo>();

    /// <summary>
    /// Holds the asset between DeleteAsset opening its confirmation popup and DeleteAssetResult
    /// receiving the answer.
    /// </summary>
    private ModAssetExternal deleteTargetAsset;
    /// <summary>
    /// The request flag is set by F10 or TakeScreenGrab and consumed at end of frame;
    /// m_isTakingScreenShot stays true while the capture coroutine runs, and during that time
    /// Update uses its editing branch even in play mode.
    /// </summary>
    private bool m_willTakePlaymodeScreenshot = false;
    private bool m_isTakingScreenShot = false;

    private Dictionary<Transform, bool> m_shouldHideChildGameObjects = new Dictionary<Transform, bool>();

    private bool m_isQuitting;

    #region Misc.

    #region Undo/Redo

    /// <summary>
    /// The returned history depends on CurrentPrefab at call time, so a caller that switches prefab
    /// between calls talks to different stacks.
    /// </summary>
    public EditorUndo GetUndoManager()
    {
        if (CurrentPrefab == null)
        {
            return m_heirarchyUndoManager;
        }

        if (m_undoManagerList.TryGetValue(CurrentPrefab, out EditorUndo undoManager) == false)
        {
            undoManager = new EditorUndo();
            m_undoManagerList.Add(CurrentPrefab, undoManager);
        }
        
        return undoManager;
    }

    #endregion

    #endregion Misc.

    #region DearImguiSetup Variables

    /// <summary>
    /// These are invoked directly without a null check, so OnAddAsset needs a subscriber before a
    /// play-mode screenshot adds an asset, and OnBeforeLoadNewMod needs one before any
    /// SetCurrentMod call, including the one in OnDisable.
    /// </summary>
    public Action<ModAsset> OnAddAsset;
    public Action<ModAsset> OnRemoveAsset;
    public Action<PummelMod> OnBeforeLoadNewMod; //This is happening before disconnect/DeInit

    #endregion

    #region DearImGuiSetup
    private bool m_isLoading;
    /// <summary>
    /// Paths fixed in Init: the last-used layout under persistent data, built-in layouts under
    /// streaming assets, and Default.ini inside the built-in folder.
    /// </summary>
    private string m_imGuiLastUsedLayoutFilePath, m_imGuiDefaultLayoutFilePath;
    private string m_imGuiBuiltinLayoutsPath;

    #endregion
    #region Advanced get Set Variables
    public PummelMod CurrentMod => m_currentMod;

    /// <summary>
    /// Returns null when no mod is open; otherwise defers to the static validation system, which is
    /// not handed the mod explicitly.
    /// </summary>
    public ModValidationResult ValidateCurrentMod()
    {
        if (m_currentMod == null)
        {
            return null;
        }
        return ModValidationSystem.ValidateCurrentMod();
    }

    /// <summary>
    /// Switching mods clears the open prefab first, closes the old mod and drops its selection and
    /// gizmos, retitles the window, stores the new mod and notifies listeners. It then empties the
    /// copy buffer and every undo history, so nothing from the old mod can be pasted or undone into
    /// the new one.
    /// </summary>
    public void SetCurrentMod(PummelMod newMod)
    {
        if (m_sceneViewCamera != null)
        {
            // The camera pose is remembered before anything else changes, so the CurrentPrefab
            // setter can restore it later.
            m_camLastPos = m_sceneViewCamera.transform.position;
            m_camLastRot = m_sceneViewCamera.transform.rotation;
        }

        // Clearing the prefab here lets the setter save and hide it and show the scene root again
        // while the old mod is still open.
        CurrentPrefab = null;

        if (m_currentMod != null)
        {
            m_currentMod.Close();
            m_selectionManager.DeselectAll();
            m_sceneView.ClearGizmos();
        }

        if (newMod != null)
        {
            SetWindowText("ModEditor - " + newMod.GetModName());
        }
        else
        {
            SetWindowText("ModEditor");
        }

        m_currentMod = newMod;
        // The behaviour monitor is active exactly while a mod is set.
        ModBehaviourMonitor.Instance.active = m_currentMod != null;

        OnBeforeLoadNewMod.Invoke(newMod);

        copiedObjects = null;
        m_heirarchyUndoManager.ClearUndoStack();
        foreach (var undoManager in m_undoManagerList)
        {
            undoManager.Value.ClearUndoStack();
        }
        m_undoManagerList.Clear();
    }

    /// <summary>
    /// Requires CurrentMod. After saving it refreshes the mod's last-modified time in the available
    /// list, renders a new preview image, and marks only the active undo history (scene or current
    /// prefab) as clean.
    /// </summary>
    public void SaveCurrentMod(bool delayed = false)
    {
        if (delayed)
        {
            CurrentMod.DelayedSave();
        }
        else
        {
            CurrentMod.Save();
        }
        m_availableModManager.UpdateLoadedModLastModifiedTime(CurrentMod);
        SavePreviewScreenshot();

        GetUndoManager().SetModAsNotDirty();
    }

    /// <summary>
    /// Asks only the active undo history, so changes recorded in another prefab's history do not
    /// show here.
    /// </summary>
    public bool IsModDirty => GetUndoManager().IsModDirty();
    
    /// <summary>
    /// The setter runs its first steps on every assignment, even of the same value: it focuses the
    /// scene view and, for a non-null prefab, reselects the prefab root. Only a real change saves
    /// and hides the outgoing prefab, moves the camera, and swaps which of the two roots is
    /// visible.
    /// </summary>
    public PummelPrefab CurrentPrefab
    { 
        get => m_currentPrefab;
        set
        {
            FocusSceneView();

            bool isNullValue = value == null;
            // Reselecting the root happens before the change check, so assigning the current
            // prefab again simply resets the selection to its root.
            if (isNullValue == false)
            {
                m_selectionManager.DeselectAll();
                m_selectionManager.SetSelectedObject(value.PrefabObject);
            }

            if (value != m_currentPrefab)
            {
                // Objects and gizmos of the outgoing view are deselected before its object is
                // hidden.
                m_selectionManager.DeselectAllObjectsAndGizmos();
                if (m_currentPrefab != null)
                {
                    if (m_currentPrefab.PrefabObject != null)
                    {
                        // The outgoing prefab's active flag is kept in isEnabled before saving,
                        // because the object is deactivated right after and would otherwise lose
                        // its user-set state.
                        m_currentPrefab.isEnabled = m_currentPrefab.PrefabObject.activeSelf;
                        m_currentPrefab.Save();
                        m_currentPrefab.PrefabObject.SetActive(false);
                    }
                }
                else
                {
                    // Leaving scene editing for a prefab stores the scene camera pose so that
                    // clearing the prefab later can return to it.
                    m_camLastPos = m_sceneViewCamera.transform.position;
                    m_camLastRot = m_sceneViewCamera.transform.rotation;
                }

                if (isNullValue == false)
                {
                    if (m_sceneView != null && m_sceneView.CurEditorCamera != null)
                    {
                        m_sceneView.CurEditorCamera.Focus(value.PrefabObject, m_sceneView.CurEditorCamera.m_camera);
                    }
                    
                    // Restores the active state recorded when this prefab was last left.
                    value.PrefabObject.SetActive(value.isEnabled);

                    m_selectionManager.SetSelectedObject(value.PrefabObject);
                }
                else
                {
                    // Returning to the scene needs the scene view's editor camera, which is moved
                    // back to the stored pose.
                    m_sceneView.CurEditorCamera.SetTargetPosition(m_camLastPos);
                    m_sceneView.CurEditorCamera.SetRotation(m_camLastRot.eulerAngles);
                }

                // Exactly one root is visible: the prefabs root while a prefab is open and the
                // hierarchy root otherwise, matching what Root returns.
                if (m_prefabsRoot != null)
                {
                    m_prefabsRoot.gameObject.SetActive(isNullValue == false);
                }

                if (m_hierarchyRoot != null)
                {
                    m_hierarchyRoot.gameObject.SetActive(isNullValue);
                }

                m_currentPrefab = value;
            }
        }
    }

    public bool IsEditingPrefab => m_currentPrefab != null;

    public ImGuizmoOperation CurGizmoOperation
    {
        get => m_curGizmoType;
        set => m_curGizmoType = value;
    }

    public ImGuizmoMode CurGizmoTransformMode
    {
        get => m_curGizmoTransformMode;
        set => m_curGizmoTransformMode = value;
    }

    public ToolPosition CurToolPosition
    {
        get => m_curToolPosition;
        set => m_curToolPosition = value;
    }

    public bool ShowGrid
    {
        get => m_showGrid;
        set => m_showGrid = value;
    }

    public bool ShowLogMessage
    {
        get => m_showLogMessage;
        set => m_showLogMessage = value;
    }

    public bool ShowLogWarning
    {
        get => m_showLogWarning;
        set => m_showLogWarning = value;
    }

    public bool ShowLogError
    {
        get => m_showLogError;
        set => m_showLogError = value;
    }

    public bool ShowValidationInfo
    {
        get => m_showValidationInfo;
        set => m_showValidationInfo = value;
    }

    public bool ShowValidationWarning
    {
        get => m_showValidationWarning;
        set => m_showValidationWarning = value;
    }

    public bool ShowValidationError
    {
        get => m_showValidationError;
        set => m_showValidationError = value;
    }

    public bool ShowGizmoIcons
    {
        get => m_showGizmoIcons;
        set => m_showGizmoIcons = value;
    }

    public bool ShowAIGizmos
    {
        get => m_showAIGizmos;
        set => m_showAIGizmos = value;
    }

    public EditorState State => m_curState;

    public string BuiltinLayoutsPath
    {
        get => m_imGuiBuiltinLayoutsPath;
        set => m_imGuiBuiltinLayoutsPath = value;
    }

    /// <summary>
    /// Clamped to 50..150 and saved to PlayerPrefs on every set; for example 145 + 10 stores 150
    /// and 55 - 10 stores 50.
    /// </summary>
    public int CurrentUIZoomPercent
    {
        get => m_UIScaleZoomPercent;
        set
        {
            int curValue = Mathf.Clamp(value, 50, 150);
            m_UIScaleZoomPercent = curValue;
            PlayerPrefs.SetInt("ModEditorUIZoomPercent", curValue);
        }
    }
    #endregion

    /// <summary>
    /// Zero pointers are ignored and a pointer already queued is not queued twice, while textures
    /// are queued as given; both are freed by the next ReleaseAllTextureShaderResourceViews, which
    /// runs after each end-of-frame Draw.
    /// </summary>
    public void DelayedReleaseTextureShaderResourceView(IntPtr texturePtr, Texture texture = null)
    {
        if (texturePtr != IntPtr.Zero && !m_texturePtrsToRelease.Contains(texturePtr))
        {
            m_texturePtrsToRelease.Add(texturePtr);
        }

        if (texture != null)
        {
            m_texturesToRelease.Add(texture);
        }
    }
    /// <summary>
    /// Goes through CurrentUIZoomPercent, so each step of 10 is clamped and persisted.
    /// </summary>
    public void IncreaseUIZoom()
    {
        CurrentUIZoomPercent += 10;
    }
    public void DecreaseUIZoom()
    {
        CurrentUIZoomPercent -= 10;
    }

    public EditorSelectionManager GetSelectionManager()
    {
        return m_selectionManager;
    }

    public EditorAvailableModManager GetAvailableModManager()
    {
        return m_availableModManager;
    }

    public void CreateNewMod(string path, PummelModType modType, string templatePath = null)
    {
        // A template is copied into the new folder without .meta files, given the folders of an
        // empty mod, then loaded and renamed after the folder once loading succeeds.
        if (templatePath != null)
        {
            DirectoryUtility.DirectoryCopy(templatePath, path, true, new []{".meta"});
            PummelMod newMod = PummelMod.CreatePummelModObject(path, ModLoadType.Editor, PummelMod.GetType(path));
            newMod.CreateFolders();
            LoadModIntoEditor(newMod);
            // The handler is attached after LoadModIntoEditor has begun the load, and it stamps
            // the published ID whatever the load result is.
            newMod.OnFinishedLoading += (result) =>
            {
                // This value is tested again in SetEditorState's ExitingPlayMode case, where a mod
                // carrying it is not queued for reinstall on exit.
                newMod.workshopItem.publishedFileId = 256UL;
                if (result == ModLoadResult.Success)
                {
                    newMod.RenameMod(Path.GetFileName(path));
                }
            };
        }
        else
        {
            // Without a template, the mod type picks its entry in PummelMod.ModTypes by enum
            // value, and the empty-mod path in LoadModIntoEditor builds the starting state and
            // saves it.
            PummelMod newMod = PummelMod.CreatePummelModObject(path, ModLoadType.Editor, PummelMod.ModTypes[(int)modType]);
            LoadModIntoEditor(newMod, true);
        }
    }

    /// <summary>
    /// With unsaved changes the open is deferred to the popup's continue action, so OpenMod runs
    /// only if the user proceeds.
    /// </summary>
    public void OpenModWithPopupPrompt(string modPath)
    {
        if (CurrentMod != null && IsModDirty)
        {
            EditorPopupManager.AddPopup(new ModUnsavedChangesPopup(new UnsavedModChangesContinueEvent(() => OpenMod(modPath))));
        }
        else
        {
            OpenMod(modPath);
        }
    }

    public void OpenMod(string path)
    {
        // The mod type is read from the folder rather than passed in.
        PummelMod opendedMod = PummelMod.CreatePummelModObject(path, ModLoadType.Editor, PummelMod.GetType(path));
        LoadModIntoEditor(opendedMod);
    }

    /// <summary>
    /// Loading clears undo histories and selection before switching mods and hooks the loading bar
    /// and finish handler before any loading starts, then either builds an empty mod and saves it
    /// or starts LoadModAsync. m_isLoading stays true until OnFinishedLoading fires.
    /// </summary>
    public void LoadModIntoEditor(PummelMod pm, bool isEmpty = false)
    {
        m_isLoading = true;
        m_undoManagerList.Clear();
        m_heirarchyUndoManager.ClearUndoStack();
        m_selectionManager.DeselectAllObjectsAndGizmos();
        LoadingBarPopup loadingBar = new LoadingBarPopup("Creating Asset List Instance.");
        pm.OnLoadingProgressChange += loadingBar.UpdateProgress;
        pm.OnFinishedLoading += (result) =>
        {
            loadingBar.ClosePopup();
            // Once loading finishes, the reflection probe is rendered straight away instead of
            // waiting out its interval.
            RenderReflectionProbe();
            m_isLoading = false;
        };
        EditorPopupManager.AddPopup(loadingBar);
        SetCurrentMod(pm);
        if (isEmpty)
        {         
            pm.LoadEmptyMod();
            // The new empty mod's post-process profile replaces the one Init created on the
            // volume.
            Instance.m_postProcessVolume.sharedProfile = pm.postProcess.GetPostProcessProfile();
            SaveCurrentMod(true);
        }
        else
        {
            pm.LoadModAsync();
        }
    }

    /// <summary>
    /// Requires an open mod.
    /// </summary>
    public string CurrentModFolder()
    {
        return CurrentMod.GetModPath();
    }

    public void ReimportSelectedAsset()
    {
        ModAssetExternal asset = m_selectionManager.GetSelectedAsset();
        ReimportAsset(asset);
    }

    public void ReimportAsset(ModAssetExternal asset)
    {
        // A null asset does nothing.
        if (asset != null)
        {
            // Be sure to save any outstanding changes
            asset.Save();

            // Get the file we just saved so we know it exists still
            FileInfo saveFile = new FileInfo(asset.filePath);

            // If that file still exists, that means its not some old power/asset editor save file that has been deleted
            // and thus we can continue with importing it again
            if (saveFile.Exists)
            {
                CurrentMod.ImportFile(new FileInfo(asset.filePath), false);

                // Re-serialize anything to update UI
                m_selectionManager.SerializeSelectedObject();

                // Open window
                GetWindow(typeof(FileBrowserWidget))?.SetWindowFocus();
            }
            // If the file doesn't exist anymore that means its a power/asset editor save file thats been deleted.
            // Should be safe to remove that asset from our list, but just in case something else is wrong, wrap it in a try catch and log it
            else
            {
                Debug.Log("File Missing: " + saveFile.FullName);
                try
                {
                    CurrentMod.RemoveAsset(asset);
                    m_selectionManager.DeselectSelectedAsset();
                }
                catch (Exception e)
                {
                    Debug.Log($"Exception Deleting Missing Asset: {e.Message}");
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The result is the index of the button pressed in the popup from
    /// RespondToDirtyAssetDeletionAttempt, whose buttons are Apply, Revert and Cancel in that
    /// order; Revert and Cancel both revert the selected asset's settings.
    /// </summary>
    private void UnappliedImportSettingsResult(int result)
    {
        switch (result)
        {
            // Apply
            case 0:
                ReimportSelectedAsset();
                m_selectionManager.DeselectSelectedAsset();
                break;

            // Revert
            case 1:
                m_selectionManager.RevertSelectedAsset();
                break;

            // Cancel
            case 2:
                m_selectionManager.RevertSelectedAsset();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns whichever root is currently visible, the same choice the CurrentPrefab setter makes.
    /// </summary>
    public Transform Root()
    {
        return m_currentPrefab == null ? m_hierarchyRoot : m_prefabsRoot;
    }

    /// <summary>
    /// Changes wait in a queue until the next editing-frame Update, so a widget can add or remove
    /// widgets while m_widgets is being iterated.
    /// </summary>
    public void AddWidget(EditorWidget widget)
    {
        m_pendAddWidg.Add(widget);
    }

    public void RemoveWidget(EditorWidget widget)
    {
        m_pendRemoveWidg.Add(widget);
    }

    /// <summary>
    /// True as soon as one component has reflection data marking it as not supporting children;
    /// components without reflection data do not count. Used to block creating children and to keep
    /// arrow navigation from stepping into such objects.
    /// </summary>
    public static bool ShouldHideChildGameObjects(Transform tr)
    {
        foreach (var component in tr.GetComponents<Component>())
        {
            ModReflectedType reflectedType = ModReflectionSystem.GetReflectedType(component.GetType());
            if (reflectedType != null && reflectedType.supportsChildren == false)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsGameObjectABoardSpace(Transform tr)
    {
        return tr.GetComponent<ModBoardSpace>() != null;
    }

    /// <summary>
    /// Each renderer in the subtree gets an OutlineSource in the configured colour, tracked in
    /// m_activeOutlines, except objects flagged NotEditable and renderers whose shader name
    /// contains TextMeshPro. Each outline starts enabled only if its renderer is.
    /// </summary>
    private void AddOutlineSource(GameObject g)
    {
        if (g != null)
        {
            Renderer[] renderers = g.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
            {
                if (renderer.gameObject.hideFlags.HasFlag(HideFlags.NotEditable))
                {
                    continue;
                }
                if (renderer.sharedMaterial != null && renderer.sharedMaterial.shader.name.Contains("TextMeshPro"))
                {
                    continue;
                }

                OutlineSource outline = renderer.gameObject.AddComponent<OutlineSource>();
                outline.outlineColor = m_outlineColor;
                outline.enabled = renderer.enabled;
                m_activeOutlines.Add(outline);
            }
        }
    }

    /// <summary>
    /// Turning the editor off stores the active flags of its camera, roots, post-process volume and
    /// gizmo manager, then hides them; turning it on restores those flags, so SetActive(true)
    /// without an earlier SetActive(false) restores the array defaults and leaves them all hidden.
    /// The game's DEBUGGING and QUICKMODE switches are on only while the editor is off.
    /// </summary>
    public void SetActive(bool active)
    {
        GameManager.DEBUGGING = !active;
        GameManager.QUICKMODE = !active;
        if (active)
        {
            m_sceneViewCamera.gameObject.SetActive(previousStates[0]);
            m_hierarchyRoot.gameObject.SetActive(previousStates[1]);
            m_prefabsRoot.gameObject.SetActive(previousStates[2]);
            m_postProcessVolume.gameObject.SetActive(previousStates[4]);
            m_gizmoManager.gameObject.SetActive(previousStates[5]);
            // After returning from play, a failed play-mode load is reported, and a play-mode mod
            // instance distinct from the editor's mod is removed from the controller.
            if (WorkshopController.CurrentActiveMod != null)
            {
                if (WorkshopController.CurrentActiveMod.lastResult != ModLoadResult.Success)
                {
                    ShowLoadFailedPopup(WorkshopController.CurrentActiveMod.lastResult, WorkshopController.CurrentActiveMod.lastException);
                }
                if (!ReferenceEquals(WorkshopController.CurrentActiveMod, CurrentMod))
                {
                    WorkshopController.Instance.RemoveMod(WorkshopController.CurrentActiveMod);
                }
            }
            // Lighting is reloaded from the editor's mod and the behaviour monitor rescans both
            // roots; this needs CurrentMod to be set.
            CurrentMod.LoadLightingSettings();
            ModBehaviourMonitor.Instance.UpdateAllBehaviours(m_hierarchyRoot);
            ModBehaviourMonitor.Instance.UpdateAllBehaviours(m_prefabsRoot);
        }
        else
        {
            // The snapshot is taken before hiding, which is what lets SetActive(true) restore the
            // user's visibility instead of forcing everything on.
            previousStates[0] = m_sceneViewCamera.gameObject.activeSelf;
            previousStates[1] = m_hierarchyRoot.gameObject.activeSelf;
            previousStates[2] = m_prefabsRoot.gameObject.activeSelf;
            previousStates[4] = m_postProcessVolume.gameObject.activeSelf;
            previousStates[5] = m_gizmoManager.gameObject.activeSelf;
            m_sceneViewCamera.gameObject.SetActive(active);
            m_hierarchyRoot.gameObject.SetActive(active);
            m_prefabsRoot.gameObject.SetActive(active);
            m_postProcessVolume.gameObject.SetActive(active);
            m_gizmoManager.gameObject.SetActive(active);
        }
    }

    #region DearImGuiSetup

    /// <summary>
    /// Runs once from Start, after Awake has created the ImGui context: it fixes layout paths,
    /// builds and initialises the widgets, maps keys, loads the layout, prepares the mod folder and
    /// icon atlases, and subscribes to scene-load and disconnect events that OnDestroy
    /// unsubscribes.
    /// </summary>
    void Init()
    {
        m_imGuiLastUsedLayoutFilePath = Path.Combine(Application.persistentDataPath, "LastUsedLayout.ini");
        m_imGuiBuiltinLayoutsPath = Path.Combine(Application.streamingAssetsPath, "ModEditorLayouts");
        m_imGuiDefaultLayoutFilePath = Path.Combine(m_imGuiBuiltinLayoutsPath, "Default.ini");

        // Window setup runs as a coroutine because maximising waits one frame after the switch to
        // windowed mode.
        StartCoroutine(SetupWindow());

        m_inspector = new InspectorWidget();
        m_sceneView = new SceneViewWidget(m_sceneViewCamera);
        m_hierarchy = new HierarchyWidget();
        m_logWidget = new LogWidget();
        m_fileBrowser = new FileBrowserWidget();
        m_actionEditor = new ActionEditorWindow();
        m_toolbarWidget = new ToolbarWidget();

        m_widgets.Add(m_toolbarWidget);
        m_widgets.Add(new MainMenuWidget());
        m_widgets.Add(m_inspector);
        m_widgets.Add(m_sceneView);
        m_widgets.Add(m_hierarchy);
        m_widgets.Add(m_logWidget);
        m_widgets.Add(m_fileBrowser);
        m_widgets.Add(m_actionEditor);

        // Widgets are initialised only after all of them are in the list.
        foreach (EditorWidget w in m_widgets)
            w.Init();

        // Each ImGui key slot is mapped to the Unity KeyCode number, and PollKeyInput reports key
        // state with those same numbers; a key added here must also be added to InputKeys, or
        // ImGui never sees it pressed.
        ImGui.SetKeyMap(ImGuiKey.Tab,        (int)KeyCode.Tab);
        ImGui.SetKeyMap(ImGuiKey.LeftArrow,  (int)KeyCode.LeftArrow);
        ImGui.SetKeyMap(ImGuiKey.RightArrow, (int)KeyCode.RightArrow);
        ImGui.SetKeyMap(ImGuiKey.UpArrow,    (int)KeyCode.UpArrow);
        ImGui.SetKeyMap(ImGuiKey.DownArrow,  (int)KeyCode.DownArrow);
        ImGui.SetKeyMap(ImGuiKey.PageUp,     (int)KeyCode.PageUp);
        ImGui.SetKeyMap(ImGuiKey.PageDown,   (int)KeyCode.PageDown);
        ImGui.SetKeyMap(ImGuiKey.Home,       (int)KeyCode.Home);
        ImGui.SetKeyMap(ImGuiKey.End,        (int)KeyCode.End);
        ImGui.SetKeyMap(ImGuiKey.Insert,     (int)KeyCode.Insert);
        ImGui.SetKeyMap(ImGuiKey.Delete,     (int)KeyCode.Delete);
        ImGui.SetKeyMap(ImGuiKey.Backspace,  (int)KeyCode.Backspace);
        ImGui.SetKeyMap(ImGuiKey.Space,      (int)KeyCode.Space);
        ImGui.SetKeyMap(ImGuiKey.Enter,      (int)KeyCode.Return);
        ImGui.SetKeyMap(ImGuiKey.Escape,     (int)KeyCode.Escape);
        ImGui.SetKeyMap(ImGuiKey.KeyPadEnter,(int)KeyCode.KeypadEnter);   

        ImGui.SetKeyMap(ImGuiKey.A, (int)KeyCode.A);
        ImGui.SetKeyMap(ImGuiKey.C, (int)KeyCode.C);
        ImGui.SetKeyMap(ImGuiKey.V, (int)KeyCode.V);
        ImGui.SetKeyMap(ImGuiKey.X, (int)KeyCode.X);
        ImGui.SetKeyMap(ImGuiKey.Y, (int)KeyCode.Y);
        ImGui.SetKeyMap(ImGuiKey.Z, (int)KeyCode.Z);
        ImGui.SetKeyMap(ImGuiKey.F, (int)KeyCode.F);
        ImGui.SetKeyMap(ImGuiKey.D, (int)KeyCode.D);
        
        // The layout is loaded after the widgets exist and before the first Draw.
        InitImGuiLayout();
        
        // Captures the style's text colour once; TextDefaultColorString returns plain white until
        // this line has run.
        m_textDefaultColorString = ImGui.GetStyleColorVec4(ImGuiCol.Text).ToImGuiStringRGBA();

        ModFolder = Path.Combine(Application.persistentDataPath, "WorkshopMods");
        // An existing folder is scanned for mods; a missing one is created and left empty.
        if (Directory.Exists(ModFolder))
        {
            m_availableModManager.ReadListOfAvailableMods(ModFolder);
        }
        else
        {
            Directory.CreateDirectory(ModFolder);
        }

        // A fresh profile owned by the editor; OnDestroy destroys whatever profile the volume
        // holds at that point.
        m_postProcessVolume.sharedProfile = (PostProcessProfile) ScriptableObject.CreateInstance(typeof(PostProcessProfile));

        // One ImGui view per icon atlas, all queued for release in OnDestroy.
        Assets.atlasPtrs = new IntPtr[Assets.iconAtlasDirectory.Length];
        for (int i = 0; i < Assets.atlasPtrs.Length; i++)
        {
            Assets.atlasPtrs[i] = ImGui.GetTextureShaderResourceView(Assets.GetIconAtlas(i).GetNativeTexturePtr(), true);
        }

        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        WELLAVIO.Net.NetSystem.OnDisconnected += NetSystem_OnDisconnected;
        
        // The welcome popup shows unless the stored opt-out flag equals 1.
        if (PlayerPrefs.GetInt("HasOptedOutOfModEditorWelcome") != 1)
        {
            StartCoroutine(OpenWelcomeScreen());
        }

        // Defaults to 100 when nothing is stored; the setter clamps and saves it.
        CurrentUIZoomPercent = PlayerPrefs.GetInt("ModEditorUIZoomPercent", 100);
        // Clearing the game's current map and minigame leaves no earlier game selection in place
        // for the editor.
        GameManager.CurMap = null;
        GameManager.CurrentMinigameDef = null;
    }
    
    /// <summary>
    /// Waits two frames after Init before adding the welcome popup.
    /// </summary>
    IEnumerator OpenWelcomeScreen()
    {
        yield return null;
        yield return null;
        EditorPopupManager.AddPopup(new WelcomeScreenPopup("Welcome!"));
    }
    
    /// <summary>
    /// Closes any open prefab, then moves the mod folder to a sibling folder named newName: for
    /// .../WorkshopMods/Old and newName New the target is .../WorkshopMods/New. An existing target,
    /// or an exception during the move, ends in a popup whose first button reopens the rename
    /// dialog.
    /// </summary>
    public void RenameMod(string modPath, string newName)
    {
        if (CurrentMod != null)
        {
            CurrentPrefab = null;
        }

        string directory = Directory.GetParent(modPath)!.FullName;
        string oldName = Path.GetFileName(modPath);

        string oldPath = Path.Combine(directory, oldName);
        string newPath = Path.Combine(directory, newName);
        Debug.Log("<color=orange>Moving mod from " + oldPath + " to " + newPath + "</color>");
        try
        {
            if (Directory.Exists(newPath))
            {
                EditorPopupManager.AddPopup(new YesNoPopup("Error renaming mod",
                    $"A mod with the name '{newName}' already exists!",
                    new YesNoPopupEvent(
                        result =>
                        {
                            // Result 0 is the first button, Try again.
                            if (result == 0)
                            {
                                EditorPopupManager.AddPopup(new RenameModPopup("Rename Mod: " + oldName, modPath));
                            }
                        }), new []{"Try again", "Cancel"}));
            }
            else
            {

                Directory.Move(oldPath, newPath);
                // A loaded mod is renamed in memory only when it is the folder just moved;
                // otherwise the moved folder's own data is updated through RenameUnloadedMod. The
                // list of available mods is reread either way.
                if (CurrentMod != null && CurrentMod.GetModPath().Equals(Path.GetFullPath(oldPath)))
                {
                    CurrentMod.RenameMod(newName);
                }
                else
                {
                    PummelMod.RenameUnloadedMod(newPath, newName);
                }
                m_availableModManager.ReadListOfAvailableMods(ModFolder);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace + "\n" + e.InnerException);
            EditorPopupManager.AddPopup(new YesNoPopup("Error renaming mod", "Unable to rename mod. \nCheck that:\n  1. There is not already a mod with that name\n  2. The mod files and folder are not open in any other program",
                new YesNoPopupEvent(
                    result =>
                    {
                        if (result == 0)
                        {
                            EditorPopupManager.AddPopup(new RenameModPopup("Rename Mod: " + oldName, modPath));
                        }
                    }), new []{"Try again", "Cancel"}));
        }
    }

    /// <summary>
    /// Only loads a layout when ImGui has none yet: the bundled Default.ini on first launch, the
    /// last-used file after that. Saving straight afterwards makes sure the last-used file exists
    /// for the next launch.
    /// </summary>
    void InitImGuiLayout()
    {
        if (!ImGui.SettingsLoaded())
        {
            if (!File.Exists(m_imGuiLastUsedLayoutFilePath))
            {
                // Layout for first time editor launch
                ImGui.LoadIniSettingsFromDisk(m_imGuiDefaultLayoutFilePath);
            }
            else
            {
                // load user saved settings
                ImGui.LoadIniSettingsFromDisk(m_imGuiLastUsedLayoutFilePath);
            }
        }

        ImGui.SaveIniSettingsToDisk(m_imGuiLastUsedLayoutFilePath);
    }

    /// <summary>
    /// Returns at once so the caller can finish; the file is read by the coroutine below.
    /// </summary>
    public void LoadLayout(string path)    {        StartCoroutine(DelayedLoadLayout(path));    }
    IEnumerator DelayedLoadLayout(string path)
    {
        yield return null; // wait one frame so the popup can get removed first
        ImGui.LoadIniSettingsFromDisk(path);
    }

    /// <summary>
    /// Scene loads drive the editor state: the empty editor scene returns to editing and the play
    /// scene a mod type opens in OnEditorPlay (item, board, minigame) enters play mode.
    /// </summary>
    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "ModEditorEmptyScene")
        {
            SetEditorState(EditorState.Editing);
        }

        if (scene.name == "PirateMap_Scene" || scene.name == "WorkshopMap_Scene" || scene.name == "WorkshopMinigame_Scene")
        {
            SetEditorState(EditorState.PlayMode);
        }
    }

    /// <summary>
    /// Leaving the play session (the toolbar's stop) ends play mode.
    /// </summary>
    private void NetSystem_OnDisconnected(string reason)
    {
        if (m_curState == EditorState.PlayMode)
        {
            GameManager.disconnected = true;
            SetEditorState(EditorState.ExitingPlayMode);
        }
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass of the requested type is not found; returns
    /// the first match in m_widgets, or null.
    /// </summary>
    public EditorWidget GetWindow(Type windowType)
    {
        for (int i = 0; i < m_widgets.Count; i++)
        {
            if (m_widgets[i].GetType() == windowType)
            {
                return m_widgets[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Sets the title, switches to windowed mode, and maximises one frame later through the Win32
    /// wrapper.
    /// </summary>
    IEnumerator SetupWindow()
    {
        SetWindowText("ModEditor");
        Screen.fullScreenMode = FullScreenMode.Windowed;
        yield return null;
        Win32Wrapper.Instance.ShowWindow(ShowWindowCommand.SW_MAXIMIZE);
    }
    #endregion

    #region MonoBehaviours
    public void OnApplicationQuit()
    {
    }
    /// <summary>
    /// Unhooks the selection events and clears the mod, which closes it and saves any open prefab
    /// through the CurrentPrefab setter.
    /// </summary>
    public void OnDisable()
    {
        m_selectionManager.OnSelectObject -= RespondToObjectSelected;
        m_selectionManager.OnDeselectObject -= RespondToObjectDeselected;
        m_selectionManager.OnAttemptedToDeselectDirtyAsset -= RespondToDirtyAssetDeletionAttempt;
        SetCurrentMod(null);
    }

    /// <summary>
    /// The ImGui context is created before anything else touches ImGui, including the icon views
    /// made at the end. The editor, its cameras, roots, listener, post-process volume, gizmo
    /// manager and probe are kept across scene loads so they survive the scene changes of play
    /// mode; OnDestroy destroys them explicitly.
    /// </summary>
    public void Awake()
    {
        ImGui.CreateImGuiContext();
        m_instance = this;
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(m_sceneViewCamera.gameObject);
        DontDestroyOnLoad(m_playModeUICamera.gameObject);
        DontDestroyOnLoad(m_hierarchyRoot.gameObject);
        DontDestroyOnLoad(m_prefabsRoot.gameObject);
        DontDestroyOnLoad(m_audioListener.gameObject);
        DontDestroyOnLoad(m_postProcessVolume.gameObject);
        DontDestroyOnLoad(m_gizmoManager.gameObject);
        DontDestroyOnLoad(m_reflectionProbe.gameObject);
        m_folderIconPtr = ImGui.GetTextureShaderResourceView(FolderIcon.GetNativeTexturePtr(), true);
        m_shaderFolderIconPtr = ImGui.GetTextureShaderResourceView(ShaderFolderIcon.GetNativeTexturePtr(), true);
        m_propFolderIconPtr = ImGui.GetTextureShaderResourceView(PropFolderIcon.GetNativeTexturePtr(), true);
        m_materialFolderIconPtr = ImGui.GetTextureShaderResourceView(MaterialFolderIcon.GetNativeTexturePtr(), true);
        m_audioclipFolderIconPtr = ImGui.GetTextureShaderResourceView(AudioclipFolderIcon.GetNativeTexturePtr(), true);
        m_prefabFolderIconPtr = ImGui.GetTextureShaderResourceView(PrefabFolderIcon.GetNativeTexturePtr(), true);
        m_textureFolderIconPtr = ImGui.GetTextureShaderResourceView(TextureFolderIcon.GetNativeTexturePtr(), true);
    }

    /// <summary>
    /// Types are compared exactly and in this order; anything unmatched, subclasses included, gets
    /// the generic folder icon.
    /// </summary>
    public IntPtr GetFolderIconPtr(Type type)
    {
        if (type == typeof(Prop) || type == typeof(PummelProp)) return m_propFolderIconPtr;
        if (type == typeof(Texture2D) || type == typeof(PummelTexture)) return m_textureFolderIconPtr;
        if (type == typeof(PummelPrefab)) return m_prefabFolderIconPtr;
        if (type == typeof(AudioClip) || type == typeof(PummelAudioClip)) return m_audioclipFolderIconPtr;
        if (type == typeof(Material) || type == typeof(PummelMaterial)) return m_materialFolderIconPtr;
        if (type == typeof(Shader)) return m_shaderFolderIconPtr;
        return m_folderIconPtr;
    }
        
    void Start()
    {
        Init();
    }

    /// <summary>
    /// The end-of-frame loop is started by name, so StopCoroutine with the same name can stop it.
    /// </summary>
    public void OnEnable()
    {
        m_selectionManager.OnSelectObject += RespondToObjectSelected;
        m_selectionManager.OnDeselectObject += RespondToObjectDeselected;
        m_selectionManager.OnAttemptedToDeselectDirtyAsset += RespondToDirtyAssetDeletionAttempt;
        StartCoroutine("CallPluginAtEndOfFrames");
    }
    /// <summary>
    /// Renders the scene camera at 640x360 into Data/Preview.jpg inside the mod folder, overwriting
    /// any earlier preview, and destroys the temporary texture after writing.
    /// </summary>
    public void SavePreviewScreenshot()
    {
        Texture2D screenShotImage = TakeScreenshotTexture(m_sceneViewCamera, new Vector2Int(640, 360));
        File.WriteAllBytes(Path.Combine(CurrentMod.GetModPath(), "Data", "Preview.jpg"), screenShotImage.EncodeToJPG());
        Destroy(screenShotImage);
    }

    /// <summary>
    /// Renders one frame into a temporary target with a 24-bit depth buffer, reads it back through
    /// RenderTexture.active, then restores the camera's target and the previously active texture.
    /// The caller owns the returned texture and must destroy it.
    /// </summary>
    Texture2D TakeScreenshotTexture(Camera camera, Vector2Int resolution)
    {
        RenderTexture lastRenderTexture = camera.targetTexture;
        RenderTexture lastActiveRenderTexture = RenderTexture.active;
        RenderTexture renderTexture = new RenderTexture(resolution.x, resolution.y, 24, RenderTextureFormat.ARGB32);
        renderTexture.name = "ScreenshotRenderTexture";
        camera.targetTexture = renderTexture;
        RenderTexture.active = camera.targetTexture;
        camera.Render();
        Texture2D tex = new Texture2D(resolution.x, resolution.y, TextureFormat.RGB24, false);
        tex.name = "ModEditorScreenshot";
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        tex.Apply();
        RenderTexture.active = lastActiveRenderTexture;
        camera.targetTexture = lastRenderTexture;
        renderTexture.Release();
        Destroy(renderTexture);
        return tex;
    }

    public ModAsset GetAssetWithObject(object objectToFind)
    {
        return WorkshopController.Instance.GetAssetWithObject(objectToFind);
    }
    /// <summary>
    /// The shared asset list wins over the open mod's list when both hold the guid.
    /// </summary>
    public ModAsset GetAssetWithGuid(SerializableGuid a)
    {
        ModAsset asset = Assets.GetAssetWithGuid(a);
        if (asset == null && CurrentMod != null)
        {
            asset = CurrentMod.Assets.GetAssetWithGuid(a);
        }
        return asset;
    }
    /// <summary>
    /// Resolves a cached reference lazily: a non-null current value or an empty guid returns the
    /// current value untouched; otherwise the guid is looked up, and a miss is logged and yields
    /// null. A found object of another type makes the cast throw.
    /// </summary>
    public T GetWrappedAsset<T>(T curAsset, SerializableGuid guid) where T : UnityEngine.Object
    {
        if (curAsset == null && guid != SerializableGuid.Empty)
        {
            ModAsset assetWrapper = GetAssetWithGuid(guid);
            if (assetWrapper != null)
            {
                curAsset = (T)assetWrapper.unityObjectAddressable;
            }
            else
            {
                Debug.LogError("Couldn't find object with guid: " + (string) guid);
            }
        }

        return curAsset;
    }

    /// <summary>
    /// Returns the guid of newValue only when it is non-null, differs from curValue and is a
    /// registered asset; Empty therefore covers unchanged, cleared and unregistered values alike.
    /// </summary>
    public SerializableGuid SetWrappedAsset(UnityEngine.Object newValue, UnityEngine.Object curValue)
    {
        if (newValue != null && newValue != curValue)
        {
            ModAsset asset = GetAssetWithObject(newValue);
            if (asset != null)
            {
                return asset.guid;
            }
        }
        return SerializableGuid.Empty;
    }

    /// <summary>
    /// Clears the request first so only one capture starts per request, and hides grid and gizmo
    /// icons while capturing, restoring them at the end. In editing the scene camera renders into a
    /// 1920x1080 texture; in play mode every game camera is redirected there.
    /// </summary>
    IEnumerator TakePlayModeScreenshot()
    {
        m_willTakePlaymodeScreenshot = false;
        m_isTakingScreenShot = true;
        bool tempShowGizmoIcons = ShowGizmoIcons;
        bool tempShowGrid = ShowGrid;
        
        ShowGizmoIcons = false;
        ShowGrid = false;

        Camera screenshotCamera = State == EditorState.Editing ? m_sceneViewCamera : m_playModeUICamera;
        
        RenderTexture oldRenderTexture = screenshotCamera.targetTexture;
        RenderTexture screenshotRenderTexture = new RenderTexture(1920, 1080, 8){name = "ScreenShotRenderTex"};
        if (State == EditorState.Editing)
        {
            screenshotCamera.targetTexture = screenshotRenderTexture;
        }
        else
        {
            UpdateCameraRects(new Rect(Vector2.zero, Vector2.one), screenshotRenderTexture);
        }

        // Two end-of-frame waits let the cameras render at least one full frame into the new
        // target before it is read.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        // In play mode the UI camera's target was set to the screenshot texture by
        // UpdateCameraRects, so both states read the same texture.
        RenderTexture.active = screenshotCamera.targetTexture;
        Texture2D screenShotImage = new Texture2D(1920, 1080, TextureFormat.RGB24, false){name = "PlayModeScreenshot"};
        screenShotImage.ReadPixels(new Rect(0,0,1920,1080), 0, 0);
        screenShotImage.Apply();
        RenderTexture.active = oldRenderTexture;

        if (State == EditorState.Editing)
        {
            screenshotCamera.targetTexture = oldRenderTexture;
        }
        else
        {
            // Play-mode cameras go back to the scene view's content area and their previous
            // target.
            UpdateCameraRects(new Rect(m_sceneView.ContentRegionPos, m_sceneView.ContentRegionSize), oldRenderTexture);
        }

        screenshotRenderTexture.Release();
        byte[] bytes = screenShotImage.EncodeToJPG();
        int screenshotNumber = 0;
        string screenshotName;
        // Picks the first unused number: with Screenshot1.jpg and Screenshot2.jpg present, the
        // loop tests 1, 2 and 3 and writes Screenshot3.jpg.
        do
        {
            screenshotNumber++;
            screenshotName = Path.Combine(CurrentMod.FullTexturesFolder, string.Format("Screenshot{0}.jpg", screenshotNumber));
        }
        while (File.Exists(screenshotName));

        File.WriteAllBytes(screenshotName, bytes);
        List<ModAssetExternal> assetExternals = CurrentMod.AddAsset(screenshotName, "", false);
        // Listeners hear of the new asset only in play mode and only when exactly one asset was
        // added.
        if (State == EditorState.PlayMode && assetExternals != null && assetExternals.Count == 1)
        {
            OnAddAsset.Invoke(assetExternals[0]);
        }
        Destroy(screenShotImage);
        ShowGizmoIcons = tempShowGizmoIcons;
        ShowGrid = tempShowGrid;
        m_isTakingScreenShot = false;

    }

    /// <summary>
    /// Setting the elapsed time to a full interval makes the next attempt render at once, provided
    /// the previous render has finished.
    /// </summary>
    private void RenderReflectionProbe()
    {
        m_reflectionProbeTimeElapsed = m_reflectionProbeRenderInterval;
        TryRenderReflectionProbe();
    }
    /// <summary>
    /// Outside editing the probe is switched off once its last render is done. While editing it
    /// stays on and renders once per interval, never starting a new render before the last has
    /// finished: with a 1 s interval and frames adding 0.4 s, the third frame reaches 1.2 s,
    /// renders and carries 0.2 s over.
    /// </summary>
    private void TryRenderReflectionProbe()
    {
        if (m_curState != EditorState.Editing)
        {
            if (m_reflectionProbe.enabled)
            {
                if (m_lastReflectinProbeRenderID == int.MinValue || m_reflectionProbe.IsFinishedRendering(m_lastReflectinProbeRenderID))
                {
                    m_reflectionProbe.enabled = false;
                }
            }
        }
        else
        {
            //enable if not enabled (it should be enabled)
            if (!m_reflectionProbe.enabled)
            {
                m_reflectionProbe.enabled = true;
            }

            if (m_lastReflectinProbeRenderID == int.MinValue || m_reflectionProbe.IsFinishedRendering(m_lastReflectinProbeRenderID))
            {
                m_reflectionProbeTimeElapsed += Time.unscaledDeltaTime;
                if (m_reflectionProbeTimeElapsed >= m_reflectionProbeRenderInterval)
                {
                    m_reflectionProbeTimeElapsed -= m_reflectionProbeRenderInterval;
                    m_lastReflectinProbeRenderID = m_reflectionProbe.RenderProbe();
                }
            }
        }
    }

    /// <summary>
    /// Unless told to ignore unsaved changes, a dirty mod routes the exit through a confirmation
    /// popup.
    /// </summary>
    public void ExitModEditor(bool ignoreUnsavedChanges = false)
    {
        if (CurrentMod != null && IsModDirty && ignoreUnsavedChanges == false)
        {
            EditorPopupManager.AddPopup(new ModUnsavedChangesPopup(new UnsavedModChangesContinueEvent(RunExitModEditorLogic)));
        }
        else
        {
            RunExitModEditorLogic();
        }
    }

    /// <summary>
    /// Starts reinstalling queued mods on a separate thread, destroys the editor object so
    /// OnDestroy runs, clears preview renderer data and opens the main menu scene.
    /// </summary>
    public void RunExitModEditorLogic()
    {
        new Thread(() =>ReInstallUnloadedMods()).Start();
        Destroy(gameObject);
        PummelPreviewRenderer.ClearPreviewRendererData();
        GameManager.OpenScene("MainMenu");
    }

    /// <summary>
    /// Keeps each ID once.
    /// </summary>
    public void AddModToReinstallOnExit(ulong publishedFileID)
    {
        if (m_modsToReInstallOnExit.Contains(publishedFileID) == false)
        {
            m_modsToReInstallOnExit.Add(publishedFileID);
        }
    }

    private void ReInstallUnloadedMods()
    {
        foreach (var publishedID in m_modsToReInstallOnExit)
        {
            WorkshopUIController.Instance.ReinstallMod(publishedID);
        }
    }

    public void Update()
    {
        TryRenderReflectionProbe();
        // F10 only requests a screenshot; the capture starts from the end-of-frame loop.
        if (Input.GetKeyDown(KeyCode.F10) && CurrentMod != null)
        {
            m_willTakePlaymodeScreenshot = true;
        }
        if (leftControlDown && Input.GetKeyDown(KeyCode.Equals))
        {
            IncreaseUIZoom();
        }
        if (leftControlDown && Input.GetKeyDown(KeyCode.Minus))
        {
            DecreaseUIZoom();
        }
        // In play mode the whole editing branch is skipped: input flags, widgets, undo snapshots
        // and hotkeys freeze and only camera and canvas redirection runs. During a screenshot the
        // editing branch runs instead.
        if (m_curState == EditorState.PlayMode && !m_isTakingScreenShot)
        {
            UpdatePlayMode();
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                mouseButtonClicked[i] = Input.GetMouseButtonDown(i);
                mouseButtonDown[i] = Input.GetMouseButton(i);
                mouseButtonReleased[i] = Input.GetMouseButtonUp(i);
            }
            leftControlDown = Input.GetKey(KeyCode.LeftControl);
            leftShiftDown = Input.GetKey(KeyCode.LeftShift);
            upArrowDown = Input.GetKey(KeyCode.UpArrow);
            downArrowDown = Input.GetKey(KeyCode.DownArrow);
            deleteClicked = Input.GetKeyDown(KeyCode.Delete);
            spaceClicked = Input.GetKeyDown(KeyCode.Space);
            enterClicked = Input.GetKeyDown(KeyCode.Return);
            upArrowClicked = Input.GetKeyDown(KeyCode.UpArrow);
            downArrowClicked = Input.GetKeyDown(KeyCode.DownArrow);
            backSpaceClicked = Input.GetKeyDown(KeyCode.Backspace);

            if (CurrentMod != null && CurrentMod.IsLoaded)
            {
                // Called on every editing frame while the mod is loaded.
                CurrentMod.OnPostImport();
            }

            // Adds are applied before removals; since Remove drops the first match, a widget
            // queued for both in one frame ends up absent unless it was already in the list.
            for (int pendAddInd = 0; pendAddInd < m_pendAddWidg.Count; pendAddInd++)
            {
                m_widgets.Add(m_pendAddWidg[pendAddInd]);
            }

            for (int pendRemoveInd = 0; pendRemoveInd < m_pendRemoveWidg.Count; pendRemoveInd++)
            {
                m_widgets.Remove(m_pendRemoveWidg[pendRemoveInd]);
            }

            if (m_pendAddWidg.Count > 0)
            {
                m_pendAddWidg.Clear();
            }

            if (m_pendRemoveWidg.Count > 0)
            {
                m_pendRemoveWidg.Clear();
            }

            // The grid is drawn anew each frame while it is shown.
            if (m_showGrid)
            {
                Color32 gridPrimaryColor = new Color(1, 1, 1, 0.1f);
                Color32 gridBoldColor = new Color(1, 1, 1, 0.35f);
                DebugDraw.Instance.DrawGrid(100, 100f, gridPrimaryColor, gridBoldColor);
            }

            string debugTestLog = "";
            foreach (EditorWidget w in m_widgets)
            {
                debugTestLog += w.ToString() + " : ";
                w.Update();
            }

            // Snapping follows left Ctrl each frame.
            m_sceneView.UsingSnapIncrement = leftControlDown;

            if (m_showGizmoIcons)
            {
                ModEditorQuadGizmoManager.DrawEditorQuadGizmos(m_sceneViewCamera, gameObject);
            }
        
            EditorPopupManager.Update();

            // With one object selected, a snapshot waits until the left button is up and 0.1 s has
            // passed since the last undo event, while holding the button keeps pushing that time
            // forward, so a drag is recorded once after release. With none or several selected, a
            // snapshot is attempted on every frame the button is up.
            if (GetSelectionManager().GetSelectedObjectCount() == 1)
            {
                if (!Input.GetMouseButton(0))
                {
                    if (Time.time - GetUndoManager().lastUndoEventTime > 0.1f)
                    {
                        DoUndoSerialize();
                    }
                }
                else
                {
                    GetUndoManager().lastUndoEventTime = Time.time;
                }
            }
            else
            {
                if (!Input.GetMouseButton(0))
                {
                    DoUndoSerialize();
                }
            }

            // Escape offers to leave only when no popup is open and the editor is in Editing
            // state; the first button, Yes, runs ExitModEditor, which may ask again about unsaved
            // changes.
            if (Input.GetKeyDown(KeyCode.Escape) && EditorPopupManager.CurrentPopup == null && m_curState == EditorState.Editing)
            {
                EditorPopupManager.AddPopup(new YesNoPopup("\uf2f5 Exit Mod Editor", "Would you like to exit the mod editor and return to the main menu?",
                    new YesNoPopupEvent(
                        result =>
                        {
                            if (result == 0)
                            {
                                ExitModEditor();
                            }
                        }), new []{"Yes", "No"}));
            }

            // Ctrl+Z undoes in whichever history GetUndoManager returns for the current view.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Z))
            {
                GetUndoManager().Undo();
            }

            // Ctrl+S saves immediately and, as SaveCurrentMod always does, writes a new preview
            // image.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.S))
            {
                SaveCurrentMod();
            }
            
            // Editing hotkeys need focus on the scene view, hierarchy or toolbar, no right mouse
            // button held and an unfocused inspector; tool switching is further blocked while a
            // hierarchy rename or gizmo drag is in progress.
            if (m_sceneView.IsFocused || m_hierarchy.IsFocused || m_toolbarWidget.IsFocused == true)
            {
                if (!Input.GetMouseButton(1) && m_inspector.IsFocused == false)
                {
                    if (m_hierarchy.IsRenaming() == false && !ImGui.ImGuizmoIsUsing())
                    {
                        if (Input.GetKeyDown(KeyCode.Q))
                        {
                            CurGizmoOperation = ImGuizmoOperation.DRAG;
                        }

                        if (Input.GetKeyDown(KeyCode.W))
                        {
                            CurGizmoOperation = ImGuizmoOperation.TRANSLATE;
                        }

                        if (Input.GetKeyDown(KeyCode.E))
                        {
                            CurGizmoOperation = ImGuizmoOperation.ROTATE;
                        }

                        if (Input.GetKeyDown(KeyCode.R))
                        {
                            CurGizmoOperation = ImGuizmoOperation.SCALE;
                        }

                        // Z and X toggle only without left Ctrl, so Ctrl+Z undo and Ctrl+X do not
                        // also flip the pivot or transform mode.
                        if (Input.GetKeyDown(KeyCode.Z) && leftControlDown == false)
                        {
                            CurToolPosition = CurToolPosition == ToolPosition.PIVOT ? ToolPosition.CENTER : ToolPosition.PIVOT;
                        }

                        if (Input.GetKeyDown(KeyCode.X) && leftControlDown == false)
                        {
                            CurGizmoTransformMode = CurGizmoTransformMode == ImGuizmoMode.LOCAL ? ImGuizmoMode.WORLD : ImGuizmoMode.LOCAL;
                        }
                    }

                    // Arrow keys move the selection through the hierarchy as it appears on screen,
                    // starting from the last selected object and following the tree's expanded
                    // flags.
                    if (m_selectionManager.IsAnyObjectSelected() && m_hierarchy.IsFocused)
                    {
                        GameObject obj = m_selectionManager.GetLastSelected();

                        bool isEditingPrefab = m_currentPrefab != null;
                        int siblingIndex = obj.transform.GetSiblingIndex();

                        // True when the object sits under a parent other than the current root
                        // (scene root or open prefab object); only then may navigation climb to or
                        // past that parent.
                        bool parentIsConstrained = obj.transform.parent != null && obj.transform.parent != (!isEditingPrefab ? m_hierarchyRoot : m_currentPrefab.PrefabObject.transform);

                        // Fires once on press, then repeats while held once the hold exceeds
                        // minHoldTime, no faster than selectionInterval.
                        if (Input.GetKeyDown(KeyCode.UpArrow) ||
                            (Input.GetKey(KeyCode.UpArrow) && (Time.unscaledTime - upHeldTime > minHoldTime) && Time.unscaledTime - lastSelectionTime > selectionInterval))
                        {
                            lastSelectionTime = Time.unscaledTime;

                            if (Input.GetKeyDown(KeyCode.UpArrow))
                            {
                                upHeldTime = Time.unscaledTime;
                            }

                            // At the first child, Up moves to the parent unless the parent is the
                            // root, in which case nothing changes.
                            if (siblingIndex == 0)
                            {
                                if(parentIsConstrained)
                                {
                                    m_selectionManager.SetSelectedObject(obj.transform.parent.gameObject);
                                }
                            }
                            else
                            {
                                // An expanded previous sibling with children hands the selection
                                // to its last child, one level deep; otherwise the previous
                                // sibling itself is selected. The tree lookup needs an entry for
                                // that sibling in m_hierarchy.Transforms.
                                Transform prevSibling = obj.transform.parent.GetChild(siblingIndex - 1);
                                if (!ShouldHideChildGameObjects(prevSibling) && prevSibling.childCount > 0 && m_hierarchy.Transforms[prevSibling].m_treeState == true)
                                {
                                    m_selectionManager.SetSelectedObject(prevSibling.GetChild(prevSibling.childCount - 1).gameObject);
                                }
                                else
                                {
                                    m_selectionManager.SetSelectedObject(obj.transform.parent.GetChild(siblingIndex - 1).gameObject);
                                }
                            }
                        }

                        else if (Input.GetKeyDown(KeyCode.DownArrow) ||
                                 (Input.GetKey(KeyCode.DownArrow) && (Time.unscaledTime - downHeldTime > minHoldTime) && Time.unscaledTime - lastSelectionTime > selectionInterval))
                        {
                            lastSelectionTime = Time.unscaledTime;

                            if (Input.GetKeyDown(KeyCode.DownArrow))
                            {
                                downHeldTime = Time.unscaledTime;
                            }

                            // Down enters an expanded object's first child. Otherwise it moves to
                            // the next sibling, or from a last child to the parent's next sibling
                            // when the parent is not the root: with A expanded holding A1 and A2
                            // and followed by B, Down from A2 selects B. With no next item at
                            // either level it stays put.
                            if (!ShouldHideChildGameObjects(obj.transform) && obj.transform.childCount > 0 && m_hierarchy.Transforms[obj.transform].m_treeState == true)
                            {
                                m_selectionManager.SetSelectedObject(obj.transform.GetChild(0).gameObject);
                            }
                            else
                            {
                                if (siblingIndex == obj.transform.parent.childCount - 1)
                                {
                                    if(parentIsConstrained)
                                    {
                                        int parentSib = obj.transform.parent.GetSiblingIndex();
                                        if (parentSib < obj.transform.parent.parent.childCount - 1)
                                        {
                                            m_selectionManager.SetSelectedObject(obj.transform.parent.parent.GetChild(parentSib + 1).gameObject);
                                        }
                                    }
                                  
                                }
                                else
                                {
                                    m_selectionManager.SetSelectedObject(obj.transform.parent.GetChild(siblingIndex + 1).gameObject);
                                }
                            }
                        }
                    }

                    // Duplicate, Delete and Copy need a selection and no rename in progress; Paste
                    // only needs no rename, since it checks the copy buffer itself.
                    if (m_selectionManager.IsAnyObjectSelected() && m_hierarchy.IsRenaming() == false)
                    {
                        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.D))
                        {
                            Duplicate();
                        }
                        if (Input.GetKeyDown(KeyCode.Delete))
                        {
                            Delete();
                        }
                        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.C))
                        {
                            Copy();
                        }
                    }

                    if (m_hierarchy.IsRenaming() == false)
                    {
                        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.V))
                        {
                            Paste();
                        }
                    }
                }
            }

            // ImGui keyboard state is fed after all hotkey handling for this frame.
            PollKeyInput();
        }
    }

    /// <summary>
    /// The stack holds the state before each change: the first call pushes the current state, and
    /// later calls re-serialise and, when the state differs from the last snapshot, push that
    /// previous snapshot and build a new one from the current state.
    /// </summary>
    void DoUndoSerialize()
    {
        if (GetUndoManager().IsUndoStackEmpty())
        {
            GetUndoManager().lastGameobjectUndoEvent = GetUndoManager().GetCurUndoEvent();
            GetUndoManager().PushUndoEventToStack(GetUndoManager().lastGameobjectUndoEvent);
        }
        else
        {
            GetUndoManager().SerializeUndoEvent();

            if (!GetUndoManager().IsCurUndoEventEqual())
            {
                GetUndoManager().PushUndoEventToStack(GetUndoManager().lastGameobjectUndoEvent);
                GetUndoManager().lastGameobjectUndoEvent = GetUndoManager().BuildUndoEvent();
            }
        }
    }

    /// <summary>
    /// Each play frame points the game cameras at the scene view's render target and area, and
    /// moves every canvas except player name labels to screen-space-camera mode on the UI camera so
    /// the UI lands in the same view. Canvases are searched again each frame, so ones created
    /// during play are caught.
    /// </summary>
    void UpdatePlayMode()
    {
        UpdateCameraRects(new Rect(m_sceneView.ContentRegionPos, m_sceneView.ContentRegionSize), m_sceneView.CurRenderTarget);
        Canvas[] canvases = FindObjectsOfType<Canvas>();
        foreach (var canvas in canvases)
        {
            // Skip player name UIs
            if (canvas.TryGetComponent(out UIPlayerName UIPlayerName))
            {
                continue;
            }
            
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = m_playModeUICamera;
        }
    }

    /// <summary>
    /// Skips the editor's own cameras, cameras tagged ModEditorIgnoreCamera and disabled ones; the
    /// play-mode UI camera is updated last, whatever its state.
    /// </summary>
    void UpdateCameraRects(Rect rect, RenderTexture tex)
    {
        Camera[] cameras = Camera.allCameras;
        for (int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i] == m_sceneViewCamera || cameras[i] == m_playModeUICamera)
                continue;
            if (cameras[i].CompareTag("ModEditorIgnoreCamera"))
                continue;
            if (cameras[i].enabled == false)
                continue;
                
            cameras[i].rect = rect;
            cameras[i].targetTexture = tex;
        }

        m_playModeUICamera.rect = rect;
        m_playModeUICamera.targetTexture = tex;
    }

    /// <summary>
    /// Setting the current state again does nothing. The field is updated before the switch, so
    /// code reached from a case already sees the new state.
    /// </summary>
    public void SetEditorState(EditorState newState)
    {
        if (m_curState != newState)
        {
            m_curState = newState;
            switch (newState)
            {
                case EditorState.ExitingPlayMode:
                    // Opening the empty editor scene leads, through SceneManager_sceneLoaded, to
                    // the Editing state.
                    FocusSceneView();
                    GameManager.OpenScene("ModEditorEmptyScene");
                    // The published ID is read before the mod is removed from the controller; mods
                    // carrying 256, the value CreateNewMod gives template-based mods, are not
                    // queued for reinstall.
                    ulong pubID = CurrentMod.workshopItem.publishedFileId;
                    WorkshopController.Instance.RemoveMod(CurrentMod);
                    WorkshopController.Instance.UnprepareMods();
                    if (pubID != 256UL)
                    {
                        AddModToReinstallOnExit(pubID);
                    }
                break;
                case EditorState.Editing:
                    // Returning to Editing hides the play UI camera and restores the editor
                    // objects hidden on entry.
                    GameManager.disconnected = false;
                    m_playModeUICamera.enabled = false;
                    SetActive(true);
                break;
                case EditorState.EnteringPlayMode:
                    // An in-game test mod only resets the time scale here.
                    if (WorkshopController.CurrentActiveMod.loadType == ModLoadType.IngameTest)
                    {
                        Time.timeScale = 1;
                        break;
                    }
                
                    GameManager.partyGameMode = PartyGameMode.BoardGame;
                    if (CurrentMod.ModType == PummelModType.Minigame)
                    {
                        GameManager.CurMap = null;
                    }
                    CurrentMod.Save();
                    // Play starts only when no background load is running; if one is, the state
                    // stays EnteringPlayMode. A successful load opens the play scene through
                    // OnEditorPlay and hides the editor objects, and a failed one sets the state
                    // back to Editing directly, without running the Editing case.
                    if (WorkshopController.CurrentBackgroundLoadMod == null)
                    {
                        ModLoadResult result = WorkshopController.Instance.AddModInBackground(CurrentMod.GetModPath());
                        if (result == ModLoadResult.Success)
                        {
                            FocusSceneView();
                            CurrentMod.OnEditorPlay();
                            SetActive(false);
                        }
                        else
                        {
                            m_curState = EditorState.Editing;
                            ShowLoadFailedPopup(result, null);
                        }
                    }
                break;
                // Play mode shows the UI camera and sizes the scene view to the whole screen.
                case EditorState.PlayMode:
                    m_playModeUICamera.enabled = true;
                    m_sceneView.OnSizeChanged(new Vector2(Screen.width, Screen.height));
                    break;
            }
        }
    }

    public void TakeScreenGrab()
    {
        m_willTakePlaymodeScreenshot = true;
    }

    /// <summary>
    /// The title, icon glyph included, must match the scene view window's name exactly for the
    /// focus to land.
    /// </summary>
    public void FocusSceneView()
    {
        ImGui.SetWindowFocus("\uF030  Scene View");
    }

    public void FocusVisualScriptWindow()
    {
        ImGui.SetWindowFocus("\uF542  Visual Scripting");
    }
    /// <summary>
    /// Outlines the new selection and expands every ancestor known to the hierarchy tree so the
    /// selected row is visible.
    /// </summary>
    void RespondToObjectSelected(GameObject obj)
    {
        AddOutlineSource(obj);

        //expand all hierarchy parents
        Transform parent = obj.transform.parent;
        while (parent != null)
        {
            if (m_hierarchy.Transforms.ContainsKey(parent))
            {
                m_hierarchy.Transforms[parent].m_treeState = true;
            }

            parent = parent.parent;
        }
    }

    /// <summary>
    /// Removes and destroys every OutlineSource on the object and its children.
    /// </summary>
    void RespondToObjectDeselected(GameObject obj)
    {
        if (m_activeOutlines.Count == 0)
            return;
        OutlineSource[] sources = obj.GetComponentsInChildren<OutlineSource>();
        for (int i = 0; i < sources.Length; i++)
        {
            m_activeOutlines.Remove(sources[i]);
            Destroy(sources[i]);
        }
    }

    /// <summary>
    /// The popup's button index goes to UnappliedImportSettingsResult.
    /// </summary>
    void RespondToDirtyAssetDeletionAttempt()
    {
        EditorPopupManager.AddPopup(new YesNoPopup("Unapplied Import Settings", "Unapplied Import Settings '" + GetSelectionManager().GetSelectedAsset().name + "'",
            new YesNoPopupEvent(
                UnappliedImportSettingsResult),
            new [] { "Apply", "Revert", "Cancel" }));
    }

    /// <summary>
    /// Only acts when an asset is selected.
    /// </summary>
    public void DeleteSelectedAsset()
    {
        if (m_selectionManager.IsAnAssetSelected())
        {
            deleteTargetAsset = m_selectionManager.GetSelectedAsset();
            DeleteAsset(deleteTargetAsset);
        }
    }

    /// <summary>
    /// Only opens the confirmation; the removal happens in DeleteAssetResult if the user picks Yes.
    /// </summary>
    public void DeleteAsset(ModAssetExternal ad)
    {
        deleteTargetAsset = ad;
        string message = "Are you sure you want to permanently delete " + m_selectionManager.GetSelectedAsset().name + "?\n" +
                         "This action cannot be undone!";
        EditorPopupManager.AddPopup(new YesNoPopup("Delete Asset", message, new YesNoPopupEvent(DeleteAssetResult), new [] { "Yes", "Cancel" }));
    }

    /// <summary>
    /// Result 0 is Yes. An asset that is the open prefab is closed first so its object is saved and
    /// hidden before the asset is removed; exceptions are logged and swallowed.
    /// </summary>
    void DeleteAssetResult(int result)
    {
        if (result == 0)
        {
            try
            {
                if (deleteTargetAsset == CurrentPrefab)
                {
                    CurrentPrefab = null;
                }
                
                CurrentMod.RemoveAsset(deleteTargetAsset);

                if (m_selectionManager.IsSelected(deleteTargetAsset))
                {
                    m_selectionManager.DeselectSelectedAsset();
                }
            }
            catch (Exception e)
            {
                Debug.Log($"Exception Deleting Mod: {e.Message}");
                return;
            }
        }
    }

    #region User Actions
    /// <summary>
    /// Holds references to the live source objects, not clones; Paste instantiates them as they are
    /// at paste time and skips any destroyed since.
    /// </summary>
    GameObject[] copiedObjects;

    /// <summary>
    /// Parent chosen in DoGameObjectMenu and used by AddGameObject when no root is passed.
    /// </summary>
    private Transform creationRoot;


    /// <summary>
    /// Records the selection in its current order.
    /// </summary>
    public void Copy()
    {
        if (m_selectionManager.IsAnyObjectSelected())
        {
            List<GameObject> objs = new List<GameObject>();
            for (int i = 0; i < m_selectionManager.GetSelectedObjectCount(); i++)
            {
                objs.Add(m_selectionManager.GetSelectedObjectAtIndex(i));
            }
            copiedObjects = objs.ToArray();
        }
    }

    /// <summary>
    /// Each source is cloned under a parent picked from the selection: inside the last selected
    /// object if it has a ModPrefab, beside it otherwise, or under the current root when nothing is
    /// selected. All clones form one undo event and become the new selection.
    /// </summary>
    public void Paste()
    {
        if (copiedObjects != null && copiedObjects.Length > 0)
        {
            List<GameObject> duplicates = new List<GameObject>();

            for (var copyInd = 0; copyInd < copiedObjects.Length; copyInd++)
            {
                if (copiedObjects[copyInd] == null) continue;
                // Sources receive OnPreDuplicate and clones OnPostDuplicate, each broadcast
                // through the subtree with no receiver required.
                copiedObjects[copyInd].gameObject.BroadcastMessageExt("OnPreDuplicate", null, SendMessageOptions.DontRequireReceiver);

                Transform parent;
                if (m_selectionManager.IsAnyObjectSelected())
                {
                    ModPrefab prefab;
                    if (m_selectionManager.GetLastSelected().TryGetComponent(out prefab))
                    {
                        parent = m_selectionManager.GetLastSelected().transform;
                    }
                    else
                    {
                        parent = m_selectionManager.GetLastSelected().transform.parent;
                    }
                }
                else
                {
                    parent = m_currentPrefab == null ? m_hierarchyRoot : m_currentPrefab.PrefabObject.transform;
                }

                var duplicate = Instantiate(copiedObjects[copyInd], parent);
                // Keeps the source name instead of Unity's default name for a clone.
                duplicate.name = copiedObjects[copyInd].name;

                //remove outlinesources
                var outlines = duplicate.GetComponentsInChildren<OutlineSource>();
                // Clones of selected objects carry their selection outlines, which are stripped
                // here.
                foreach (var outline in outlines)
                {
                    Destroy(outline);
                }

                // Inside a prefab, nested prefab instance components are stripped from the clone
                // and their objects retagged Untagged.
                if (IsEditingPrefab)
                {
                    //remove prefab instance components
                    var objects = duplicate.GetComponentsInChildren<ModPrefabInstance>();
                    for (var objInd = 0; objInd < objects.Length; objInd++)
                    {
                        var modPfbInst = objects[objInd];
                        modPfbInst.gameObject.tag = "Untagged";
                        Destroy(modPfbInst);
                    }
                }

                duplicate.BroadcastMessageExt("OnPostDuplicate", null, SendMessageOptions.DontRequireReceiver);
                duplicates.Add(duplicate);
            }

            GetUndoManager().PushUndoEventToStack(new DuplicateGameObject(copiedObjects.ToArray(), duplicates.ToArray()));
            m_selectionManager.SetSelectedObjects(duplicates.ToArray());
            // Storing the current state as the last snapshot stops DoUndoSerialize from recording
            // the paste a second time.
            GetUndoManager().lastGameobjectUndoEvent = GetUndoManager().GetCurUndoEvent(); // no serialize needed
        }
    }

    /// <summary>
    /// Goes through Copy, so it replaces the copy buffer.
    /// </summary>
    public void Duplicate()
    {
        if (m_selectionManager.IsAnyObjectSelected())
        {
            Copy();
            Paste();
        }
    }

    /// <summary>
    /// Objects holding a ModPrefab are skipped. The rest are deselected first and recorded together
    /// as one DeleteGameObject undo event, with the snapshot refreshed so DoUndoSerialize does not
    /// record it again.
    /// </summary>
    public void Delete()
    {
        if (m_selectionManager.IsAnyObjectSelected())
        {
            List<GameObject> objectsToDelete = new List<GameObject>();
            for (int i = 0; i < m_selectionManager.GetSelectedObjectCount(); i++)
            {
                if (Deleteable(m_selectionManager.GetSelectedObjectAtIndex(i)))
                {
                    objectsToDelete.Add(m_selectionManager.GetSelectedObjectAtIndex(i));
                }
            }

            for (int index = 0; index < objectsToDelete.Count; index++)
            {
                m_selectionManager.DeselectObject(objectsToDelete[index]);
            }
            if (objectsToDelete.Count > 0)
            {
                GetUndoManager().PushUndoEventToStack(new DeleteGameObject(objectsToDelete.ToArray()));
                GetUndoManager().lastGameobjectUndoEvent = GetUndoManager().GetCurUndoEvent(); // no serialize needed
            }
        }
    }

    public bool CanDelete => m_selectionManager.IsAnyObjectSelected() && CurrentMod != null;

    public bool CanCopy => m_selectionManager.IsAnyObjectSelected() && CurrentMod != null;

    public bool CanPaste => copiedObjects != null && copiedObjects.Length > 0 && CurrentMod != null;

    public bool CanDuplicate => m_selectionManager.IsAnyObjectSelected() && CurrentMod != null;

    public bool CanRename => m_selectionManager.IsAnyObjectSelected() && CurrentMod != null;

    public bool CanUndo
    {
        get => GetUndoManager().CanUndo;
    }

    /// <summary>
    /// Objects with a ModPrefab component cannot be deleted through Delete.
    /// </summary>
    public bool Deleteable(GameObject g)
    {
        return g.GetComponent<ModPrefab>() == null;
    }

    #endregion
    /// <summary>
    /// Runs in both editing and play mode.
    /// </summary>
    public void LateUpdate()
    {
        foreach (EditorWidget w in m_widgets)
        {
            w.LateUpdate();
        }
    }

    /// <summary>
    /// Runs after rendering on every frame: draw ImGui, start a requested screenshot if a mod is
    /// open (dropping the request otherwise), then free queued texture views.
    /// </summary>
    IEnumerator CallPluginAtEndOfFrames()
    {
        while (true)
        {
            // Wait until all frame rendering is done
            yield return new WaitForEndOfFrame();
            Draw();
            if (m_willTakePlaymodeScreenshot)
            {
                if (CurrentMod == null)
                {
                    m_willTakePlaymodeScreenshot = false;
                }
                else
                {
                    StartCoroutine(TakePlayModeScreenshot());
                }
            }
            ReleaseAllTextureShaderResourceViews();
        }
    }

    //gets called after the cameras are done rendering
    public void Draw()
    {
        // Reset before any widget draws in this frame.
        ModEditorGui.CurItemIndex = 373289;
        ImGui.SetTimeFromUnity(Time.timeSinceLevelLoad);
        // The display size is the screen scaled to a 1080-line height and shrunk by zoom: at
        // 1920x1080 and 100 % it is 1920x1080 with framebuffer scale 1; at 150 % it is 960x540
        // with scale 2, so the UI looks twice as big; a 3840x2160 screen at 100 % gives 1920x1080
        // with scale 2.
        float ratio = 1080f / Screen.height;
        m_referenceResolution = (new Vector2(Screen.width, Screen.height) * ((200 - CurrentUIZoomPercent) / 100f)) * ratio;
        ImGuiDisplayInfo displayInfo = new ImGuiDisplayInfo();
        displayInfo.displaySize = m_referenceResolution;
        displayInfo.displayFramebufferScale = new Vector2(Screen.width, Screen.height) / m_referenceResolution;
        displayInfo.deltaTime = Time.unscaledDeltaTime;
        ImGui.SetDisplayInfo(displayInfo);

        ImGuiMouseInfo mouseInfo = new ImGuiMouseInfo();
        // The mouse position is mapped into display units, with Y flipped because Unity's screen
        // origin is bottom-left and ImGui's is top-left.
        mouseInfo.mousePos.x = (Input.mousePosition.x / Screen.width) * m_referenceResolution.x;
        mouseInfo.mousePos.y = m_referenceResolution.y - (Input.mousePosition.y / Screen.height) * m_referenceResolution.y;
        mouseInfo.leftDown = Input.GetMouseButton(0);
        mouseInfo.rightDown = Input.GetMouseButton(1);
        mouseInfo.middleDown = Input.GetMouseButton(2);
        // The scroll amount is doubled before it reaches ImGui.
        mouseInfo.mouseScrollDelta = Input.GetAxis("Mouse ScrollWheel") * 2f;
        ImGui.SetMouseInfo(mouseInfo);

        // The demo window is shown only inside the Unity editor.
        ImGui.SetShowDemoWindow(Application.isEditor);

        // Gizmo drawing gets the scene camera's matrices, with the projection converted to the
        // graphics API's convention.
        Matrix4x4 proj = GL.GetGPUProjectionMatrix(m_sceneViewCamera.projectionMatrix, false);
        Matrix4x4 view = m_sceneViewCamera.worldToCameraMatrix;

        Vector4 pos = m_sceneViewCamera.transform.position;
        Vector4 dir = m_sceneViewCamera.transform.forward;

        ImGui.SetViewMatrix(view);
        ImGui.SetProjectionMatrix(proj);

        // ImGui needs a positive delta time, so a frame with zero unscaled delta skips both the
        // new frame and the render event.
        if (Time.unscaledDeltaTime > float.Epsilon)
        {
            if (ImGui.NewFrame())
            {
                ImGui.SetCameraPlane(pos, dir);

                ImGui.ImGuizmoBeginFrame();

                ImGui.OnPreDraw();

                // Open widgets draw, popups draw over them, then every widget, open or not, gets
                // PostDraw before the frame is rendered.
                foreach (EditorWidget w in m_widgets)
                {
                    if (w.IsOpen)
                    {
                        w.Draw();
                    }
                }
                EditorPopupManager.Draw();

                ImGui.OnPostDraw();

                foreach (EditorWidget w in m_widgets)
                {
                    w.PostDraw();
                }

                ImGui.Render();
            }

            else
            {
                Debug.LogError("error new frame");
            }

            // The render event is issued even when NewFrame failed.
            GL.IssuePluginEvent(ImGui.GetRenderEventFunc(), (int)12345);
        }
    }

    /// <summary>
    /// Must list every key mapped in Init's SetKeyMap calls, since only these keys' states reach
    /// ImGui.
    /// </summary>
    private KeyCode[] InputKeys =
    {
        KeyCode.Tab, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.PageUp, KeyCode.PageDown, KeyCode.Home,
        KeyCode.End, KeyCode.Insert, KeyCode.Delete, KeyCode.Backspace, KeyCode.Space, KeyCode.Return, KeyCode.Escape, KeyCode.KeypadEnter,
        KeyCode.A, KeyCode.C, KeyCode.V, KeyCode.X, KeyCode.Y, KeyCode.Z, KeyCode.F, KeyCode.D
    };

    /// <summary>
    /// Typed characters go to ImGui except backspace, newline and carriage return, which ImGui
    /// receives as key states instead; modifiers come from the left-hand keys only.
    /// </summary>
    private void PollKeyInput()
    {
        string str = Input.inputString;
        for (int i = 0; i < str.Length; i++)
        {
            char c = str[i];
            if (c == '\b') continue;
            if (c == '\n') continue;
            if (c == '\r') continue;
            ImGui.AddInputCharacter(c);
        }

        foreach (KeyCode key in InputKeys)
        {
            ImGui.SetKeyDown((int)key, Input.GetKey(key));
        }

        ImGuiKeyModFlags flags = ImGuiKeyModFlags.None;
        if (Input.GetKey(KeyCode.LeftShift))
            flags |= ImGuiKeyModFlags.Shift;
        if (Input.GetKey(KeyCode.LeftControl))
            flags |= ImGuiKeyModFlags.Ctrl;
        if (Input.GetKey(KeyCode.LeftAlt))
            flags |= ImGuiKeyModFlags.Alt;

        ImGui.SetKeyModFlags(flags);
    }

    /// <summary>
    /// Shows the exception message when there is one, otherwise the result name, then walks the
    /// chain: each exception that still has an inner one is logged and replaced by that inner
    /// exception.
    /// </summary>
    public void ShowLoadFailedPopup(ModLoadResult result, Exception lastException)
    {
            string  message = lastException == null ? result.ToString() : lastException.Message;
            EditorPopupManager.AddPopup(new YesNoPopup("Load Failed", "Failed to load mod for editing.\n" + message, null, new[] { "Ok" }));
            var exception = lastException;
            while (exception != null && exception.InnerException != null)
            {
                Debug.LogError(result + "\n" + exception.Message + "\n" + exception.StackTrace);
                exception = exception.InnerException;
            }
    }
    
    public void ShowFailedToImportCustomAssetPopup(string filePath)
    {
        EditorPopupManager.AddPopup(
            new YesNoPopup(
                "Import Failed", 
                $"Failed to import custom asset ({filePath}).\n\n" +
                $"Make sure the asset has the correct file extension and is not another file type renamed with the wrong extension.\n" +
                $"(e.g. An .mp3 renamed to .wav will fail to import as it's still an .mp3).\n\n" +
                $"There may be more information in the Log window.", 
                null, 
                new[] { "Ok" }));
    }
    
    /// <summary>
    /// The menu item is always clickable but opens the file dialog only outside the three
    /// play-related states; the dialog starts in the mod folder with a comma-separated filter and
    /// the target asset folder.
    /// </summary>
    public void DrawAssetImportButton(string label, string filetype, string folderName)
    {
        bool stateIsValid = Instance.State != EditorState.PlayMode && Instance.State != EditorState.EnteringPlayMode && Instance.State != EditorState.ExitingPlayMode;
        if (ImGui.MenuItem(label))
        {
            if (stateIsValid)
            {
                ImGui.WindowsOpenFileDialog(filetype, Instance.CurrentMod.GetModPath(), folderName);
            }
        }
    }
    /// <summary>
    /// Import is disabled without an open mod; Show in Explorer uses the selected asset's file or
    /// the mod's assets folder; the remaining items are enabled only with a selected asset.
    /// </summary>
    public void DoAssetContextMenu()
    {
        bool selectedAsset = m_selectionManager.IsAnAssetSelected();
        
        if (ImGui.BeginMenu("\uF56F  Import Asset", Instance.CurrentMod != null))
        {
            DrawAssetImportButton("\uF03E  Texture", "png,jpg,jpeg,bmp", "Textures");
            DrawAssetImportButton("\uF6CF  Mesh", "obj", "Props");
            DrawAssetImportButton("\uF001  Audio", "wav,mp3,ogg", "Audio");
		
            ImGui.EndMenu();
        }

        ImGui.Separator();
        
        DoAssetCreateMenu();
        
        ImGui.Separator();
            
        if (ImGui.MenuItem("\uF07B  Show in Explorer")) OpenFileInExplorer(selectedAsset ? m_selectionManager.GetSelectedAsset().filePath : CurrentMod.FullAssetsFolder);
        if (ImGui.MenuItem("\uF1C9  Open", null, false, selectedAsset))
        {
            m_selectionManager.GetSelectedAsset().Open();
            GetWindow(typeof(HierarchyWidget))?.SetWindowFocus();
        }
        if (ImGui.MenuItem("\uF56F  Reimport", null, false, selectedAsset)) ReimportSelectedAsset();
        if (ImGui.MenuItem("\uF0C5  Duplicate", "CTRL+D", false, selectedAsset))
        {
            if (selectedAsset)
            {
                string filePath = m_selectionManager.GetSelectedAsset().filePath;
                CurrentMod.AddDuplicatedAsset(filePath);
            }
        }
        if (ImGui.MenuItem("\uF2ED  Delete", "DEL", false, selectedAsset)) DeleteAsset(m_selectionManager.GetSelectedAsset());
        if (ImGui.MenuItem("\uF31C  Rename", "F2", false, selectedAsset)) {m_fileBrowser.StartAssetRename(m_selectionManager.GetSelectedAsset());}
    }
    
    /// <summary>
    /// A created asset is selected and the file browser focused.
    /// </summary>
    public void DoAssetCreateMenu()
    {
        if (ImGui.BeginMenu("\uF15B  Create"))
        {
            if (ImGui.MenuItem("\uF111  Material"))
            {
                m_selectionManager.SelectAsset(CreateNewMaterial());
                GetWindow(typeof(FileBrowserWidget))?.SetWindowFocus(); //get the focus to the new asset
            }

            if (ImGui.MenuItem("\uF1B2  Prefab"))
            {
                m_selectionManager.SelectAsset(CreateNewPrefab());
                GetWindow(typeof(FileBrowserWidget))?.SetWindowFocus(); //get the focus to the new asset
            }
            
            ImGui.EndMenu();
        }
    }

    /// <summary>
    /// Passes the directory part of the path to explorer.exe: a file opens its containing folder,
    /// and a folder path without a trailing separator opens its parent.
    /// </summary>
    public static void OpenFileInExplorer(string filePath)
    {
        ProcessStartInfo startinfo = new ProcessStartInfo
        {
            Arguments = Path.GetDirectoryName(filePath),
            FileName = "explorer.exe"
        };
        Process.Start(startinfo);
    }

    /// <summary>
    /// Hands the path itself to explorer.exe.
    /// </summary>
    public static void OpenFile(string filePath)
    {
        ProcessStartInfo startinfo = new ProcessStartInfo
        {
            Arguments = filePath,
            FileName = "explorer.exe"
        };
        Process.Start(startinfo);
    }

    /// <summary>
    /// Without an argument the target is the open prefab's object or the scene root, and it becomes
    /// creationRoot. Creation is disabled under objects that hide their children, prefab instances
    /// cannot be created inside a prefab, and the minigame and board submenus follow the mod type,
    /// which needs an open mod.
    /// </summary>
    public void DoGameObjectMenu(GameObject selectedGameObject = null)
    {
        var isEditingPrefab = CurrentPrefab != null;
        selectedGameObject = selectedGameObject == null ? isEditingPrefab ? CurrentPrefab.PrefabObject : Root().gameObject : selectedGameObject;
        if (selectedGameObject == null)
            return;
        creationRoot = selectedGameObject.transform;
        bool canCreateNew = !ShouldHideChildGameObjects(creationRoot);

        if (ImGui.MenuItem("\uF1B2  Create Empty", "", false, canCreateNew)) AddGameObject(ObjectType.Empty, creationRoot);
        if (ImGui.MenuItem("\uF1B2  Prefab Instance", "", false, !isEditingPrefab && canCreateNew)) AddGameObject(ObjectType.NewPrefabInstance, creationRoot);
        ImGui.Separator();
        if (ImGui.BeginMenu("\uF1B2  3D Object"))
        {
            if (ImGui.MenuItem("\uF6D1  Cube", "", false, canCreateNew)) 
                AddGameObject(ObjectType.Cube, creationRoot);
            
            if (ImGui.MenuItem("\uF111  Sphere", "", false, canCreateNew)) 
                AddGameObject(ObjectType.Sphere, creationRoot);
            
            if (ImGui.MenuItem("\uF2FC  Plane", "", false, canCreateNew))
                AddGameObject(ObjectType.Plane, creationRoot);
            ImGui.Separator();
            if (ImGui.MenuItem("\uF1BB Prop", "", false, canCreateNew)) AddGameObject(ObjectType.Prop, creationRoot);
            ImGui.Separator();
            if (ImGui.MenuItem("\uF2DC Particle System", "", false, canCreateNew)) AddGameObject(ObjectType.ParticleSystem, creationRoot);
            if (ImGui.MenuItem("\uF893 Text", "", false, canCreateNew)) AddGameObject(ObjectType.Text, creationRoot);
            if (ImGui.MenuItem("\uF064 Line Renderer", "", false, canCreateNew)) AddGameObject(ObjectType.LineRenderer, creationRoot);

            ImGui.EndMenu();
        }
        if (CurrentMod.ModType == PummelModType.Minigame && ImGui.BeginMenu("\uF11B  Minigame Object"))
        {
            if (ImGui.MenuItem("\uF601 Player Spawn", "", false, canCreateNew)) 
                AddGameObject(ObjectType.PlayerSpawn, creationRoot);
            
            if (ImGui.MenuItem("\uF787 Item", "", false, canCreateNew)) 
                AddGameObject(ObjectType.Item, creationRoot);

            if (ImGui.MenuItem("\uF085 Trigger", "", false, canCreateNew)) 
                AddGameObject(ObjectType.Trigger, creationRoot);
                
            if (ImGui.MenuItem("\uF808 Logic", "", false, canCreateNew)) 
                AddGameObject(ObjectType.Logic, creationRoot);
            
            if (ImGui.MenuItem("\uF71C Weapon Source", "", false, canCreateNew)) 
                AddGameObject(ObjectType.FireWeapon, creationRoot);
            ImGui.EndMenu();
        }
        if (CurrentMod.ModType == PummelModType.Board && ImGui.BeginMenu("\uF867  Board Object"))
        {
            var boardNotBeingEdited = !isEditingPrefab && CurrentMod != null;
            // Board spaces can be added only in the scene, never inside a prefab.
            if (ImGui.MenuItem("\uF306  Board space", "", false, boardNotBeingEdited && canCreateNew))
            {
                AddGameObject(ObjectType.BoardSpace, creationRoot);
            }
            ImGui.EndMenu();
        }
        if (ImGui.BeginMenu("\uF0EB  Light"))
        {
            if (ImGui.MenuItem("\uF185  Directional Light", "", false, canCreateNew)) 
                AddGameObject(ObjectType.DirectionalLight, creationRoot);

            if (ImGui.MenuItem("\uF0EB  Point Light", "", false, canCreateNew)) 
                AddGameObject(ObjectType.PointLight, creationRoot);

            if (ImGui.MenuItem("\uF8B8  Spot Light", "", false, canCreateNew)) 
                AddGameObject(ObjectType.SpotLight, creationRoot);
            ImGui.EndMenu();
        }

        if (ImGui.BeginMenu("\uF028  Audio"))
        {
            if (ImGui.MenuItem("\uF028  Audio Source", "", false, canCreateNew)) 
                AddGameObject(ObjectType.AudioSource, creationRoot);
            
            ImGui.EndMenu();
        }
    }

    /// <summary>
    /// The name comes from the given transform, or falls back to Prefab_N. The file is created in
    /// the prefabs folder, registered with the mod, saved, and its object hidden until the prefab
    /// is opened for editing.
    /// </summary>
    public PummelPrefab CreateNewPrefab(ModTransform prefabTransform = null)
    {
        string defaultPrefabName = GetUniqueAssetName<PummelPrefab>(prefabTransform == null ? null : prefabTransform.name);
        string prefabPath = CurrentMod.FullPrefabsFolder + defaultPrefabName + ".pfab";

        System.IO.Directory.CreateDirectory(CurrentMod.FullPrefabsFolder);
        PummelPrefab newPrefab = new PummelPrefab(new FileInfo(prefabPath), prefabTransform);
        newPrefab.assetFolder = "/Prefabs/";
        newPrefab.AddTag("Prefabs");
        CurrentMod.AddAsset(newPrefab);
        ForceOpenCustomAssetBrowserFolder("Prefabs");
        newPrefab.Save();
        newPrefab.PrefabObject.SetActive(false);
        return newPrefab;
    }

    /// <summary>
    /// New materials use the shader the shared asset list holds under defaultShaderGuid; the folder
    /// is created if missing before the file is written.
    /// </summary>
    public PummelMaterial CreateNewMaterial()
    {
        string defaultMaterialName = GetUniqueAssetName<Material>(null);
        string materialPath = CurrentMod.FullMaterialsFolder + defaultMaterialName + ".pmat";

        System.IO.Directory.CreateDirectory(CurrentMod.FullMaterialsFolder);
        PummelMaterial ma = new PummelMaterial(new FileInfo(materialPath));
        ModAsset assetWrapper = WorkshopController.Instance.Assets.GetAssetWithGuid(defaultShaderGuid);
        ma.SetShader((Shader) assetWrapper.unityObjectAddressable);
        ma.assetFolder = "/Materials/";
        ma.AddTag("Materials");
        CurrentMod.AddAsset(ma);
        ForceOpenCustomAssetBrowserFolder("Materials");
        ma.Save();
        return ma;
    }

    public void ForceOpenCustomAssetBrowserFolder(string folderName)
    {
        m_fileBrowser.SetSelectedCustomFolder(folderName);
    }

    /// <summary>
    /// Unnamed scripts get Script_N names from GetUniqueAssetName.
    /// </summary>
    public PummelVisualScript CreateNewVisualScript(VisualScriptType type)
    {
        return CreateNewVisualScript(GetUniqueAssetName<PummelVisualScript>(), type);
    }

    /// <summary>
    /// The script is added to the mod's asset list directly and saved at once.
    /// </summary>
    public PummelVisualScript CreateNewVisualScript(string name, VisualScriptType type)
    {
        PummelVisualScript script = new PummelVisualScript(name, type);
        CurrentMod.Assets.AddAsset(script);
        script.Save();
        return script;
    }

    /// <summary>
    /// The new object gets a ModTransform and is parented under the creation root without keeping
    /// world position. Each type adds and sets up its component, then the hierarchy is focused and
    /// the object selected.
    /// </summary>
    public GameObject AddGameObject(ObjectType objectType, Transform creationRoot = null)
    {
        creationRoot = creationRoot != null ? creationRoot : this.creationRoot;
        GameObject newObject = new GameObject("GameObject", typeof(ModTransform));
        ModTransform transform = newObject.GetComponent<ModTransform>();
        transform.SetParent(creationRoot, false);

        switch (objectType)
        {
            // Counts siblings named GameObject or GameObject (…), the new object included: a lone
            // new object keeps GameObject, with GameObject already present the count is 2 and it
            // becomes GameObject (1), and with GameObject (1) also present it becomes GameObject
            // (2).
            case ObjectType.Empty:
                int duplicateCount = 0;
                for (int i = 0; i < newObject.transform.parent.childCount; i++)
                {
                    if (newObject.transform.parent.GetChild(i).gameObject.name == "GameObject" ||
                        (newObject.transform.parent.GetChild(i).gameObject.name.StartsWith("GameObject (") &&
                        newObject.transform.parent.GetChild(i).gameObject.name.EndsWith(")")))
                    {
                        duplicateCount++;
                    }
                }

                if (duplicateCount > 1)
                {
                    newObject.name = "GameObject (" + (duplicateCount - 1).ToString() + ")";
                }
                break;

            case ObjectType.Cube:
            case ObjectType.Sphere:
            case ObjectType.Plane:
            case ObjectType.Prop:
                newObject.name = "Prop";
                ModProp mp = newObject.AddComponent<ModProp>();
                // The three primitives take their prop from the shared asset list by guid; a plain
                // Prop starts empty.
                if (objectType != ObjectType.Prop)
                {
                    SerializableGuid guid = objectType == ObjectType.Sphere ? sphereGuid :
                        objectType == ObjectType.Cube ? cubeGuid : planeGuid;
                    ModAsset assetWrapper = WorkshopController.Instance.Assets.GetAssetWithGuid(guid);
                    mp.prop = (Prop) assetWrapper.unityObjectAddressable;
                }

                break;
            
            case ObjectType.Trigger:
                newObject.name = "Trigger";
                newObject.AddComponent<ModTrigger>().SetupComponents();

                break;

            case ObjectType.DirectionalLight:
            case ObjectType.PointLight:
            case ObjectType.SpotLight:
                ModLight ml = newObject.AddComponent<ModLight>();
                // The light kind and the object name both follow the menu choice.
                ml.type = objectType == ObjectType.PointLight ? InternalLight.Point :
                    objectType == ObjectType.DirectionalLight ? InternalLight.Directional : InternalLight.Spot;
                newObject.name = objectType == ObjectType.PointLight ? "PointLight" : objectType == ObjectType.DirectionalLight
                    ? "DirectionalLight"
                    : "SpotLight";

                break;

            case ObjectType.NewPrefabInstance:
                newObject.name = "PrefabInstance";
                newObject.AddComponent<ModPrefabInstance>();

                break;
            
            case ObjectType.Item:
                newObject.name = "Item";
                newObject.AddComponent<ModItem>();
                break;
           
            case ObjectType.BoardSpace:
                newObject.name = "BoardSpace";
                newObject.AddComponent<ModBoardSpace>();

                break;

            case ObjectType.ParticleSystem:
                ModParticleSystem mps = newObject.AddComponent<ModParticleSystem>();
                newObject.name = "ParticleSystem";
                mps.SetupComponents();

                break;
            

            case ObjectType.Text:
                ModText mt = newObject.AddComponent<ModText>();
                newObject.name = "WorldText";
                mt.SetupComponents();

                break;

            case ObjectType.AudioSource:
                ModAudioSource ma = newObject.AddComponent<ModAudioSource>();
                newObject.name = "AudioSource";
                ma.SetupComponents();

                break;

            case ObjectType.Logic:
                newObject.name = "Logic";
                newObject.AddComponent<ModLogic>().SetupComponents();

                break;

            case ObjectType.LineRenderer:
                newObject.name = "LineRenderer";
                newObject.AddComponent<ModLineRenderer>().SetupComponents();

                break;

            case ObjectType.FireWeapon:
                newObject.name = "WeaponSource";
                newObject.AddComponent<ModFireWeapon>().SetupComponents();
                break;

            case ObjectType.PlayerSpawn:
                newObject.name = "PlayerSpawn";
                newObject.AddComponent<ModPlayerSpawn>().SetupComponents();

                break;

            default:
                break;
        }

        GetWindow(typeof(HierarchyWidget))?.SetWindowFocus(); //get the focus to the hierarchy & handle drag movement on the next frame

        m_selectionManager.SetSelectedObject(newObject);

        return newObject;
    }

    /// <summary>
    /// Gives each transform in the subtree a ModTransform; without includeInactive, inactive
    /// children are skipped.
    /// </summary>
    public void AddTransforms(GameObject g)
    {
        Transform[] childrenAndSelf = g.GetComponentsInChildren<Transform>();
        foreach (Transform child in childrenAndSelf)
        {
            child.gameObject.GetOrAddComponent<ModTransform>();
        }
    }

    /// <summary>
    /// Exact, case-sensitive name match among the mod's prefabs.
    /// </summary>
    public bool PrefabNameExists(string name)
    {
        PummelPrefab[] prefabs = CurrentMod.Assets.GetAllAssetsOfType<PummelPrefab>();
        foreach (var prefab in prefabs)
        {
            if (prefab.name == name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tries up to 1024 names. With no prefix the type's base name is used and numbering starts at
    /// _0, so materials become Material_0, Material_1 and so on; with a prefix the bare prefix is
    /// tried first, then prefix_1. If all are taken, a random integer string is returned.
    /// </summary>
    public string GetUniqueAssetName<T>(string prefix = null)
    {
        ModAsset[] loadedAssets = CurrentMod.Assets.GetAllAssetsOfType<T>();
        for (int duplicateNumber = 0; duplicateNumber < 1024; duplicateNumber++)
        {
            bool exists = false;
            string numberToUse = duplicateNumber == 0 && prefix != null ? "" : $"_{duplicateNumber}";
            prefix = prefix ?? AssetFilePrefixes[typeof(T)];
            string nameToTest = prefix + numberToUse;

            for (int i = 0; i < loadedAssets.Length; i++)
            {
                if (loadedAssets[i].name == nameToTest)
                {
                    exists = true;
                }
            }

            if (!exists)
            {
                return nameToTest;
            }
        }

        return UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
    }

    /// <summary>
    /// Open popups are closed and the layout saved first, owned objects and textures are destroyed,
    /// queued views released, then the ImGui context destroyed last so releases still have a context.
    /// </summary>
    public void OnDestroy()
    {
        // Popups left open (e.g. the welcome screen's "Return to main menu") belong to this
        // editor; they are closed while the editor instance still exists for their Close.
        EditorPopupManager.CloseAllPopups();
        // The layout is saved while the ImGui context still exists.
        ImGui.SaveIniSettingsToDisk(m_imGuiLastUsedLayoutFilePath);
        if (m_playModeUICamera != null)
        {
            Destroy(m_playModeUICamera.gameObject);
        }

        if (m_sceneViewCamera != null)
        {
            Destroy(m_sceneViewCamera.gameObject);
        }

        if (m_hierarchyRoot != null)
        {
            Destroy(m_hierarchyRoot.gameObject);
        }

        if (m_prefabsRoot != null)
        {
            Destroy(m_prefabsRoot.gameObject);
        }

        if (m_audioListener != null)
        {
            Destroy(m_audioListener.gameObject);
        }

        if (m_postProcessVolume != null)
        {
            Destroy(m_postProcessVolume.gameObject);
        }

        if (m_gizmoManager != null)
        {
            Destroy(m_gizmoManager.gameObject);
        }

        if (m_reflectionProbe != null)
        {
            Destroy(m_reflectionProbe.gameObject);
        }

        DebugDraw.Instance.Clear();
        m_instance = null;
        m_sceneView.OnDestroy();

        // Destroy is deferred, so the volume is still readable here even though its object was
        // queued for destruction above.
        if (m_postProcessVolume.sharedProfile != null)
        {
            Destroy(m_postProcessVolume.sharedProfile);
        }
        
        ModBehaviourMonitor.Instance.active = false;
        
        // Views are queued here and released below, before the context is destroyed.
        DelayedReleaseTextureShaderResourceView(m_folderIconPtr);
        for (int i = 0; i < Assets.atlasPtrs.Length; i++)
        {
            DelayedReleaseTextureShaderResourceView(Assets.atlasPtrs[i]);
        }

        // Closing the mod through SetCurrentMod also saves and hides an open prefab.
        if (m_currentMod != null)
        {
            SetCurrentMod(null);
        }

        ReleaseAllTextureShaderResourceViews();
        
        ImGui.DestroyImGuiContext();

        // Resets the window title.
        SetWindowText("Pummel Party");

        Destroy(EditorUndo.DeletedRoot);

        // The handlers subscribed in Init are removed so the static events no longer reference
        // this editor.
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
        WELLAVIO.Net.NetSystem.OnDisconnected -= NetSystem_OnDisconnected;

        // Graphics quality is reapplied from the game's settings.
        Settings.SetGraphicsQualitySettings();
    }

    /// <summary>
    /// Releases every queued ImGui view, then releases render textures and destroys the queued
    /// textures, clearing both queues.
    /// </summary>
    private void ReleaseAllTextureShaderResourceViews()
    {
        foreach (var texturePtr in m_texturePtrsToRelease)
        {
            ImGui.ReleaseTextureShaderResourceView(texturePtr);
        }

        m_texturePtrsToRelease.Clear();

        foreach (var texture in m_texturesToRelease)
        {
            if (texture is RenderTexture)
            {
                ((RenderTexture)texture).Release();
            }
            Destroy(texture);
        }
        
        m_texturesToRelease.Clear();
    }



    public void SetWindowText(string text)
    {
        Win32Wrapper.Instance.SetWindowText(text);
    }
    #endregion

    /// <summary>
    /// Requires an open mod; a mod type with no matching case returns false.
    /// </summary>
    public static bool CanUseItem(PummelModTypeFlags modTypes)
    {

        switch (Instance.CurrentMod.ModType)
        {
            case PummelModType.BoardSpace:
                {
                    return modTypes.HasFlag(PummelModTypeFlags.BoardSpace);
                }
            case PummelModType.Item:
                {
                    return modTypes.HasFlag(PummelModTypeFlags.Item);
                }
            case PummelModType.Board:
                {
                    return modTypes.HasFlag(PummelModTypeFlags.Map);
                }
            case PummelModType.Minigame:
                return modTypes.HasFlag(PummelModTypeFlags.Minigame);
            default:
                return false;
        }
    }

    /// <summary>
    /// Icon glyph strings per mod type, with an empty string for other types.
    /// </summary>
    public static string GetModPrefix(PummelModType type)
    {
        switch (type)
        {
            case PummelModType.Item:
                return "\uf723";
            case PummelModType.Board:
                return "\uf867";
            case PummelModType.Minigame:
                return "\uF11B";
            case PummelModType.BoardSpace:
                return "\uF312";
            default:
                return "";
        }
    }
    public static Color GetModPrefixColor(PummelModType type)
    {
        switch (type)
        {
            case PummelModType.Item:
                return Color.white;
            case PummelModType.Board:
                return Green;
            case PummelModType.Minigame:
                return Blue;
            case PummelModType.BoardSpace:
                return Color.white;
            default:
                return Color.white;
        }
    }

    public static Color32 GetColor(ComponentIconColor color)
    {
        switch (color)
        {
            case ComponentIconColor.White:
                return Color.white;
            case ComponentIconColor.Blue:
                return Blue;
            case ComponentIconColor.Green:
                return Green;
            case ComponentIconColor.Orange:
                return Orange;
            case ComponentIconColor.Yellow:
                return Yellow;
            case ComponentIconColor.Purple:
                return Purple;
            case ComponentIconColor.Cyan:
                return Cyan;
            case ComponentIconColor.Red:
                return Red;
            case ComponentIconColor.Red2:
                return Red2;
            default:
                return Color.white;
        }
    }
    
    /// <summary>
    /// Filled by Init from the ImGui style; before that the getter supplies white.
    /// </summary>
    private static string m_textDefaultColorString;
    public static string TextDefaultColorString
    {
        get
        {
            if (m_textDefaultColorString == null)
            {
                m_textDefaultColorString = Color.white.ToImGuiStringRGBA();
            }
            
            return m_textDefaultColorString;
        }
    }
    
    /// <summary>
    /// Calls are dropped, arguments included, unless DEBUG_LOG_MOD is defined where the call is
    /// made.
    /// </summary>
    [Conditional("DEBUG_LOG_MOD")]
    public static void Log(string message)
    {
        Debug.Log(message);
    }
    
    /// <summary>
    /// One shared 512x512 half-float target with a 24-bit depth buffer and 10 mip levels, the full
    /// chain from 512 down to 1; being static, it outlives any single editor and is created on
    /// first request.
    /// </summary>
    private static RenderTexture m_modSceneProbeTexture = null;
    public static RenderTexture GetOrCreateModSceneProbeTexture()
    {
        if (m_modSceneProbeTexture == null)
        {
            m_modSceneProbeTexture = new RenderTexture(
                512, 512, 
                GraphicsFormat.R16G16B16A16_SFloat, 
                GraphicsFormat.D24_UNorm, 
                10);
            m_modSceneProbeTexture.name = "ModScenePersistentProbeTexture";
        }

        return m_modSceneProbeTexture;
    }
}
