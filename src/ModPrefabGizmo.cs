/*
 * Base gizmo that draws a visual object's meshes at a behaviour's place through a selectable
 * editor gizmo. Subclasses call SetVisualObject each frame before base drawing; it caches that
 * object's mesh filters, or default ones when there is none. Drawing uses the behaviour's own
 * transform or a list of target transforms, then refreshes the gizmo.
 */
using UnityEngine;

public class ModPrefabGizmo : SelectableModGizmo
{
    protected MeshFilter[] m_meshFilters;
    /// <summary>
    /// World position of the visual object's root, subtracted so each mesh keeps its offset from
    /// that root.
    /// </summary>
    protected Vector3 m_gizmoMeshPositionOffset;
    protected GameObject m_visualObject;

    protected virtual Color m_highlightColor => new Color32(25, 32, 255, 160);
    protected virtual Color m_selectedColor  => new Color32(249, 197, 19, 220);
    protected virtual Color m_normalColor  => new Color32(46, 227, 36, 128);

    // DEBUG SPAWNER
    protected Transform[] m_transforms;
    protected bool m_randomColor;

    public ModPrefabGizmo()
    {
        m_gizmo.SetColorData(new GizmoColorData(m_normalColor, m_highlightColor, m_selectedColor));
    }
    protected GizmoColorData m_gizmoColorData;

    public override void Setup(ModBehaviour behaviour, bool constantGizmo, bool drawAsChild)
    {
        base.Setup(behaviour, constantGizmo, drawAsChild);

        m_selectableGameObject = Behaviour.gameObject;
    }

    public override void OnDrawConstantGizmo()
    {
        // With no targets the behaviour itself is the only place drawn.
        if (m_transforms == null || m_transforms.Length == 0)
        {
            m_randomColor = false;
            DrawObject(Behaviour.transform);
        }
        else
        {
            for (int i = 0; i < m_transforms.Length; i++)
            {
                if (m_transforms[i] == null)
                    continue;

                // m_randomColor is cleared only while the first target is drawn and restored
                // afterwards.
                bool tempColor = m_randomColor;
                if (m_randomColor && i == 0)
                    m_randomColor = false;

                DrawObject(m_transforms[i]);
                m_randomColor = tempColor;
            }
        }

        m_gizmo.RefreshGizmo();
    }

    private void DrawObject(Transform tr)
    {
        for (int i = 0; i < m_meshFilters.Length; i++)
        {
            MeshFilter mf = m_meshFilters[i];
            if (mf == null)
                continue;

            // Target plus mesh offset from the root: root (0,1,0), mesh (0,2,0) and target (5,0,0)
            // place the mesh at (5,1,0).
            m_gizmoData.SetTRS(tr.position + mf.transform.position - m_gizmoMeshPositionOffset, tr.rotation * mf.transform.rotation, mf.transform.lossyScale);
            m_gizmoData.mesh = mf.sharedMesh;
            m_gizmoData.refresh = false;

            m_gizmoData.matProps = null;
            m_gizmo.Draw(m_gizmoData);
        }
    }

    protected void SetVisualObject(GameObject visualObject)
    {
        // Recomputes when the object changes, when nothing is cached, or whenever it is null, so a
        // null object reloads default meshes on every call.
        if (visualObject != m_visualObject || m_meshFilters == null || visualObject == null)
        {
            m_visualObject = visualObject;
            if (m_visualObject != null)
            {
                m_meshFilters = m_visualObject.GetComponentsInChildren<MeshFilter>();
                m_gizmoMeshPositionOffset = m_visualObject.transform.position;
            }
            else
            {
                m_meshFilters = GetDefaultMeshFilters();
                m_gizmoMeshPositionOffset = Vector3.zero;
            }
        }
    }

    // Can't assign this as const or static.
    protected virtual MeshFilter[] GetDefaultMeshFilters()
    {
        // Blocks on the addressable load and returns its mesh filters; subclasses override which
        // asset.
        return UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>("ModPrefabDefaultGizmo").WaitForCompletion().GetComponentsInChildren<MeshFilter>();
    }
}
