using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// The prefabs that the game's code loads by Addressables key, built in code because the engine's
/// prefab files are not here. Effects and other art are blank objects.
/// </summary>
public static partial class Prefabs
{
    private static readonly string[] BlankPrefabKeys =
    {
        "Effects/MOD_FX_WoodExplosion",
        "Effects/MOD_FX_Blood",
        "Effects/MOD_FX_Explosion",
        "Effects/MOD_FX_Confetti",
        "Effects/MOD_FX_Sparkles",
        "Weapon/FX_Hitscan_Impact_Generic",
        "Weapon/FX_Mod_BeamHit",
    };

    /// <summary>
    /// Prefabs whose meshes the editor's gizmos draw: a blank mesh.
    /// </summary>
    private static readonly string[] MeshPrefabKeys =
    {
        "ModItemDefaultPrefab",
        "ModPrefabDefaultGizmo",
    };

    public static void Register()
    {
        RegisterBoard();
        RegisterMinigames();
        RegisterMenus();
        foreach (string key in BlankPrefabKeys)
        {
            Runtime.RegisterAsset(key, new GameObject(key.Substring(key.LastIndexOf('/') + 1)));
        }
        foreach (string key in MeshPrefabKeys)
        {
            GameObject prefab = new GameObject(key, typeof(MeshFilter), typeof(MeshRenderer));
            prefab.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = key };
            Runtime.RegisterAsset(key, prefab);
        }
        // The camera the editor renders its asset previews with.
        GameObject previewCamera = new GameObject("PreviewRenderCamera", typeof(Camera));
        PreviewRendererCam previewRendererCam = previewCamera.AddComponent<PreviewRendererCam>();
        previewRendererCam.cam = previewCamera.GetComponent<Camera>();
        previewRendererCam.textureTemplate = new RenderTexture(256, 256, 24);
        Runtime.RegisterAsset("PreviewRenderCamera", previewCamera);
        Runtime.RegisterAsset("AutomatedTestSystem_Obj", new GameObject("AutomatedTestSystem", typeof(AutomatedTestSystem)));
    }
}
