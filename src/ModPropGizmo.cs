/*
 * Draws an enabled prop's collision shape from its mesh bounds: a box of the bounds, a sphere or
 * the whole mesh, and nothing for no collision or when there is no mesh.
 */
using UnityEngine;

public class ModPropGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModProp prop = (ModProp)Behaviour;
        if (!prop.enabled)
            return;

        if (prop.GetMesh() != null)
        {
            Bounds bounds = prop.GetMesh().bounds;
            DebugDraw.Instance.SetColor(EditorSystem.Instance.m_colliderColor);

            switch (prop.collisionType)
            {
                case PropCollisionType.None:
                    break;
                case PropCollisionType.Box:
                    DebugDraw.Instance.DrawWireCube(bounds.center, bounds.size, prop.transform.localToWorldMatrix);
                    break;
                case PropCollisionType.Sphere:
                    // Radius is half the largest bounds side: bounds 2 by 4 by 1 give radius 2.
                    float maxRadius = Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z) / 2;
                    Vector3 s = prop.transform.lossyScale;
                    // Uniform scale from the largest lossy axis keeps the sphere round on a
                    // non-uniformly scaled prop.
                    float scale = Mathf.Max(s.x, s.y, s.z);
                    Matrix4x4 transformMatrix = Matrix4x4.TRS(prop.transform.position, prop.transform.rotation, Vector3.one * scale);
                    DebugDraw.Instance.SetMatrix(transformMatrix);
                    DebugDraw.Instance.DrawWireSphere(bounds.center, maxRadius, 16, 360);
                    break;
                case PropCollisionType.Mesh:
                    // Mesh collision uses its own fixed green rather than the collider colour.
                    DebugDraw.Instance.SetColor(new Color(0.4f, 1, 0.4f, 0.75f));
                    DebugDraw.Instance.DrawMesh(prop.GetMesh(), Behaviour.transform);
                    break;
                default:
                    break;
            }
        }
    }
}
