/*
 * Drives a third-person character over the network. On the owning peer, DoMovement turns either
 * camera-relative human input or random AI wandering into CharacterMover motion. It then writes
 * velocity, grounded state, movement axis and compressed spine bend into network variables, which
 * base.DoMovement needs. UpdateAnimationState reads local mover data on the owner and the network
 * values elsewhere. Jumps are relayed: the owner fires the animation and sends RPCOnJump, and
 * receivers replay it without re-sending. Only a human owner gets its own camera.
 */
using UnityEngine;
using WELLAVIO.Net;
using WELLAVIO.Utility;

public class ThirdPersonMinigamePlayer : Movement
{
    MinigameController minigameController;
    CharacterMover mover;

    public GameObject cameraPrefab;
    private CameraShake cameraShake;
    /// <summary>
    /// Spine bend sent for AI players; this class never changes it from 0.
    /// </summary>
    float aiZRot = 0f;

    public override void OnNetInitialize()
    {
        base.OnNetInitialize();

        minigameController = GameManager.Minigame;
        minigameController.AddPlayer(this);

        mover = GetComponent<CharacterMover>();

        if (IsOwner)
        {
            // Only the owner subscribes, so only the simulating peer starts the jump relay.
            mover.OnJump += OnJump;

            if (!player.IsAI)
            {
                // Parented to the character with its prefab-local offsets kept, since
                // worldPositionStays is false.
                GameObject cam = Instantiate(cameraPrefab, transform, false) as GameObject;
                cameraShake = cam.GetComponentInChildren<CameraShake>();

                NameTagRendererCamera rendererCamera = cam.GetComponentInChildren<NameTagRendererCamera>();
                if(rendererCamera != null)
                {
                    rendererCamera.PlayerNameTagMask = player.GlobalID;
                }

                m_thirdPersonCam.Setup();

                // The AudioListener is enabled only for the local human whose LocalIDNoAI is 0.
                if (GamePlayer.LocalIDNoAI == 0)
                {
                    cam.GetComponent<AudioListener>().enabled = true;
                }
            }
        }

        if (!IsOwner || player.IsAI)
        {
            // Remote and AI characters must not drive a third-person camera.
            GetComponent<ThirdPersonCamera>().enabled = false;
        }
    }

    public void Awake()
    {
        // Set up in Awake so the controller exists before Start and the first Update.
        InitializeController();
    }

    protected override void Start()
    {
        base.Start();
    }

    private void Update()
    {
        // Dead characters skip the controller update entirely.
        if (isDead) return;
        UpdateController();
    }
    
    protected override void DoMovement()
    {
        // OWNER LOGIC
        CharacterMoverInput input = new CharacterMoverInput();
        if (!GamePlayer.IsAI)
        {
            // Collect player input and update player rotation.
            Vector3 look = m_thirdPersonCam.GetLookPos();
            // The camera look direction is flattened onto the ground plane. For example, look
            // (0.6, -0.5, 0.8) becomes forward (0.6, 0, 0.8).
            mover.SetForwardVector(new Vector3(look.x, 0f, look.z).normalized);

            Vector2 axis = new Vector2(player.RewiredPlayer.GetAxis(InputActions.Horizontal), player.RewiredPlayer.GetAxis(InputActions.Vertical));
            input = new CharacterMoverInput(axis, player.RewiredPlayer.GetButtonDown(InputActions.Accept));
        }
        else
        {
            // Collect and simulate AI player input.
            input = GetAIInput();
        }

        // Simulation is skipped while the agent crosses an off-mesh link, so the mover does not
        // fight the NavMeshAgent. The network values below are still written.
        if(agent == null || !agent.isOnOffMeshLink)
        {
            // Simulate and update player velocity.
            bool nullInput = !minigameController.Playable || (GameManager.IsGamePaused && !player.IsAI) || !GameManager.PollInput || isDead;
            input.NullInput(nullInput);
            mover.CalculateVelocity(input, Time.deltaTime);
            // Move the character to the new simulated position.
            mover.DoMovement(Time.deltaTime);
            // Calculate the new player y rotation based on the ground slope.
            mover.SmoothSlope();

            // The camera follows only after a live human move, so its raycasts use the new
            // position.
            if (!nullInput && !player.IsAI)
            {
                // Very important in third person games to update the camera and its raycasts after we move the player.
                m_thirdPersonCam.RotateCamera();
                m_thirdPersonCam.UpdateCamera();
            }
        }
        // Update the network variables, which will be sent to the clients by the end of this frame.
        velocity.Value = mover.Velocity;
        netIsGrounded.Value = mover.Grounded;
        net_movement_axis.Value = playerAnim.GetMovementAxis();
        // Humans blend between the spine-bend bounds by the camera's SpineRotationLerp. For
        // example, bounds -30 and 30 with lerp 0.75 give 15. The result is packed within the same
        // bounds.
        net_z_rotation.Value = ZPMath.CompressFloat((player.IsAI ? aiZRot : Mathf.Lerp(m_minSpineBend, m_maxSpineBend, m_thirdPersonCam.SpineRotationLerp)), m_minSpineBend, m_maxSpineBend);

        // We need to update our network variables before we call this.
        base.DoMovement();
    }

