/*
 * Fires a weapon automatically on a timer. In play mode on the server, once the toggle time
 * passes, `Update` relays either a fire event (trigger 0) or a stop event (trigger 2) through the
 * board; it waits `FireTime` after firing and `BeamCooldown` after stopping. The trigger indices
 * sent match the branches of `OnExecuteTrigger`, which hands the event to the `WeaponComponent`.
 * Confirmed hits arrive in `OnEvent` and run the hit trigger, which `OnAfterDeserialize` sets up
 * under index 1. `SetupComponents` must run before `Update`, because `weaponComp` is used there
 * without a check.
 */
using System;
using ModSystem;
using ModSystem.Logic;
using UnityEngine;
using WELLAVIO.Net;

[ModWikiPageURL("https://workshop.example/wiki/Weapon_Component")]
[ModSerialized(typeof(ModFireWeapon), "Weapon", "\uf71c", true, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Gameplay", PummelModTypeFlags.Minigame, true)]
[ModCustomInspector(typeof(ModFireWeaponInspector))]
[ModCustomGizmo(typeof(ModWeaponGizmo), false, false)]
[ModQuadGizmo(QuadGizmoFlags.None)]
[ModAPI(null)]
public class ModFireWeapon : ModBehaviour, INetID, IEventReceiver
{
	/// <summary>
	/// Fetched or added by `SetupComponents` and destroyed in `OnDestroy`; `WeaponInfo` reads and
	/// writes through it, so it needs setup first.
	/// </summary>
	public WeaponComponent weaponComp;

	[SerializeField]
	private float m_fireTime = 1f;

	[SerializeField]
	private float m_beamCooldown = 0.1f;

	[SerializeField]
	private ModLogicTrigger m_weaponHitTrigger = new ModLogicTrigger();

	/// <summary>
	/// `Time.time` at or after which the server's `Update` next switches between firing and
	/// stopped.
	/// </summary>
	private float m_nextToggleTime;

	private NetworkID m_netID;

	private SimpleModController m_controller;

	public float FireTime
	{
		get
		{
			return m_fireTime;
		}
		set
		{
			m_fireTime = value;
		}
	}

	public float BeamCooldown
	{
		get
		{
			return m_beamCooldown;
		}
		set
		{
			m_beamCooldown = value;
		}
	}

	public ModWeaponInfo WeaponInfo
	{
		get
		{
			return weaponComp.WeaponInfo;
		}
		set
		{
			weaponComp.WeaponInfo = value;
		}
	}

	public ModLogicTrigger WeaponHitTrigger
	{
		get
		{
			return m_weaponHitTrigger;
		}
		set
		{
			m_weaponHitTrigger = value;
		}
	}

	/// <summary>
	/// Keeps the weapon behaviour's enabled flag in step with this component; the null check covers
	/// calls made before `SetupComponents` has created it.
	/// </summary>
	protected override void SetState(bool state)
	{
		base.SetState(state);
		if (weaponComp != null)
		{
			((Behaviour)weaponComp).enabled = state;
		}
	}

	/// <summary>
	/// Runs setup again so a copy fetches or adds its own components and restarts its timer.
	/// </summary>
	private void OnPostDuplicate()
	{
		SetupComponents();
	}

	public override void SetupComponents()
	{
		if (IsPlayMode)
		{
			m_netID = gameObject.GetOrAddNetworkID(this, !enabled);
		}
		weaponComp = gameObject.GetOrAddBehaviour<WeaponComponent>(GetIndex, !enabled);
		// The first shot waits a full `FireTime` after setup.
		m_nextToggleTime = Time.time + m_fireTime;
		base.SetupComponents(ModClickableColliderType.Sphere);
	}

	public override void OnAfterDeserialize()
	{
		if (IsPlayMode)
		{
			// The index 1 given here is the one `OnExecuteTrigger` routes to hit confirmation; the
			// trigger is set up only in play mode.
			m_weaponHitTrigger.Setup(this, 1);
		}
		base.OnAfterDeserialize();
	}

	public int GetNetID()
	{
		// Outside play mode `m_netID` is never assigned, so this returns the cast of its default
		// value.
		return (int)m_netID;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		ModDestroy(weaponComp);
	}

	public void Update()
	{
		// Only the server decides when to fire or stop, and only while a playable minigame exists;
		// other instances follow the relayed events.
		if (IsPlayMode && NetSystem.IsServer && GameManager.Minigame != null && GameManager.Minigame.Playable && !(Time.time < m_nextToggleTime))
		{
			if (!weaponComp.IsFiring)
			{
				m_nextToggleTime = Time.time + m_fireTime;
				// `Random.Range` with ints excludes the upper bound, so the seed is 0 to 65534; it
				// travels in the event so every receiver gets the same value.
				RelayFireEvent(weaponComp.GetFirePosition(), base.transform.rotation, (ushort)UnityEngine.Random.Range(0, 65535));
			}
			else
			{
				m_nextToggleTime = Time.time + m_beamCooldown;
				RelayStopEvent();
			}
		}
		// Runs on every instance, not only the server: while firing, it updates the shot each
		// frame from the current fire position and rotation.
		if (weaponComp.IsFiring)
		{
			weaponComp.UpdateWeaponFire(weaponComp.GetFirePosition(), base.transform.rotation);
		}
	}

	private void RelayFireEvent(Vector3 origin, Quaternion direction, ushort seed)
	{
		WeaponFireEvent modEvent = new WeaponFireEvent
		{
			Source = this,
			Receiver = this,
			Origin = origin,
			Direction = direction,
			Seed = seed,
			HitDecider = WeaponHitDecider.Owner,
			IsSourceClient = true
		};
		// Trigger index 0 leads to the `FireWeapon` branch of `OnExecuteTrigger`.
		GameManager.Board.ExecuteTriggerAndRelayEvent(0, modEvent, true);
	}

	private void RelayStopEvent()
	{
		ModEvent modEvent = new ModEvent
		{
			Source = this,
			Receiver = this,
			EventType = ModEventType.WeaponStop
		};
		// Trigger index 2 leads to the `StopWeapon` branch of `OnExecuteTrigger`.
		GameManager.Board.ExecuteTriggerAndRelayEvent(2, modEvent, true);
	}

	public void OnEvent(ModEvent modEvent)
	{
		// Hit confirmations only run the hit trigger when a minigame controller can be obtained.
		if (modEvent != null && modEvent.EventType == ModEventType.ConfirmWeaponHit && !(GetSimpleController() == null))
		{
			m_weaponHitTrigger.ForceExecute(modEvent);
		}
	}

	public void OnExecuteTrigger(ModEvent modEvent, ushort triggerIndex)
	{
		if (triggerIndex == 0)
		{
			weaponComp.FireWeapon((WeaponFireEvent)(object)modEvent, null);
			return;
		}
		if (triggerIndex == 1)
		{
			weaponComp.ConfirmHit((ConfirmHitEvent)(object)modEvent, this);
			// After the component records the hit, the hit trigger's actions run on this machine.
			m_weaponHitTrigger.RunActionsLocal(modEvent);
			return;
		}
		if (triggerIndex == 2)
		{
			weaponComp.StopWeapon();
		}
	}

	public void OnExecuteAction(ModEvent modEvent, ushort triggerIndex, ushort actionIndex)
	{
	}

	/// <summary>
	/// Casts the current minigame once and caches it; later calls return the cached controller even
	/// if the minigame changes.
	/// </summary>
	private SimpleModController GetSimpleController()
	{
		if (m_controller == null && GameManager.Minigame != null)
		{
			m_controller = (SimpleModController)GameManager.Minigame;
		}
		return m_controller;
	}
}
