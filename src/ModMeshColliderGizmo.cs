/*
 * Outlines a mesh collider's mesh in the collider colour while the component is active and
 * enabled, skips when no mesh is set, then resets the draw matrix to identity.
 */
using UnityEngine;

public class ModMeshColliderGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModMeshCollider m = (ModMeshCollider)Behaviour;
        if (!m.isActiveAndEnabled) 
            return;

        if (m.mesh != null)
        {
            Mesh mesh = m.mesh.mesh;
            if (mesh != null)
            {
                DebugDraw.Instance.SetColor(EditorSystem.Instance.m_colliderColor);
                DebugDraw.Instance.DrawMesh(mesh, Behaviour.transform);
                DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
            }
        }
    }
}
