/*
 * Draws a fire weapon's fire time, its beam cooldown (only for beam weapons), its weapon info and
 * its on-hit actions, writing the edited trigger back to the component.
 */
using System;
using System.Linq;
using ImGuiNET;
using UnityEngine;

public class ModFireWeaponInspector : ModInspector
{
    public void OnInspector(ModReflectedType component)
    {
        ModFireWeapon fireWeapon = (ModFireWeapon)component.GetTarget();

        ModEditorGui.DrawValue("FireTime", component);
        if(fireWeapon.WeaponInfo.weaponHitType == WeaponHitType.Beam)
        {
            ModEditorGui.DrawValue("BeamCooldown", component);
        }
        // The clamp runs after drawing, so any value entered below 0.1 this frame is raised before
        // it is stored; 0 becomes 0.1.
        fireWeapon.FireTime = Mathf.Max(0.1f, fireWeapon.FireTime);
        fireWeapon.weaponComp.WeaponInfo.DrawInspector();
        ModSystem.Logic.ModLogicTrigger onHitTrigger = fireWeapon.WeaponHitTrigger;
        ModEditorGui.InputModLogicTrigger("On Hit", ref onHitTrigger, "Weapon", "Hit Object", false, ModSystem.Logic.ModActionTargets.Advanced, AdditionalActionUsageFlags.None, true, "On Hit", $"\uf1b2 {fireWeapon.gameObject.name} \uf71c Weapon");
        // The trigger was copied into a local because a property cannot be passed by ref, so it
        // must be assigned back here for edits to reach the weapon.
        fireWeapon.WeaponHitTrigger = onHitTrigger;
    }
}
