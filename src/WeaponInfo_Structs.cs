/*
 * Plain serializable groups of weapon settings, held by `ModWeaponInfo`, one per hit style; the
 * defaults come from the field initializers.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponBasicInfo
{
	public float cooldown = 1f;

	public int damage = 1;
}

[Serializable]
public class HitAreaInfo
{
	public WeaponAreaShape weaponAreaShape;

	public float radius = 1f;
}

[Serializable]
public class HitScanInfo
{
	public WeaponSpreadType weaponSpreadType;

	/// <summary>
	/// A (min, max) pair of angles, which the inspector keeps within ±90 and ordered.
	/// </summary>
	public Vector2 horizontalSpreadAngle = new Vector2(-5f, 5f);

	public Vector2 verticalSpreadAngle = new Vector2(-5f, 5f);

	public int shotCount = 1;

	public float range = 100f;

	public bool hitOnce = true;

	public float beamDamageCooldown = 0.25f;
}

[Serializable]
public class MeleeInfo
{
	public WeaponMeleeAnimation attackAnimation;

	public int damage = 1;

	public float range = 2f;
}
