/*
 * Drives one player's forklift in a networked fling minigame. The owning client reads human input
 * or runs a raycast AI, steers its RollyCar in FixedUpdate and publishes position and rotation
 * through the NetSend fields. Other clients feed the received position into an Interpolator and
 * keep the rigidbody kinematic. Fling tests a box in front of the forklift and passes each valid
 * player or pallet hit to the minigame controller. StartBeingFlung runs a timed arc that lifts the
 * model, shrinks its shadow and zeroes speed until landing.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using WELLAVIO.Net;

public class ForkliftFlingPlayer : CharacterBase {
    [SerializeField] private RollyCar m_rollyCar;
    [SerializeField] private MeshRenderer[] m_coloredRenderers;
    [SerializeField] private List<Light> m_lights = new List<Light>();
    [SerializeField] private Animator m_animator;
    [SerializeField] private Transform m_rollerRoot;
    [SerializeField] private Transform m_shadowTransform;
    private Vector3 m_baseShadowSize;
    [SerializeField] private AudioClip[] m_flingClips;
    private Transform m_flungParent;
    
    /// <summary>
    /// Distance in units within which the AI flings at an opponent or at a pallet ahead.
    /// </summary>
    readonly float m_aiFlingDistance = 2.0f;
    
    private float m_vertical;
    private float m_horizontal;
    private bool m_isJoystick;
    /// <summary>
    /// Assigned only on the owner, from whether the minigame is running. Remote copies keep false,
    /// so FixedUpdate passes false to SetEngine for them.
    /// </summary>
    private bool m_playable;
    private Interpolator m_interpolator;
    
    /// <summary>
    /// The owner writes these every Update. On other clients, position arrives through
    /// ReceivePosition.
    /// </summary>
    [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.ALWAYS_SEND)] public NetVec3 m_netPosition = new NetVec3(Vector3.zero);
    [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.ALWAYS_SEND)] public NetVec3 m_netRotation = new NetVec3(Vector3.zero);

    private ForkliftFlingController m_minigameController;
    
    private bool m_isBeingFlung;
    /// <summary>
    /// Arc length in seconds; m_flungProgress runs from 0 to 1 over it.
    /// </summary>
    private float m_flungDuration = 1.2f;
    private float m_flungProgress;
    private float m_maxFlungHeight = 10.0f;
    
    /// <summary>
    /// Speed saved when a fling starts and restored on landing.
    /// </summary>
    private float m_originalMovementSpeed;
    /// <summary>
    /// Seconds until Fling is allowed again, counted down only on the owner.
    /// </summary>
    private float m_remainingFlingCooldown;

    /// <summary>
    /// Receive callback installed on non-owners in OnNetInitialize; it hands each new position to
    /// the interpolator.
    /// </summary>
    public void ReceivePosition(object pos) {
        m_interpolator.NewPosition(pos);
    }

    public override void OnNetInitialize() {
        base.OnNetInitialize();
        if (IsOwner) {
            m_netPosition.Value = m_rollyCar.transform.position;
            m_netRotation.Value = m_rollyCar.root.transform.rotation.eulerAngles;
        }
        else {
            m_netPosition.Recieve = new RecieveProxy(ReceivePosition);
            m_interpolator = new Interpolator(m_rollyCar.transform, Interpolator.InterpolationType.PositionTransform);
        }

        // Each renderer gets its own material copy, so tinting this player's color doesn't recolor
        // others that share the original material.
        foreach (var renderer in m_coloredRenderers) {
            var mat = new Material(renderer.sharedMaterial);
            mat.SetColor("_ReplaceColor", player.Color.skinColor1);
            renderer.sharedMaterial = mat;
        }

        foreach (var light in m_lights) {
            light.color = player.Color.skinColor1;
        }

        if (!IsOwner) {
            m_rollyCar.rb.isKinematic = true;
        }

        // The first child of the roller root is the part lifted during a fling. The shadow's
        // starting scale is the reference that the arc scales from.
        m_flungParent = m_rollerRoot.GetChild(0);
        m_baseShadowSize = m_shadowTransform.localScale;
    }

    /// <summary>
    /// Reused buffer for OverlapBoxNonAlloc, so at most 8 colliders are considered per fling.
    /// </summary>
    private readonly Collider[] m_flingHits = new Collider[8];
    
    protected override void Start() {
        base.Start();
        // Registers with the controller and adds the car to the shared follow camera's targets.
        m_minigameController = (ForkliftFlingController) GameManager.Minigame;
        m_minigameController.AddPlayer(this);
        m_minigameController.Root.GetComponentInChildren<CameraFollow>().AddTarget(m_rollyCar.transform);
    }

    private void Update() {
        if (IsOwner) {
            if (m_remainingFlingCooldown > 0) {
                m_remainingFlingCooldown -= Time.deltaTime;
            }
            // m_playable gates the car through FixedUpdate, while input is gated by Playable. When
            // input is off, the axes are zeroed so the car gets neutral input.
            m_playable = m_minigameController != null && m_minigameController.IsMinigameRunning;
            if (m_minigameController.Playable && !IsDead) {
                if (player.IsAI) {
                    DoAI();
                } else {
                    DoHumanPlayerInput();
                }
            }
            else {
                m_vertical = 0;
                m_horizontal = 0;
            }
        }

        // Runs on every client, so each one animates the arc locally.
        if (m_isBeingFlung) {
            m_flungProgress += Time.deltaTime / m_flungDuration;
            if (m_flungProgress < 1.0f) {
                // A parabola in progress p: -40 (p - 0.5)² + 10 gives height 0 at p = 0, a peak of
                // 10 at p = 0.5 and 0 again at p = 1, clamped so it never goes below ground.
                var height = -40 * Mathf.Pow(m_flungProgress - 0.5f, 2.0f) + m_maxFlungHeight;
                m_flungParent.transform.position = new Vector3(m_flungParent.transform.position.x, Mathf.Max(0, height), m_flungParent.transform.position.z);

                var shadowMinScale = 0.4f;
                // At the peak, height / max is 1, so the shadow drops to 0.4 of its base scale.
                m_shadowTransform.localScale = m_baseShadowSize * ((1 - (height / m_maxFlungHeight)) / (1 - shadowMinScale) + shadowMinScale);
            }
            else if (m_flungProgress >= 1.0f) {
                m_rollyCar.speed = m_originalMovementSpeed;
                m_flungParent.transform.localPosition = Vector3.zero;
            }
            if (m_flungProgress >= 1.1f) {
                m_isBeingFlung = false;
            }
        }

        UpdateNetVals();

        // A death is handled in the same frame by respawning straight away.
        if (IsDead) {
            ResetPlayer();
        }
    }

    /// <summary>
    /// Only the owner simulates the car; remote cars are positioned by UpdateNetVals.
    /// </summary>
    private void FixedUpdate() {
        if (IsOwner) {
            m_rollyCar.DoUpdate(m_vertical, m_horizontal, m_isJoystick, m_playable);
        }
        m_rollyCar.SetEngine(m_playable);
    }

    /// <summary>
    /// On a joystick, throttle comes from Accept (forward) and Cancel (reverse) instead of the
    /// vertical axis. With no active controller, both axes are used and m_isJoystick stays false.
    /// </summary>
    private void DoHumanPlayerInput() {
        m_vertical = player.RewiredPlayer.GetAxis(InputActions.Vertical);
        m_horizontal = player.RewiredPlayer.GetAxis(InputActions.Horizontal);
        m_isJoystick = false;
        if (player.RewiredPlayer.controllers.GetLastActiveController() != null) {
            m_isJoystick = player.RewiredPlayer.controllers.GetLastActiveController().type == ControllerType.Joystick;
            if (m_isJoystick) {
                m_vertical = player.RewiredPlayer.GetButton(InputActions.Accept) ? 1 : player.RewiredPlayer.GetButton(InputActions.Cancel) ? -1 : 0;
            }
        }

        if (player.RewiredPlayer.GetButtonDown(InputActions.UseItemShoot)) {
            Fling();
        }
    }
    
    /// <summary>
    /// Always drives forward, steering toward open space and flinging at nearby opponents or
    /// pallets ahead.
    /// </summary>
    private void DoAI() {
        m_vertical = 1;
        float numCasts = 16;
        
        float castDistance = 15f;

        float degrees = -90;

        var avgCastLocation = Vector3.zero;
        
        // 16 rays fan out from -90° in steps of 180 / 16 = 11.25°, so they cover -90° to 78.75°
        // around the heading.
        for (int i = 0; i < numCasts; i++) {
            var direction = Quaternion.Euler(0, m_rollyCar.root.rotation.eulerAngles.y + degrees, 0) * Vector3.forward;
            if (Physics.Raycast(m_rollyCar.transform.position, direction, out var hit, castDistance, 1 << 11)) {
                // Each ray adds its offset to a layer 11 hit, or its full 15-unit length when
                // clear. The normalized sum therefore leans toward open space.
                avgCastLocation += hit.point - m_rollyCar.transform.position;
                Debug.DrawLine(m_rollyCar.transform.position, hit.point, Color.red);
            }
            else {
                avgCastLocation += (m_rollyCar.transform.position + direction * castDistance) - m_rollyCar.transform.position;
                Debug.DrawLine(m_rollyCar.transform.position, m_rollyCar.transform.position + direction * castDistance, Color.green);
            }

            degrees += 180 / numCasts;
        }

        avgCastLocation.Normalize();
        
        
        // Steers when the open direction is more than about 5.7° off forward (dot below 0.995).
        // MoveTowards with a step of 4 or 2 reaches its target at once, so steering is always full
        // left, full right or none.
        if (Vector3.Dot(avgCastLocation, m_rollyCar.root.forward) < 0.995f) {
            if (Vector3.Dot(m_rollyCar.root.transform.right, avgCastLocation) > 0) {
                m_horizontal = Mathf.MoveTowards(m_horizontal, 1, 4);
            }
            else {
                m_horizontal = Mathf.MoveTowards(m_horizontal, -1, 4);
            }
        }
        else {
            m_horizontal = Mathf.MoveTowards(m_horizontal, 0, 2);
        }
        
        Debug.DrawLine(m_rollyCar.transform.position, m_rollyCar.transform.position + avgCastLocation * castDistance, Color.blue);
        
        // Looks for a living opponent close enough to fling; the first valid one triggers a fling
        // and ends the search.
        for (int i = 0; i < GameManager.GetPlayerCount(); i++) {
            ForkliftFlingPlayer otherPlayer = (ForkliftFlingPlayer) m_minigameController.GetPlayer(i);
            if (otherPlayer == this) continue;
            if (otherPlayer.IsDead) continue;

            // In team mode, teammates are never targeted by the AI.
            if (GameManager.PlayingTeamMode && otherPlayer.GamePlayer.GameTeam == this.GamePlayer.GameTeam) continue;
            
            var toOtherVector = otherPlayer.transform.position - this.transform.position;
            var dist = toOtherVector.magnitude;
            var directionTo = toOtherVector.normalized;

            if (dist < m_aiFlingDistance) {
                // The opponent must be within about 60° of forward (dot above 0.5).
                if (Vector3.Dot(directionTo, m_rollyCar.root.forward) > 0.5f) {
                    // A layer 11 hit between the two counts as blocked, so that opponent is
                    // skipped.
                    if (Physics.Raycast(m_rollyCar.transform.position, directionTo, out var hit, dist, 1 << 11)) {
                        continue;
                    }
                    Fling();
                    break;
                }
            }
        }

        // A pallet within fling range straight ahead also triggers a fling.
        if (Physics.Raycast(m_rollyCar.transform.position, m_rollerRoot.transform.forward, out var hitInfo, m_aiFlingDistance, 1 << 11)) {
            if (hitInfo.collider.TryGetComponent(out ForkliftFlingPallet forkliftFlingPallet)) {
                Fling();
            }
        }
    }

    /// <summary>
    /// DrawCube takes a full size, so doubling the half extents draws the same 1.4 × 0.8 × 1.4 box,
    /// 1.5 units ahead, that Fling tests.
    /// </summary>
    private void OnDrawGizmos() {
        if (m_minigameController != null) {
            Vector3 center = m_rollyCar.transform.position + m_rollerRoot.transform.forward * 1.5f;
            Vector3 halfExtents = 2 * new Vector3(0.7f, 0.4f, 0.7f);
            
            // Set up the Gizmos matrix with position and rotation
            Gizmos.matrix = Matrix4x4.TRS(center, m_rollerRoot.rotation, Vector3.one);
            
            // Draw the box gizmo
            Gizmos.DrawCube(Vector3.zero, halfExtents);
        }
    }

    public void PlayFlingEffects() {
        m_animator.SetTrigger("OnFling");
        foreach (var audio in m_flingClips) {
            AudioSystem.PlayOneShot(audio, 1);
        }
    }

    private float m_flingCooldown = 0.2f;

    [NetRPC(true, NetRPCSecurity.ALL, NetRPCSecurity.ALL)]
    private void RPCPlayFlingEffects(NetPlayer sender) {
        PlayFlingEffects(); 
    }

    /// <summary>
    /// The cooldown is spent before the being-flung check, so an attempt while airborne still
    /// starts a 0.2 s wait.
    /// </summary>
    private void Fling() {
        if (m_remainingFlingCooldown > 0) return;
        m_remainingFlingCooldown = m_flingCooldown;
        
        if (m_isBeingFlung) return;

        // The owner plays the effects directly; the RPC carries them to other clients.
        if (IsOwner) {
            PlayFlingEffects();
        }
        SendRPC("RPCPlayFlingEffects");
        var mask = LayerMask.GetMask("Players", "WorldWall");

        // The box is centered 1.5 units ahead along the roller's facing, with half extents 0.7,
        // 0.4, 0.7, and tests only the Players and WorldWall layers.
        int hits = Physics.OverlapBoxNonAlloc(m_rollyCar.transform.position + m_rollerRoot.transform.forward * 1.5f, new Vector3(0.7f, 0.4f, 0.7f), m_flingHits, m_rollerRoot.rotation, mask);
        if (hits > 0) {
            for (int i = 0; i < hits; i++) {
                var collider = m_flingHits[i];
                if (collider.TryGetComponent(out RollyCar car)) {
                    var forkLiftFlingPlayer = car.GetComponentInParent<ForkliftFlingPlayer>();
                    // The forklift's own car can fall inside its box and is skipped.
                    if (forkLiftFlingPlayer == this) continue;
                    // Teammates are skipped only in team mode with friendly fire off.
                    if (GameManager.PlayingTeamMode && !GameManager.IsMinigameTeamFriendlyFireEnabled && forkLiftFlingPlayer.GamePlayer.GameTeam == this.GamePlayer.GameTeam) continue;
                    
                    // Players are identified by GlobalID cast to a byte and pallets by their
                    // NetworkId; the controller carries out the fling.
                    m_minigameController.FlingObject((byte)player.GlobalID, (byte)forkLiftFlingPlayer.player.GlobalID, true);
                    continue;
                }
                else if (collider.TryGetComponent(out ForkliftFlingPallet pallet)) {
                    m_minigameController.FlingObject((byte)player.GlobalID, pallet.NetworkId, true);
                }
                
            }
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so any spawn point can be picked. The car
    /// keeps its current height and loses all velocity.
    /// </summary>
    public override void ResetPlayer() {
        IsDead = false;
        Activate();
        
        if (IsOwner) {
            var transform = m_minigameController.SpawnPoints[UnityEngine.Random.Range(0, m_minigameController.SpawnPoints.Length)];
            m_rollyCar.transform.SetPositionAndRotation(new Vector3(transform.position.x, m_rollyCar.transform.position.y, transform.position.z), transform.rotation);
            m_rollyCar.root.rotation = transform.rotation;
            m_rollyCar.rb.velocity = Vector3.zero;
            m_rollyCar.rb.angularVelocity = Vector3.zero;
        }
    }

    public bool IsBeingFlung => m_isBeingFlung;

    /// <summary>
    /// Ignored while already flying, so the saved speed isn't overwritten by the zeroed one.
    /// </summary>
    public void StartBeingFlung() {
        if (m_isBeingFlung) return;
        m_isBeingFlung = true;
        m_flungProgress = 0f;
        m_originalMovementSpeed = m_rollyCar.speed;
        m_rollyCar.speed = 0f;
    }

    /// <summary>
    /// The owner publishes local position and rotation. Other clients advance the interpolator,
    /// then place the root at the car's local position plus RootPositionOffset with the received
    /// rotation.
    /// </summary>
    private void UpdateNetVals() {
        if (IsOwner) {
            m_netRotation.Value = m_rollyCar.root.transform.localRotation.eulerAngles;
            m_netPosition.Value = m_rollyCar.transform.localPosition;
        }
        else {
            m_interpolator.Update();
            m_rollyCar.root.transform.SetLocalPositionAndRotation(m_rollyCar.transform.localPosition + m_rollyCar.RootPositionOffset, Quaternion.Euler(m_netRotation.Value));
        }
    }
    
    /// <summary>
    /// Reads the first colored renderer, so m_coloredRenderers must not be empty.
    /// </summary>
    public override Vector3 GetPlayerPosition() {
        return m_coloredRenderers[0].transform.position;
    }
    
    public override Vector3 GetPlayerNameTagWorldOffset() {
        return new Vector3(0f, 2f, 0f);
    }

    public override Vector3 GetPlayerNameTagUIOffset() {
        return new Vector3(0f, 10f, 0f);
    }
}
