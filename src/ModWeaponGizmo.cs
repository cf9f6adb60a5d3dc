using UnityEngine;

public class ModWeaponGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModFireWeapon weapon = (ModFireWeapon)Behaviour;

        Vector3 pos = weapon.transform.position;
        DebugDraw.Instance.SetColor(Color.red);
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
        // The red line shows the scan range along the weapon's forward.
        DebugDraw.Instance.DrawLine(pos, pos + (weapon.transform.forward * weapon.WeaponInfo.scanInfo.range));

        DebugDraw.Instance.SetColor(new Color(0.8f, 0.6f, 0.2f, 1));
        // The arrow is given points in the weapon's own space, since the matrix already moves and
        // rotates it.
        DebugDraw.Instance.SetMatrix(Matrix4x4.TRS(weapon.transform.position, weapon.transform.rotation, Vector3.one));
        DebugDraw.Instance.DrawWireArrow(Vector3.zero, Vector3.forward * 2, Vector3.right);
    }
}
