/*
 * Holds meshes and materials for drawing gizmos and exposes them through a static Instance. Awake
 * publishes the instance and Start fills the fields, mostly by blocking on Addressables loads with
 * WaitForCompletion and partly from Unity's built-in meshes, so code that reads the fields before
 * Start has run sees null. OnDestroy clears Instance.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

public class StaticGizmoReferences : MonoBehaviour
{
    /// <summary>
    /// These fields are hidden in the Inspector because Start assigns every one of them at runtime.
    /// </summary>
    [HideInInspector] public Mesh GizmoSphereMesh;
    [HideInInspector] public Mesh GizmoCubeMesh;
    [HideInInspector] public Mesh GizmoArrowMesh;
    [HideInInspector] public Mesh GizmoQuad;
    [HideInInspector] public Mesh GizmoBoardSpaceMesh;
    [HideInInspector] public Mesh GizmoChestMesh;
    [HideInInspector] public Mesh GizmoPlayerMesh;
    [HideInInspector] public Mesh GizmoSmoothSphereMesh;
    [HideInInspector] public Mesh GizmoUncappedCylinder;
    [HideInInspector] public Mesh GizmoHemiSphere;
    [HideInInspector] public Mesh GizmoItemMesh;
    [HideInInspector] public Mesh GizmoPinMesh;
    [HideInInspector] public Material StandardMat;
    [HideInInspector] public Material TriggerMat;
    [HideInInspector] public Material TeleportTransitionMat;
    [HideInInspector] public Material JumpTransitionMat;

    public static StaticGizmoReferences Instance { get; set; }

    void Awake()
    {
        // If several instances wake, the last one to run Awake is the one exposed.
        Instance = this;
    }

    void Start()
    {
        LoadGizmoMeshes();
        LoadGizmoMaterials();
    }

    void LoadGizmoMeshes()
    {
        // Each Addressables call waits for its load to finish, so Start stalls until all of them
        // complete.
        GizmoSphereMesh = Addressables.LoadAssetAsync<Mesh>("LowPolySphereGizmo").WaitForCompletion();
        // Cube, Quad and Sphere come from Unity's built-in resources instead of Addressables.
        GizmoCubeMesh = Resources.GetBuiltinResource<Mesh>("Cube.fbx");
        GizmoArrowMesh = Addressables.LoadAssetAsync<Mesh>("Assets/PolygonIcons/Models/SM_Icon_Arrow_03.fbx").WaitForCompletion();
        GizmoQuad = Resources.GetBuiltinResource<Mesh>("Quad.fbx");
        GizmoBoardSpaceMesh = Addressables.LoadAssetAsync<Mesh>("Assets/Meshes/SpaceMeshes/BoardEventSpace.blend").WaitForCompletion();
        GizmoChestMesh = Addressables.LoadAssetAsync<Mesh>("ChestGizmo").WaitForCompletion();
        GizmoPlayerMesh = Addressables.LoadAssetAsync<Mesh>("CharacterBase_Static").WaitForCompletion();
        GizmoSmoothSphereMesh = Resources.GetBuiltinResource<Mesh>("Sphere.fbx");
        GizmoUncappedCylinder = Addressables.LoadAssetAsync<Mesh>("UncappedCylinder").WaitForCompletion();
        GizmoHemiSphere = Addressables.LoadAssetAsync<Mesh>("Hemisphere").WaitForCompletion();
        GizmoItemMesh = Addressables.LoadAssetAsync<Mesh>("Assets/PolygonIcons/Models/SM_Icon_Food_Carrot_01.fbx").WaitForCompletion();
        GizmoPinMesh = Addressables.LoadAssetAsync<Mesh>("Assets/PolygonPrototype/Models/SM_Icon_Pin_01.fbx").WaitForCompletion();
    }

    void LoadGizmoMaterials()
    {
        // Materials load after the meshes, again one blocking request at a time.
        StandardMat = Addressables.LoadAssetAsync<Material>("ModSystem/Materials/GizmoNormal").WaitForCompletion();
        TriggerMat = Addressables.LoadAssetAsync<Material>("ModSystem/Materials/ModTriggerMat").WaitForCompletion();
        TeleportTransitionMat = Addressables.LoadAssetAsync<Material>("ModSystem/Materials/TeleportTransitionGizmo").WaitForCompletion();
        JumpTransitionMat = Addressables.LoadAssetAsync<Material>("ModSystem/Materials/JumpTransitionGizmo").WaitForCompletion();
    }

    void OnDestroy()
    {
        // Clears the static reference so it does not point at a destroyed component.
        Instance = null;
    }
}
