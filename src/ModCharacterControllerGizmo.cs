/*
 * Draws a character controller as an upright capsule in the collider colour, scaling height by
 * world Y scale and radius by the larger of world X and Z scale.
 */
using UnityEngine;

public class ModCharacterControllerGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModCharacterController controller = (ModCharacterController)Behaviour;
        Matrix4x4 localToWorld = Matrix4x4.TRS(controller.transform.position, controller.transform.rotation, Vector3.one);
        Vector3 lossyScale = controller.transform.lossyScale;
        float scaleAlongRadius = Mathf.Max(lossyScale.x, lossyScale.z);
        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_colliderColor);
        DebugDraw.Instance.SetMatrix(localToWorld);
        // Direction index 1 is passed as a constant rather than read from the component.
        DebugDraw.Instance.DrawCapsule(controller.center, controller.height * lossyScale.y, controller.radius * scaleAlongRadius, 1);
    }
}
