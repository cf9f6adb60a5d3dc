/*
 * Top-down networked character. It adds itself to the minigame and registers as a target of the
 * CameraFollow found under the controller's Root. On the owner, DoMovement feeds human axis input
 * or random AI wandering to CharacterMover and turns the body toward the movement direction. It
 * then writes velocity and grounded state for base.DoMovement to send. Animation uses only these
 * networked values, showing forward motion whenever speed is above a small threshold. Jumps are
 * relayed to other peers through RPCOnJump.
 */
using UnityEngine;
using WELLAVIO.Net;
using WELLAVIO.Utility;

public class TopDownMinigamePlayer : Movement
{
    MinigameController minigameController;
    CharacterMover mover;

    private CameraShake cameraShake;

    public override void OnNetInitialize()
    {
        base.OnNetInitialize();

        minigameController = GameManager.Minigame;
        minigameController.AddPlayer(this);

        mover = GetComponent<CharacterMover>();
        // Every instance subscribes, but OnJump sends the RPC only when this peer owns the
        // character.
        mover.OnJump += OnJump;

        if (!IsOwner)
        {
            // Non-owners turn off their CharacterController; OnOwnerChanged turns it back on for
            // the server.
            GetComponent<CharacterController>().enabled = false;
        }
    }

    public void Awake()
    {
        InitializeController();
    }

    protected override void Start()
    {
        // Needs minigameController from OnNetInitialize. The camera is shared, so each player is
        // added as one more follow target.
        minigameController.Root.GetComponentInChildren<CameraFollow>().AddTarget(this);

        cameraShake = minigameController.Root.GetComponentInChildren<CameraShake>();

        base.Start();
    }

    private void Update()
    {
        // Dead characters skip the controller update.
        if (isDead) return;
        UpdateController();
    }
    
    protected override void DoMovement()
    {
        // OWNER LOGIC
        CharacterMoverInput input = new CharacterMoverInput();
        if (!GamePlayer.IsAI)
        {
            // Collect player input.
            Vector2 axis = new Vector2(player.RewiredPlayer.GetAxis(InputActions.Horizontal), player.RewiredPlayer.GetAxis(InputActions.Vertical));
            input = new CharacterMoverInput(axis, player.RewiredPlayer.GetButtonDown(InputActions.Accept));
        }
        else
        {
            // Collect and simulate AI player input.
            input = GetAIInput();
        }

        // While the agent crosses an off-mesh link, the mover is not simulated, but network values
        // are still written.
        if (agent == null || !agent.isOnOffMeshLink)
        {
            // Simulate and update player velocity.
            bool nullInput = !minigameController.Playable || (GameManager.IsGamePaused && !player.IsAI) || !GameManager.PollInput || isDead;
            input.NullInput(nullInput);
            mover.CalculateVelocity(input, Time.deltaTime);
            // Move the character to the new simulated position.
            mover.DoMovement(Time.deltaTime);
            // Calculate the new player y rotation based on the ground slope.
            mover.SmoothSlope();

            // The zero axis is skipped, so an idle character keeps its last heading and
            // LookRotation never gets a zero vector.
            if (mover.MovementAxis != Vector2.zero)
            {
                // Turns at most 1500 degrees per second. At 60 frames per second that is 25
                // degrees per frame, so a half turn takes about 8 frames.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(new Vector3(mover.MovementAxis.x, 0f, mover.MovementAxis.y), Vector3.up), 1500f * Time.deltaTime);
            }
        }

        // Update the network variables, which will be sent to the clients by the end of this frame.
        velocity.Value = mover.Velocity;
        netIsGrounded.Value = mover.Grounded;

        // We need to update our network variables before we call this.
        base.DoMovement();
    }

    /// <summary>
    /// Each time Elapsed(true) reports true, GetAIInput chooses a new random direction.
    /// </summary>
    ActionTimer randomMovementTimer = new ActionTimer(.5f, 2);
    Vector2 curDir = new Vector2(0, 0);

    protected override void UpdateAnimationState(PlayerAnimation playerAnim)
    {
        Vector2 vel = new Vector2(velocity.Value.x, velocity.Value.z);
        // Speed ratio is clamped to 0..1. For example, a horizontal speed of 12 with maxSpeed 10
        // gives 1, and 5 gives 0.5.
        playerAnim.Velocity = Mathf.Clamp01(vel.magnitude / mover.maxSpeed);
        playerAnim.VelocityY = velocity.Value.y;
        // The body always faces its motion, so the animation needs only a forward axis. Anything
        // above 0.01 counts as moving.
        playerAnim.MovementAxis = playerAnim.Velocity > 0.01f ? Vector2.up : Vector2.zero;
        playerAnim.Grounded = netIsGrounded.Value;
        playerAnim.SetPlayerRotation(rotation.Value);
    }

    private CharacterMoverInput GetAIInput()
    {
        if (randomMovementTimer.Elapsed(true))
        {
            // The direction is normalized, so AI always moves at full input strength.
            curDir = new Vector2(Random.Range(-1f,1f), Random.Range(-1f, 1f)).normalized;
        }
         
        return new CharacterMoverInput(curDir ,false);
    }

    [NetRPC(true, NetRPCSecurity.OWNER, NetRPCSecurity.ALL)]
    public void RPCOnJump(NetPlayer sender)
    {
        OnJump();
    }

    protected void OnJump()
    {
        playerAnim.FireJumpTrigger();
        if (IsOwner)
        {
            // Receivers call OnJump as non-owners, so the relay stops after one hop.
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
    }

    public override void OnOwnerChanged()
    {
        if (NetSystem.IsServer)
        {
            // Re-enabled on the server, undoing the disable non-owners apply in OnNetInitialize.
            GetComponent<CharacterController>().enabled = true;
        }

        base.OnOwnerChanged();
    }

    public override UIPlayerNameTagType GetPlayerNameTagType()
    {
        return UIPlayerNameTagType.WorldSpaceScreenSize;
    }
}
