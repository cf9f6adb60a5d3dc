/*
 * Shows a trigger volume twice: as a wire outline and as a filled, selectable mesh gizmo with the
 * trigger material. Box, capsule and sphere each derive their own scale from the object's lossy
 * scale; the capsule is built from two hemispheres and an uncapped cylinder. Setup must run before
 * drawing, since it stores the trigger. After each draw the gizmo is refreshed and the matrix
 * reset.
 */
using UnityEngine;

public class ModTriggerGizmo : SelectableModGizmo
{
    /// <summary>
    /// Outline colour; the other three are the filled gizmo's normal, highlight and selected
    /// colours.
    /// </summary>
    static readonly Color32 m_lineColor = new Color32(62, 202, 229, 255);
    static readonly Color32 m_fillColor = new Color32(33, 104, 118, 74);
    static readonly Color32 m_selectedColor = new Color32(119, 90, 32, 74);
    static readonly Color32 m_highlightColor = new Color32(33, 118, 52, 74);
    private ModTrigger m_trigger;

    public ModTriggerGizmo()
    {
        m_gizmo.SetColorData(new GizmoColorData(m_fillColor, m_highlightColor, m_selectedColor));
    }

    public override void Setup(ModBehaviour behaviour, bool constantGizmo, bool drawAsChild)
    {
        base.Setup(behaviour, constantGizmo, drawAsChild);

        m_trigger = (ModTrigger)Behaviour;
        m_selectableGameObject = m_trigger.gameObject;
    }

    public override void OnDrawConstantGizmo()
    {
        DebugDraw.Instance.SetColor(m_lineColor);
        Quaternion rot = m_trigger.transform.rotation;
        Vector3 scale = m_trigger.transform.lossyScale;
        Vector3 translate = m_trigger.transform.position;
        Matrix4x4 trsMat = Matrix4x4.TRS(translate, rot, scale);

        // Trigger centre in world space, where the filled meshes sit: centre (0,1,0) at scale 2
        // lands 2 units up the object's up axis.
        translate = trsMat.MultiplyPoint(m_trigger.Center);

        switch (m_trigger.TriggerShape)
        {
            case ModTriggerShape.Box:
                DebugDraw.Instance.SetMatrix(trsMat);
                // Outline in trigger space; the filled cube below takes size times lossy scale, so
                // size (1,2,1) at scale 2 gives (2,4,2).
                DebugDraw.Instance.DrawWireCube(m_trigger.Center, m_trigger.Size, trsMat);

                // Trigger gizmo
                m_gizmoData.SetTRS(translate, rot, Vector3.Scale(m_trigger.Size, scale));
                m_gizmoData.mesh = StaticGizmoReferences.Instance.GizmoCubeMesh;
                m_gizmoData.material = StaticGizmoReferences.Instance.TriggerMat;
                m_gizmoData.refresh = false;
                m_gizmo.Draw(m_gizmoData);
                break;
            case ModTriggerShape.Capsule:
                // Radius follows the larger horizontal scale, height follows y: radius 0.5 at
                // scale (2,3,1) gives 1, height 2 gives 6.
                float scaleAxis = Mathf.Max(scale.x, scale.z);
                float radius = m_trigger.Radius * scaleAxis; // Max side x,z
                // No scale here because radius and height are already scaled.
                Matrix4x4 capsuleTrsMatrix = Matrix4x4.TRS(translate, m_trigger.transform.rotation, Vector3.one);
                DebugDraw.Instance.SetMatrix(capsuleTrsMatrix);
                DebugDraw.Instance.DrawCapsule(Vector3.zero, m_trigger.Height * scale.y, radius, 1);

                // Trigger gizmo top
                float h2 = m_trigger.Height / 2f * scale.y;
                // Half the straight section between caps, never negative: h2 3 with radius 1
                // leaves 2; a radius above h2 gives 0, so the caps meet at the centre.
                float h2cyl = Mathf.Max(0, h2 - radius);

                // Top cap moved h2cyl up the object's up axis and scaled uniformly by the radius.
                m_gizmoData.SetTRS(translate + (h2cyl * m_trigger.transform.up), m_trigger.transform.rotation, Vector3.one * radius);

                m_gizmoData.mesh = StaticGizmoReferences.Instance.GizmoHemiSphere;
                m_gizmoData.material = StaticGizmoReferences.Instance.TriggerMat;
                m_gizmoData.refresh = false;
                m_gizmo.Draw(m_gizmoData);

                // Trigger gizmo bottom
                m_gizmoData.SetTRS( translate + (h2cyl * -m_trigger.transform.up), m_trigger.transform.rotation * Quaternion.Euler(0, 0, 180), Vector3.one * radius);
                // The bottom cap is the same hemisphere flipped 180 degrees about z and moved
                // down.
                m_gizmoData.mesh = StaticGizmoReferences.Instance.GizmoHemiSphere;
                m_gizmoData.material = StaticGizmoReferences.Instance.TriggerMat;
                m_gizmoData.refresh = false;
                m_gizmo.Draw(m_gizmoData);

                // Cylinder takes the radius across and h2cyl along its height, centred between the
                // caps.
                Vector3 cyl2Size = new Vector3(radius, h2cyl, radius);
                m_gizmoData.SetTRS(translate, m_trigger.transform.rotation, cyl2Size);
                m_gizmoData.mesh = StaticGizmoReferences.Instance.GizmoUncappedCylinder;
                m_gizmoData.material = StaticGizmoReferences.Instance.TriggerMat;
                m_gizmoData.refresh = false;
                m_gizmo.Draw(m_gizmoData);
                break;
            case ModTriggerShape.Sphere:

                Vector3 scale2 = m_trigger.transform.lossyScale;
                // All axes take the largest lossy scale to keep the sphere round: (1,2,3) becomes
                // (3,3,3).
                scale2.x = scale2.y = scale2.z = Mathf.Max(scale2.x, scale2.y, scale2.z);
                Matrix4x4 transformMat2 = Matrix4x4.TRS(translate, m_trigger.transform.rotation, scale2);
                DebugDraw.Instance.SetMatrix(transformMat2);
                DebugDraw.Instance.DrawWireSphere(Vector3.zero, m_trigger.Radius, 16, 360);

                // Trigger gizmo
                m_gizmoData.SetTRS(translate, rot, transformMat2.lossyScale * m_trigger.Radius * 2);
                // The filled sphere is scaled by twice the radius times that uniform scale: radius
                // 0.5 at scale 3 gives 3.
                m_gizmoData.mesh = StaticGizmoReferences.Instance.GizmoSmoothSphereMesh;
                m_gizmoData.material = StaticGizmoReferences.Instance.TriggerMat;
                m_gizmoData.refresh = false;
                m_gizmo.Draw(m_gizmoData);
                break;
            default:
                break;
        }

        // Runs after all draws for this frame, even when the shape matches no case.
        m_gizmo.RefreshGizmo();
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
    }
}
