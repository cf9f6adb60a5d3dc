using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Handles camera behaviour.
/// </summary>
[DisallowMultipleComponent]
[ModSerialized(typeof(Camera), "Camera", "\uF8A9", true, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Camera", PummelModTypeFlags.All, addable = false)]
[ModCustomGizmo(typeof(ModCameraGizmo), false, false)]
[ModQuadGizmo(99)]
public class ModCamera : ModBehaviour
{
    private Camera m_camera 
    { 
        set { this.Component = value; } 
        get { return (Camera)this.Component; } 
    }
    public Camera GetCam()
    {
        return m_camera;
    }

    protected override void Awake()
    {
        // Set up in Awake so m_camera exists before any property or OnDestroy uses it.
        SetupComponents();
        base.Awake();
    }

    /// <summary>
    /// A call received by an object after being duplicated. Resets up the needed components.
    /// </summary>
    private void OnPostDuplicate()
    {
        SetupComponents();
    }

    public override void SetupComponents()
    {
        // In the editor the camera is added disabled, so it does not render in place of the editor
        // view.
        m_camera = gameObject.GetOrAddBehaviour<Camera>(GetIndex, WorkshopController.CurrentActiveMod.IsEditor || !enabled);
        if (!WorkshopController.CurrentActiveMod.IsEditor)
        {
            // Post processing and the MainCamera tag are only applied outside the editor, so an
            // editor camera never becomes Camera.main.
            PostProcessLayer layer = gameObject.GetOrAddComponent<PostProcessLayer>(0);
            // Volumes are only picked up on the "PostProcessingLayer" layer.
            layer.volumeLayer.value = LayerMask.GetMask(new string[] { "PostProcessingLayer" });
            layer.Init(GameManager.PPResources);
            layer.InitBundles();
            gameObject.GetOrAddComponent(typeof(PostEffectsSettings), 0);
            tag = "MainCamera";
        }
        base.SetupComponents(ModClickableColliderType.Sphere);
    }

    /// <summary>
    /// Called when the behaviour is destroyed. Cleans the camera up from the decal system.
    /// </summary>
    public override void OnDestroy()
    {
        // Removes the camera from the decal system before the base teardown runs.
        LlockhamIndustries.Decals.DynamicDecals.System.CleanCamera(m_camera);
        base.OnDestroy();
    }

    /// <summary>
    /// How the background of the scene will be cleared.
    /// </summary>
    public CameraClearFlags ClearFlags
    {
        get => m_camera.clearFlags;
        set => m_camera.clearFlags = value;
    }

    /// <summary>
    /// What color the camera will clear the scene to when no skybox is available.
    /// </summary>
    public Color BackgroundColor
    {
        get => m_camera.backgroundColor;
        set => m_camera.backgroundColor = value;
    }

    /// <summary>
    /// This is used to render parts of the scene selectively.
    /// </summary>
    public LayerMask CullingMask
    {
        get => m_camera.cullingMask;
        set => m_camera.cullingMask = value;
    }

    /// <summary>
    /// True if this camera renders everything in the scene uniformly, without any sense of distance. False if this camera renders objects in perspective.
    /// </summary>
    public bool Orthographic
    {
        get => m_camera.orthographic;
        set => m_camera.orthographic = value;
    }

    /// <summary>
    /// The camera's view angle measured in degrees along the local Y axis. The axis depends on the camera's Camera.usePhysicalProperties setting.
    /// </summary>
    public float FieldOfView
    {
        get => m_camera.fieldOfView;
        set => m_camera.fieldOfView = value;
    }


    /// <summary>
    /// The closest point relative to the camera that drawing will occur.
    /// </summary>
    public float NearClipPlane
    {
        get => m_camera.nearClipPlane;
        set => m_camera.nearClipPlane = value;
    }


    /// <summary>
    /// The farthest point relative to the camera that drawing will occur.
    /// </summary>
    public float FarClipPlane
    {
        get => m_camera.farClipPlane;
        set => m_camera.farClipPlane = value;
    }

    /// <summary>
    /// Where on the screen is the camera rendered in normalized coordinates.
    /// </summary>
    public Rect Rect
    {
        get => m_camera.rect;
        set => m_camera.rect = value;
    }

    /// <summary>
    /// Camera's depth in the camera rendering order. 
    /// </summary>
    public float Depth
    {
        get => m_camera.depth;
        set => m_camera.depth = value;
    }
}
