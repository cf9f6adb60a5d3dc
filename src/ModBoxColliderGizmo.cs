/*
 * Draws a wire box in the collider colour for an active, enabled box collider, using its centre
 * and size under the transform's local-to-world matrix.
 */
using UnityEngine;

public class ModBoxColliderGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModBoxCollider box = (ModBoxCollider)Behaviour;
        if (!box.isActiveAndEnabled)
        {
            return;
        }
        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_colliderColor);
        DebugDraw.Instance.DrawWireCube(box.center, box.size, box.transform.localToWorldMatrix);
    }
}
