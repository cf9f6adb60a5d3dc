/*
 * Draws a particle system's emission shape when its shape module is enabled. The shape's own
 * offset, rotation and scale are folded into the object's transform, so every shape is drawn about
 * the origin of that space. A cone with positive start speed is drawn as a cone volume as long as
 * that speed; otherwise it is a flat ring. Edge and mesh-based shapes draw nothing, and the matrix
 * is reset at the end.
 */
using UnityEngine;

public class ModParticleSystemGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModParticleSystem ps = (ModParticleSystem)Behaviour;
        if (!ps.shapeEnabled) return;

        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_particleSystemColor);
        // Object transform on the left, so the shape's TRS is applied in the object's local space.
        Matrix4x4 localPosMat = (ps.transform.localToWorldMatrix * Matrix4x4.TRS(ps.position, Quaternion.Euler(ps.rotation), ps.scale));
        DebugDraw.Instance.SetMatrix(localPosMat);

        // Quality of life. It becomes a cone volume if the speed is positive, but looks like a circle before that.
        // This system only listens to the "constant max" for the moment so we won't bother with the other values.
        var st = ps.shapeType;
        float startSpeedConstant = ps.startSpeed.constantMax;
        // In curve modes the curve multiplier is used as the speed instead of constantMax.
        if (ps.startSpeed.mode == UnityEngine.ParticleSystemCurveMode.TwoCurves || ps.startSpeed.mode == UnityEngine.ParticleSystemCurveMode.Curve)
        {
            startSpeedConstant = ps.startSpeed.curveMultiplier;
        }

        if (st == ParticleSystemShapeType.Cone && startSpeedConstant > 0)
            st = ParticleSystemShapeType.ConeVolume;

        switch (st)
        {
            case ParticleSystemShapeType.Box:
            case ParticleSystemShapeType.BoxShell:
            case ParticleSystemShapeType.BoxEdge:
                // All three box variants share the same unit-cube outline.
                DebugDraw.Instance.DrawWireCube(Vector3.zero, Vector3.one, localPosMat);
                break;
            case ParticleSystemShapeType.Sphere:
                DebugDraw.Instance.DrawWireSphere(Vector3.zero, ps.radius, 32, ps.arc);
                // The inner sphere is scaled by (1 - radiusThickness): radius 2 with thickness
                // 0.25 gives 2 - 0.5 = 1.5; thickness 0 makes it match the outer sphere.
                DebugDraw.Instance.DrawWireSphere(Vector3.zero, ps.radius - (ps.radius * ps.radiusThickness), 32, ps.arc);
                break;
            case ParticleSystemShapeType.Hemisphere:
                DebugDraw.Instance.DrawWireHemiSphere(Vector3.zero, ps.radius, 32, ps.arc);
                DebugDraw.Instance.DrawWireHemiSphere(Vector3.zero, ps.radius - (ps.radius * ps.radiusThickness), 32, ps.arc);
                break;
            case ParticleSystemShapeType.ConeVolume:
                Debug.Assert(ps.angle < 90);
                // A Cone promoted above uses the start speed as its length, so speed 3 draws a
                // cone 3 units long; a real ConeVolume uses ps.length.
                float length = ps.shapeType == ParticleSystemShapeType.Cone ? startSpeedConstant : ps.length; // See shape type
                DebugDraw.Instance.DrawWireCone(Vector3.forward, ps.radius, ps.angle * 2, length, ps.arc);
                // The inner cone shrinks both radius and full angle by (1 - radiusThickness):
                // angle 25 with thickness 0.2 gives outer 50 and inner 40 degrees.
                DebugDraw.Instance.DrawWireCone(Vector3.forward, ps.radius - (ps.radius * ps.radiusThickness), ps.angle * 2 * (1f - ps.radiusThickness), length, ps.arc);
                break;
            case ParticleSystemShapeType.Cone:
                DebugDraw.Instance.DrawWireCircle(Vector3.zero, ps.radius, Vector3.back, 128, 0, ps.arc);
                DebugDraw.Instance.DrawWireCircle(Vector3.zero, ps.radius - (ps.radius * ps.radiusThickness), Vector3.back, 128, 0, ps.arc);
                // Two radial lines, at angle 0 and at the arc end, join outer and inner circles to
                // close the ring segment.
                DebugDraw.Instance.DrawLine(
                    DebugDraw.Instance.GetCirclePoint(Vector3.zero, Vector3.back, 0, ps.radius),
                    DebugDraw.Instance.GetCirclePoint(Vector3.zero, Vector3.back, 0, (ps.radius - (ps.radius * ps.radiusThickness))));
                DebugDraw.Instance.DrawLine(
                    DebugDraw.Instance.GetCirclePoint(Vector3.zero, Vector3.back, ps.arc, ps.radius),
                    DebugDraw.Instance.GetCirclePoint(Vector3.zero, Vector3.back, ps.arc, (ps.radius - (ps.radius * ps.radiusThickness))));
                break;
            case ParticleSystemShapeType.SingleSidedEdge:
                break;
            case ParticleSystemShapeType.MeshRenderer:
                break;
            case ParticleSystemShapeType.SkinnedMeshRenderer:
                break;
            case ParticleSystemShapeType.Mesh:
                break;
            case ParticleSystemShapeType.Donut:
                DebugDraw.Instance.DrawWireDonut(Vector3.zero, ps.radius, ps.donutRadius, 128, ps.arc);
                DebugDraw.Instance.DrawWireDonut(Vector3.zero, ps.radius, ps.donutRadius - (ps.donutRadius * ps.radiusThickness), 128, ps.arc);
                break;
        }

        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
    }
}
