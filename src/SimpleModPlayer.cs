/*
 * Runs one networked, mod-configurable player character in a Unity minigame. It reads its tuning
 * from the minigame controller's player settings, takes local input or runs a simple goal, weapon
 * and wander AI, and moves through a CharacterMover. It also handles held items, punches and melee
 * weapons, health, stun, death, spectating and respawn. OnNetInitialize has to run before Start,
 * Update and DoMovement, because it stores the controller, builds the owner's camera and UI, and
 * copies the mod triggers. On the owning instance, melee hit checks, trigger ticks and held-item
 * updates run locally, and their results reach other instances through NetVars and RPCs such as
 * PunchRPC, RPCKillPlayer and StunPlayerRPC. Health is written on the server and mirrored through
 * HealthRecieve. Held items live in a pickup-ordered list and in per-slot lists, and these two
 * must always be changed together.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using WELLAVIO.Net;
using WELLAVIO.Utility;
using ModSystem.Logic;

/// <summary>
/// A high execution order makes Unity run this component's Update and LateUpdate after components
/// that have lower order values.
/// </summary>
[DefaultExecutionOrder(1000)]
public class SimpleModPlayer : Movement, IEventReceiver, INetID
{
    /// <summary>
    /// UpdateTargetType picks the AI mode each AI frame, in priority order: a goal node if one
    /// exists, then a held hand weapon (a gun wins over melee), then GetWeapon while weapons are
    /// available, and otherwise wandering.
    /// </summary>
    private enum SimpleModAITargetType
    {
        Goal,
        WeaponMelee,
        WeaponGun,
        GetWeapon,
        Other
    }

	[Header("Prefabs")]
	[SerializeField]
	private GameObject m_thirdPersonCameraPrefab;
	[SerializeField]
	private GameObject m_topDownCameraPrefab;
	[SerializeField]
	private GameObject m_crossHairPrefab;
	[SerializeField]
	private GameObject m_spectatingUIPrefab;
	[SerializeField]
	private GameObject m_blood_fx_obj;
	[SerializeField]
	private GameObject m_blood_fx_small;
	[SerializeField]
	private GameObject m_smokeTrailPrefab;
	[SerializeField]
	private GameObject m_stun_fx_obj;
	[SerializeField]
	private GameObject m_healFX;
    [Header("Audio Clips")]
	[SerializeField]
	private AudioClip m_shotFireAudio;
	[SerializeField]
	private AudioClip m_punchThrowAudio;
	[SerializeField]
	private AudioClip m_stunAudio;
	[SerializeField]
	private AudioClip m_riflePickup;
	[SerializeField]
	private AudioClip m_hitClip;
    [Header("Animators")]
	[SerializeField]
	private RuntimeAnimatorController m_idleAnimContr;
	[SerializeField]
	private RuntimeAnimatorController m_rifleAnimContr;
	[Header("References")]
	[SerializeField]
	private Animator m_animator;
	[SerializeField]
	private Transform m_muzzleFlashPositionObj;
	[SerializeField]
	private NetworkID m_netID;
	[Header("Health Bar")]
	[SerializeField]
	private SimpleModWorldHealthBar m_worldHealthBar;

	/// <summary>
	/// The server sends this NetVar. Instances that are not the server receive it through
	/// HealthRecieve, which is hooked up in OnNetInitialize.
	/// </summary>
	[WELLAVIO.Net.NetSend(-1, WELLAVIO.Net.NetSendOwner.SERVER, WELLAVIO.Net.NetSendFlags.NONE)]
	public NetVar<ushort> m_curHealth = new NetVar<ushort>(0);
	/// <summary>
	/// The world health bar sits this far above the top of the controller capsule, that is, above
	/// half its height from the centre.
	/// </summary>
	private readonly float m_worldHealthBarVerticalOffset = 0.25f;
	/// <summary>
	/// SetCustomPlayerModel and RevertToDefaultPlayerModel overwrite this so that the name tag sits
	/// where the health bar is.
	/// </summary>
	private Vector3 m_nameTagWorldOffset = new Vector3(0, 1.125f, 0);
	[SerializeField]
	private bool m_canPunch;

	[SerializeField]
	private bool m_punchStunsTarget;

    /// <summary>
    /// The Stunned setter ignores any request to stun while Time.time is below this value. The
    /// setter writes it on both stun and unstun.
    /// </summary>
    [SerializeField]
	private float m_stunImmuneUntil;
    [SerializeField]
	private GameObject m_rifleObject;
    [SerializeField]
	private Transform m_rayCastPoint;

	[SerializeField]
	private Vector3 m_relativeMuzzlePos;
    [SerializeField]
	private ParticleSystem m_muzzleFlashEffect;
    [Header("Triggers")]
	[SerializeField]
	private ModLogicTrigger m_hitTrigger;
	[SerializeField]
	private ModLogicTrigger m_weaponHitTrigger;
	[SerializeField]
	private ModLogicTrigger m_tickTrigger;
	[SerializeField]
	private ModLogicTrigger m_onDeathTrigger;
	[SerializeField]
	private ModLogicTrigger m_onRespawnTrigger;
	[SerializeField]
	private ModLogicTrigger m_onFirstSpawnTrigger;
	[SerializeField]
	private ModLogicTrigger m_onRoundEndTrigger;
	/// <summary>
	/// Holds the last twin-stick look direction given by a joystick. It is kept while the stick is
	/// inside the deadzone, so the player keeps facing the same way. OnNetInitialize seeds it with
	/// the spawn forward.
	/// </summary>
	private Vector3 m_lastInput = Vector3.zero;

    /// <summary>
    /// These indexes name each trigger in relayed trigger and action calls, and
    /// GetPlayerTriggerByIndex maps them back to fields. Index 3 has no trigger field;
    /// OnExecuteTrigger handles it directly as the confirm-hit path.
    /// </summary>
    private const ushort m_hitTriggerIndex = 0;
	private const ushort m_weaponHitTriggerIndex = 1;
	private const ushort m_tickTriggerIndex = 2;
	private const ushort m_confirmHitTriggerIndex = 3;
	private const ushort m_onDeathTriggerIndex = 4;
	private const ushort m_onRespawnTriggerIndex = 5;
	private const ushort m_onFirstSpawnTriggerIndex = 6;
	private const ushort m_onRoundEndTriggerIndex = 7;

    private bool m_showNameTags = false;
	private UIPlayerNameTagType m_nameTagType = UIPlayerNameTagType.ScreenSpace;
	/// <summary>
	/// Reusable buffer for OverlapSphereNonAlloc in MeleeAttack. A single query reports at most 32
	/// colliders, and any others are not seen that frame.
	/// </summary>
	private readonly Collider[] m_hitMeleeColliders = new Collider[32];
    [SerializeField]
	private int m_maxHealth;
    [Header("Items")]
	[SerializeField]
    private Transform m_rightHandItemAttachmentTransform;
    [SerializeField]
    private Transform m_leftHandItemAttachmentTransform;
    [SerializeField]
    private Transform m_headItemAttachmentTransform;
    [SerializeField]
    private Transform m_backItemAttachmentTransform;
    [SerializeField]
    private Transform m_bodyItemAttachmentTransform;

    /// <summary>
    /// OnNetInitialize fills these with the inspector attachment points. ResetItemParentTransforms
    /// can then restore the default slots after a custom model has replaced them.
    /// </summary>
    private Transform m_defaultVisualsRightHandItemAttachmentTransform;
    private Transform m_defaultVisualsLeftHandItemAttachmentTransform;
    private Transform m_defaultVisualsHeadItemAttachmentTransform;
    private Transform m_defaultVisualsBackItemAttachmentTransform;
    private Transform m_defaultVisualsBodyItemAttachmentTransform;

    [Header("AI")]
    [SerializeField]
    private AnimationCurve m_aiMoveSpeedRotationRatio;

	/// <summary>
	/// ApplyModSettings sets this to playerGravity divided by the magnitude of Physics.gravity. For
	/// example, a playerGravity of 19.62 gives 2, so the default base gravity of -9.81 adds -19.62
	/// per second in ApplyCustomForces.
	/// </summary>
	private float m_gravityProportion = 1f;
	private Vector3 m_baseGravity = new Vector3(0f, -9.81f, 0f);
    private SimpleModController m_minigameController;
    private CameraShake m_cameraShake;
    private GameObject m_camObject;
    private Camera m_cam;
	private Vector3 m_followCameraVelocity;
	private Transform m_followCameraTransform;
    private GameObject m_crosshair;
    private ModHitmarker m_hitMarker;
    private GameObject m_spectatingUI;
    private PostProcessVolume m_saturationVolume;
    private SimpleModPlayer m_spectating_player;
    private bool m_spectating;
    private bool m_rifleHeld;
    private float m_lastShotTime;
    private float m_lastMeleeSwingTime;
	private Vector3 m_curAiTarget = Vector3.zero;
	private Vector3 m_curAiNodeTarget = Vector3.zero;

    private float m_stunStartTime;
    private bool m_hasPlayedStunnedSound;
    /// <summary>
    /// Holds the receivers already hit during the current melee swing. MeleeSwingAnimCoroutine
    /// clears it when the active window opens, so each receiver takes at most one hit per swing.
    /// </summary>
    private List<IEventReceiver> m_hitObjects = new List<IEventReceiver>();

    /// <summary>
    /// This is the object a dead owner's third-person camera turns toward. KillPlayerSeed sets it
    /// to the killer or, failing that, to a ragdoll body, and ResetPlayer clears it.
    /// </summary>
    private GameObject m_killingObject;
    private float m_lastDeathTime;
    private float m_lastRespawnTime;
    private bool m_playingRespawningAnimation;
    private PortalEffect m_portalEffect;
    private Coroutine m_portalRespawnCoroutine;
    /// <summary>
    /// KillPlayer uses this as the death source when no explicit source is passed. KillPlayerSeed
    /// clears it on death.
    /// </summary>
    private SimpleModPlayer m_lastSourceOfPlayerDamage;
	/// <summary>
	/// Holds the receivers newly hit during one collision-layer pass of MeleeAttack. It is cleared
	/// per layer, so each receiver gets one WeaponHitEvent per swing.
	/// </summary>
	List<IEventReceiver> newHits = new List<IEventReceiver>();
    public MonoBehaviour m_storedOnHitObj;
    
    private Material m_baseSkinMaterial;
	public Material m_invulnMaterial;
	private Material m_invulnMaterialInstance;
	public Material m_flashMaterial;
	private Material m_flashMaterialInstance;

	// ai
	ModAINavigation m_lastTargetNode;
	ModAISearchNode m_curPathNode;
	/// <summary>
	/// The squared forms are compared against sqrMagnitude to avoid a square root, so 1.5 becomes
	/// 2.25. GetAIInput reassigns m_targetReachedDistSqr for each target type.
	/// </summary>
	private static float m_targetReachedDist = 1.5f;
	private float m_targetReachedDistSqr = m_targetReachedDist * m_targetReachedDist;
	private static float m_minTargetDist = 3.0f;
	/// <summary>
	/// Only GetNewAITarget uses this. Wander targets closer than 3 units, which is 9 squared, are
	/// rejected.
	/// </summary>
	private static float m_minTargetDistSqr = m_minTargetDist * m_minTargetDist;
	private static float m_nodeReachedDist = 1.6f;
	/// <summary>
	/// In GetPath, a path node within 1.6 units (2.56 squared) counts as reached and is skipped.
	/// </summary>
	private float m_nodeReachedSqrDist = m_nodeReachedDist * m_nodeReachedDist;
	/// <summary>
	/// In the Other mode, GetAIInput polls this timer and picks a fresh wander target whenever it
	/// has elapsed.
	/// </summary>
	private ActionTimer m_newTargetTimer = new ActionTimer(5, 10);
	/// <summary>
	/// GetPath polls this timer, and a new navigation path is only requested when it has elapsed.
	/// </summary>
	private ActionTimer m_calculatePathTimer = new ActionTimer(0.5f, 1);
	private float m_lastJumpTime;
	private float m_minimumAIJumpTime = 0.5f;
	SimpleModPlayer m_curAIPlayerTarget;
	Vector3 m_lookAtOffset = Vector3.zero;
	/// <summary>
	/// These arrays are indexed by (int)GamePlayer.Difficulty and give the range for the radius of
	/// a random aim offset around the AI's target. Index 0 misses by 1.5 to 2.5 units, while index
	/// 2 can aim exactly at the target.
	/// </summary>
	private float[] difficultyOffsetMin = {1.5f, 0.75f, 0.0f};
	private float[] difficultyOffsetMax = {2.5f, 1.25f, 0.75f};
	SimpleModAITargetType m_targetType;
	ModAINavigation m_aiGoal;
	float m_aiZRot;
	ModItem m_curAIItemTarget;
	private bool m_aiCanSeeTarget = false;

	/// <summary>
	/// Maps each slot to its held items, and GetItem treats the last entry as the active item in
	/// that slot. The list below holds every held non-pickup item in pickup order; its last entry
	/// drives the animator, and drops scan it from newest to oldest.
	/// </summary>
	private readonly Dictionary<ModItemSlot, List<ModItem>> m_itemSlots = new Dictionary<ModItemSlot, List<ModItem>>();
	private readonly List<ModItem> m_filoHeldItemStack = new List<ModItem>();

    private bool m_hasFinished;
    private bool m_isBetweenRounds;

    [Header("Mod Player Effects")]
    [SerializeField]
    private GameObject[] m_modfootstepEffects;
    [SerializeField]
    private GameObject[] m_modlandEffects;
    private Vector2 m_movementAxis = Vector2.zero;

    private GameObject m_originalPlayerModel;
    private Transform m_customVerticalLookTarget;
    private Quaternion m_customVerticalLookTargetOriginalLocalRotation = Quaternion.identity;
    private Transform m_customMovementRotationTarget;
    private Quaternion m_customMovementRotationTargetOriginalLocalRotation = Quaternion.identity;
    private float m_customMovementRotationLastYEuler;
    private PummelPrefab m_currentCustomVisualsPreafab;
    private bool m_finishedSpawning;
    private bool m_isStunned;
    /// <summary>
    /// Stays at int.MaxValue until SetFinished records the finish order.
    /// </summary>
    private int m_placement = int.MaxValue;
    private readonly float m_stunFXVerticalOffset = 0.13f;

	public bool UsingHealth => m_usingHealth;
    /// <summary>
    /// When health is off this reports 1, so CurHealth clamps into the range 0 to 1.
    /// </summary>
    public ushort MaxHealth => (ushort)(m_usingHealth ? m_maxHealth : 1);
	[Header("Health")]
	[SerializeField]
	private bool m_usingHealth = true;
    public bool HasHealthBar { get; set; } = false;

    private Dictionary<ModItemSlot, Transform> m_itemSlotParentTransform;

	public ModHitmarker HitMarker { get { return m_hitMarker; } set { m_hitMarker = value; } }
	public SimpleModPlayer LastSourceOfPlayerDamage { get { return m_lastSourceOfPlayerDamage; } set { m_lastSourceOfPlayerDamage = value; } }
	/// <summary>
	/// CurHealth also runs on clients through HealthRecieve.
	/// </summary>
	public ushort CurHealth
	{
		get
		{
			return m_curHealth.Value;
		}
		set
		{
			// The value is clamped to the range 0 to MaxHealth before it is stored. For example,
			// 150 with a maximum of 100 stores 100. The HUD and the world bar are only updated
			// when health is in use.
			m_curHealth.Value = (ushort)Mathf.Clamp(value, 0, (int)MaxHealth);

			if(m_usingHealth)
			{
				m_minigameController.SetPlayerHealthUI(player.GlobalID, m_curHealth.Value, m_maxHealth);
				if(m_worldHealthBar != null)
				{
					m_worldHealthBar.SetHealth((float)m_curHealth.Value / (float)MaxHealth);
				}
			}

		}
	}

    public CharacterMover CharacterMover { get { return m_characterMover; } }
	public int Placement { get { return m_placement; } }
	public bool HasFinished => m_hasFinished;
	/// <summary>
	/// This is true for m_respawnInvulnerableTime seconds after m_lastRespawnTime. OnEvent uses it
	/// to ignore weapon hits.
	/// </summary>
	public bool IsInulnerable => Time.time - m_lastRespawnTime < m_respawnInvulnerableTime;

    /// <summary>
    /// KillPlayerSeed stores the seed of the latest death. TeleportToRespawn passes it to
    /// DetermineRespawnPoint.
    /// </summary>
    private int m_lastKillSeed;

	public void SetBetweenRounds(bool isBetweenRounds)
	{
		m_isBetweenRounds = isBetweenRounds;
	}

	[ContextMenu("Revert to default player model")]
	public void TestRevertPlayerModel()
	{
		RevertToDefaultPlayerModel();
	}

    /// <summary>
    /// Records which prefab is current and spawns an instance under this transform with the given
    /// name, so FindCustomPlayerModel can locate it later. SetCustomPlayerModel must still be
    /// called to make the instance the visual root.
    /// </summary>
    public GameObject SpawnCustomPlayerModel(PummelPrefab newPlayerModel, string instanceName)
    {
        m_currentCustomVisualsPreafab = newPlayerModel;
        return GameManager.Board.SpawnPummelPrefab(newPlayerModel, transform.position, transform.rotation, GameManager.Board.CurNetworkIDIndex, transform, instanceName, true);
    }

    /// <summary>
    /// Hides the default model. If a different custom model is the current root, its ModTransform
    /// is also marked destroyed and the model is hidden.
    /// </summary>
    public void DisablePreviousPlayerModel()
    {
        m_originalPlayerModel.SetActive(false);
		if(playerRoot != m_originalPlayerModel)
		{
			if(playerRoot == null) { return; }
			if(playerRoot.transform.TryGetComponent(out ModTransform mt))
			{
				mt.MarkAsDestroyed();
			}
			playerRoot.SetActive(false);
		}
    }

	public PummelPrefab GetCustomVisualPrefab() { return m_currentCustomVisualsPreafab; }

    /// <summary>
    /// Searches direct children only and returns the first exact name match. If none matches, it
    /// logs an error, returns null and leaves the recorded prefab unchanged.
    /// </summary>
    public GameObject FindCustomPlayerModel(PummelPrefab prefab, string instanceName)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).name == instanceName)
            {
                m_currentCustomVisualsPreafab = prefab;
                return transform.GetChild(i).gameObject;
            }
        }
        Debug.LogError("Couldn't find gameobject named: " + instanceName);
        return null;
    }

    /// <summary>
    /// Makes the given model the active visual root and sizes the CharacterController from the
    /// model's colliders. It also re-anchors the stun FX, health bar and name tag, optionally tints
    /// props with the player colour, picks the look and movement bones, and moves held items onto
    /// attachment points found on the new model.
    /// </summary>
    public void SetCustomPlayerModel(GameObject newPlayerModel, bool recolorToMatchPlayer, int verticalLookTargetIndex, int movementRotationTargetIndex)
    {
        newPlayerModel.SetActive(true);
        playerRoot = newPlayerModel;
        playerRoot.SetLayer(LayerMask.NameToLayer("Players"), true);
        playerRoot.transform.localRotation = Quaternion.identity;

        // The bounds start as a zero-size box at the model's position, so the pivot is always
        // inside the measured size.
        Bounds modelBounds = new Bounds(playerRoot.transform.position, Vector3.zero);
        var colliders = playerRoot.GetComponentsInChildren<Collider>();
        // Unity only lets a MeshCollider be a trigger when it is convex. Colliders that were not
        // triggers are turned into triggers with this player's tag, so they no longer push against
        // the CharacterController, and only those colliders feed the bounds.
        foreach(Collider col in colliders)
        {
            if(col is MeshCollider)
            {
                ((MeshCollider)col).convex = true;
            }

            if(!col.isTrigger) 
            { 
                col.isTrigger = true; 
                col.tag = tag;
                modelBounds.Encapsulate(col.bounds);
            }
        }

        // For example, bounds 2 high with extents of 0.3 on x and 0.5 on z give a height of 2 and
        // a radius of 0.3. The radius is the smaller horizontal extent, capped at half the height.
        controller.height = modelBounds.size.y;
        controller.radius = Mathf.Min(controller.height / 2, Mathf.Min(modelBounds.extents.x, modelBounds.extents.z));
        // The model is lowered by half the height plus the skin width divided by the vertical
        // scale. For example, a height of 2, a skin width of 0.08 and a scale of 1 put it at y =
        // -1.08.
        playerRoot.transform.localPosition = new Vector3(0, -(controller.height / 2.0f + controller.skinWidth / transform.localScale.y), 0);
        // The stun FX and health bar move to just above the new top of the capsule, and the name
        // tag then follows the health bar.
        m_stun_fx_obj.transform.localPosition = new Vector3(m_stun_fx_obj.transform.localPosition.x, controller.height / 2.0f + m_stunFXVerticalOffset, m_stun_fx_obj.transform.localPosition.z);
        m_worldHealthBar.transform.localPosition = new Vector3(m_worldHealthBar.transform.localPosition.x, (controller.height / 2.0f) + m_worldHealthBarVerticalOffset, m_worldHealthBar.transform.localPosition.z);
        m_nameTagWorldOffset = m_worldHealthBar.transform.localPosition;

        if (recolorToMatchPlayer)
        {
            ModProp[] colouredProps = playerRoot.GetComponentsInChildren<ModProp>();
            foreach (ModProp prop in colouredProps)
            {
                prop.tintColor = player.Color.uiColor;
            }
        }

        // An index of -1 or one outside the child count leaves the current target and its saved
        // rotation as they were.
        if (verticalLookTargetIndex != -1 && playerRoot.transform.childCount > verticalLookTargetIndex)
        {
            m_customVerticalLookTarget = playerRoot.transform.GetChild(verticalLookTargetIndex);
            m_customVerticalLookTargetOriginalLocalRotation = m_customVerticalLookTarget.transform.localRotation;
        }
        if(movementRotationTargetIndex != -1 && playerRoot.transform.childCount > movementRotationTargetIndex)
        {
            m_customMovementRotationTarget = playerRoot.transform.GetChild(movementRotationTargetIndex);
            m_customMovementRotationTargetOriginalLocalRotation = m_customMovementRotationTarget.transform.localRotation;
        }

        // Attachment points are recomputed before reparenting, because
        // ReparentItemsToCurrentSlotTransforms reads the slot map.
        FindNewItemParentTransforms();
        ReparentItemsToCurrentSlotTransforms();

        // A dead player keeps the new model hidden. RevertToDefaultPlayerModel and respawn handle
        // showing it.
        if(IsDead)
        {
            newPlayerModel.SetActive(false);
        }

    }

    /// <summary>
    /// Picks extreme child transforms in the model's local space: the lowest x for the left hand,
    /// the highest x for the right hand, the highest y for the head and the lowest z for the back,
    /// while the body stays on the root. Each search starts from the root, whose local point is
    /// zero. Strict comparisons keep the earlier transform on ties. For example, children at x =
    /// -0.4 and x = 0.5 become the left and right hands.
    /// </summary>
    private void FindNewItemParentTransforms()
    {
        var childTransforms = playerRoot.GetComponentsInChildren<Transform>();
        m_itemSlotParentTransform[ModItemSlot.Body] = playerRoot.transform;
        m_itemSlotParentTransform[ModItemSlot.LeftHand] = playerRoot.transform;
        m_itemSlotParentTransform[ModItemSlot.RightHand] = playerRoot.transform;
        m_itemSlotParentTransform[ModItemSlot.Head] = playerRoot.transform;
        m_itemSlotParentTransform[ModItemSlot.Back] = playerRoot.transform;

        foreach(var t in childTransforms)
        {
            var pos = playerRoot.transform.InverseTransformPoint(t.position);
            if (pos.x < (playerRoot.transform.InverseTransformPoint(m_itemSlotParentTransform[ModItemSlot.LeftHand].position).x))
            {
                m_itemSlotParentTransform[ModItemSlot.LeftHand] = t;
            }
            if (pos.x > (playerRoot.transform.InverseTransformPoint(m_itemSlotParentTransform[ModItemSlot.RightHand].position).x))
            {
                m_itemSlotParentTransform[ModItemSlot.RightHand] = t;
            }
            if (pos.y > (playerRoot.transform.InverseTransformPoint(m_itemSlotParentTransform[ModItemSlot.Head].position).y))
            {
                m_itemSlotParentTransform[ModItemSlot.Head] = t;
            }
            if (pos.z < (playerRoot.transform.InverseTransformPoint(m_itemSlotParentTransform[ModItemSlot.Back].position).z))
            {
                m_itemSlotParentTransform[ModItemSlot.Back] = t;
            }
        }
    }

    /// <summary>
    /// Replaces the slot map with the default attachment points captured in OnNetInitialize. It
    /// must run before any slot lookup, because GetParentForItem indexes this dictionary directly.
    /// </summary>
    private void ResetItemParentTransforms()
    {
        m_itemSlotParentTransform = new()
        {
            { ModItemSlot.RightHand, m_defaultVisualsRightHandItemAttachmentTransform },
            { ModItemSlot.LeftHand, m_defaultVisualsLeftHandItemAttachmentTransform },
            { ModItemSlot.Head, m_defaultVisualsHeadItemAttachmentTransform },
            { ModItemSlot.Back, m_defaultVisualsBackItemAttachmentTransform },
            { ModItemSlot.Body, m_defaultVisualsBodyItemAttachmentTransform }
        };
    }

    /// <summary>
    /// Each item's local pose is saved before SetParent and restored afterwards. The held offsets
    /// are thereby kept relative to the new attachment point, rather than the world pose being
    /// kept.
    /// </summary>
    private void ReparentItemsToCurrentSlotTransforms()
    {
        foreach (var itemSlot in m_itemSlots)
        {
            foreach (var item in itemSlot.Value)
            {
                Component itemComponent = item;
                var savedPos = itemComponent.transform.localPosition;
                var savedRot = itemComponent.transform.localRotation;
                itemComponent.transform.SetParent(m_itemSlotParentTransform[itemSlot.Key]);
                itemComponent.transform.localPosition = savedPos;
                itemComponent.transform.localRotation = savedRot;
            }
        }
    }

    /// <summary>
    /// Restores the default capsule of 1.75 by 0.4 and re-anchors the FX, bar and tag. Held items
    /// return to the default attachment points before the custom root is hidden, so no item is left
    /// under a deactivated object.
    /// </summary>
    public void RevertToDefaultPlayerModel()
    {
        controller.height = 1.75f;
        controller.radius = 0.4f;
        m_stun_fx_obj.transform.localPosition = new Vector3(m_stun_fx_obj.transform.localPosition.x, controller.height / 2.0f + m_stunFXVerticalOffset, m_stun_fx_obj.transform.localPosition.z);
        m_worldHealthBar.transform.localPosition = new Vector3(m_worldHealthBar.transform.localPosition.x, (controller.height / 2.0f) + m_worldHealthBarVerticalOffset, m_worldHealthBar.transform.localPosition.z);
        m_nameTagWorldOffset = m_worldHealthBar.transform.localPosition;

        ResetItemParentTransforms();
        ReparentItemsToCurrentSlotTransforms();

        if (playerRoot.transform.TryGetComponent(out ModTransform mt))
        {
            mt.MarkAsDestroyed();
        }
        playerRoot.SetActive(false);
        playerRoot = m_originalPlayerModel;
        // A dead player gets the original model back but keeps it hidden until respawn.
        if (!IsDead)
        {
            playerRoot.SetActive(true);
        }
        m_customVerticalLookTarget = null;
        m_customVerticalLookTargetOriginalLocalRotation = Quaternion.identity;
        m_customMovementRotationTarget = null;
        m_customMovementRotationTargetOriginalLocalRotation = Quaternion.identity;
        m_currentCustomVisualsPreafab = null;
    }

	/// <summary>
	/// Creates the slot list when the key is missing or holds null, and otherwise appends the item,
	/// so the newest item is last.
	/// </summary>
	private void AddItemToItemSlot(ModItem item)
    {
		if (m_itemSlots.ContainsKey(item.GetItemSlot()))
		{
			if (m_itemSlots[item.GetItemSlot()] != null)
			{
				m_itemSlots[item.GetItemSlot()].Add(item);
			}
			else
			{
				m_itemSlots[item.GetItemSlot()] = new List<ModItem>() { item };
			}
		}
		else
		{
			m_itemSlots[item.GetItemSlot()] = new List<ModItem>() { item };
		}
    }

	/// <summary>
	/// Does nothing when the slot has no list.
	/// </summary>
	private void RemoveItemFromItemSlot(ModItem item)
	{
		if (m_itemSlots.ContainsKey(item.GetItemSlot()))
		{
			if (m_itemSlots[item.GetItemSlot()] != null)
			{
				m_itemSlots[item.GetItemSlot()].Remove(item);
			}
		}
	}

	/// <summary>
	/// Checks run in this order: items held by anyone are rejected, then unique pickups when the
	/// slot is taken, then items whose priority is lower than the slot's current item (equal
	/// priority passes). A non-pickup item first drops the current slot item. The give itself goes
	/// through the minigame controller, which receives the relay flag.
	/// </summary>
	public void TryGiveItem(ModItem item, bool relay = true)
	{
		if (item.GetHoldingPlayer() != null) { return; }
		if (item.UniquePickup && HasItem(item.GetItemSlot())) { return; }
		if (HasItem(item.GetItemSlot()) && GetItem(item.GetItemSlot()).ItemPickupPriority > item.ItemPickupPriority) { return; }

		if (item.ItemType != ModItemType.Pickup && HasItem(item.GetItemSlot()))
		{
			BeginDropItem(GetItem(item.GetItemSlot()));
		}

		m_minigameController.GiveItem(this, item, relay);
	}

	/// <summary>
	/// Pickup-type items are consumed at once and never enter the slot lists. Any other item is
	/// pushed onto both collections, posed on the character, and made to drive the animator.
	/// </summary>
	public void GiveItem(ModItem item)
	{
		if(item.ItemType == ModItemType.Pickup)
		{
			item.transform.parent = null;
			item.PickupItem(this, true);
			return;
		}

        // The owner subscribes to the forced-drop event here, and DropItem removes the same
        // subscription.
        if (IsOwner)
        {
	        item.OnForceDropItem += OnForceDropItem;
        }

	    m_filoHeldItemStack.Add(item);
	    AddItemToItemSlot(item);
	    PositionItemOnCharacter(item);
	    item.PickupItem(this, false);
	    UpdateAnimatorController();

	    // In third person, aim assist and the crosshair are shown only while some held weapon is a
	    // gun.
	    if (m_minigameController.IsThirdPerson)
	    {
	        List<ModItem> weaponList = GetWeaponItems();
	        bool hasGun = false;
            foreach(var w in weaponList)
		    {
		        if(w.WeaponType == WeaponItemUsage.Gun)
                {
                    hasGun = true;
                    break;
                }
		    }

		    m_thirdPersonCam.SetUseAimAssist(hasGun);

	        if (m_crosshair != null)
	        {
	            m_crosshair.SetActive(hasGun);
	        }
	    }
	}

	/// <summary>
	/// The slot must be a key in m_itemSlotParentTransform. The dictionary indexer throws for any
	/// other key.
	/// </summary>
	private Transform GetParentForItem(ModItem item)
	{
		return m_itemSlotParentTransform[item.GetItemSlot()];
	}

	/// <summary>
	/// Extra hand-slot offsets are chosen by hold animation and added on top of the item's own
	/// offsets. Rotations are multiplied on the right, so they turn about the item's already-offset
	/// axes. Other slots and other animations get no change.
	/// </summary>
	private void ApplyLocalOffsetsPerItemAnimation(ModItem item, ref Vector3 localPosition, ref Quaternion localRotation)
	{
		ModItemSlot itemSlot = item.GetItemSlot();

		if(itemSlot == ModItemSlot.RightHand)
		{
			switch(item.GetActualItemHoldAnimation())
			{
			case ItemHoldAnimation.OneHandedCarry:
				localPosition += new Vector3(0.0f, 0.1f, 0.08f);
				localRotation *= Quaternion.Euler(0.0f, 0.0f, 60f);
				break;
			case ItemHoldAnimation.TwoHandedCarry:
				localPosition += new Vector3(0.1f, -0.06f, 0.3f);
				localRotation *= Quaternion.Euler(-72f, 75f, 50f);
				break;
			case ItemHoldAnimation.TwoHandedWeapon:
				localPosition += new Vector3(0.0f, 0.12f, 0.04f);
				localRotation *= Quaternion.Euler(-80f, 0.0f, 100f);
				break;
			}
		}
		if (itemSlot == ModItemSlot.LeftHand)
		{
            switch (item.GetActualItemHoldAnimation())
            {
                case ItemHoldAnimation.OneHandedCarry:
                    localPosition += new Vector3(0.0f, 0.1f, 0.08f);
                    localRotation *= Quaternion.Euler(0.0f, 40f, -60f);
                    break;
                case ItemHoldAnimation.TwoHandedCarry:
                    localPosition += new Vector3(0.0f, 0.1f, 0.2f);
                    localRotation *= Quaternion.Euler(0.0f, 70f, 90f);
                    break;
                case ItemHoldAnimation.TwoHandedWeapon:
	                localPosition += new Vector3(0.0f, 0.01f, 0.03f);
	                localRotation *= Quaternion.Euler(-30f, 100f, 95f);
                    break;
            }
        }
	}

	private void PositionItemOnCharacter(ModItem item)
	{
		Vector3 posOffset = item.HeldPositionOffset;
		Quaternion rotOffset = Quaternion.Euler(item.HeldRotationOffset);
		ApplyLocalOffsetsPerItemAnimation(item, ref posOffset, ref rotOffset);
		// The parent is set before the local values, so the offsets are read relative to the
		// slot's attachment point.
		item.transform.parent = GetParentForItem(item);
		item.transform.localPosition = posOffset;
		item.transform.localRotation = rotOffset;
	}

    /// <summary>
    /// The most recently picked-up item chooses the animator controller and the Carrying flag. With
    /// nothing held, the idle controller is used and Carrying is false.
    /// </summary>
    private void UpdateAnimatorController()
    {
	    ModItem heldItem = GetLastPickedUpItem();

		if(heldItem != null)
		{
			m_animator.runtimeAnimatorController = GetItemAnimation(heldItem);
		} else
		{
			m_animator.SetBool("Carrying", false);
			m_animator.runtimeAnimatorController = m_idleAnimContr;
		}
    }

	/// <summary>
	/// Besides choosing a controller, this sets the Carrying bool as a side effect. Only
	/// TwoHandedCarry sets it to true, and only TwoHandedWeapon picks the rifle controller.
	/// </summary>
	private RuntimeAnimatorController GetItemAnimation(ModItem item)
	{
		switch(item.GetActualItemHoldAnimation())
		{
		case ItemHoldAnimation.OneHandedCarry:
			m_animator.SetBool("Carrying", false);
			return m_idleAnimContr;
		case ItemHoldAnimation.TwoHandedCarry:
			m_animator.SetBool("Carrying", true);
			return m_idleAnimContr;
		case ItemHoldAnimation.TwoHandedWeapon:
			m_animator.SetBool("Carrying", false);
			return m_rifleAnimContr;
		}
        return m_idleAnimContr;
    }

    /// <summary>
    /// Drops the slot's active item, which is the last one in its list, through the same path an
    /// item uses when it forces its own drop.
    /// </summary>
    public void ForceDropItemInSlot(ModItemSlot slot)
	{
		ModItem item = GetItem(slot);
		if (item != null)
		{
			OnForceDropItem(item);
		}
	}

	public void OnForceDropItem(ModItem item)
	{
		BeginDropItem(item, false);
	}

    /// <summary>
    /// The throw direction is forward plus up, normalized. The drop starts one unit along that
    /// direction from the item and leaves at 6 units per second plus the player's velocity. For
    /// example, a forward of (0,0,1) gives a direction of (0,0.707,0.707) and a launch velocity of
    /// (0,4.24,4.24) plus the movement. The drop is routed through the minigame controller.
    /// </summary>
    public void BeginDropItem(ModItem item, bool destroy = false)
    {
	    if (item != null)
	    {
	        var throwVel = (transform.forward + Vector3.up).normalized;
	        m_minigameController.DropItem(this, item, item.transform.position + throwVel, throwVel * 6.0f + m_characterMover.Velocity, destroy);
	    }
	}
 
	/// <summary>
	/// This mirrors GiveItem. It unsubscribes the owner, removes the item from both collections,
	/// lets the item run its own drop, and then refreshes the animator and the gun UI.
	/// </summary>
	public void DropItem(ModItem itemToDrop, Vector3 startPos, Vector3 velocity, bool destroy)
	{
	    if (IsOwner)
	    {
	        itemToDrop.OnForceDropItem -= OnForceDropItem;
	    }

	    m_filoHeldItemStack.Remove(itemToDrop);
        RemoveItemFromItemSlot(itemToDrop);
	    itemToDrop.DropItem(startPos, velocity, this, destroy);
	    UpdateAnimatorController();

        if (m_minigameController.IsThirdPerson)
	    {
            List<ModItem> weaponList = GetWeaponItems();
            bool hasGun = false;
            foreach(var w in weaponList)
            {
                if (w.WeaponType == WeaponItemUsage.Gun)
                {
                    hasGun = true;
                    break;
                }
            }

			m_thirdPersonCam.SetUseAimAssist(hasGun);

	        if (m_crosshair != null)
	        {
	            m_crosshair.SetActive(hasGun);
	        }

	    }
    }

    /// <summary>
    /// Scans from the newest item and drops only the first one that can be dropped.
    /// </summary>
    private void ThrowLastDroppableItem()
    {
	    for (int i = m_filoHeldItemStack.Count - 1; i >= 0; --i)
	    {
	        var item = m_filoHeldItemStack[i];
	        if (item.CanBeDropped)
	        {
	            BeginDropItem(item);
	            break;
	        }
	    }
	}

	/// <summary>
	/// Walks from the newest to the oldest item, so the loop stays valid even when a drop shrinks
	/// the list during the pass.
	/// </summary>
	private void DropItemsOnDeath()
	{
		for (int i = m_filoHeldItemStack.Count - 1; i >= 0; --i)
		{
			var item = m_filoHeldItemStack[i];
			if (item.DropOnDeath)
			{
				BeginDropItem(item);
			}
		}
	}

	/// <summary>
	/// Drops every held item with the destroy flag set, newest first.
	/// </summary>
	public void DropAndDestroyAllItems()
	{
		for(int i = m_filoHeldItemStack.Count - 1; i >= 0; --i)
		{
			BeginDropItem(m_filoHeldItemStack[i], true);
		}
	}

	private bool HasItem(ModItemSlot itemSlot)
	{
		return m_itemSlots.ContainsKey(itemSlot) && m_itemSlots[itemSlot].Count > 0;
	}

	private ModItem GetItem(ModItemSlot itemSlot)
	{
		if (m_itemSlots.ContainsKey(itemSlot) && m_itemSlots[itemSlot].Count > 0)
		{
			return m_itemSlots[itemSlot].Last();
		}
		else
		{
			return null;
		}
	}

	private ModItem GetLastPickedUpItem()
	{
		if(m_filoHeldItemStack.Count > 0)
		{
			return m_filoHeldItemStack.Last();
		}
		else
		{
			return null;
		}
	}

    private List<ModItem> GetWeaponItems()
    {
        List<ModItem> toReturn = new List<ModItem>();
        foreach (var item in m_filoHeldItemStack)
        {
            if (item.ItemType == ModItemType.Weapon)
            {
                toReturn.Add(item);
            }
        }
        return toReturn;
    }

	/// <summary>
	/// Packs a normalized direction into three bytes by mapping each component from the range -1 to
	/// 1 onto 0 to 255 and truncating. For example, (0,0,1) becomes (0.5,0.5,1), which stores
	/// 127,127,255 and decodes to about (-0.004,-0.004,1). Precision is therefore about 1/127 per
	/// axis.
	/// </summary>
	public Vector3 TargetDirection 
	{
		get 
		{
			Vector3 threeByteFloat;
			threeByteFloat.x = m_targetDirection[0] / 255.0f;
			threeByteFloat.y = m_targetDirection[1] / 255.0f;
			threeByteFloat.z = m_targetDirection[2] / 255.0f;

			// Doubling and then subtracting one undoes the encoding's halving and offset.
			threeByteFloat.Scale(Vector3.one * 2.0f);
			threeByteFloat -= Vector3.one;
			return threeByteFloat;
		}
		set {
			value = (value.normalized + Vector3.one) * 0.5f; 
			m_targetDirection.Set(0, (byte)(value.x * 255.0f));
			m_targetDirection.Set(1, (byte)(value.y * 255.0f));
			m_targetDirection.Set(2, (byte)(value.z * 255.0f));
		}
	} 

	/// <summary>
	/// The owner sends this and marks it as changing often. Remote instances only decode it when
	/// GetShotDirection asks for TargetDirection.
	/// </summary>
	[WELLAVIO.Net.NetSend((short)-1, WELLAVIO.Net.NetSendOwner.OWNER, WELLAVIO.Net.NetSendFlags.CHANGES_OFTEN)]
	public WELLAVIO.Net.NetArray<byte> m_targetDirection = new WELLAVIO.Net.NetArray<byte>(3);

	/// <summary>
	/// Values are read when needed through TargetDirection, so nothing happens when they arrive.
	/// </summary>
	public void TargetDirectionReceived(int index, object val) {
		// do nothing!
	}

	/// <summary>
	/// Sets things up in this order: network ID, registration with the controller, the mover
	/// gravity hook, receive callbacks on non-server instances, and the owner's camera and UI. It
	/// then captures the default model and attachment points, turns off the nav agent except for
	/// owned AI, applies mod settings, fills health, and sets up the health bar.
	/// </summary>
	public override void OnNetInitialize()
	{
		base.OnNetInitialize();
		
		m_netID.TargetBehaviour = this;
		m_netID.SetID(OwnerSlot);
		m_lastInput = transform.forward;

		m_minigameController = (SimpleModController)GameManager.Minigame;
        m_minigameController.AddPlayer(this);
        m_characterMover = GetComponent<CharacterMover>();
        m_characterMover.ApplyCustomForces = ApplyCustomForces;

		if (!WELLAVIO.Net.NetSystem.IsServer)
		{
			score.Recieve = ScoreRecieve;
			m_curHealth.Recieve = HealthRecieve;
			m_targetDirection.ArrayRecieve = TargetDirectionReceived;
		}

		if (IsOwner)
		{
			m_characterMover.OnJump += OnJump;

			// Local humans get the cameras. When every local player is AI, the AI players get them
			// instead, so split-screen still shows a view. This list later drives the viewport
			// splitting.
			List<GamePlayer> localPlayerList = GameManager.GetLocalNonAIPlayers();
			bool localPlayerListWasAllAI = localPlayerList.Count == 0;
			// handle splitscreen with all AI
			if (localPlayerListWasAllAI)
			{
				localPlayerList = GameManager.GetLocalAIPlayers();
			}

			bool usingLocalCamera = m_minigameController.IsThirdPerson || m_minigameController.IsUsingFollowCamera;
			if ((!player.IsAI || localPlayerListWasAllAI) && usingLocalCamera)
			{
				Vector2 screenDims = Vector2.zero;
				if (m_minigameController.IsThirdPerson)
				{
					m_thirdPersonCam.enabled = true;
					// The third-person camera is parented to the player. The top-down camera is
					// not, and Update moves its parent instead.
					m_camObject = Instantiate(m_thirdPersonCameraPrefab, Vector3.zero, Quaternion.identity, transform);
				}
				else if (m_minigameController.IsUsingFollowCamera)
				{
					m_camObject = Instantiate(m_topDownCameraPrefab, Vector3.zero, Quaternion.identity);
				}

                m_cam = m_camObject.GetComponentInChildren<Camera>();
                m_saturationVolume = m_camObject.GetComponentInChildren<PostProcessVolume>();
                m_cameraShake = m_cam.GetComponent<CameraShake>();
                m_minigameController.minigameCameras.Add(m_cam);

				if (m_cam != null)
				{
					// enable player-specific name tags
					if(m_minigameController.IsThirdPerson || m_minigameController.IsUsingFollowCamera)
					{
						NameTagRendererCamera nameTagRenderer = m_cam.GetComponentInChildren<NameTagRendererCamera>();
						if(nameTagRenderer != null)
						{
							// Masks name-tag rendering to this player's GlobalID, so each
							// split-screen camera draws its own player's tags.
							nameTagRenderer.PlayerNameTagMask = player.GlobalID;
						}
					}
				}

				if (m_minigameController.IsThirdPerson)
                {
                    m_thirdPersonCam.SetTargetCamera(m_cam, transform.rotation.eulerAngles.y, 5.0f);
                }
                else if (m_minigameController.IsUsingFollowCamera)
                {
                    m_cam.transform.localPosition = m_minigameController.PlayerSettings.GetCameraPositionOffset();
                    m_cam.transform.localRotation = Quaternion.Euler(m_minigameController.PlayerSettings.topDownCameraViewAngle, 0, 0);
                    // The camera's parent is the rig that Update moves to follow the player.
                    m_followCameraTransform = m_cam.transform.parent;
					m_followCameraTransform.position = transform.position;
                }

                // The full screen size is read before the split-screen viewport is applied. The
                // crosshair and spectating UI combine it with the viewport rect to find their
                // positions.
                screenDims = new Vector2(m_cam.scaledPixelWidth, m_cam.scaledPixelHeight);

				SetupCameraForSplitscreen(localPlayerListWasAllAI, localPlayerList, m_cam, m_camObject);

				if (m_minigameController.IsThirdPerson)
                {
                    // Centres the crosshair inside this player's viewport. For example, a screen
                    // 1920 wide with a rect x of 0.5 and width of 0.5 gives x = 960 + 480 = 1440.
                    var screenPos = new Vector3(
                        screenDims.x * m_cam.rect.x + (screenDims.x * (m_cam.rect.width * 0.5f)),
                        screenDims.y * m_cam.rect.y + (screenDims.y * (m_cam.rect.height * 0.5f)));

                    m_crosshair = Instantiate(m_crossHairPrefab);
					m_crosshair.GetComponent<RectTransform>().SetParent(GameManager.UIController.MinigameUIRoot, false);
					// The screen position is only applied when the editor is not in play mode.
					if(EditorSystem.Instance == null || EditorSystem.Instance.State != EditorState.PlayMode)
					{
						m_crosshair.transform.position = screenPos;
					}

					m_crosshair.SetActive(false);
                    m_hitMarker = m_crosshair.GetComponentInChildren<ModHitmarker>(true);

                    // With effects quality below Medium and four or more local players, the
                    // saturation volume is switched off.
                    if (Settings.EffectsQuality < EffectsSetting.Medium && localPlayerList.Count >= 4)
                    {
                        m_saturationVolume.enabled = false;
                    }
                }

                if (m_minigameController.IsThirdPerson || m_minigameController.IsUsingFollowCamera)
                {
                    m_spectatingUI = Instantiate(m_spectatingUIPrefab);
					
					m_spectatingUI.GetComponentInChildren<UIGlyph>().SetPlayer(GamePlayer.RewiredPlayer);

					RectTransform r = m_spectatingUI.GetComponent<RectTransform>();
					r.SetParent(GameManager.UIController.MinigameUIRoot, false);
					// Places the spectating prompt at the top centre of the viewport, using the
					// viewport's top edge for y.
					var screenPos = new Vector3(
						screenDims.x * m_cam.rect.x + (screenDims.x * (m_cam.rect.width * 0.5f)),
						screenDims.y * m_cam.rect.y + (screenDims.y * m_cam.rect.height));
					if (EditorSystem.Instance == null || EditorSystem.Instance.State != EditorState.PlayMode)
					{
                        r.position = screenPos;
                    }

					m_spectatingUI.SetActive(false);
                }
            }
        }
		// The base material is kept so ShowInvulnSkin and TestNormalSkin can restore it. Reading
		// .material gives this renderer its own instance.
		m_baseSkinMaterial = playerAnim.skinnedRenderer.material;

		// RevertToDefaultPlayerModel and DisablePreviousPlayerModel treat this as the built-in
		// model.
		m_originalPlayerModel = playerRoot;

        m_defaultVisualsRightHandItemAttachmentTransform = m_rightHandItemAttachmentTransform;
		m_defaultVisualsLeftHandItemAttachmentTransform = m_leftHandItemAttachmentTransform;
		m_defaultVisualsHeadItemAttachmentTransform = m_headItemAttachmentTransform;
		m_defaultVisualsBackItemAttachmentTransform = m_backItemAttachmentTransform;
		m_defaultVisualsBodyItemAttachmentTransform = m_bodyItemAttachmentTransform;

		ResetItemParentTransforms();

		// The nav agent stays on only for owned AI players.
		if(!player.IsAI || !IsOwner)
        {
            if(agent != null)
            {
	            agent.enabled = false;
            }
        }
        // The AI target starts at the player's own position, so the first AI frame already counts
        // as having reached it.
        m_curAiTarget = transform.position;
		ApplyModSettings();

		// This runs after ApplyModSettings, because that call sets m_usingHealth and m_maxHealth.
		// With health off, ResetPlayer later writes MaxHealth on the server.
		if(m_usingHealth)
		{
			m_curHealth.Value = (ushort)m_maxHealth;
		}

		if(ShowHealthBar())
		{
			// The bar is set up for occluded world-space tags when that tag type is in use.
			// Outside third person it aligns with the camera direction.
			bool usingNTWSO = m_minigameController.PlayerSettings.nameTagType == UIPlayerNameTagType.WorldSpaceWorldSizeOccluded;
			m_worldHealthBar.Setup(usingNTWSO);
			if(!m_minigameController.IsThirdPerson)
			{
				m_worldHealthBar.Alignment = WorldHealthBarAlignment.CameraDirection;
			}
		}
    }

	/// <summary>
	/// Scales speed, acceleration, deceleration and air acceleration from the base settings each
	/// time, so multipliers do not stack. For example, 1.5 with a base speed of 6 gives 9. Air
	/// deceleration is left as it is.
	/// </summary>
	public void SetMovementSpeedMultiplier(float multiplier)
	{
		var settings = m_minigameController.PlayerSettings;
		m_characterMover.maxSpeed = settings.movementSpeed * multiplier;
        m_characterMover.acceleration = settings.movementAcceleration * multiplier;
		m_characterMover.deceleration = settings.movementDecelaration * multiplier;
		m_characterMover.airAcceleration = settings.midAirMovementAcceleration * multiplier;
	}

	public void SetCustomGravity(Vector3 gravity)
    {
        m_baseGravity = gravity;
    }

	/// <summary>
	/// CharacterMover calls this through its ApplyCustomForces hook. It adds base gravity, scaled
	/// by m_gravityProportion, for this frame.
	/// </summary>
	private void ApplyCustomForces(ref Vector3 velocity)
	{
		velocity += m_baseGravity * m_gravityProportion * Time.deltaTime;
	}

    /// <summary>
    /// The viewport rect changes only when more than one local player is listed. Only the first
    /// listed player's camera turns on its AudioListener, so a single listener is active.
    /// </summary>
    private void SetupCameraForSplitscreen(bool allPlayersAI, List<GamePlayer> localPlayerList, Camera camera, GameObject camObject)
    {
        if (localPlayerList.Count > 1)
        {
            if (!allPlayersAI)
            {
                camera.rect = GetPlayerSplitScreenRect(player);
            }
            else
            {
                camera.rect = GetPlayerSplitScreenRectWithAI(player);
            }
        }

        if (localPlayerList.Count > 0 && localPlayerList[0] == player)
        {
            AudioListener l = camObject.GetComponentInChildren<AudioListener>(true);
            if (l != null)
            {
                l.enabled = true;
            }
        }
    }

	/// <summary>
	/// Copies the mod's player settings into the mover, punch, shooting, respawn, stun, health,
	/// footstep and name-tag fields. Jumps are set to zero when jumping is off, and air
	/// deceleration reuses the mid-air acceleration value.
	/// </summary>
	private void ApplyModSettings()
    {
		var ms = m_minigameController.PlayerSettings;
		m_characterMover.maxSpeed = ms.movementSpeed;
		m_characterMover.acceleration = ms.movementAcceleration;
		m_characterMover.deceleration = ms.movementDecelaration;
		m_characterMover.airAcceleration = ms.midAirMovementAcceleration;
		m_characterMover.airDeceleration = ms.midAirMovementAcceleration;
		m_characterMover.gravity = ms.playerGravity;
		m_characterMover.maxJumps = ms.canJump ? ms.jumpCount : 0;
		m_characterMover.jumpVelocity = ms.jumpSpeed;
		m_characterMover.jumpLeewayTime = ms.coyoteTime;
		m_gravityProportion = ms.playerGravity / Physics.gravity.magnitude;

		m_canPunch = ms.canPunch;
		m_punchInterval = ms.punchRechargeSpeed;
        m_punchDamage = ms.punchDamage;
        m_punchStunsTarget = ms.punchStunsTarget;
		m_punchStunDuration = ms.punchStunDuration;

		m_minProjectiles = ms.bulletsPerShot;
        // the player cannot decide how many bullets they fire independently, but the mod can still have different corner values internally for whatever it is they would like to create.
		m_maxProjectiles = ms.bulletsPerShot;
		m_shotDistance = ms.shootDistance;
		m_shotFireRate = ms.shootRechargeSpeed;
		// Spread is split evenly around centre. For example, a horizontal spread of 10 becomes the
		// range -5 to 5.
		m_minSpread.x = -ms.shotSpreadHorizontal / 2.0f;
        m_maxSpread.x = ms.shotSpreadHorizontal / 2.0f;
        m_minSpread.y = -ms.shotSpreadVertical / 2.0f;
        m_maxSpread.y = ms.shotSpreadVertical / 2.0f;
        m_firstShotCentred = ms.firstShotCentred;

		// player doesn't get to decide this at the moment. it's always instant
        m_respawnEnabled = ms.respawnEnabled;
        m_respawnTime = ms.respawnTime;
        m_respawnInvulnerableTime = ms.respawnInvulnerableTime;
        m_respawnAnimationType = SimpleModPlayerRespawnAnimationType.Instant;

        // the player doesn't get to decide this at the moment. it's always the punch stun duration
		m_currentStunDuration = ms.punchStunDuration;
        m_stunImmunityLength = ms.stunImmunityLength;

        // Each player gets a shallow copy of every trigger, set up with itself and the trigger's
        // index, so the trigger state belongs to that player.
        m_hitTrigger = ms.hitTrigger.GetShallowCopy();
        m_hitTrigger.Setup(this, m_hitTriggerIndex);
        m_weaponHitTrigger = ms.weaponHitTrigger.GetShallowCopy();
        m_weaponHitTrigger.Setup(this, m_weaponHitTriggerIndex);
        m_tickTrigger = ms.tickTrigger.GetShallowCopy();
        m_tickTrigger.Setup(this, m_tickTriggerIndex);
        m_onDeathTrigger = ms.onDeathTrigger.GetShallowCopy();
        m_onDeathTrigger.Setup(this, m_onDeathTriggerIndex);
        m_onRespawnTrigger = ms.onRespawnTrigger.GetShallowCopy();
        m_onRespawnTrigger.Setup(this, m_onRespawnTriggerIndex);
		m_onFirstSpawnTrigger = ms.onFirstSpawnTrigger.GetShallowCopy();
		m_onFirstSpawnTrigger.Setup(this, m_onFirstSpawnTriggerIndex);
		m_onRoundEndTrigger = ms.onRoundEndTrigger.GetShallowCopy();
		m_onRoundEndTrigger.Setup(this, m_onRoundEndTriggerIndex);

		m_usingHealth = ms.useHealth;
		m_maxHealth = ms.health;
		HasHealthBar = ms.showHealthBar;

		GetComponent<CharacterController>().stepOffset = ms.stepOffset;

		playerAnim.footStepEffects = m_modfootstepEffects;
        playerAnim.landEffects = m_modlandEffects;

		m_showNameTags = ms.showNameTags;
		m_nameTagType = ms.nameTagType;
	}

    public void Awake()
    {
		InitializeController();
    }

    /// <summary>
    /// Round-start and round-end events fire the first-spawn and round-end triggers, and OnDestroy
    /// removes them. Start reads m_minigameController, so OnNetInitialize must already have run.
    /// With a follow-all camera, this player is added as a target and takes the shared camera's
    /// shake.
    /// </summary>
    protected override void Start()
    {
		if(GameManager.Minigame != null)
		{
			GameManager.Minigame.OnNewRoundStart += FireFirstSpawnEvent;
			GameManager.Minigame.OnRoundEnd += FireRoundEndEvent;
		}

		if (m_minigameController.IsUsingFollowAllCamera)
		{
			CameraFollow camFollow = m_minigameController.transform.GetComponent<CameraFollow>();
			if (camFollow != null)
			{
				camFollow.AddTarget(this);
				m_cameraShake = m_minigameController.transform.GetComponentInChildren<CameraShake>();
			}
		}

        base.Start();
	}

	/// <summary>
	/// Shows the bar only when health and the bar are both enabled, and only for characters that
	/// are not owned here or that are AI. A local human's own bar stays hidden.
	/// </summary>
	private bool ShowHealthBar()
	{
		return m_usingHealth && HasHealthBar && (!IsOwner || GamePlayer.IsAI);
	}

	/// <summary>
	/// Until FinishedSpawning has run, Activate leaves the health bar alone.
	/// </summary>
	public override void Activate()
    {
        base.Activate();

		if(m_finishedSpawning)
		{
			m_worldHealthBar.gameObject.SetActive(ShowHealthBar());
		}
    }

    public override void Deactivate()
    {
        base.Deactivate();
		m_worldHealthBar.gameObject.SetActive(false);
        m_stun_fx_obj.SetActive(false);
    }

    /// <summary>
    /// On the server, health is refilled. Then spectating is cleared, the movement multiplier,
    /// gravity and scale are reset, the third-person camera is re-targeted, the player is
    /// activated, and a respawn animation plays with the respawn trigger. The controller's
    /// collisions come back last, because KillPlayerSeed disabled the controller.
    /// </summary>
    public override void ResetPlayer()
    {
		if(NetSystem.IsServer)
		{
			CurHealth = MaxHealth;
		}

        if (m_spectatingUI != null)
        {
            m_spectatingUI?.SetActive(false);
        }

        m_spectating = false;
        m_spectating_player = null;
        isDead = false;
        m_minigameController.SetPlayerDeadUI(player.GlobalID, false);
        SetMovementSpeedMultiplier(1.0f);
        SetCustomGravity(new Vector3(0, -9.81f, 0));
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        m_killingObject = null;

        if (m_minigameController.IsThirdPerson && m_cam != null)
        {
            m_thirdPersonCam.SetTargetCamera(m_cam);
			m_thirdPersonCam.PositionalTargetTransform = transform;
            m_cam.transform.localRotation = Quaternion.identity;
            if (m_thirdPersonCam != null)
            {
				m_thirdPersonCam.YRotation = transform.rotation.eulerAngles.y;
				m_thirdPersonCam.SetUseAimAssist(false);
			}
        }

        Activate();
        // During RoundResetWait neither the respawn animation nor the respawn trigger runs.
        if (m_minigameController.State != MinigameControllerState.RoundResetWait)
        {
			if(m_respawnAnimationType == SimpleModPlayerRespawnAnimationType.Portal)
			{
            	m_portalRespawnCoroutine = StartCoroutine(PortalRespawnAnimation());
			} else
			{
				StartCoroutine(ShowInvulnSkin());
			}
            FireRespawnEvent();
        }

        controller.detectCollisions = controller.enabled = true;
    }

    public void ResetFinished()
    {
	    m_hasFinished = false;
	    m_minigameController.SetPlayerFinishedUI(player.GlobalID, false);
    }

    /// <summary>
    /// The controller chooses the position and rotation from the current pose, the GlobalID and the
    /// seed of the last death.
    /// </summary>
    private void TeleportToRespawn()
    {
        Vector3 pos = transform.position;
        Quaternion rot = transform.rotation;
        m_minigameController.DetermineRespawnPoint(ref pos, ref rot, player.GlobalID, m_lastKillSeed);

		TeleportPlayer(pos, rot);
    }

    /// <summary>
    /// The nav agent is warped and its velocity cleared, so it does not pull the player back. The
    /// animation rotation and camera yaw are snapped to match.
    /// </summary>
    public void TeleportPlayer(Vector3 position, Quaternion rotation)
    {
		transform.position = position;
		transform.rotation = rotation;
		if (agent != null)
		{
			agent.velocity = Vector3.zero;
			agent.Warp(position);
			agent.nextPosition = position;
		}

		if(playerAnim != null)
		{
            playerAnim.SetPlayerRotationImmediate(transform.rotation.eulerAngles.y);
        }

        if (m_thirdPersonCam != null)
        {
            m_thirdPersonCam.YRotation = rotation.eulerAngles.y;
        }
    }

    /// <summary>
    /// Only the owner fires this, with the player as both source and receiver. FireFirstSpawnEvent
    /// and FireRoundEndEvent follow the same pattern.
    /// </summary>
    private void FireRespawnEvent()
    {
		if(IsOwner)
		{
			ModEvent onRespawnEvent = new ModEvent();
			onRespawnEvent.EventType = ModEventType.PlayerRespawn;
			onRespawnEvent.Source = this;
			onRespawnEvent.Receiver = this;
			m_onRespawnTrigger.ForceExecute(onRespawnEvent);
		}
    }

	private void FireFirstSpawnEvent()
	{
		if(IsOwner)
		{
			ModEvent onFirstSpawnEvent = new ModEvent();
			onFirstSpawnEvent.EventType = ModEventType.PlayerFirstSpawn;
			onFirstSpawnEvent.Source = this;
			onFirstSpawnEvent.Receiver = this;
			m_onFirstSpawnTrigger.ForceExecute(onFirstSpawnEvent);
		}
	}

	private void FireRoundEndEvent()
	{
		if(IsOwner)
		{
			ModEvent onRoundEndEvent = new ModEvent();
			onRoundEndEvent.EventType = ModEventType.RoundEnd;
			onRoundEndEvent.Source = this;
			onRoundEndEvent.Receiver = this;
			m_onRoundEndTrigger.ForceExecute(onRoundEndEvent);
		}
	}

	public override void FinishedSpawning()
    {
        base.FinishedSpawning();
        // Activate reads this flag before it shows the health bar.
        m_finishedSpawning = true;
		m_worldHealthBar.gameObject.SetActive(ShowHealthBar());
    }

    public override void OnOwnerChanged()
    {
		// The server turns the CharacterController back on before the base ownership handling
		// runs.
		if(NetSystem.IsServer)
		{
			GetComponent<CharacterController>().enabled = true;
		}
        base.OnOwnerChanged();
    }

    /// <summary>
    /// Each frame this ticks the mod trigger, fades death desaturation, and runs actions while
    /// alive or spectating and respawn while dead. It then moves the follow camera, ends stuns that
    /// have run out, and drives a custom model's look and movement bones.
    /// </summary>
    private void Update()
    {
        // The tick trigger runs only on the owner while the game is playable and the player is
        // alive.
        if (IsOwner && m_minigameController.Playable && !IsDead)
		{
            m_tickTrigger.OnUpdate();
        }

        float saturationRate = 2.0f;
        if (m_saturationVolume != null)
        {
	        if (m_minigameController.IsThirdPerson || m_minigameController.IsUsingFollowCamera)
	        {
	            if (IsOwner && !player.IsAI)
	            {
	                // The weight moves 2 per second toward 1 when dead and toward 0 when alive, so
	                // a full fade takes 0.5 seconds.
	                m_saturationVolume.weight = Mathf.Clamp01(m_saturationVolume.weight + (IsDead ? saturationRate : -saturationRate) * Time.deltaTime);
	            }
	        }
        }

        if (!isDead)
        {
            UpdateController();
	        UpdateStunFX();

            if (CanDoActions())
            {
                // AI always counts as pressing use. Humans must hold UseItemShoot.
                if (player.IsAI || player.RewiredPlayer.GetButton(InputActions.UseItemShoot))
                {
                    bool shouldPunch = true;
                    // Items are walked from newest to oldest. Holding any weapon stops the punch,
                    // even if that weapon does not fire this frame.
                    if (m_filoHeldItemStack.Count > 0)
                    {
                        for (int i = m_filoHeldItemStack.Count - 1; i >= 0; --i)
                        {
                            var item = m_filoHeldItemStack[i];
                            if(item.ItemType == ModItemType.Weapon)
                            {
                                shouldPunch = false;
                            }
                            
                            // The AI only uses a weapon on a live target that it has seen and that
                            // is within range. That range is 1.8 units for melee and 80% of the
                            // gun's scan range otherwise, so a range of 20 gives 16.
                            if(player.IsAI)
                            {
                                if (item.ItemType != ModItemType.Weapon)
                                {
                                    continue;
                                }

                                if (m_curAIPlayerTarget == null || m_curAIPlayerTarget.IsDead) { continue; }
                                if(!m_aiCanSeeTarget) { continue; }

                                float dist = (m_curAIPlayerTarget.transform.position - transform.position).magnitude;
                                float optimalFireDistance = item.WeaponType == WeaponItemUsage.Melee ? 1.8f : item.WeaponInfo.scanInfo.range * 0.8f;
                                if (dist > optimalFireDistance) { continue; }
                            }

                            // When UseItem reports a use, a melee weapon held in a hand starts a
                            // swing with that weapon's damage, stun and cooldown. The hit radius
                            // is half the weapon's range.
                            bool fired = item.UseItem(this);
                            if (fired)
                            {
	                            if (item.ItemType == ModItemType.Weapon)
	                            {
	                                if (item.WeaponType == WeaponItemUsage.Melee)
	                                {
	                                    // handle cooldown on melee attack
	                                    if (item.GetItemSlot() == ModItemSlot.RightHand || item.GetItemSlot() == ModItemSlot.LeftHand)
	                                    {
	                                        StartMelee(item.GetItemSlot() == ModItemSlot.RightHand, item.WeaponInfo.meleeInfo.damage, item.WeaponInfo.meleeInfo.range / 2.0f, item.WeaponInfo.stunOnHit ? item.WeaponInfo.stunDuration : 0.0f, item.WeaponInfo.basicInfo.cooldown, item.WeaponInfo.meleeInfo.attackAnimation);
	                                    }
	                                }
	                            }
                            }

                            // A limited-use item is dropped as soon as it has no uses left.
                            if (item.HasLimitedUses)
                            {
	                            if (item.GetRemainingUses() <= 0)
	                            {
	                                BeginDropItem(item);
	                            }
                            }
                        }
                    }

                    if (shouldPunch)
                    {
                        // A punch needs punching to be enabled and the punch interval to have
                        // passed since the last swing of any kind. It uses a random hand and half
                        // the punch hit size as radius.
                        if (m_canPunch && Time.time - m_lastMeleeSwingTime > m_punchInterval)
                        {
                            StartMelee(Random.value > 0.5f, m_punchDamage, m_punchHitSize / 2.0f, m_punchStunsTarget ? m_punchStunDuration : 0, m_punchInterval, WeaponMeleeAnimation.Punch);
                        }
                    }
                }
				else
				{
					// When use is not held, every held weapon is told it is not in use.
					GetWeaponItems().ForEach((weapon) => weapon.NotUsingItem(this));
				}

				if(!player.IsAI && player.RewiredPlayer.GetButtonDown(InputActions.Cancel))
				{
					ThrowLastDroppableItem();
				}
            }

            if (IsOwner)
            {
                UpdateHeldItems();
            }
		} else
		{
			// A dead local human sees the spectating prompt. Until they press Accept, the
			// third-person camera turns toward whatever killed them.
			if (IsOwner && !player.IsAI)
			{
				if (m_spectatingUI != null)
				{
					m_spectatingUI.SetActive(true);
				}

				if (!m_spectating)
				{
					if (m_minigameController.IsThirdPerson && m_killingObject != null)
					{
						Vector3 dirToKiller = (m_killingObject.transform.position - m_cam.transform.position).normalized;

						Quaternion camRot = Quaternion.LookRotation(dirToKiller);
						// The turn speed grows as the camera faces away. A dot of -1 gives
						// (1+1)×250 = 500 degrees per second, while a dot near 1 clamps to
						// 0.06×250 = 15 degrees per second.
						float angleSpeed = Mathf.Clamp(Vector3.Dot(m_cam.transform.forward, dirToKiller) * -1 + 1, 0.06f, 2f) * 250.0f * Time.deltaTime;
						
						m_cam.transform.rotation = Quaternion.RotateTowards(m_cam.transform.rotation, camRot, angleSpeed);
					}

					if (player.RewiredPlayer.GetButtonDown(InputActions.Accept) && (m_minigameController.IsUsingFollowCamera || m_minigameController.IsThirdPerson))
					{
						m_spectating = true;
						if (m_minigameController.IsThirdPerson)
						{
							m_cam.transform.localRotation = Quaternion.identity;
							m_thirdPersonCam.YRotation = transform.rotation.eulerAngles.y;
						}
					}
				}
				else if (m_spectating_player == null || m_spectating_player.IsDead)
				{
					// With no living target, the first live player other than this one, in slot
					// order, is picked. In third person the camera is then re-targeted to them.
					for(int i = 0; i < m_minigameController.GetPlayerCount(); ++i)
					{
						SimpleModPlayer player = (SimpleModPlayer)m_minigameController.GetPlayerInSlot((short)i);
						if (player != null && !player.IsDead && player != this)
						{
							m_spectating_player = player;
							if (!m_minigameController.IsThirdPerson)
							{
								break;
							}
							m_thirdPersonCam.SetTargetCamera(m_cam);
							m_thirdPersonCam.PositionalTargetTransform = m_spectating_player.transform;
							break;
						}
					}
				}
				else // if we're spectating someone
				{
					if (player.RewiredPlayer.GetButtonDown(InputActions.Accept))
					{
						// find the next person that isn't us.
						for (int i = 0, j = m_spectating_player.OwnerSlot; i < m_minigameController.GetPlayerCount(); ++i)
						{
							j++;
							if (j >= m_minigameController.GetPlayerCount()) { j = 0; }

							SimpleModPlayer player = (SimpleModPlayer)m_minigameController.GetPlayerInSlot((short)j);
							if (player != null && !player.IsDead && player != this)
							{
								m_spectating_player = player;
								if (!m_minigameController.IsThirdPerson)
								{
									break;
								}
								m_thirdPersonCam.PositionalTargetTransform = m_spectating_player.transform;
								break;
							}
						}
					}
				}
			}

			// Respawn happens on every instance once the game is playable, respawn is enabled and
			// m_respawnTime has passed since death. m_lastRespawnTime is set first, so the
			// invulnerability window starts now.
			if (m_minigameController.Playable && Time.time - m_lastDeathTime > m_respawnTime && m_respawnEnabled)
			{
				if (m_spectatingUI != null)
				{
					m_spectatingUI.SetActive(false);
				}

				m_lastRespawnTime = Time.time;
				TeleportToRespawn();
				ResetPlayer();
			}
		}

		if (m_followCameraTransform != null && IsOwner)
		{
			// While dead or unable to act, the rig eases toward the player (0.5 s) or the
			// spectated player (0.15 s), one unit higher while dead. Otherwise it snaps to the
			// player.
			if (IsDead || !CanDoActions())
			{
				Transform targetTransform = transform;
				float timeToReach = 0.5f;
				if (m_spectating && m_spectating_player != null)
				{
					targetTransform = m_spectating_player.transform;
					timeToReach = 0.15f;
				}

				Vector3 yOffset = Vector3.zero;
				if (IsDead) 
				{
					yOffset = Vector3.up;
				}

				m_followCameraTransform.position = Vector3.SmoothDamp(m_followCameraTransform.position, targetTransform.position + yOffset, ref m_followCameraVelocity, timeToReach);
			}
			else
			{
				m_followCameraTransform.position = transform.position;
			}
		}

		// A stun ends once m_currentStunDuration has passed since it started.
		if (Stunned && Time.time - m_stunStartTime > m_currentStunDuration)
		{
			Stunned = false;
		}

        playerAnim.Stunned = Stunned;

		if(m_customVerticalLookTarget != null && m_minigameController.IsThirdPerson)
		{
			// In third person, the custom look bone pitches by the networked spine value,
			// decompressed over the range -90 to 90.
			m_customVerticalLookTarget.localRotation = m_customVerticalLookTargetOriginalLocalRotation * Quaternion.Euler(ZPMath.DecompressFloat(net_z_rotation.Value, -90f, 90f), 0.0f, 0.0f);
		}

		if(m_customMovementRotationTarget != null)
		{
			// The custom movement bone yaws toward the angle from the movement axis to straight
			// ahead, eased at 6 times deltaTime. For example, an axis of (1,0) aims at 90 degrees,
			// and an idle axis at 0.
			m_customMovementRotationLastYEuler = Mathf.LerpAngle(m_customMovementRotationLastYEuler, Vector2.SignedAngle(m_movementAxis, Vector2.up), Time.deltaTime * 6);
			m_customMovementRotationTarget.localRotation = m_customMovementRotationTargetOriginalLocalRotation * Quaternion.Euler(new Vector3(0f, m_customMovementRotationLastYEuler, 0f));
		}
	}

	/// <summary>
	/// The stun sound plays once per stun. The flag resets when the player is no longer stunned.
	/// </summary>
	private void UpdateStunFX()
	{
		m_stun_fx_obj.SetActive(Stunned);

		if (Stunned && !m_hasPlayedStunnedSound)
		{
			AudioSystem.PlayOneShot(m_stunAudio, m_stunAudioVolume);
			m_hasPlayedStunnedSound = true;
		}

		if (!Stunned)
		{
			m_hasPlayedStunnedSound = false;
		}
	}

	private void LateUpdate()
	{
        // While spectating, DoMovement does not rotate the third-person camera because the player
        // cannot act, so a human's camera is driven here instead, and only when input is live.
        if (m_spectating)
        {
            if (m_minigameController.IsThirdPerson)
            {
                if (!player.IsAI)
                {
                    if (m_minigameController.Playable && !GameManager.IsGamePaused && GameManager.PollInput && m_minigameController.State != MinigameControllerState.EnablePlayers)
                    {
                        m_thirdPersonCam.RotateCamera();
                        m_thirdPersonCam.UpdateCamera();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each held item gets its per-frame update, newest first.
    /// </summary>
    private void UpdateHeldItems()
	{
		for (int i = m_filoHeldItemStack.Count - 1; i >= 0; --i)
		{
			m_filoHeldItemStack[i].UpdateHeld(this);
		}
	}

	/// <summary>
	/// Fires up to 11 random rays, 8 units long, pitched 5 to 40 degrees downward with a random
	/// yaw. A hit counts as walkable when its normal's y is above 0.4. The first walkable hit at
	/// least 3 units away is returned. Otherwise the last walkable hit is returned, or the player's
	/// own position if there was none. The debug lines are green for accepted hits, red for
	/// rejected ones and white for the fallback.
	/// </summary>
	private Vector3 GetNewAITarget()
    {
        var attempts = 10;
		Vector3 rayOrigin = transform.position + Vector3.up * 0.5f;

		Vector3 newTarget = transform.position;
        for (int i = 0; i <= attempts; i++)
        {
			Vector3 rayDir = Quaternion.Euler(Random.Range(5f, 40f), Random.Range(0f, 360f), 0) * Vector3.forward;
            if(Physics.Raycast(rayOrigin, rayDir, out RaycastHit hitInfo, 8.0f, 3073, QueryTriggerInteraction.Ignore))
            {
                if (hitInfo.normal.y > 0.4f)
                {
					newTarget = hitInfo.point;
					if ((hitInfo.point - transform.position).sqrMagnitude >= m_minTargetDistSqr)
					{
						Debug.DrawLine(rayOrigin, hitInfo.point, Color.green, 1.0f);
						return hitInfo.point;
					} else
					{
						Debug.DrawLine(rayOrigin, hitInfo.point, Color.red, 1.0f);
					}
				}
				else
                {
					Debug.DrawLine(rayOrigin, hitInfo.point, Color.red, 1.0f);
				}
            }
        }

		Debug.DrawLine(rayOrigin, newTarget, Color.white, 1.0f);
		return newTarget;
    }

	/// <summary>
	/// Builds input from the human's axes and Accept as jump, or from GetAIInput when the AI can
	/// act. Input is cleared whenever the player cannot act. The camera mode then decides facing
	/// and movement, and the velocity and grounded state are published for remote animation.
	/// </summary>
	protected override void DoMovement()
	{
        CharacterMoverInput input = new CharacterMoverInput();

        if (!player.IsAI)
        {
            var movementAxis = new Vector2(player.RewiredPlayer.GetAxis(InputActions.Horizontal), player.RewiredPlayer.GetAxis(InputActions.Vertical));
            input = new CharacterMoverInput(movementAxis, player.RewiredPlayer.GetButtonDown(InputActions.Accept));
        }
        else if (CanDoActions(m_minigameController))
        {
            input = GetAIInput();
        }
        input.NullInput(!CanDoActions(m_minigameController));
        if (GamePlayer.IsAI)
        {
	        m_characterMover.SetForwardVector(transform.forward);
        }

        if (m_minigameController.IsThirdPerson)
        {
            if (!player.IsAI)
            {
	            Vector3 lookPos = m_thirdPersonCam.GetLookPos();
	            // A third-person human faces the camera's look direction, flattened onto the
	            // ground.
	            m_characterMover.SetForwardVector(new Vector3(lookPos.x, 0, lookPos.z).normalized);
	        }
            m_characterMover.Move(input, Time.deltaTime);
            if (!player.IsAI && CanDoActions())
            {
	            m_thirdPersonCam.RotateCamera();
	            m_thirdPersonCam.UpdateCamera();
	        }
            else if (player.IsAI)
            {
	            // The AI pitch is the angle from the height difference over the horizontal
	            // distance to the target plus aim offset, negated and clamped to 45 degrees either
	            // way, and turned toward at 360 degrees per second. For example, a target 2 higher
	            // and 2 away gives 45, which becomes -45.
	            float newAimAngle = 0.0f;
                if (m_curAIPlayerTarget != null)
                {
                    Vector3 diff = m_curAIPlayerTarget.transform.position + m_lookAtOffset - transform.position;
                    diff.y = 0.0f;

                    Vector2 posA = new Vector2(0.0f, transform.position.y);
                    Vector2 posB = new Vector2(diff.magnitude, m_curAIPlayerTarget.transform.position.y);
                    newAimAngle = Mathf.Atan2(posB.y - posA.y, posB.x - posA.x) * Mathf.Rad2Deg;
					newAimAngle = Mathf.Clamp(-newAimAngle, -45, 45);
				}

				m_aiZRot = Mathf.MoveTowards(m_aiZRot, newAimAngle, Time.deltaTime * 360.0f);
            }

            net_movement_axis.Value = playerAnim.GetMovementAxis();
            // The spine angle is compressed within the bend limits for remote instances, which
            // UpdateAnimationState decompresses.
            net_z_rotation.Value = ZPMath.CompressFloat(player.IsAI ? m_aiZRot : Mathf.Lerp(m_minSpineBend, m_maxSpineBend, m_thirdPersonCam.SpineRotationLerp), m_minSpineBend, m_maxSpineBend);
        }
        else if(m_minigameController.IsTopDownNonTwinStick)
        {
            // The player does not move while the agent is crossing an off-mesh link. Humans turn
            // toward their movement at 3000 degrees per second.
            if (agent == null || !agent.isOnOffMeshLink)
            {
                m_characterMover.Move(input, Time.deltaTime);
                if(!GamePlayer.IsAI)
	            {
				    if(m_characterMover.MovementAxis != Vector2.zero)
				    {
			            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(new Vector3(m_characterMover.MovementAxis.x, 0, m_characterMover.MovementAxis.y), Vector3.up), 3000.0f * Time.deltaTime);
			        }
	            }
            }
        }
        else if(m_minigameController.IsTopDownTwinStick)
        {
            if(!GamePlayer.IsAI)
	        {
				var controller = player.RewiredPlayer.controllers.GetLastActiveController();
				m_characterMover.SetForwardVector(Vector3.forward);
				Vector3 lookDir = Vector3.zero;
				// On a joystick, the look stick must pass 0.04 squared magnitude, which is 0.2 of
				// its length, before it replaces the last direction. With a mouse, the cursor ray
				// is cast onto a horizontal plane at the player's height.
				if(controller != null && controller.type == Rewired.ControllerType.Joystick)
				{
					var lookAxis = new Vector2(player.RewiredPlayer.GetAxis(InputActions.LookHorizontal), player.RewiredPlayer.GetAxis(InputActions.LookVertical));
					if (lookAxis.sqrMagnitude > 0.04f)
					{
						m_lastInput = new Vector3(lookAxis.x, 0, lookAxis.y).normalized;
					}
					lookDir = m_lastInput;

				}
				else
				{
					Camera c = m_cam ?? m_minigameController.MinigameCamera;
					if(c != null)
					{
						Ray ray = c.ScreenPointToRay(Input.mousePosition);
						Plane plane = new Plane(Vector3.up, transform.position);
						float distanceToPlane = 0f;
						plane.Raycast(ray, out distanceToPlane);
						Vector3 targetPosition = ray.GetPoint(distanceToPlane);

						lookDir = targetPosition - transform.position;
						Debug.DrawLine(ray.origin, targetPosition, Color.green);
					}
				}

				// The look direction is flattened and normalized before the player turns toward it
				// at 6000 degrees per second.
				if (rotate)
				{
					lookDir.y = 0;
					lookDir.Normalize();
					transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(lookDir), 6000.0f * Time.deltaTime);
				}
		    }
            net_movement_axis.Value = playerAnim.GetMovementAxis();
            m_characterMover.Move(input, Time.deltaTime);
        }

        // Velocity and grounded state are published before the base movement runs.
        velocity.Value = m_characterMover.Velocity;
        netIsGrounded.Value = m_characterMover.Grounded;
        base.DoMovement();
	}

	protected override void UpdateAnimationState(PlayerAnimation playerAnim)
	{
        Vector2 flatVel = new Vector2(velocity.Value.x, velocity.Value.z);
		// Flat speed is divided by 8 and capped at maxSpeed/8. For example, 4 units per second
		// gives 0.5.
		playerAnim.Velocity = Mathf.Clamp(flatVel.magnitude / 8f, 0f, m_characterMover.maxSpeed / 8f);
		playerAnim.VelocityY = velocity.Value.y;
		playerAnim.Grounded = netIsGrounded.Value;
		if(m_minigameController.IsThirdPerson)
		{
			if(IsOwner)
			{
				playerAnim.SpineRotation = player.IsAI ? m_aiZRot : Mathf.Lerp(m_minSpineBend, m_maxSpineBend, m_thirdPersonCam.SpineRotationLerp);
				m_movementAxis = m_characterMover.InputAxis;
				playerAnim.MovementAxis = m_movementAxis;
			}
			else
			{
				// Remote third-person players rebuild the axis from its network index and the
				// spine angle from the compressed value, over the range -45 to 45.
				playerAnim.MovementAxisByte = net_movement_axis.Value;
                m_movementAxis = playerAnim.GetMovementAxisFromIndex(net_movement_axis.Value);
                playerAnim.SpineRotation = ZPMath.DecompressFloat(net_z_rotation.Value, -45.0f, 45.0f);
			}
		}
		else if (m_minigameController.IsTopDownNonTwinStick)
		{
            // Top-down players without twin-stick only animate a forward walk while moving.
            m_movementAxis = playerAnim.Velocity > 0.01f ? Vector2.up : Vector2.zero;
            playerAnim.MovementAxis = m_movementAxis;
        }
        else if(m_minigameController.IsTopDownTwinStick)
        {
			if(GamePlayer.IsAI)
			{
				m_movementAxis = playerAnim.Velocity > 0.01f ? Vector2.up : Vector2.zero;
				playerAnim.MovementAxis = m_movementAxis;
			}
            else
            {

				Vector3 fullInputAxis;
				if (IsOwner)
				{
					// Twin-stick humans project world input onto their own right and forward axes,
					// so strafing is animated relative to facing. For example, facing east and
					// pushing north gives (-1,0), a left strafe. Remote instances first turn the
					// received axis by the player's yaw.
					fullInputAxis = new Vector3(m_characterMover.InputAxis.x, 0.0f, m_characterMover.InputAxis.y);
					m_movementAxis = new Vector2(Vector3.Dot(fullInputAxis, transform.right), Vector3.Dot(fullInputAxis, transform.forward));
					playerAnim.MovementAxis = m_movementAxis;
				}
				else
				{
					var inputAxis = playerAnim.GetMovementAxisFromIndex(net_movement_axis.Value);
					fullInputAxis = new Vector3(inputAxis.x, 0.0f, inputAxis.y);
					fullInputAxis = Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) * fullInputAxis;
				}
				m_movementAxis = new Vector2(Vector3.Dot(fullInputAxis, transform.right), Vector3.Dot(fullInputAxis, transform.forward));
				playerAnim.MovementAxis = m_movementAxis;
			}
        }

		playerAnim.SetPlayerRotation(rotation.Value);
	}

	/// <summary>
	/// Runs once per finish. The placement is the number of earlier finishers, and the score gains
	/// 100 × (player count − earlier finishers). For example, the first of 4 players gets placement
	/// 0 and 400 points.
	/// </summary>
	public void SetFinished()
	{
		if (!m_hasFinished)
		{
			m_hasFinished = true;
			m_minigameController.SetPlayerFinishedUI(player.GlobalID, true);
			m_placement = m_minigameController.FinishedPlayers;
			int finishScore = 100 * (GameManager.GetPlayerCount() - m_minigameController.FinishedPlayers);
			// Score is a short, so the sum is capped at 32767.
			if (Score + finishScore >= 32767)
			{
				Score = 32767;
			}
			else
			{
				Score = (short)(Score + (short)finishScore);
			}
			m_minigameController.FinishedPlayers++;
		}
	}

	/*************************************************************************
	Shooting stuffs
	*************************************************************************/
     [Header("Shooting")]
     [SerializeField]
	private SimpleModShotHitCollision[] m_shotCollisionLayers = new SimpleModShotHitCollision[0];
     [SerializeField]
	private bool m_firstShotCollisionOnly = true;
     [SerializeField]
	private bool m_firstShotCentred = true;
     [SerializeField]
	private Vector2 m_minSpread = new Vector2(-10.0f, -10.0f);
     [SerializeField]
	private Vector2 m_maxSpread = new Vector2(10.0f, 10.0f);
     [SerializeField]
	private int m_minProjectiles = 7;
     [SerializeField]
	private int m_maxProjectiles = 10;
     [SerializeField]
	private float m_shotAudioVolume = 0.3f;
     [SerializeField]
	private float m_shotFireRate = 0.75f;
     [SerializeField]
	private float m_shotDistance = 30.0f;
     [SerializeField]
	private float m_minShotAdjustDist = 5.0f;
     [SerializeField]
	private float m_maxShotAdjustDist = 20.0f;

	/// <summary>
	/// ApplyModSettings overwrites these respawn values.
	/// </summary>
	[Header("Death and Respawning")]
	[SerializeField]
	private bool m_respawnEnabled = true;
	[SerializeField]
	private float m_respawnTime = 1.0f;
	[SerializeField]
	private float m_respawnInvulnerableTime = 1.0f;
	[SerializeField]
	private SimpleModPlayerRespawnAnimationType m_respawnAnimationType = SimpleModPlayerRespawnAnimationType.Portal;

	/// <summary>
	/// A third-person owner that is AI aims by its pitch and yaw. A human owner casts the camera's
	/// screen ray from where it crosses the plane through m_rayCastPoint that faces along the
	/// camera. Hits closer than m_minShotAdjustDist, hits beyond maxDist, and misses aim at the
	/// point maxDist along the ray; other hits aim at the hit point. The owner publishes the result
	/// for remote instances, and top-down modes use the player's rotation.
	/// </summary>
	public Quaternion GetShotDirection(Vector3 origin, int layers, float maxDist)
	{
		
        if (m_minigameController.IsThirdPerson)
		{
            if (IsOwner)
            {
                Quaternion toReturn = Quaternion.identity;

                if (player.IsAI)
                {
                    toReturn = Quaternion.LookRotation(Quaternion.Euler(m_aiZRot, transform.rotation.eulerAngles.y, 0.0f) * Vector3.forward, Vector3.up);
                }
                else
                {
                    Vector3 targetPos = Vector3.zero;

                    Plane targetPlane = new Plane(m_thirdPersonCam.transform.forward, m_rayCastPoint.position);
                    Ray targetRay = m_thirdPersonCam.GetScreenPointRay();
                    targetPlane.Raycast(targetRay, out float moveDistance);
                    // Moving the ray origin onto that plane means the cast only starts level with
                    // the player, so geometry between the camera and the player is not hit.
                    targetRay.origin = targetRay.GetPoint(moveDistance);

                    if (Physics.Raycast(targetRay, out RaycastHit camHitInfo, 500.0f, layers, QueryTriggerInteraction.Ignore))
                    {
                        {
                            if (camHitInfo.distance < m_minShotAdjustDist)
                            {
                                targetPos = targetRay.GetPoint(maxDist);
                            }
                            else if (camHitInfo.distance > maxDist)
                            {
                                targetPos = targetRay.GetPoint(maxDist);
                            }
                            else
                            {
                                targetPos = camHitInfo.point;
                            }
                        }
                    }
                    else
                    {
                        targetPos = targetRay.GetPoint(maxDist);
                    }

                    Vector3 fireDir = (targetPos - origin).normalized;
                    toReturn = Quaternion.LookRotation(fireDir, Vector3.Cross(fireDir, m_thirdPersonCam.transform.right));
                }

                TargetDirection = toReturn * Vector3.forward;
                return toReturn;
            }
            else
            {
                return Quaternion.LookRotation(TargetDirection);
            }
        }
        else if (m_minigameController.IsTopDownNonTwinStick)
        {
            return transform.rotation;
        }
        else if (m_minigameController.IsTopDownTwinStick)
        {
            return transform.rotation;
        }

        return transform.rotation;
    }

    /// <summary>
    /// Looks only at the active item in each hand slot, and reports whether either one is a melee
    /// weapon or a gun.
    /// </summary>
    private bool UseItemTarget(out bool hasMelee, out bool hasGun)
    {
        ModItem leftItem = GetItem(ModItemSlot.LeftHand);
        ModItem rightItem = GetItem(ModItemSlot.RightHand);
        hasMelee = false;
        hasGun = false;
        if (leftItem != null && leftItem.ItemType == ModItemType.Weapon)
        {
            hasMelee |= leftItem.WeaponType == WeaponItemUsage.Melee;
            hasGun |= leftItem.WeaponType == WeaponItemUsage.Gun;
        }

        if (rightItem != null && rightItem.ItemType == ModItemType.Weapon)
        {
            hasMelee |= rightItem.WeaponType == WeaponItemUsage.Melee;
            hasGun |= rightItem.WeaponType == WeaponItemUsage.Gun;
        }

        return hasGun || hasMelee;
    }

	private void UpdateTargetType()
    {
        m_aiGoal = ModAINavigation.GetAIGoalNode();
		if (m_aiGoal != null)
		{
			m_targetType = SimpleModAITargetType.Goal;
			return;
		}

		if (UseItemTarget(out bool hasMelee, out bool hasGun))
		{
			m_targetType = hasGun ? SimpleModAITargetType.WeaponGun : SimpleModAITargetType.WeaponMelee;
			return;
		}

        if (ModItem.AreWeaponsAvailable())
        {
            m_targetType = SimpleModAITargetType.GetWeapon;
            return;
        }

        m_targetType = SimpleModAITargetType.Other;
    }

    /// <summary>
    /// Movement input is always full forward, later scaled by the turn curve, and the AI steers by
    /// rotating itself. A jump is requested once the player has been airborne longer than 35% of
    /// coyote time, at most every 0.5 seconds. For example, a coyote time of 0.2 triggers a jump
    /// after 0.07 seconds off the ground.
    /// </summary>
    private CharacterMoverInput GetAIInput()
    {
		// check if we should jump
		bool shouldJump = !m_characterMover.Grounded && (Time.time - m_characterMover.LastGroundedTime) > (m_characterMover.jumpLeewayTime * 0.35f);
		if (shouldJump && (Time.time - m_lastJumpTime) > m_minimumAIJumpTime)
		{
			m_lastJumpTime = Time.time;
		} else
		{
			shouldJump = false;
		}

		CharacterMoverInput toReturn = new CharacterMoverInput(Vector2.up, shouldJump);
		m_characterMover.SetForwardVector(transform.forward);

		// set ai target depending on current behaviour
		Vector3 dirToTarget = m_curAiTarget - transform.position;
		// This check uses the threshold left by the previous frame's branch, since the branches
		// below reassign it.
		bool reachedTarget = dirToTarget.sqrMagnitude <= m_targetReachedDistSqr;
		bool canMove = true;

		UpdateTargetType();
		// simple weapon hunting + punching behaviour
		if (m_targetType == SimpleModAITargetType.Other)
		{
			if (m_newTargetTimer.Elapsed() || reachedTarget)
			{
				m_curAiTarget = GetNewAITarget();
			}

			m_targetReachedDistSqr = m_targetReachedDist * m_targetReachedDist;
		}
		else if (m_targetType == SimpleModAITargetType.WeaponMelee || m_targetType == SimpleModAITargetType.WeaponGun)
		{
			if (m_curAIPlayerTarget == null || m_curAIPlayerTarget.IsDead)
			{
				// Chooses a random live opponent, leaving out teammates in team mode. It also
				// rolls a fresh aim offset on a sphere whose radius depends on difficulty.
				List<SimpleModPlayer> allowableTargets = new List<SimpleModPlayer>();
				for(int i = 0; i < m_minigameController.GetPlayerCount(); ++i)
				{
					SimpleModPlayer p = (SimpleModPlayer)m_minigameController.GetPlayerInSlot((short)i);
					if (p == null || p == this || p.IsDead) { continue; }
					if(GameManager.PlayingTeamMode && GamePlayer.GameTeam == p.GamePlayer.GameTeam) { continue; }

					allowableTargets.Add(p);
				}

				if(allowableTargets.Count > 0)
				{
					m_curAIPlayerTarget = allowableTargets[Random.Range(0, allowableTargets.Count)];
					float diffOffset = ZPMath.RandomFloat(GameManager.rand, difficultyOffsetMin[(int)GamePlayer.Difficulty], difficultyOffsetMax[(int)GamePlayer.Difficulty]);
					m_lookAtOffset = ZPMath.RandomPointInUnitSphere(GameManager.rand).normalized * diffOffset;
				}
			}

			m_curAiTarget = (m_curAIPlayerTarget == null) ? transform.position : m_curAIPlayerTarget.transform.position;

			// Gunners stop 7 units away (49 squared), while melee users close to 1.5 units.
			if (m_targetType == SimpleModAITargetType.WeaponGun)
			{
				m_targetReachedDistSqr = 7.0f * 7.0f;
			}
			else
			{
				m_targetReachedDistSqr = m_targetReachedDist * m_targetReachedDist;
			}

			// Within range, a clear line of sight marks the target as seen and stops the AI
			// moving.
			if(reachedTarget)
			{
				if(!Physics.Linecast(transform.position, m_curAiTarget, out RaycastHit hitInfo, 3073, QueryTriggerInteraction.Ignore))
				{
					// can see player
					m_aiCanSeeTarget = true;
					toReturn.axis = Vector2.zero;
					canMove = false;
				}
			}

		}
		else if (m_targetType == SimpleModAITargetType.GetWeapon)
		{
			// A new item target is chosen when there is none or when someone else now holds it.
			// The threshold of 0.5 squared is about 0.71 units.
			if (m_curAIItemTarget == null || m_curAIItemTarget.GetHoldingPlayer() != null)
			{
				m_curAIItemTarget = ModItem.GetClosestAvailableWeapon(this);
			}

			m_curAiTarget = (m_curAIItemTarget == null) ? transform.position : m_curAIItemTarget.transform.position;
			m_targetReachedDistSqr = 0.5f;
		}
		else if (m_targetType == SimpleModAITargetType.Goal)
		{
			m_curAiTarget = m_aiGoal.transform.position;
			m_targetReachedDistSqr = m_targetReachedDist * m_targetReachedDist;

			// The AI stands still once within 1.5 units of the goal.
			if(reachedTarget)
			{
				toReturn.axis = Vector2.zero;
				canMove = false;
			}
		}

		// While moving, the AI steers toward the next path node rather than the raw target.
		if (canMove)
		{
			GetPath();
			dirToTarget = m_curAiNodeTarget - transform.position;
		}

		dirToTarget.y = 0.0f;
		dirToTarget.Normalize();
		if (dirToTarget != Vector3.zero)
		{
			Quaternion dirToTargetQuat = Quaternion.LookRotation(dirToTarget);
			float angleBetween = Quaternion.Angle(transform.rotation, dirToTargetQuat);
			// The angle to the target, divided by 180, samples the speed curve. For example, a 90
			// degree turn uses the curve's value at 0.5. The AI also turns at 320 degrees per
			// second.
			toReturn.axis *= m_aiMoveSpeedRotationRatio.Evaluate(angleBetween / 180.0f);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, dirToTargetQuat, 320.0f * Time.deltaTime);
		}
		return toReturn;
    }

    /// <summary>
    /// Requests a new path only when its timer elapses. It walks the node list, skipping the last
    /// reached node and any node within 1.6 units, and aims at the first farther node. With no path
    /// it heads straight for the target. If every node is used up, the previous node target stays.
    /// </summary>
    private void GetPath()
    {
        if (m_calculatePathTimer.Elapsed())
        {
            m_curPathNode = ModAINavigation.GetPath(transform.position, m_curAiTarget);
        }

        if (m_curPathNode != null)
        {
            while (m_curPathNode != null && m_curPathNode.node != null)
            {
                if(m_curPathNode.node == m_lastTargetNode)
                {
                    m_curPathNode = m_curPathNode.next;
                } else
                {
	                if ((m_curPathNode.node.transform.position - transform.position).sqrMagnitude <= m_nodeReachedSqrDist)
	                {
	                    if(m_curPathNode != null)
                        {
							m_lastTargetNode = m_curPathNode.node;
						}
	                    m_curPathNode = m_curPathNode.next;
	                }
	                else
	                {
	                    m_curAiNodeTarget = m_curPathNode.node.transform.position;
	                    break;
	                }
				}
            }
        }
        else
        {
            m_curAiNodeTarget = m_curAiTarget;
        }
	}

	/*************************************************************************
	Melee stuffs
	*************************************************************************/

    private readonly float m_defaultPunchSwingDuration = 0.5f;
    private readonly float m_meleeSwingStartupLag = 0.15f;
    [Header("Punching")]
    [SerializeField]
	private SimpleModHitCollision[] m_punchCollisionLayers = new SimpleModHitCollision[0];
	 [SerializeField]
	private bool m_punchOneLayerOnly = true;
	 [SerializeField]
	private float m_punchHitSize = 2.0f;
	 [SerializeField]
	private float m_punchInterval = 0.75f;
	 [SerializeField]
	private float m_punchAudioVolume = 0.3f;
	[SerializeField]
	private int m_punchDamage = 1;
	[SerializeField]
	private float m_punchStunDuration = 1.0f;
	[SerializeField]
	private float m_currentStunDuration = 2.5f;
	[SerializeField]
	private float m_stunImmunityLength = 1.0f;

	[SerializeField]
	private float m_stunAudioVolume = 0.3f;

    /// <summary>
    /// Stamps the swing time, which gates punches. An owner relays the swing through PunchRPC, and
    /// remote instances replay it without relaying. A cooldown shorter than 0.5 speeds up the
    /// animation. For example, 0.25 gives a MeleeSpeed of 2 and a 0.25 second swing. A cooldown of
    /// zero or longer leaves the speed at 1 and the swing at 0.5.
    /// </summary>
    private void StartMelee(bool useRightHand, int damage, float meleeHitRadius, float stunDuration, float cooldown, WeaponMeleeAnimation animation = WeaponMeleeAnimation.Punch)
    { 
		m_lastMeleeSwingTime = Time.time;

        if (IsOwner)
        {
			SendRPC("PunchRPC", NetRPCDelivery.RELIABLE_ORDERED, useRightHand, damage, meleeHitRadius, stunDuration, cooldown, (byte)animation);
        }

		float finalPunchSpeed = m_defaultPunchSwingDuration;
		if(cooldown > 0.0f && cooldown < finalPunchSpeed)
		{
			float animSpeed = finalPunchSpeed / cooldown;
			playerAnim.Animator.SetFloat("MeleeSpeed", animSpeed);
			finalPunchSpeed = finalPunchSpeed / animSpeed;
		} else
		{
			playerAnim.Animator.SetFloat("MeleeSpeed", 1.0f);
		}

		switch(animation)
		{
		case WeaponMeleeAnimation.Punch:
			{
				playerAnim.FirePunchTrigger(useRightHand);
				break;
			}
		case WeaponMeleeAnimation.Swing:
			{
				playerAnim.FireMeleeSwingTrigger();
				break;
			}
		case WeaponMeleeAnimation.Stab:
			{
				playerAnim.FireMeleeStabTrigger();
				break;
			}
		}

		StartCoroutine(MeleeSwingAnimCoroutine(damage, meleeHitRadius, stunDuration, finalPunchSpeed));
    }

    /// <summary>
    /// The hit window runs from 20% to 80% of the swing time, with the whoosh at 50%. For example,
    /// a 0.5 second swing hits from 0.1 to 0.4 seconds and plays its sound at 0.25. Only the owner
    /// runs hit checks, once each frame.
    /// </summary>
    public IEnumerator MeleeSwingAnimCoroutine(int damage, float meleeHitRadius, float stunDuration, float swingTime)
    {
        var startTime = Time.time;
        var playedSound = false;
		yield return new WaitUntil(() => Time.time - startTime > swingTime * 0.2f);
        m_hitObjects.Clear();

        while (Time.time - startTime <= swingTime * 0.8f)
        {
            if (!playedSound && Time.time - startTime > swingTime * 0.5f)
            {
                AudioSystem.PlayOneShot(m_punchThrowAudio, m_punchAudioVolume);
                playedSound = true;
            }
            if (IsOwner)
            {
                MeleeAttack(damage, meleeHitRadius, stunDuration);
            }
            yield return null;
        }
    }


	/// <summary>
	/// Only the owner may send this. Receivers replay the swing animation locally, and hits are
	/// still detected only by the owner.
	/// </summary>
	[WELLAVIO.Net.NetRPC(true, WELLAVIO.Net.NetRPCSecurity.OWNER, WELLAVIO.Net.NetRPCSecurity.ALL)]
	public void PunchRPC(WELLAVIO.Net.NetPlayer sender, bool hand, int damage, float meleeHitRadius, float stunDuration, float cooldown, byte animation)
	{
		StartMelee(hand, damage, meleeHitRadius, stunDuration, cooldown, (WeaponMeleeAnimation)animation);
	}

	/// <summary>
	/// With friendly fire off in team mode, teammates are skipped. A receiver is added only once
	/// per swing, and each first add also joins this pass's newHits.
	/// </summary>
	private void AddHitObject(IEventReceiver receiver)
	{
		if(receiver is SimpleModPlayer && GameManager.PlayingTeamMode && !GameManager.IsMinigameTeamFriendlyFireEnabled)
		{
			if(GamePlayer.GameTeam == ((SimpleModPlayer)receiver).GamePlayer.GameTeam)
			{
				return;
			}
		}

        if (!m_hitObjects.Contains(receiver))
        {
            m_hitObjects.Add(receiver);
            newHits.Add(receiver);
        }
    }

	/// <summary>
	/// For each layer, a sphere is centred ahead of the capsule front by half the hit radius. For
	/// example, with a radius of 0.4 and a hit radius of 1, it sits 0.9 ahead of the controller
	/// centre. A target counts when the block-layer ray finds nothing or finds the target first.
	/// Layers collect either the closest object or every object, and a parent SimpleModPlayer is
	/// also added.
	/// </summary>
	private void MeleeAttack(int damage, float meleeHitRadius, float stunDuration)
	{
		foreach (var layerData in m_punchCollisionLayers)
		{
			int mask = (int)layerData.HitLayer;
			int numColliders = Physics.OverlapSphereNonAlloc((transform.position + controller.center + controller.radius * transform.forward) + (meleeHitRadius / 2.0f) * transform.forward, meleeHitRadius, m_hitMeleeColliders, mask, QueryTriggerInteraction.Collide);
			newHits.Clear();
			GameObject closestObject = null;
			float closestDistance = float.MaxValue;
			for (int i = 0; i < numColliders; ++i)
			{
                GameObject hitObject = m_hitMeleeColliders[i].gameObject;
				if (hitObject == gameObject) { continue; }
				Vector3 dirToHit = hitObject.transform.position - transform.position;
				Vector3 normalizedDirToHit = dirToHit.normalized;
				float magDirToHit = dirToHit.magnitude;
				if (!Physics.Raycast(transform.position, normalizedDirToHit, out RaycastHit raycastHit, magDirToHit, (int)layerData.BlockLayer, QueryTriggerInteraction.Collide) || raycastHit.collider.gameObject == hitObject)
				{
                    if (layerData.HitClosest)
                    {
						if(magDirToHit < closestDistance)
						{
							closestObject = hitObject;
							closestDistance = magDirToHit;
						}

                    }
                    else if (layerData.HitAll)
                    {
                        var receivers = hitObject.GetComponents<IEventReceiver>();
                        for(int j = 0; j < receivers.Length; ++j)
                        {
							AddHitObject(receivers[j]);
                        }

						SimpleModPlayer player = hitObject.GetComponentInParent<SimpleModPlayer>();
						if(player != null && player != this)
						{
							AddHitObject(player);
						}
					}
				}
			}

			if(layerData.HitClosest && closestObject != null)
			{
                var receivers = closestObject.GetComponents<IEventReceiver>();
                for (int j = 0; j < receivers.Length; ++j)
                {
                    AddHitObject(receivers[j]);
                }

                SimpleModPlayer player = closestObject.GetComponentInParent<SimpleModPlayer>();
                if (player != null && player != this)
                {
                    AddHitObject(player);
                }
            }

            foreach(var receiver in newHits)
			{
                WeaponHitEvent weaponHitEvent = new WeaponHitEvent();
                weaponHitEvent.Source = this;
                weaponHitEvent.Receiver = receiver;
                weaponHitEvent.HitCount = 1;
                weaponHitEvent.HitType = WeaponHitEventType.Melee;
                weaponHitEvent.Damage = (ushort)damage;
                // Damage and stun are cast to ushort, so a stun of 1.5 seconds is sent as 1.
                weaponHitEvent.StunDuration = (ushort)stunDuration;
                receiver.OnEvent(weaponHitEvent);
            }

			// With one layer only, scanning stops after the first layer that leaves any hit in
			// this swing.
			if(m_punchOneLayerOnly && m_hitObjects.Count > 0)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Stuns and the portal respawn also block actions. The base check always receives this
	/// player's own controller, whatever is passed in.
	/// </summary>
	protected override bool CanDoActions(MinigameController controller = null)
	{
		return !Stunned && !m_playingRespawningAnimation && base.CanDoActions(m_minigameController);
	}

    public bool Stunned
    {
        get { return m_isStunned; }
        set
        {
            // A request to stun is ignored while immunity lasts. Stunning zeroes the mover and
            // network velocity, clears any buffered jump, and sets immunity until the stun ends
            // plus m_stunImmunityLength.
            if (value && Time.time < m_stunImmuneUntil)
            {
                return;
            }

            m_isStunned = value;
            if (value)
            {
                m_stunStartTime = Time.time;
                m_characterMover.Velocity = Vector3.zero;
                velocity.Value = Vector3.zero;
				m_stunImmuneUntil = m_stunStartTime + m_currentStunDuration + m_stunImmunityLength;
				CharacterMover.ClearBufferedJump();
			}
			else
			{
				// Clearing a stun puts both timestamps in the past, which ends the stun and any
				// remaining immunity.
				m_stunStartTime = Time.time - m_currentStunDuration;
				m_stunImmuneUntil = Time.time - m_currentStunDuration;
			}
        }
    }

	/// <summary>
	/// Dead players are not stunned. The duration is stored before Stunned is set, and other
	/// instances get it by RPC unless relay is false.
	/// </summary>
	public void StunPlayer(float stunDuration, bool relay = true)
	{
		if(IsDead) { return; }
		m_currentStunDuration = stunDuration;
        Stunned = true;
		if(relay)
		{
            SendRPC("StunPlayerRPC", NetRPCDelivery.RELIABLE_ORDERED, m_currentStunDuration);
		}
    }

	[NetRPC(true, NetRPCSecurity.ALL, NetRPCSecurity.ALL)]
	public void StunPlayerRPC(NetPlayer sender, float stunDuration)
	{
		// A sender that is this player's network owner is ignored. Any other sender's stun is
		// applied without being relayed again.
		if(sender != player.NetOwner)
		{
			StunPlayer(stunDuration, false);
		}
	}

	[NetRPC(true, NetRPCSecurity.OWNER, NetRPCSecurity.ALL)]
	public void RPCOnJump(NetPlayer sender)
	{
		OnJump();
	}

	/// <summary>
	/// The owner relays the jump animation, and the RPC side plays it without relaying.
	/// </summary>
	protected void OnJump()
	{
		playerAnim.FireJumpTrigger();
		if(IsOwner)
		{
			SendRPC("RPCOnJump", NetRPCDelivery.RELIABLE_UNORDERED);
		}
	}

	[NetRPC(true, NetRPCSecurity.ALL, NetRPCSecurity.ALL)]
	public void RPCKillPlayer(NetPlayer sender, int killSeed, int netId)
	{
		if(!isDead)
		{
			KillPlayerSeed(killSeed, netId);
		}
	}

	[ContextMenu("Kill Player")]
    public void KillPlayer(IEventReceiver damageSource = null)
	{
        // Deaths are ignored during respawn invulnerability, during the portal animation and
        // between rounds. The seed is Time.time × 100, so 12.345 gives 1234. The source is the
        // given receiver or the last damager, and a non-null source is expected to implement
        // INetID.
        if (Time.time - m_lastRespawnTime > m_respawnInvulnerableTime && !m_playingRespawningAnimation && !m_isBetweenRounds)
        {
            int killSeed = (int)(Time.time * 100.0f);
            ModEvent ev = new ModEvent();
            ev.EventType = ModEventType.PlayerDeath;
            ev.Source = damageSource ?? m_lastSourceOfPlayerDamage;
            ev.Receiver = this;
			m_onDeathTrigger.ForceExecute(ev);

            var sourceNetID = -1;
            if (ev.Source != null)
            {
                sourceNetID = (ev.Source as INetID).GetNetID();
            }

			// The kill is broadcast first and then applied here with the same seed and source.
			SendRPC("RPCKillPlayer", NetRPCDelivery.RELIABLE_UNORDERED, killSeed, sourceNetID);
            KillPlayerSeed(killSeed, sourceNetID);
		}
	}

    /// <summary>
    /// Because every instance uses the same seed, all of them produce the same random ragdoll
    /// direction when there is no killer object. A known killer makes the ragdoll fly away from it.
    /// </summary>
    private void KillPlayerSeed(int killSeed, int netId)
    {
        if (!isDead)
        {
            // failsafe to catch multiple deaths.
            m_lastKillSeed = killSeed;

			Vector3 direction;
            NetworkID netObject = GameManager.Board.GetNetworkObject(netId);
            if (netId == -1 || netObject == null)
            {
                Random.InitState(killSeed);
                direction = Random.onUnitSphere;
            } else
            {
                m_killingObject = netObject.gameObject;
                direction = transform.position - netObject.transform.position;
            }

            IsDead = true;
            m_minigameController.SetPlayerDeadUI(player.GlobalID, true);
            CurHealth = 0;
            var spawnedRagdoll = playerAnim.SpawnRagdoll(direction);

            // Without a killer, the camera looks at a rigidbody on the ragdoll.
            if (m_killingObject == null)
            {
                m_killingObject = spawnedRagdoll.GetComponentInChildren<Rigidbody>().gameObject;
            }

            Deactivate();

            m_stunStartTime = 0.0f;
            Stunned = false;

            m_lastDeathTime = Time.time;

            AudioSystem.PlayOneShot("DeathSplash01", 0.5f, 0.1f);
            if (Settings.BloodEffects)
            {
                Instantiate(m_blood_fx_obj, transform.position, Quaternion.LookRotation(Vector3.up));
            }
            if (m_cameraShake != null)
            {
                m_cameraShake.AddShake(0.15f);
            }

            // ResetPlayer turns the controller back on.
            controller.enabled = false;
            m_characterMover.Velocity = Vector3.zero;
            if (NetSystem.IsServer && !m_isBetweenRounds && m_minigameController.ControllerSettings.PlacementCondition == SimpleMinigamePlacementCondition.LastManStanding)
            {
                // In last-man-standing, each death is worth 10 × (earlier deaths + 1), capped at
                // 32767. For example, the third player to die gets 30.
                int deadScore = 10 * (m_minigameController.DeadPlayers + 1);
                if (Score + deadScore >= 32767)
                {
                    Score = 32767;
                }
                else
                {
                    Score = (short)(Score + (short)deadScore);
                }
                m_minigameController.DeadPlayers++;
	        }
            m_lastSourceOfPlayerDamage = null;

        	// Only the owner drops items, and only those marked DropOnDeath.
        	if(IsOwner)
			{
				DropItemsOnDeath();
			}
        }
    }

    /// <summary>
    /// Cancels the portal coroutine, releases its effect and starts the invulnerability window
    /// again from now.
    /// </summary>
    public void StopPortalRespawnAnimation()
    {
        if (m_portalRespawnCoroutine != null)
        {
            StopCoroutine(m_portalRespawnCoroutine);
            m_portalRespawnCoroutine = null;
        }
        m_playingRespawningAnimation = false;
        if (m_portalEffect != null)
        {
	        m_portalEffect.Release(true);
	    }
	    m_lastRespawnTime = Time.time;
	}

    /// <summary>
    /// Spawns a portal 2 units up, lifts the player 10 units, and lets them fall under a manual
    /// gravity of -25 until they pass the portal. That fall covers 8 units in about 0.8 seconds and
    /// ends near -20 units per second. The controller comes back on, the fall speed is handed to
    /// the mover, and after the clip shape is destroyed the invulnerability window and skin start.
    /// </summary>
    public IEnumerator PortalRespawnAnimation()
	{
		m_playingRespawningAnimation = true;
		float portalGenHeight = 2.0f;
		float portalFallHeight = 10.0f;

		controller.enabled = false;
		Vector3 portalSpawnPos = transform.position + Vector3.up * portalGenHeight;
		m_portalEffect = PortalEffect.Spawn(portalSpawnPos, Vector3.down, PortalOrientation.Horizontal, gameObject, true);
		transform.position = transform.position + Vector3.up * portalFallHeight;

		float fakeGrav = -25.0f;
		float fakeVelocity = 0.0f;
		while (transform.position.y > portalSpawnPos.y)
		{
			transform.position += Vector3.up * fakeVelocity * Time.deltaTime;
			fakeVelocity += fakeGrav * Time.deltaTime;
			playerAnim.Grounded = false;
			playerAnim.VelocityY = -14;
			yield return null;
		}

		controller.enabled = true;
		m_characterMover.Velocity = new Vector3(0, fakeVelocity, 0);
        velocity.Value = new Vector3(0, fakeVelocity, 0);
        playerAnim.Grounded = false;
        playerAnim.VelocityY = -14;

        m_portalEffect.Release(true);

        ClipShapeSource thisClipShape = m_portalEffect.gameObject.GetComponent<ClipShapeSource>();
		Destroy(thisClipShape);
        // Destroy takes effect at the end of the frame, so this waits until the component is
        // actually gone.
        yield return new WaitUntil(() => thisClipShape == null);

		m_playingRespawningAnimation = false;
		m_lastRespawnTime = Time.time;
		if(m_respawnInvulnerableTime > 0.0f)
		{
            StartCoroutine(ShowInvulnSkin());
        }
        yield return null;
	}

	/// <summary>
	/// The first call appends a per-player copy of the flash material to the renderer. Later calls
	/// only switch its colour between opaque white and transparent black.
	/// </summary>
	private void SetFlashEnabled(bool flash)
	{
		if (m_flashMaterialInstance == null)
		{
			m_flashMaterialInstance = new Material(m_flashMaterial);
			var matList = new List<Material>(playerAnim.skinnedRenderer.materials);
			matList.Add(m_flashMaterialInstance);
			playerAnim.skinnedRenderer.sharedMaterials = matList.ToArray();
		}

		m_flashMaterialInstance.SetColor("_Color", flash ? new Color(1, 1, 1, 1) : new Color(0, 0, 0, 0));
	}

	/// <summary>
	/// Puts a per-player invulnerability material, tinted with the skin colour, on the renderer
	/// along with the flash. After m_respawnInvulnerableTime both are reverted to the saved base
	/// material.
	/// </summary>
	public IEnumerator ShowInvulnSkin()
	{
		if (m_invulnMaterialInstance == null)
		{
			m_invulnMaterialInstance = new Material(m_invulnMaterial);
		}
		playerAnim.skinnedRenderer.sharedMaterial = m_invulnMaterialInstance;
        playerAnim.skinnedRenderer.sharedMaterial.color = player.Color.skinColor1;
		SetFlashEnabled(true);

        yield return new WaitForSeconds(m_respawnInvulnerableTime);

		playerAnim.skinnedRenderer.sharedMaterial = m_baseSkinMaterial;
		SetFlashEnabled(false);
		

		yield return null;
	}

    /*************************************************************************
	Trigger stuffs
	*************************************************************************/

    public void OnEvent(ModEvent modEvent)
    {
        // Hit events go to the hit trigger. A weapon hit on a vulnerable player runs the
        // weapon-hit trigger and then answers the attacker with a confirm-hit event, with this
        // player as source. Projectiles deliver it directly, while melee relays it through the
        // board as trigger index 3.
        switch (modEvent.EventType)
        {
            case ModEventType.Hit:
                {
                    m_hitTrigger.OnEvent(modEvent);
                    break;
                }
            case ModEventType.WeaponHit:
                {
                    var weaponEvent = (WeaponHitEvent)modEvent;

					if (!IsInulnerable)
					{
                        m_weaponHitTrigger.OnEvent(weaponEvent);

                        ConfirmHitEvent confirmHitEvent = new ConfirmHitEvent()
                        {
                            Source = this,
                            Receiver = weaponEvent.Source,
                            HitCount = weaponEvent.HitCount,
                            Damage = weaponEvent.Damage,
                            StunDuration = weaponEvent.StunDuration
                        };

                        if (weaponEvent.HitType == WeaponHitEventType.Projectile)
                        {
                            weaponEvent.Source.OnEvent(confirmHitEvent);
                        }
                        else
                        {
                            GameManager.Board.ExecuteTriggerAndRelayEvent(m_confirmHitTriggerIndex, confirmHitEvent);
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// For index 3, the confirm event's Source player loses Damage and, when StunDuration is
    /// positive, is stunned, with this instance as damage source. Any other index runs that
    /// trigger's actions locally.
    /// </summary>
    public void OnExecuteTrigger(ModEvent modEvent, ushort triggerIndex)
    {
        if (triggerIndex == m_confirmHitTriggerIndex)
        {
            var confirmHitEvent = (ConfirmHitEvent)modEvent;
            if (confirmHitEvent.Source is SimpleModPlayer)
            {
                SimpleModPlayer sourcePlayer = ((SimpleModPlayer)confirmHitEvent.Source);
                sourcePlayer.ChangeHealth(confirmHitEvent.Damage, ModActionOperation.Subtract, this);
                if (confirmHitEvent.StunDuration > 0)
                {
                    sourcePlayer.StunPlayer(confirmHitEvent.StunDuration);
                }
            }
        }
        else
        {
            ModLogicTrigger playerTrigger = GetPlayerTriggerByIndex(triggerIndex);
            if (playerTrigger != null)
            {
                playerTrigger.RunActionsLocal(modEvent);
            }
        }
    }

    /// <summary>
    /// Queues one action of the indexed trigger locally. Unknown indexes only log.
    /// </summary>
    public void OnExecuteAction(ModEvent modEvent, ushort triggerIndex, ushort actionIndex)
    {
        ModLogicTrigger playerTrigger = GetPlayerTriggerByIndex(triggerIndex);
        if(playerTrigger != null)
        {
            playerTrigger.QueueActionLocal(modEvent, actionIndex);
        }
    }

    /// <summary>
    /// Index 3 and unknown indexes log an error and return null.
    /// </summary>
    private ModLogicTrigger GetPlayerTriggerByIndex(ushort triggerIndex)
    {
		if(triggerIndex == m_hitTriggerIndex) { return m_hitTrigger; }
		if(triggerIndex == m_weaponHitTriggerIndex) { return m_weaponHitTrigger; }
		if(triggerIndex == m_tickTriggerIndex) { return m_tickTrigger; }
		if(triggerIndex == m_onDeathTriggerIndex) { return m_onDeathTrigger; }
		if(triggerIndex == m_onRespawnTriggerIndex) { return m_onRespawnTrigger; }
		if(triggerIndex == m_onFirstSpawnTriggerIndex) { return m_onFirstSpawnTrigger; }
		if(triggerIndex == m_onRoundEndTriggerIndex) { return m_onRoundEndTrigger; }

        Debug.LogError(string.Format("GetPlayerTriggerIndex {0} failed, no such trigger", triggerIndex));
        return null;
    }

    public int GetNetID()
    {
        return (int)m_netID;
    }

	/// <summary>
	/// A value of zero only plays a flinch. Any instance plays hit or heal feedback based on the
	/// computed change. Only the server, and only while the player is alive, clamps to the range 0
	/// to m_maxHealth, writes health and kills the player at zero. For example, 3 health minus 5
	/// clamps to 0 and calls KillPlayer with the damage source.
	/// </summary>
	public void ChangeHealth(int value, ModActionOperation op, IEventReceiver damageSource = null)
	{
        // if value has no effect, don't do anything else.
        if(value == 0)
        {
            DoHitFlinchAnimation();
            return;
        }

        int curHealth = CurHealth;
        int newHealth = curHealth.PerformOperation(value, op);

        if (newHealth < curHealth)
        {
            DoHitFlinchAnimation();
            AudioSystem.PlayOneShot(m_hitClip, 1.0f, 0.0f, 1.0f);
            if (Settings.BloodEffects)
            {
                Instantiate(m_blood_fx_small, transform.position, Quaternion.LookRotation(Vector3.up));
            }
        }
		else if(newHealth > curHealth)
		{
			AudioSystem.PlayOneShot("HealingMagicSpellEffect_Pond5", 0.5f, 0.01f);
			Instantiate(m_healFX, transform.position - transform.up * 0.9f, Quaternion.identity, transform);
		}

		if (NetSystem.IsServer && !isDead)
		{
			newHealth = Mathf.Clamp(newHealth, 0, m_maxHealth);
			if(newHealth != curHealth)
			{
				CurHealth = (ushort)newHealth;
			}
            if (m_curHealth.Value <= 0)
            {
                KillPlayer(damageSource);
            }
        }
	}

	/// <summary>
	/// All three hit triggers are reset first, so an earlier unplayed flinch does not queue up. The
	/// integer range picks Hit0, Hit1 or Hit2.
	/// </summary>
	private void DoHitFlinchAnimation()
    {
        m_animator.ResetTrigger("Hit0");
        m_animator.ResetTrigger("Hit1");
        m_animator.ResetTrigger("Hit2");
        m_animator.SetTrigger($"Hit{(int)UnityEngine.Random.Range(0, 3)}");
    }

	/// <summary>
	/// Instances that are not the server apply the server's health through the setter, which also
	/// refreshes the UI.
	/// </summary>
	public void HealthRecieve(object val)
	{
		CurHealth = (ushort)val;
	}

	private void OnTriggerEnter(Collider other)
	{
		HandleTrigger(other, HitType.CollisionEnter);
	}

	private void OnTriggerExit(Collider other)
	{
		HandleTrigger(other, HitType.CollisionExit);
	}

	private void OnTriggerStay(Collider other)
	{
		HandleTrigger(other, HitType.CollisionStay);
	}

	/// <summary>
	/// Only the owner reports contacts. Every IEventReceiver on the touched collider's object, not
	/// on its parents, gets a HitEvent carrying the contact phase.
	/// </summary>
	private void HandleTrigger(Collider other, HitType hitType)
	{
		if (IsOwner)
		{
            IEventReceiver[] receivers = other.GetComponents<IEventReceiver>();
            for(int i = 0; i < receivers.Length; ++i)
            {
                if(receivers[i] != null)
                {
                    HitEvent modEvent = new HitEvent();
                    modEvent.Source = this;
                    modEvent.Receiver = receivers[i];
                    modEvent.HitType = hitType;
                    receivers[i].OnEvent(modEvent);
                }
            }
        }
	}

    /// <summary>
    /// Sends one HitEvent to the first T found on the collider or its parents.
    /// </summary>
    private void HitTrigger<T>(Collider other, HitType hitType) where T : IEventReceiver
	{
        var foundReceiver = other.GetComponentInParent<T>();
        if (foundReceiver != null)
		{
            HitEvent modEvent = new HitEvent();
            modEvent.Source = this;
            modEvent.Receiver = foundReceiver;
            modEvent.HitType = hitType;
            foundReceiver.OnEvent(modEvent);
        }
	}

	/// <summary>
	/// Removes the round subscriptions made in Start and destroys the camera and crosshair this
	/// player created.
	/// </summary>
	public void OnDestroy()
	{
		if(GameManager.Minigame != null)
		{
			GameManager.Minigame.OnNewRoundStart -= FireFirstSpawnEvent;
			GameManager.Minigame.OnRoundEnd -= FireRoundEndEvent;
		}

        if (m_camObject != null)
        {
	        Destroy(m_camObject);
	    }

        if (m_crosshair != null)
        {
	        Destroy(m_crosshair.gameObject);
	    }
	}

    [ContextMenu("Revive")]
    private void TestRevive()
    {
        playerAnim.FireReviveTrigger();
    }

    [ContextMenu("Death")]
    private void TestDeath()
    {
        playerAnim.FireDeathTrigger();
    }

    [ContextMenu("Shoot")]
    private void TestShoot()
    {
        playerAnim.FireShootTrigger();
    }

    [ContextMenu("Spawn Player Animation")]
    public void TESTSPAWNPLAYERANIMATION()
    {
        m_portalRespawnCoroutine = StartCoroutine(PortalRespawnAnimation());
    }

    /// <summary>
    /// Tints the shared invulnerability material itself, rather than the per-player copy, and
    /// applies it.
    /// </summary>
    [ContextMenu("Fadeout Mesh Skin")]
    public void TestFadeoutMeshSkin()
    {
        m_baseSkinMaterial = playerAnim.skinnedRenderer.material;
        m_invulnMaterial.color = player.Color.skinColor1;
        playerAnim.skinnedRenderer.sharedMaterial = m_invulnMaterial;
    }

    [ContextMenu("Normal Skin")]
    public void TestNormalSkin()
    {
        playerAnim.skinnedRenderer.sharedMaterial = m_baseSkinMaterial;
    }

	[ContextMenu("Stun")]
	public void TestStun()
	{
		Stunned = true;
	}

	public override bool ShouldShowPlayerNameTag()
	{
		// Tags need the base conditions and the mod's showNameTags setting.
		return base.ShouldShowPlayerNameTag() && m_showNameTags;
	}

	public override UIPlayerNameTagType GetPlayerNameTagType()
	{
		return m_nameTagType;
	}

	public override Vector3 GetPlayerNameTagWorldOffset()
	{
		return m_nameTagWorldOffset;
	}

	public override Vector3 GetPlayerNameTagUIOffset()
	{
		// Every tag type other than screen space uses a fixed UI offset of 26 upward.
		if(m_nameTagType == UIPlayerNameTagType.ScreenSpace)
		{
			return base.GetPlayerNameTagUIOffset();
		} else
		{
			return new Vector3(0, 26.0f, 0);
		}
	}
}
