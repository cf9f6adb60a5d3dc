/*
 * Manages a MeshCollider whose shape comes from a Prop's mesh, optionally linked to a
 * ModMeshRenderer on the same object. Setup creates the collider once, keeps it in a serialized
 * field and then tries to link. Linking points this collider at the renderer and assigns a new
 * instance of the renderer's mesh value. The mesh property is the only path here that pushes a
 * Prop's mesh into the collider.
 */
using UnityEngine;

[ModWikiPageURL("https://workshop.gamemods.example/wiki/Mesh_Collider_Component")]
[ModSerialized(typeof(MeshCollider), "Mesh Collider", "\uF00A", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Green, "Physics", PummelModTypeFlags.All, true)]
[ModCustomGizmo(typeof(ModMeshColliderGizmo))]
[ModCustomInspector(typeof(ModMeshColliderInspector))]
[DisallowMultipleComponent]
public class ModMeshCollider : ModBehaviour
{
    #region Linking
    ModMeshRenderer m_linkedRenderer;
    public bool HasLinkedRenderer()
    {
        return m_linkedRenderer != null;
    }
    #endregion

    private MeshCollider m_meshCollider
    {
        get => (MeshCollider)Component;
        set => Component = value;
    }

    /// <summary>
    /// Serialized so a later SetupComponents reuses this collider instead of adding another
    /// MeshCollider.
    /// </summary>
    [SerializeField] private MeshCollider m_serializedMeshCollider;
    [SerializeField] private Prop m_prop;

    /// <summary>
    /// Not saved, so each new instance resyncs the collider's mesh once in OnAfterDeserialize.
    /// </summary>
    [System.NonSerialized]
    private bool m_isSetup;

    public override void SetupComponents()
    {
        if (m_serializedMeshCollider == null)
        {
            m_serializedMeshCollider = gameObject.AddComponent<MeshCollider>();
        }

        m_meshCollider = m_serializedMeshCollider;
        // The collider stays off while GetDisabledInEditor is true.
        m_meshCollider.enabled = !GetDisabledInEditor;

        if (m_linkedRenderer == null)
        {
            TryLinkingToMeshRenderer();
        }
    }

    public void TryLinkingToMeshRenderer()
    {
        if (gameObject.TryGetComponent(out ModMeshRenderer meshRenderer))
        {
            m_linkedRenderer = meshRenderer;
            // Linking is two-way: this collider stores the renderer, and the renderer is told
            // about this collider. Instantiate gives the collider a separate object rather than
            // the renderer's own.
            m_linkedRenderer.LinkToMeshCollider(this);

            if (m_linkedRenderer.mesh != null)
                mesh = Instantiate(m_linkedRenderer.mesh);
        }
    }

    /// <summary>
    /// Unlike TryLinkingToMeshRenderer, this does not notify the renderer; it only stores it and
    /// copies its mesh.
    /// </summary>
    public void LinkToMeshRenderer(ModMeshRenderer renderer)
    {
        m_linkedRenderer = renderer;
        if (m_linkedRenderer.mesh != null)
            mesh = Instantiate(m_linkedRenderer.mesh);
    }

    public void UnlinkFromMeshRenderer()
    {
        // Clearing the mesh first also clears the collider's sharedMesh through the setter.
        mesh = null;
        m_linkedRenderer = null;
    }

    public override void OnAfterDeserialize()
    {
        if (!m_isSetup)
        {
            // Reassigning the current value while m_isSetup is still false makes the setter push
            // the Prop's mesh into the collider unconditionally. A null Prop clears sharedMesh.
            mesh = mesh;
            m_isSetup = true;
        }

        base.OnAfterDeserialize();
    }

    #region Inspector Members
    public bool convex
    {
        get => m_meshCollider.convex;
        set => m_meshCollider.convex = value;
    }

    [ModIgnore, ModHideInInspector]
    public bool isTrigger
    {
        get => m_meshCollider.isTrigger;
        set => m_meshCollider.isTrigger = value;
    }

    public Prop mesh
    {
        get => m_prop;
        set
        {
            if (value != null)
            {
                // After the first setup, assigning the same Prop again skips the sharedMesh write.
                // Before setup, or when the Prop changes, the write always happens.
                if (!m_isSetup || m_prop == null || m_prop != value)
                {
                    m_meshCollider.sharedMesh = value.mesh;
                }
            }
            else if (value == null)
            {
                m_meshCollider.sharedMesh = null;
            }

            m_prop = value;
        }
    }
    #endregion
}
