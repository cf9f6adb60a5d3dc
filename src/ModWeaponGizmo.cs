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
        // The arrow is given world-space points under a rotated matrix, so any offset or rotation
        // here moves it again.
        DebugDraw.Instance.SetMatrix(Matrix4x4.TRS(weapon.transform.position, weapon.transform.rotation, Vector3.one));
        DebugDraw.Instance.DrawWireArrow(pos, pos + (weapon.transform.forward * 2), weapon.transform.right);
    }
}
