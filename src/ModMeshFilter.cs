/*
 * Wraps a MeshFilter and, while the active mod is being edited, a MeshCollider that serves as the
 * clickable collider. Setup runs from Awake and again after duplication. Update copies the
 * filter's mesh into that collider whenever the two differ, so selection follows the visible
 * shape. SetState toggles the collider and any OutlineSource together with the behaviour.
 */
using UnityEngine;

[DisallowMultipleComponent]
[ModSerialized(typeof(MeshFilter), "Mesh Filter", "\uF00A", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Blue, "Rendering", PummelModTypeFlags.All, true, addable = false)]
public class ModMeshFilter : ModBehaviour
{
    private MeshFilter m_meshFilter
    {
        get => (MeshFilter)Component;
        set => Component = value;
    }

    protected override void Awake()
    {
        SetupComponents();
    }

    private void OnPostDuplicate()
    {
        SetupComponents();
    }

    public override void SetupComponents()
    {
        m_meshFilter = gameObject.GetOrAddComponent<MeshFilter>(0);

        // The clickable collider exists only in the editor. The editor checks in Update and
        // SetState keep the other code paths from touching it elsewhere.
        if (WorkshopController.CurrentActiveMod.IsEditor)
            m_clickableCollider = gameObject.GetOrAddCollider<MeshCollider>(0, false);

        SetState(enabled);
    }

    public void Update()
    {
        // Example: assigning a new mesh through the mesh property leaves the collider on the old
        // mesh until the next Update reassigns it.
        if (WorkshopController.CurrentActiveMod.IsEditor)
            if (m_meshFilter.sharedMesh != ((MeshCollider)m_clickableCollider).sharedMesh)
                ((MeshCollider)m_clickableCollider).sharedMesh = m_meshFilter.sharedMesh;
    }

    protected override void SetState(bool state)
    {
        base.SetState(state);

        if (WorkshopController.CurrentActiveMod.IsEditor)
            m_clickableCollider.enabled = state;

        // The outline is looked up on every call rather than cached, so an OutlineSource added
        // later is still toggled.
        var outlineSource = gameObject.GetComponent<OutlineSource>();
        if (outlineSource != null)
            outlineSource.enabled = state;
    }

    #region Inspector Members
    public Mesh mesh
    {
        get => m_meshFilter.sharedMesh;
        set => m_meshFilter.sharedMesh = value;
    }
    #endregion
}
