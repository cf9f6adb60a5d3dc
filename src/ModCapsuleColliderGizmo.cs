/*
 * Draws a capsule collider's outline in the collider colour for an active, enabled capsule, using
 * a matrix with only position and rotation and folding world scale in by hand.
 */
using UnityEngine;

public class ModCapsuleColliderGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModCapsuleCollider capsule = (ModCapsuleCollider)Behaviour;
        if (!capsule.isActiveAndEnabled)
        {
            return;
        }
        Matrix4x4 localToWorld = Matrix4x4.TRS(capsule.transform.position, capsule.transform.rotation, Vector3.one);
        Vector3 lossyScale = capsule.transform.lossyScale;
        float scaleAlongCapsule = 1f;
        float scaleAlongRadius = 1f;
        // Height scales along the capsule's axis and radius by the larger of the other two; for
        // YAxis with lossyScale (2,3,1), height is multiplied by 3 and radius by 2.
        switch (capsule.direction)
        {
            case ModCapsuleCollider.ModCapsuleDirection.YAxis:
                scaleAlongCapsule = lossyScale.y;
                scaleAlongRadius = Mathf.Max(lossyScale.x, lossyScale.z);
                break;
            case ModCapsuleCollider.ModCapsuleDirection.XAxis:
                scaleAlongCapsule = lossyScale.x;
                scaleAlongRadius = Mathf.Max(lossyScale.y, lossyScale.z);
                break;
            case ModCapsuleCollider.ModCapsuleDirection.ZAxis:
                scaleAlongCapsule = lossyScale.z;
                scaleAlongRadius = Mathf.Max(lossyScale.x, lossyScale.y);
                break;
        }
        // The centre is scaled here because the matrix carries no scale.
        Vector3 centerWS = capsule.center;
        centerWS.Scale(lossyScale);
        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_colliderColor);
        DebugDraw.Instance.SetMatrix(localToWorld);
        DebugDraw.Instance.DrawCapsule(centerWS, capsule.height * scaleAlongCapsule, capsule.radius * scaleAlongRadius, (int)capsule.direction);
        // Restores the identity matrix for later draws.
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
    }
}
