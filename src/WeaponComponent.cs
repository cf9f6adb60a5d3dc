/*
 * Runs one hitscan weapon: a fire event's seed drives a spread pattern of ray directions, each ray
 * is cast and its nearest valid hit is counted per event receiver, and one hit event per receiver
 * is sent when the event's hit decider allows it. Beam weapons stay in a firing state after
 * FireWeapon, so UpdateWeaponFire repeats the same cast each call until StopWeapon clears it;
 * projectile weapons fire once. ConfirmHit is the receiving side, turning a confirmed hit count
 * into damage, stun and hit-marker feedback. Sounds, materials and prefabs load synchronously
 * through Addressables into static fields shared by every instance, and per-instance effect
 * objects are created lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModSystem.Logic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

[Serializable]
public class WeaponComponent : MonoBehaviour
{
	/// <summary>
	/// Layer mask passed to every raycast; it is set in Awake, so rays cast before Awake use a mask
	/// of zero.
	/// </summary>
	private int m_hitMask;

	private SimpleModPlayer m_sourcePlayer;

	private bool m_isFiring;

	private WeaponFireEvent m_lastFireEvent;

	private FX_WeaponParticleEmitter m_beamHitEmitter;

	private AudioClip m_fireClip;

	private AudioClip m_beamClip;

	private TempAudioSource m_beamSource;

	private GameObject m_hitEffectGeneric;

	private bool m_soundInitialized;

	private AsyncOperationHandle<AudioClip> m_shootRifleHandle;

	private AsyncOperationHandle<AudioClip> m_shootShotgunHandle;

	private AsyncOperationHandle<AudioClip> m_shootSniperHandle;

	private AsyncOperationHandle<AudioClip> m_beamLoopHandle;

	private bool m_effectsInitialized;

	private Material m_bulletMaterial;

	private Material m_lineMaterial;

	private FX_WeaponTrailPool m_weaponTrail;

	[SerializeField]
	private ModWeaponInfo m_weaponInfo = new ModWeaponInfo();

	/// <summary>
	/// Hit count per receiver for the current volley; it is cleared at the start of each fire or
	/// update, so counts never carry across volleys.
	/// </summary>
	private Dictionary<IEventReceiver, int> m_uniqueHits = new Dictionary<IEventReceiver, int>();

	private System.Random m_rand = new System.Random();

	private List<Vector3> m_fireDirections = new List<Vector3>();

	/// <summary>
	/// Next time at which a beam may count a hit on each receiver. Unlike m_uniqueHits it is not
	/// cleared between volleys, so the cooldown spans successive UpdateWeaponFire calls.
	/// </summary>
	private Dictionary<IEventReceiver, float> m_hitCooldowns = new Dictionary<IEventReceiver, float>();

	/// <summary>
	/// Reused buffer for RaycastNonAlloc, so each ray sees at most 64 hits and allocates no new
	/// array.
	/// </summary>
	private RaycastHit[] m_fireShotResult = new RaycastHit[64];

	/// <summary>
	/// Static clips, materials and prefabs are loaded once and shared by all WeaponComponent
	/// instances.
	/// </summary>
	private static AudioClip m_shootRifle = null;

	private static AudioClip m_shootShotgun = null;

	private static AudioClip m_shootSniper = null;

	private static AudioClip m_beamLoop = null;

	private static Material m_hitscanBaseMat = null;

	private static Material m_lineBaseMat = null;

	private static Material m_beamBaseMat = null;

	private static GameObject m_hitScanBullet = null;

	private static GameObject m_weaponTrailPoolPfb = null;

	private static GameObject m_beamHitPfb = null;

	private static AudioClip[] m_hitMarkerClips = new AudioClip[6];

	public ModWeaponInfo WeaponInfo
	{
		get
		{
			return m_weaponInfo;
		}
		set
		{
			m_weaponInfo = value;
		}
	}

	public bool IsFiring => m_isFiring;

	public void Awake()
	{
		m_hitMask = 3329;
	}

	/// <summary>
	/// Returns false without firing while a beam is still active. The order matters: the receiver
	/// dictionary is cleared and the random source reseeded before directions are built, so the
	/// spread depends only on the event's seed. Hits are then gathered by FireShots and dispatched
	/// by SendHitEvents. The return value is true only if at least one hit event was sent.
	/// </summary>
	public bool FireWeapon(WeaponFireEvent fireEvent, SimpleModPlayer ignorePlayer = null)
	{
		if (m_isFiring)
		{
			return false;
		}
		m_lastFireEvent = fireEvent;
		// A null ignorePlayer means DetermineHit skips no player's colliders on the source-player
		// checks.
		m_sourcePlayer = ignorePlayer;
		m_uniqueHits.Clear();
		m_rand = new System.Random((int)fireEvent.Seed);
		UpdateFireDirections(m_lastFireEvent.Direction);
		FireShots(m_lastFireEvent.Origin);
		PlayShootSound();
		bool result = SendHitEvents();
		// Only beams enter the firing state, which is what lets UpdateWeaponFire keep casting.
		if (m_weaponInfo.weaponHitType == WeaponHitType.Beam)
		{
			m_isFiring = true;
		}
		return result;
	}

	public void StopWeapon()
	{
		m_lastFireEvent = null;
		m_sourcePlayer = null;
		m_isFiring = false;
		// The looping beam sound is faded out over 0.25 seconds and the reference dropped, so the
		// next PlayShootSound starts a new loop.
		if (m_weaponInfo.weaponHitType == WeaponHitType.Beam && m_weaponInfo.beamSound != 0 && m_beamSource != null)
		{
			m_beamSource.FadeAudio(0.25f, FadeType.Out);
			m_beamSource = null;
		}
	}

	public void UpdateWeaponFire(Vector3 origin, Quaternion direction)
	{
		if (m_isFiring)
		{
			m_uniqueHits.Clear();
			// Reseeding with the same seed every update reproduces the same spread offsets each
			// time, so a beam's rays keep a fixed pattern relative to the new direction.
			m_rand = new System.Random((int)m_lastFireEvent.Seed);
			UpdateFireDirections(direction);
			FireShots(origin);
			SendHitEvents();
		}
	}

	private void UpdateFireDirections(Quaternion rotation)
	{
		m_fireDirections.Clear();
		// Spread is applied around the rotated up and right axes, so the offsets follow the aim
		// rather than world axes.
		Vector3 forward = rotation * Vector3.forward;
		Vector3 up = rotation * Vector3.up;
		Vector3 right = rotation * Vector3.right;
		// A shotCount of zero or less builds no directions, so nothing is cast and no hits are
		// sent.
		int shotCount = m_weaponInfo.scanInfo.shotCount;
		for (int i = 0; i < shotCount; i++)
		{
			Vector3 direction = ApplyWeaponSpread(forward, up, right);
			m_fireDirections.Add(direction);
		}
	}

	private void FireShots(Vector3 origin)
	{
		for (int i = 0; i < m_fireDirections.Count; i++)
		{
			FireHitScan(origin, m_fireDirections[i], i);
		}
	}

	private bool SendHitEvents()
	{
		bool result = false;
		// Each receiver gets one event carrying the number of rays that struck it. For example,
		// with shotCount 3 and two rays hitting the same player, HitCount is 2.
		foreach (KeyValuePair<IEventReceiver, int> uniqueHit in m_uniqueHits)
		{
			IEventReceiver key = uniqueHit.Key;
			ushort hitCount = (ushort)uniqueHit.Value;
			// The firing source never receives a hit event for its own shot.
			if (key == m_lastFireEvent.Source)
			{
				continue;
			}
			bool condition = false;
			// Deciders other than the two listed leave condition false, so no event is sent for
			// them.
			switch (m_lastFireEvent.HitDecider)
			{
			case WeaponHitDecider.SourceClient:
				condition = m_lastFireEvent.IsSourceClient;
				break;
			case WeaponHitDecider.Owner:
				if (key is SimpleModPlayer)
				{
					condition = ((SimpleModPlayer)key).IsOwner;
				}
				else
				{
					condition = m_lastFireEvent.IsSourceClient;
				}
				break;
			}
			if (condition)
			{
				result = true;
				WeaponHitEvent weaponHitEvent = new WeaponHitEvent
				{
					Source = m_lastFireEvent.Source,
					Receiver = key,
					HitType = WeaponHitEventType.Projectile,
					HitCount = hitCount,
					StunDuration = (ushort)(WeaponInfo.stunOnHit ? WeaponInfo.stunDuration : 0f)
				};
				key.OnEvent(weaponHitEvent);
			}
		}
		return result;
	}

	private void FireHitScan(Vector3 origin, Vector3 direction, int index)
	{
		Vector3 endPoint = origin + direction * m_weaponInfo.scanInfo.range;
		bool hasHit = false;
		RaycastHit outHit = default(RaycastHit);
		// QueryTriggerInteraction.Collide lets triggers through here; DetermineHit then decides
		// which triggers count.
		int hitCount = Physics.RaycastNonAlloc(origin, direction, m_fireShotResult, m_weaponInfo.scanInfo.range, m_hitMask, QueryTriggerInteraction.Collide);
		if (hitCount > 0)
		{
			hasHit = DetermineHit(m_fireShotResult, hitCount, origin, ref outHit);
		}
		if (hasHit)
		{
			endPoint = outHit.point;
			// Every IEventReceiver on the hit object or its parents is credited, so one ray can
			// count for several receivers.
			IEventReceiver[] componentsInParent = outHit.collider.gameObject.GetComponentsInParent<IEventReceiver>();
			foreach (IEventReceiver key in componentsInParent)
			{
				if (m_weaponInfo.weaponHitType == WeaponHitType.Beam)
				{
					// For beams, a receiver is credited at most once per cooldown window. For
					// example, a hit at Time.time 10 with a 0.5 cooldown blocks further hits on
					// that receiver until 10.5.
					if (m_hitCooldowns.ContainsKey(key))
					{
						if (m_hitCooldowns[key] > Time.time)
						{
							continue;
						}
						m_hitCooldowns[key] = Time.time + m_weaponInfo.scanInfo.beamDamageCooldown;
					}
					else
					{
						m_hitCooldowns.Add(key, Time.time + m_weaponInfo.scanInfo.beamDamageCooldown);
					}
				}
				if (!m_uniqueHits.ContainsKey(key))
				{
					m_uniqueHits[key] = 1;
				}
				else
				{
					m_uniqueHits[key]++;
				}
			}
			if (m_weaponInfo.weaponHitType == WeaponHitType.Projectile)
			{
				// Projectile impacts only show the generic effect when nothing that can receive
				// events was struck.
				if (componentsInParent == null || componentsInParent.Length == 0)
				{
					SpawnHitEffect(outHit.point, outHit.normal);
				}
			}
			else
			{
				SpawnHitEffect(outHit.point, outHit.normal);
			}
		}
		else if (m_weaponInfo.weaponHitType == WeaponHitType.Beam)
		{
			// A beam that hits nothing still shows its impact at full range, facing back along the
			// ray.
			SpawnHitEffect(origin + direction * m_weaponInfo.scanInfo.range, -direction);
		}
		if (m_weaponInfo.weaponHitType == WeaponHitType.Projectile)
		{
			SpawnHitScanBullet(origin, endPoint);
			SpawnHitScanTrail(origin, endPoint);
		}
		else if (m_weaponInfo.weaponHitType == WeaponHitType.Beam)
		{
			UpdateBeamTrail(index, origin, endPoint);
			if (m_beamSource != null)
			{
				m_beamSource.transform.position = base.transform.position;
			}
		}
	}

	private bool DetermineHit(RaycastHit[] allHits, int hitCount, Vector3 origin, ref RaycastHit outHit)
	{
		if (hitCount == 0 || allHits == null || allHits.Length == 0)
		{
			return false;
		}
		// Only the first hitCount entries are valid, and RaycastNonAlloc does not order them, so
		// they are copied and sorted by distance from the origin to find the nearest acceptable
		// hit.
		RaycastHit[] sortedHits = new RaycastHit[hitCount];
		Array.Copy(allHits, sortedHits, hitCount);
		sortedHits = sortedHits.OrderBy((RaycastHit x) => Vector3.Distance(x.point, origin)).ToArray();
		for (int i = 0; i < sortedHits.Length; i++)
		{
			RaycastHit raycastHit = sortedHits[i];
			// Colliders on layer 8 that belong to the ignored player are passed over, so the
			// shooter does not block their own shot.
			if (m_sourcePlayer != null && raycastHit.collider.gameObject.layer == 8 && raycastHit.collider.gameObject.GetComponentInParent<SimpleModPlayer>() == m_sourcePlayer)
			{
				continue;
			}
			// A trigger only counts when it belongs to a player other than the ignored one and
			// carries the same tag as that player's object; other triggers are skipped.
			if (raycastHit.collider.isTrigger)
			{
				SimpleModPlayer componentInParent = raycastHit.collider.GetComponentInParent<SimpleModPlayer>();
				if (componentInParent == null || componentInParent == m_sourcePlayer || !raycastHit.collider.CompareTag(componentInParent.tag))
				{
					continue;
				}
			}
			outHit = raycastHit;
			return true;
		}
		return false;
	}

	private Vector3 ApplyWeaponSpread(Vector3 forward, Vector3 up, Vector3 right)
	{
		if (m_weaponInfo.scanInfo.weaponSpreadType == WeaponSpreadType.None)
		{
			return forward;
		}
		if (m_weaponInfo.scanInfo.weaponSpreadType == WeaponSpreadType.Random)
		{
			// Each axis angle is drawn uniformly between its x and y bounds. For example, with
			// bounds -5 and 5 and NextDouble 0.75, the turn is 0.75 × 10 − 5 = 2.5 degrees.
			Quaternion horizontalTurn = Quaternion.AngleAxis(NextFloat(m_weaponInfo.scanInfo.horizontalSpreadAngle.x, m_weaponInfo.scanInfo.horizontalSpreadAngle.y), up);
			Quaternion verticalTilt = Quaternion.AngleAxis(NextFloat(m_weaponInfo.scanInfo.verticalSpreadAngle.x, m_weaponInfo.scanInfo.verticalSpreadAngle.y), right);
			return horizontalTurn * verticalTilt * forward;
		}
		// Spread types other than None and Random leave the direction unchanged.
		return forward;
	}

	/// <summary>
	/// Maps NextDouble, which lies in [0, 1), linearly onto [min, max); if min equals max it
	/// returns min.
	/// </summary>
	private float NextFloat(float min, float max)
	{
		return (float)m_rand.NextDouble() * (max - min) + min;
	}

	private void PlayShootSound()
	{
		InitSounds();
		if (m_weaponInfo.fireSound != 0)
		{
			AudioSystem.PlayOneShot(m_fireClip, base.transform.position, 1f, AudioRolloffMode.Linear, 10f, 30f, 0f);
		}
		// The beam loop starts on the first FireWeapon, and its source is kept so StopWeapon can
		// fade it and FireHitScan can move it with the weapon.
		if (m_weaponInfo.weaponHitType == WeaponHitType.Beam && m_weaponInfo.beamSound != 0)
		{
			m_beamSource = AudioSystem.PlayLoopingPositional(m_beamClip, base.transform.position, 1f, AudioRolloffMode.Linear, 10f, 30f, 0.25f);
		}
	}

	private void SpawnHitEffect(Vector3 pos, Vector3 normal)
	{
		SetupEffects();
		if (m_hitEffectGeneric == null)
		{
			// Loaded lazily per instance on the first hit effect and kept for later hits.
			m_hitEffectGeneric = Addressables.LoadAssetAsync<GameObject>("Weapon/FX_Hitscan_Impact_Generic").WaitForCompletion();
		}
		if (m_weaponInfo.weaponHitType == WeaponHitType.Projectile)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(m_hitEffectGeneric);
			gameObject.transform.position = pos;
			gameObject.transform.rotation = Quaternion.LookRotation(normal);
		}
		else
		{
			// Beam hits reuse the pooled particle emitter that SetupEffects creates for beam
			// weapons, instead of instantiating an object per hit.
			m_beamHitEmitter.Emit(1, pos, m_weaponInfo.trailEndColor);
		}
	}

	private void SpawnHitScanBullet(Vector3 start, Vector3 end)
	{
		if (!m_weaponInfo.spawnBulletEffect)
		{
			return;
		}
		SetupEffects();
		GameObject obj = UnityEngine.Object.Instantiate(m_hitScanBullet);
		FX_HitScanBullet component = obj.GetComponent<FX_HitScanBullet>();
		component.SetMaterialAndColor(m_bulletMaterial, m_weaponInfo.bulletColor);
		// The bullet travels at 300 and is treated as 4 units long. A 10-unit shot launches it
		// toward the point 6 units out, so its tail stops at the hit; a 2-unit shot is scaled to
		// 0.5 length and given an almost zero travel distance.
		float speed = 300f;
		float bulletLength = 4f;
		Vector3 shot = end - start;
		float magnitude = shot.magnitude;
		if (magnitude < bulletLength)
		{
			obj.transform.localScale = new Vector3(1f, 1f, magnitude / bulletLength);
			component.Launch(start, start + shot.normalized * 0.01f, speed);
		}
		else
		{
			component.Launch(start, start + shot.normalized * (magnitude - bulletLength), speed);
		}
	}

	private void SpawnHitScanTrail(Vector3 start, Vector3 end)
	{
		if (m_weaponInfo.spawnTrailEffect)
		{
			SetupEffects();
			Vector3 normalized = (end - start).normalized;
			// The trail is clipped to trailLength. For example, a 20-unit shot with trailLength 5
			// draws a 5-unit trail from the origin.
			end = start + normalized * Mathf.Min((end - start).magnitude, m_weaponInfo.trailLength);
			m_weaponTrail.AddTrail(start, end, 1f);
		}
	}

	private void UpdateBeamTrail(int index, Vector3 start, Vector3 end)
	{
		if (m_weaponInfo.spawnTrailEffect)
		{
			SetupEffects();
			// The beam trail is updated in place by ray index, so each ray of a multi-shot beam
			// keeps its own trail.
			m_weaponTrail.UpdateTrail(index, start, end);
		}
	}

	/// <summary>
	/// Applies a confirmed hit: the struck player loses damage × HitCount health, so damage 10 and
	/// HitCount 2 remove 20, and is stunned if a duration was sent. If the source is not a player,
	/// only the hit-marker part runs.
	/// </summary>
	public void ConfirmHit(ConfirmHitEvent hitEvent, IEventReceiver damageSource = null)
	{
		if (hitEvent == null)
		{
			return;
		}
		SimpleModPlayer simpleModPlayer = hitEvent.Source as SimpleModPlayer;
		if (simpleModPlayer != null)
		{
			// In team mode with friendly fire off, hits between teammates are dropped before any
			// damage or feedback.
			if (damageSource is SimpleModPlayer simpleModPlayer2 && GameManager.PlayingTeamMode && !GameManager.IsMinigameTeamFriendlyFireEnabled && simpleModPlayer2.GamePlayer.GameTeam == simpleModPlayer.GamePlayer.GameTeam)
			{
				return;
			}
			int amount = m_weaponInfo.basicInfo.damage * hitEvent.HitCount;
			simpleModPlayer.ChangeHealth(amount, ModActionOperation.Subtract, damageSource);
			if (hitEvent.StunDuration > 0)
			{
				simpleModPlayer.StunPlayer(hitEvent.StunDuration, relay: true);
			}
		}
		if (damageSource is SimpleModPlayer simpleModPlayer3)
		{
			if (hitEvent.Source is SimpleModPlayer simpleModPlayer4)
			{
				simpleModPlayer4.LastSourceOfPlayerDamage = simpleModPlayer3;
			}
			// Only the attacking player's owning client plays a random hit-marker clip and updates
			// its hit marker.
			if (simpleModPlayer3.IsOwner)
			{
				AudioSystem.PlayOneShot(m_hitMarkerClips[GameManager.rand.Next(0, m_hitMarkerClips.Length)], 2f, 0f, 1f);
				if (simpleModPlayer3 != null && simpleModPlayer3.HitMarker != null)
				{
					simpleModPlayer3.HitMarker.OnHit();
				}
			}
		}
	}

	public Vector3 GetFirePosition()
	{
		return base.transform.position;
	}

	private void InitSounds()
	{
		if (m_soundInitialized)
		{
			return;
		}
		// Each shared clip is loaded only when this weapon's settings select it and no instance
		// has loaded it yet. The handle is stored so OnDestroy can release it.
		if (m_weaponInfo.fireSound == WeaponFireSound.Rifle && m_shootRifle == null)
		{
			m_shootRifleHandle = Addressables.LoadAssetAsync<AudioClip>("6192d2b3-9c4c-4f86-bf10-52199ffaa11a");
			m_shootRifle = m_shootRifleHandle.WaitForCompletion();
		}
		if (m_weaponInfo.fireSound == WeaponFireSound.Shotgun && m_shootShotgun == null)
		{
			m_shootShotgunHandle = Addressables.LoadAssetAsync<AudioClip>("Weapon/Shotgun Shot 5");
			m_shootShotgun = m_shootShotgunHandle.WaitForCompletion();
		}
		if (m_weaponInfo.fireSound == WeaponFireSound.Sniper && m_shootSniper == null)
		{
			m_shootSniperHandle = Addressables.LoadAssetAsync<AudioClip>("1cd80167-6584-4451-9f5a-5ad00afce689");
			m_shootSniper = m_shootSniperHandle.WaitForCompletion();
		}
		if (m_weaponInfo.beamSound == WeaponBeamSound.Laser && m_beamLoop == null)
		{
			m_beamLoopHandle = Addressables.LoadAssetAsync<AudioClip>("3ef39473-8d05-41ee-ab36-920706112040");
			m_beamLoop = m_beamLoopHandle.WaitForCompletion();
		}
		switch (m_weaponInfo.fireSound)
		{
		case WeaponFireSound.Rifle:
			m_fireClip = m_shootRifle;
			break;
		case WeaponFireSound.Shotgun:
			m_fireClip = m_shootShotgun;
			break;
		case WeaponFireSound.Sniper:
			m_fireClip = m_shootSniper;
			break;
		// Custom sounds come from the weapon info's own asset reference rather than the shared
		// static clips.
		case WeaponFireSound.Custom:
			m_fireClip = m_weaponInfo.customFireSound.Asset;
			break;
		}
		if (m_weaponInfo.weaponHitType == WeaponHitType.Beam && m_weaponInfo.beamSound != 0)
		{
			switch (m_weaponInfo.beamSound)
			{
			case WeaponBeamSound.Laser:
				m_beamClip = m_beamLoop;
				break;
			case WeaponBeamSound.Custom:
				m_beamClip = m_weaponInfo.customBeamSound.Asset;
				break;
			}
		}
		m_soundInitialized = false;
	}

	/// <summary>
	/// Runs once per instance because m_effectsInitialized is set at the end. Shared base assets
	/// are loaded if missing, then this weapon gets its own tinted bullet material and a trail pool
	/// parented to its transform when those effects are enabled, plus a beam-hit emitter for beam
	/// weapons.
	/// </summary>
	private void SetupEffects()
	{
		if (m_effectsInitialized)
		{
			return;
		}
		if (m_hitscanBaseMat == null)
		{
			m_hitscanBaseMat = Addressables.LoadAssetAsync<Material>("Weapon/Mod_Hitscan_Bullet_Mat").WaitForCompletion();
		}
		if (m_hitScanBullet == null)
		{
			m_hitScanBullet = Addressables.LoadAssetAsync<GameObject>("Weapon/Hitscan_Bullet_Generic").WaitForCompletion();
		}
		if (m_lineBaseMat == null)
		{
			m_lineBaseMat = Addressables.LoadAssetAsync<Material>("Weapon/Mod_Trail_Mat").WaitForCompletion();
		}
		if (m_beamBaseMat == null)
		{
			m_beamBaseMat = Addressables.LoadAssetAsync<Material>("Weapon/Mod_BeamTrail_Mat").WaitForCompletion();
		}
		if (m_weaponTrailPoolPfb == null)
		{
			m_weaponTrailPoolPfb = Addressables.LoadAssetAsync<GameObject>("Weapon/Mod_Trail_Pool").WaitForCompletion();
		}
		if (m_beamHitPfb == null)
		{
			m_beamHitPfb = Addressables.LoadAssetAsync<GameObject>("Weapon/FX_Mod_BeamHit").WaitForCompletion();
		}
		Color bulletColor = m_weaponInfo.bulletColor;
		if (m_weaponInfo.spawnBulletEffect)
		{
			// A new material is created from the shared base so tinting one weapon's bullets does
			// not change others.
			m_bulletMaterial = new Material(m_hitscanBaseMat);
			m_bulletMaterial.SetColor("_TintColor", bulletColor);
		}
		if (m_weaponInfo.spawnTrailEffect)
		{
			if (m_weaponInfo.weaponHitType == WeaponHitType.Projectile)
			{
				m_lineMaterial = new Material(m_lineBaseMat);
			}
			else
			{
				m_lineMaterial = new Material(m_beamBaseMat);
			}
			GameObject obj = UnityEngine.Object.Instantiate(m_weaponTrailPoolPfb);
			// Parenting with worldPositionStays false places the pool at the weapon's local
			// origin.
			obj.transform.SetParent(base.transform, worldPositionStays: false);
			m_weaponTrail = obj.GetComponent<FX_WeaponTrailPool>();
			m_weaponTrail.Setup(m_weaponInfo, m_lineMaterial);
		}
		if (m_weaponInfo.weaponHitType == WeaponHitType.Beam)
		{
			GameObject beamHit = UnityEngine.Object.Instantiate(m_beamHitPfb);
			beamHit.transform.SetParent(base.transform, worldPositionStays: false);
			m_beamHitEmitter = beamHit.GetComponent<FX_WeaponParticleEmitter>();
		}
		m_effectsInitialized = true;
	}

	/// <summary>
	/// Fades out any beam loop still playing and releases each valid load handle this instance
	/// holds.
	/// </summary>
	private void OnDestroy()
	{
		if (m_beamSource != null)
		{
			m_beamSource.FadeAudio(0.25f, FadeType.Out);
		}
		m_soundInitialized = false;
		if (m_shootRifleHandle.IsValid())
		{
			Addressables.Release(m_shootRifleHandle);
		}
		if (m_shootShotgunHandle.IsValid())
		{
			Addressables.Release(m_shootShotgunHandle);
		}
		if (m_shootSniperHandle.IsValid())
		{
			Addressables.Release(m_shootSniperHandle);
		}
		if (m_beamLoopHandle.IsValid())
		{
			Addressables.Release(m_beamLoopHandle);
		}
	}

	/// <summary>
	/// Runs before the first scene loads, synchronously filling the six shared hit-marker clips
	/// whose keys end in 01 to 06.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	private static void GetHitSounds()
	{
		for (int i = 0; i < m_hitMarkerClips.Length; i++)
		{
			string key = $"Sounds/HitMarkers/Fighting_Game_Designed_Combat_Hits_Block_Basic_Combat_Deflect_Shield_Punch_Kick_Martial_Arts_Karate_0{i + 1}";
			m_hitMarkerClips[i] = Addressables.LoadAssetAsync<AudioClip>(key).WaitForCompletion();
		}
	}
}
