/*
 * Draws a mesh collider as a colored wireframe by copying the source mesh into a line mesh held on
 * a child object. DrawMesh records the target's transform and rebuilds the line mesh only when the
 * mesh reference changes. OnPreCull moves the child to that transform and shows it, and
 * OnPostRender hides it again. The visibility flag is cleared at every pre-cull, so DrawMesh must
 * be called again before each cull to keep the wireframe visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugDrawMeshColliderGizmoRenderer
{
    /// <summary>
    /// Line-topology copy rebuilt by SetColliderGizmoMesh and displayed through the child object's
    /// MeshFilter.
    /// </summary>
    private readonly Mesh m_colliderCopyMesh = new Mesh();
    private readonly List<int> m_tempColliderIndices = new List<int>();
    private readonly List<int> m_colliderIndicesCopy = new List<int>();
    private readonly List<Vector3> m_colliderVerticesCopy = new List<Vector3>();
    private readonly List<Vector3> m_colliderNormalsCopy = new List<Vector3>();
    private readonly List<Color32> m_colliderColorsCopy = new List<Color32>();
    /// <summary>
    /// Set by DrawMesh and cleared by OnPreCull; it decides whether the renderer is enabled for the
    /// coming render.
    /// </summary>
    private bool m_drawColliderMesh;
    private Mesh m_currentDrawnMesh;
    private Matrix4x4 m_colliderTargetMatrix;

    private readonly MeshRenderer m_meshRenderer;

    public DebugDrawMeshColliderGizmoRenderer(GameObject root, Material debugLineMat)
    {
        var colliderRenderer = new GameObject("ColliderRenderer");
        colliderRenderer.transform.parent = root.transform;
        var meshFilter = colliderRenderer.AddComponent<MeshFilter>();
        meshFilter.sharedMesh = m_colliderCopyMesh;
        m_meshRenderer = colliderRenderer.AddComponent<MeshRenderer>();
        m_meshRenderer.sharedMaterials = new[] {debugLineMat};
    }

    public void OnPreCull()
    {
        if (m_drawColliderMesh)
        {
            m_meshRenderer.transform.SetPositionAndRotation(m_colliderTargetMatrix.GetPosition(), m_colliderTargetMatrix.GetRotation());
            m_meshRenderer.transform.localScale = m_colliderTargetMatrix.GetLossyScale();
        }

        m_meshRenderer.enabled = m_drawColliderMesh;
        m_drawColliderMesh = false;
    }

    public void OnPostRender()
    {
        // The flag is false here unless DrawMesh ran after OnPreCull, so the wireframe is normally
        // hidden once the camera has rendered.
        m_meshRenderer.enabled = m_drawColliderMesh;
    }

    public void DrawMesh(Mesh mesh, Transform t, Color32 curColor)
    {
        m_drawColliderMesh = true;
        m_colliderTargetMatrix = t.localToWorldMatrix;

        // curColor is baked into the vertex colors only on a rebuild, so it takes effect only when
        // a different mesh reference is passed.
        if (mesh != m_currentDrawnMesh)
        {
            m_currentDrawnMesh = mesh;
            SetColliderGizmoMesh(mesh, curColor);
        }
    }

    private void SetColliderGizmoMesh(Mesh mesh, Color32 curColor)
    {
        m_tempColliderIndices.Clear();
        m_colliderVerticesCopy.Clear();
        m_colliderNormalsCopy.Clear();
        m_colliderIndicesCopy.Clear();
        m_colliderColorsCopy.Clear();

        if (mesh.isReadable)
        {
            mesh.GetVertices(m_colliderVerticesCopy);
            mesh.GetTriangles(m_tempColliderIndices, 0);
            mesh.GetNormals(m_colliderNormalsCopy);

            // When the mesh has no normals, they are computed on the source mesh itself, which
            // changes that mesh.
            if (m_colliderNormalsCopy.Count == 0)
            {
                mesh.RecalculateNormals();
                mesh.GetNormals(m_colliderNormalsCopy);
            }

            for (int i = 0; i < m_colliderVerticesCopy.Count; i++)
            {
                if (m_colliderNormalsCopy.Count == m_colliderVerticesCopy.Count)
                {
                    // Each vertex moves 0.00075 units along its normal in local space so the lines
                    // sit just off the surface; the offset is applied only when there is one
                    // normal per vertex.
                    m_colliderVerticesCopy[i] = m_colliderVerticesCopy[i] + m_colliderNormalsCopy[i] * 0.00075f;
                }
                else
                {
                    m_colliderVerticesCopy[i] = m_colliderVerticesCopy[i];
                }

                m_colliderColorsCopy.Add(curColor);
            }

            // Each triangle becomes three line segments, so indices 0,1,2 give the pairs 0-1, 1-2
            // and 2-0; an edge shared by two triangles is emitted twice.
            for (int i = 0; i < m_tempColliderIndices.Count; i += 3)
            {
                m_colliderIndicesCopy.Add(m_tempColliderIndices[i]);
                m_colliderIndicesCopy.Add(m_tempColliderIndices[i + 1]);
                m_colliderIndicesCopy.Add(m_tempColliderIndices[i + 1]);
                m_colliderIndicesCopy.Add(m_tempColliderIndices[i + 2]);
                m_colliderIndicesCopy.Add(m_tempColliderIndices[i + 2]);
                m_colliderIndicesCopy.Add(m_tempColliderIndices[i]);
            }

            m_colliderCopyMesh.Clear();
            m_colliderCopyMesh.SetVertices(m_colliderVerticesCopy);
            m_colliderCopyMesh.SetColors(m_colliderColorsCopy);
            // The indices go into submesh 0 as lines, with bounds recalculated and no base vertex
            // offset.
            m_colliderCopyMesh.SetIndices(m_colliderIndicesCopy, MeshTopology.Lines, 0, true, 0);
        }
        else
        {
            // m_currentDrawnMesh stays set to this mesh, so the warning is logged once per change
            // of mesh and nothing is drawn.
            m_colliderCopyMesh.Clear();
            Debug.LogWarning("<color=orange>Can't access mesh data since " + mesh.name + " is not Read/Write enabled! Mesh collider gizmo will not be drawn.</color>");
        }
    }
}
