/*
 * Serializable settings for a weapon: hit type, per-style parameter groups, visual effects, sounds
 * and stun. `DrawInspector` edits these fields in place through immediate-mode GUI calls, clamping
 * many inputs and showing only the sections that apply to the selected hit type. Melee settings
 * have their own `DrawMeleeInspector`. `GetFireType` derives single-shot or constant fire from the
 * hit type rather than reading `fireType`.
 */
using System;
using ModSystem;
using ModSystem.Logic;
using UnityEngine;

[Serializable]
public class ModWeaponInfo
{
	public bool spawnBulletEffect = true;

	public Color bulletColor = Color.white;

	public bool spawnTrailEffect;

	public Color trailStartColor = Color.white;

	public Color trailEndColor = Color.white;

	public float trailWidth = 0.25f;

	public float trailLength = 25f;

	public WeaponFireSound fireSound = WeaponFireSound.Rifle;

	/// <summary>
	/// Used when `fireSound` is `Custom`; `FireSound` exposes the asset it holds.
	/// </summary>
	public ModAssetReference<AudioClip> customFireSound = new ModAssetReference<AudioClip>();

	public WeaponBeamSound beamSound = WeaponBeamSound.Laser;

	public ModAssetReference<AudioClip> customBeamSound = new ModAssetReference<AudioClip>();

	public WeaponHitType weaponHitType;

	public WeaponBasicInfo basicInfo = new WeaponBasicInfo();

	public HitScanInfo scanInfo = new HitScanInfo();

	public HitAreaInfo areaInfo = new HitAreaInfo();

	public MeleeInfo meleeInfo = new MeleeInfo();

	public bool stunOnHit;

	public float stunDuration = 1f;

	/// <summary>
	/// No method shown here writes this field, and `GetFireType` does not read it.
	/// </summary>
	public WeaponFireType fireType;

	public AudioClip FireSound
	{
		get
		{
			return customFireSound.Asset;
		}
		set
		{
			customFireSound.Asset = value;
		}
	}

	public AudioClip BeamSound
	{
		get
		{
			return customBeamSound.Asset;
		}
		set
		{
			customBeamSound.Asset = value;
		}
	}

	/// <summary>
	/// `HitScan` maps to `SingleShot` and `Beam` to `Constant`; any other hit type falls back to
	/// `SingleShot`.
	/// </summary>
	public WeaponFireType GetFireType()
	{
		return weaponHitType switch
		{
			WeaponHitType.HitScan => WeaponFireType.SingleShot, 
			WeaponHitType.Beam => WeaponFireType.Constant, 
			_ => WeaponFireType.SingleShot, 
		};
	}

	public void DrawMeleeInspector()
	{
		// Damage is clamped to 0–32000, so an entry of 40000 is stored as 32000.
		meleeInfo.damage = Mathf.Clamp(ModEditorGui.InputInt("Damage", meleeInfo.damage, 0), 0, 32000);
		stunOnHit = ModEditorGui.InputBool("Stun on Hit", stunOnHit);
		// The duration field is hidden while stun is off, but its value is kept.
		if (stunOnHit)
		{
			ImGui.Indent(16f);
			stunDuration = Mathf.Clamp(ModEditorGui.InputFloat("Stun Duration (s)", stunDuration), 0f, 1000f);
			ImGui.Unindent(16f);
		}
		ModEditorGui.HelpMarker("The range of the melee attack.\nFor reference, punching has a range of 2.");
		// The slider limits range to 0.5–4.
		meleeInfo.range = ModEditorGui.InputSliderFloat("Swing Range", meleeInfo.range, 0.5f, 4f);
		meleeInfo.attackAnimation = (WeaponMeleeAnimation)ModEditorGui.InputEnum("Attack Animation", typeof(WeaponMeleeAnimation), (int)meleeInfo.attackAnimation);
	}

