/*
 * Draws an active, enabled sphere collider as a wire sphere in the collider colour, then resets
 * the draw matrix.
 */
using UnityEngine;

public class ModSphereColliderGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModSphereCollider sphere = (ModSphereCollider)Behaviour;

        if (!sphere.isActiveAndEnabled)
            return;

        Vector3 s = sphere.transform.lossyScale;
        // The largest lossy axis scales uniformly, so scale (1,3,2) draws the radius and centre
        // three times larger.
        float scale = Mathf.Max(s.x, s.y, s.z);
        Matrix4x4 transformMatrix = Matrix4x4.TRS(sphere.transform.position, sphere.transform.rotation, Vector3.one * scale);

        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_colliderColor);
        DebugDraw.Instance.SetMatrix(transformMatrix);
        DebugDraw.Instance.DrawWireSphere(sphere.center, sphere.radius, 16, 360);
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
    }
}
