/*
 * Wraps a SkinnedMeshRenderer for mods, forwarding its mesh, bones, materials and shadow settings.
 * In editor mode it also keeps a MeshCollider on the object, and Update copies the renderer's mesh
 * into that collider. SetState switches the renderer, that collider and any OutlineSource on or
 * off together.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ModSerialized(typeof(SkinnedMeshRenderer), "Skinned Mesh Renderer", "\uF15C", false, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Default", PummelModTypeFlags.All, true)]
[DisallowMultipleComponent]
public class ModSkinnedMeshRenderer : ModBehaviour
{
    private SkinnedMeshRenderer m_skinnedMeshRenderer { get { return (SkinnedMeshRenderer)Component; } set { Component = value; } }

    private void OnPostDuplicate()
    {
        SetupComponents();
    }

    public override void SetupComponents()
    {
        // The renderer is requested at index 0 with the negation of this component's enabled flag,
        // and SetState(enabled) then applies that flag to everything it controls.
        m_skinnedMeshRenderer = gameObject.GetOrAddRenderer<SkinnedMeshRenderer>(0, !enabled);
        if (WorkshopController.CurrentActiveMod.IsEditor)
            m_clickableCollider = gameObject.GetOrAddCollider<MeshCollider>();
        SetState(enabled);
    }

    public void Update() // Kind of stupid that we use update to check this, but, no way to do this in physics update or fixed or enabled update.
    {
        // Comparing before assigning means the collider's mesh is reassigned only on frames where
        // the renderer's mesh differs, for example right after the mesh property is set.
        if (WorkshopController.CurrentActiveMod.IsEditor && m_skinnedMeshRenderer.sharedMesh != (m_clickableCollider as MeshCollider).sharedMesh)
        {
            (m_clickableCollider as MeshCollider).sharedMesh = m_skinnedMeshRenderer.sharedMesh;
        }
    }

    protected override void SetState(bool state)
    {
        base.SetState(state);
        m_skinnedMeshRenderer.enabled = state;


        // The collider is only added in editor mode, so outside it only the renderer and outline
        // follow the state.
        if (WorkshopController.CurrentActiveMod.IsEditor)
            m_clickableCollider.enabled = state;
                

        // OutlineSource is optional; when present it follows the same enabled state as the
        // renderer.
        var o = gameObject.GetComponent<OutlineSource>();

        if (o != null)
        {
            o.enabled = state;
        }
    }

    public Transform[] bones
    {
        get => m_skinnedMeshRenderer.bones;
        set => m_skinnedMeshRenderer.bones = value;
    }

    public SkinQuality skinQuality
    {
        get => m_skinnedMeshRenderer.quality;
        set => m_skinnedMeshRenderer.quality = value;
    }

    public bool updateWhenOffscreen
    {
        get => m_skinnedMeshRenderer.updateWhenOffscreen;
        set => m_skinnedMeshRenderer.updateWhenOffscreen = value;
    }

    public Mesh mesh
    {
        get => m_skinnedMeshRenderer.sharedMesh;
        set => m_skinnedMeshRenderer.sharedMesh = value;
    }

    public Transform rootBone
    {
        get => m_skinnedMeshRenderer.rootBone;
        set => m_skinnedMeshRenderer.rootBone = value;
    }

    private Material[] tempMats = null;
    public Material[] materials
    {
        // The first read caches the renderer's shared materials in tempMats, and later reads
        // return that cached array, so a change made directly on the renderer is not seen here.
        // The setter updates both.
        get => tempMats != null ? tempMats : tempMats = m_skinnedMeshRenderer.sharedMaterials;
        set => m_skinnedMeshRenderer.sharedMaterials = tempMats = value;
    }

    public ShadowCastingMode shadowQuality
    {
        get => m_skinnedMeshRenderer.shadowCastingMode;
        set => m_skinnedMeshRenderer.shadowCastingMode = value;
    }

    public bool receiveShadows
    {
        get => m_skinnedMeshRenderer.receiveShadows;
        set => m_skinnedMeshRenderer.receiveShadows = value;
    }
}