	public void DrawInspector()
	{
		ImGui.Separator();
		weaponHitType = (WeaponHitType)ModEditorGui.InputEnum("Damage Type", typeof(WeaponHitType), (int)weaponHitType);
		// Paired with the unindent after the switch, so the per-type fields appear nested under
		// the damage type.
		ImGui.Indent(16f);
		basicInfo.damage = Mathf.Clamp(ModEditorGui.InputInt("Damage", basicInfo.damage, 0), 0, 32000);
		stunOnHit = ModEditorGui.InputBool("Stun on Hit", stunOnHit);
		if (stunOnHit)
		{
			ImGui.Indent(16f);
			stunDuration = Mathf.Clamp(ModEditorGui.InputFloat("Stun Duration (s)", stunDuration), 0f, 1000f);
			ImGui.Unindent(16f);
		}
		switch (weaponHitType)
		{
		case WeaponHitType.HitScan:
		case WeaponHitType.Beam:
			// Shot count is clamped to 0–20.
			scanInfo.shotCount = Mathf.Clamp(ModEditorGui.InputInt("Shot Count", scanInfo.shotCount, 0), 0, 20);
			scanInfo.weaponSpreadType = (WeaponSpreadType)ModEditorGui.InputEnum("Spread", typeof(WeaponSpreadType), (int)scanInfo.weaponSpreadType);
			ImGui.Indent(16f);
			// Spread angles are edited only for random spread; each is copied, edited, then
			// clamped and ordered by `ClampSpread`.
			if (scanInfo.weaponSpreadType == WeaponSpreadType.Random)
			{
				Vector2 vec = scanInfo.horizontalSpreadAngle;
				ModEditorGui.InputVec2("Horizontal Spread", ref vec);
				scanInfo.horizontalSpreadAngle = ClampSpread(vec);
				Vector2 vec2 = scanInfo.verticalSpreadAngle;
				ModEditorGui.InputVec2("Vertical Spread", ref vec2);
				scanInfo.verticalSpreadAngle = ClampSpread(vec2);
			}
			ImGui.Unindent(16f);
			// Unlike most fields here, the distance is not clamped.
			scanInfo.range = ModEditorGui.InputFloat("Max Distance", scanInfo.range);
			if (weaponHitType == WeaponHitType.Beam)
			{
				scanInfo.beamDamageCooldown = ModEditorGui.InputFloat("Beam Damage Cooldown", scanInfo.beamDamageCooldown);
				// Clamped after input to 0.1–10 seconds, so 0.05 becomes 0.1.
				scanInfo.beamDamageCooldown = Mathf.Clamp(scanInfo.beamDamageCooldown, 0.1f, 10f);
			}
			break;
		}
		ImGui.Unindent(16f);
		// The bullet effect applies only to hit-scan weapons, while the trail below applies to
		// both hit-scan and beam.
		if (weaponHitType == WeaponHitType.HitScan)
		{
			spawnBulletEffect = ModEditorGui.InputBool("Spawn Bullet Effect", spawnBulletEffect);
			if (spawnBulletEffect)
			{
				ImGui.Indent(16f);
				bulletColor = ModEditorGui.InputColorPicker4("Bullet Color", bulletColor);
				ImGui.Unindent(16f);
			}
		}
		if (weaponHitType == WeaponHitType.HitScan || weaponHitType == WeaponHitType.Beam)
		{
			spawnTrailEffect = ModEditorGui.InputBool("Spawn Trail Effect", spawnTrailEffect);
			if (spawnTrailEffect)
			{
				ImGui.Indent(16f);
				trailStartColor = ModEditorGui.InputColorPicker4("Start Color", trailStartColor);
				trailEndColor = ModEditorGui.InputColorPicker4("End Color", trailEndColor);
				trailWidth = ModEditorGui.InputFloat("Trail Width", trailWidth);
				trailLength = ModEditorGui.InputFloat("Trail Length", trailLength);
				ImGui.Unindent(16f);
			}
		}
		fireSound = (WeaponFireSound)ModEditorGui.InputEnum("Fire Sound", typeof(WeaponFireSound), (int)fireSound);
		// Any value other than the enum's zero value opens an indented block, and only `Custom`
		// shows the asset picker.
		if (fireSound != 0)
		{
			ImGui.Indent(16f);
			if (fireSound == WeaponFireSound.Custom)
			{
				object asset = customFireSound.Asset;
				// The name `FireSound` matches this class's property, and the instance is passed
				// along with it.
				ModEditorGui.InputObject("Custom Sound", "FireSound", typeof(ModWeaponInfo), asset, this, AssetLocation.Internal | AssetLocation.External);
				customFireSound.Asset = ((asset != null) ? ((AudioClip)asset) : null);
			}
			ImGui.Unindent(16f);
		}
		// The beam sound is offered only for beam weapons.
		if (weaponHitType == WeaponHitType.Beam)
		{
			beamSound = (WeaponBeamSound)ModEditorGui.InputEnum("Beam Sound", typeof(WeaponBeamSound), (int)beamSound);
			if (beamSound != 0)
			{
				ImGui.Indent(16f);
				if (beamSound == WeaponBeamSound.Custom)
				{
					object asset2 = customBeamSound.Asset;
					ModEditorGui.InputObject("Custom Beam Sound", "BeamSound", typeof(ModWeaponInfo), asset2, this, AssetLocation.Internal | AssetLocation.External);
					customBeamSound.Asset = ((asset2 != null) ? ((AudioClip)asset2) : null);
				}
				ImGui.Unindent(16f);
			}
		}
	}

	/// <summary>
	/// Clamps both ends to −90..90 and swaps them so x ≤ y. For example, (30, −120) becomes (30,
	/// −90) and then (−90, 30).
	/// </summary>
	private Vector2 ClampSpread(Vector2 input)
	{
		float minAngle = -90f;
		float maxAngle = 90f;
		input.x = Mathf.Clamp(input.x, minAngle, maxAngle);
		input.y = Mathf.Clamp(input.y, minAngle, maxAngle);
		if (input.y < input.x || input.x > input.y)
		{
			float x = input.y;
			input.y = input.x;
			input.x = x;
		}
		return input;
	}
}