    /// <summary>
    /// Each time Elapsed(true) reports true, GetAIInput picks a fresh wander direction into curDir.
    /// </summary>
    ActionTimer randomMovementTimer = new ActionTimer(.5f, 2);
    Vector2 curDir = new Vector2(0,0);

    protected override void UpdateAnimationState(PlayerAnimation playerAnim)
    {
        Vector2 vel = new Vector2(velocity.Value.x, velocity.Value.z);
        // Horizontal speed is expressed as a fraction of maxSpeed. For example, velocity (3, y, 4)
        // with maxSpeed 10 gives 0.5.
        playerAnim.Velocity = vel.magnitude / mover.maxSpeed;
        playerAnim.VelocityY = velocity.Value.y;
        playerAnim.Grounded = netIsGrounded.Value;

        if (IsOwner)
        {
            playerAnim.SpineRotation = player.IsAI ? aiZRot : Mathf.Lerp(m_minSpineBend, m_maxSpineBend, m_thirdPersonCam.SpineRotationLerp);
            // Mover axis components are swapped into a 3D vector, rotated by the character
            // rotation, then read back. With identity rotation, axis (1, 0) returns as (1, 0).
            Vector3 axis = transform.rotation * new Vector3(mover.MovementAxis.y, 0f, mover.MovementAxis.x);
            playerAnim.MovementAxis = new Vector2(axis.z, axis.x);
        }
        else
        {
            playerAnim.MovementAxisByte = net_movement_axis.Value;
            playerAnim.SpineRotation = ZPMath.DecompressFloat(net_z_rotation.Value, -45f, 45f);
        }
        playerAnim.SetPlayerRotation(rotation.Value);
    }

    private CharacterMoverInput GetAIInput()
    {
        if (randomMovementTimer.Elapsed(true))
        {
            // The random vector is normalized, so AI always pushes at full strength. For example,
            // (0.5, 0.5) becomes about (0.71, 0.71).
            curDir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
        }

        return new CharacterMoverInput(curDir, false);
    }

    [NetRPC(true, NetRPCSecurity.OWNER, NetRPCSecurity.ALL)]
    public void RPCOnJump(NetPlayer sender)
    {
        OnJump();
    }

    protected void OnJump()
    {
        playerAnim.FireJumpTrigger();
        // Receivers run OnJump with IsOwner false, so the RPC is not sent back again.
        if (IsOwner)
        {
            SendRPC("RPCOnJump", NetRPCDelivery.RELIABLE_UNORDERED);
        }
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override void ResetPlayer()
    {
        base.ResetPlayer();
    }

    public override void FinishedSpawning()
    {
        base.FinishedSpawning();
        // The animator's "ShotgunStrength" is reset to 0 after base spawning completes.
        playerAnim.Animator.SetFloat("ShotgunStrength", 0);
    }

    public override void OnOwnerChanged()
    {
        if (NetSystem.IsServer)
        {
            // On the server, the CharacterController is re-enabled before the base handles the new
            // owner.
            GetComponent<CharacterController>().enabled = true;
        }

        base.OnOwnerChanged();
    }

    public override UIPlayerNameTagType GetPlayerNameTagType()
    {
        return UIPlayerNameTagType.WorldSpaceScreenSize;
    }
}
