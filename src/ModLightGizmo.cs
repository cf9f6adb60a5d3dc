/*
 * Draws a wireframe preview of a light, shaped by its type: a sphere of its range for point
 * lights, a circle and arrow along its facing for directional lights, and a cone for spot lights.
 */
using UnityEngine;

public class ModLightGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModLight light = (ModLight)Behaviour;
        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_lightColor);

        Vector3 prefabPositionInWorldSpace = light.transform.position;
        // Translation only, so shapes drawn at the origin sit on the light without taking its
        // rotation.
        DebugDraw.Instance.SetMatrix(Matrix4x4.TRS(light.transform.position, Quaternion.identity, Vector3.one));

        if (light.type == InternalLight.Point)
        {
            DebugDraw.Instance.DrawWireSphere(Vector3.zero, light.range, 16, 360);
        }
        else if (light.type == InternalLight.Directional)
        {
            DebugDraw.Instance.DrawWireCircle(Vector3.zero, .5f, light.transform.forward, 32, 0, 360);
            // The arrow is given points relative to the light's position, so it relies on the matrix
            // set above having no rotation or scale.
            DebugDraw.Instance.DrawWireArrow(Vector3.zero, light.transform.forward * 2, light.transform.right);
        }
        else if (light.type == InternalLight.Spot)
        {
            // Spot cones are drawn in the light's local space, so the matrix is rebuilt with
            // rotation and the cone runs along local forward.
            DebugDraw.Instance.SetMatrix(Matrix4x4.TRS(light.transform.position, light.transform.rotation, Vector3.one));
            DebugDraw.Instance.DrawWireCone(Vector3.forward, 0, light.spotAngle, light.range, 360);
        }
    }
}
