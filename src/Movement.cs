using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using WELLAVIO.Net;

/// <summary>
/// A minigame player that walks: the owner moves it each frame (DoMovement) and sends its
/// velocity, grounded state, facing and animation values, which every copy shows through its
/// PlayerAnimation (UpdateAnimationState).
/// </summary>
public class Movement : CharacterBase
{
    /// <summary>The player's model under this object.</summary>
    public GameObject playerRoot;
    /// <summary>Whether the owner turns the player towards where it aims.</summary>
    public bool rotate = true;
    [SerializeField]
    protected float m_minSpineBend = -45f;
    [SerializeField]
    protected float m_maxSpineBend = 45f;

    [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.CHANGES_OFTEN)]
    public NetVec3 velocity = new NetVec3(Vector3.zero);
    [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.CHANGES_OFTEN)]
    public NetVec3 netPosition = new NetVec3(Vector3.zero);
    [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.CHANGES_OFTEN)]
    public NetVar<float> rotation = new NetVar<float>(0f);
    [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.NONE)]
    public NetVar<bool> netIsGrounded = new NetVar<bool>(true);
    [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.CHANGES_OFTEN)]
    public NetVar<byte> net_movement_axis = new NetVar<byte>(0);
    [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.CHANGES_OFTEN)]
    public NetVar<byte> net_z_rotation = new NetVar<byte>(0);

    protected CharacterController controller;
    protected NavMeshAgent agent;
    protected CharacterMover m_characterMover;
    protected ThirdPersonCamera m_thirdPersonCam;

    /// <summary>
    /// Looks up the parts the movement uses. Called from Awake.
    /// </summary>
    protected void InitializeController()
    {
        controller = GetComponent<CharacterController>();
        agent = GetComponent<NavMeshAgent>();
        m_characterMover = GetComponent<CharacterMover>();
        m_thirdPersonCam = GetComponent<ThirdPersonCamera>();
        if (playerAnim == null)
        {
            playerAnim = GetComponentInChildren<PlayerAnimation>();
        }
    }

    /// <summary>
    /// One frame: the owner moves the player; every other copy follows the sent position and
    /// facing. Then the animation shows the state.
    /// </summary>
    protected void UpdateController()
    {
        if (IsOwner)
        {
            DoMovement();
        }
        else
        {
            transform.position = netPosition.Value;
            transform.rotation = Quaternion.Euler(0f, rotation.Value, 0f);
        }

        if (playerAnim != null)
        {
            UpdateAnimationState(playerAnim);
        }
    }

    /// <summary>
    /// Owner only: moves the player. The base sends where the player now stands and faces;
    /// derived players call it after they have moved.
    /// </summary>
    protected virtual void DoMovement()
    {
        netPosition.Value = transform.position;
        rotation.Value = transform.eulerAngles.y;
    }

    /// <summary>
    /// Shows the sent movement state on the player's animation.
    /// </summary>
    protected virtual void UpdateAnimationState(PlayerAnimation playerAnim)
    {
        playerAnim.Velocity = new Vector2(velocity.Value.x, velocity.Value.z).magnitude;
        playerAnim.VelocityY = velocity.Value.y;
        playerAnim.Grounded = netIsGrounded.Value;
        playerAnim.SetPlayerRotation(rotation.Value);
    }

    /// <summary>
    /// Whether the player may act now: alive, active, and the minigame (by default the current
    /// one) is being played.
    /// </summary>
    protected virtual bool CanDoActions(MinigameController controller = null)
    {
        if (controller == null)
        {
            controller = GameManager.Minigame;
        }
        return !isDead && isActive && controller != null && controller.Playable;
    }

    /// <summary>
    /// The part of the screen the player's camera draws in when the local human players share
    /// the screen.
    /// </summary>
    protected Rect GetPlayerSplitScreenRect(GamePlayer gamePlayer)
    {
        List<GamePlayer> localPlayers = GameManager.GetLocalNonAIPlayers();
        return GetSplitScreenRect(localPlayers.IndexOf(gamePlayer), localPlayers.Count);
    }

    /// <summary>
    /// As GetPlayerSplitScreenRect, with the local AI players sharing the screen too (a game of
    /// AI players only).
    /// </summary>
    protected Rect GetPlayerSplitScreenRectWithAI(GamePlayer gamePlayer)
    {
        List<GamePlayer> localPlayers = GameManager.PlayerList.FindAll(p => p.IsLocalPlayer);
        return GetSplitScreenRect(localPlayers.IndexOf(gamePlayer), localPlayers.Count);
    }

    /// <summary>
    /// Screen part index of count: one fills the screen, two sit side by side, up to four share
    /// the quarters and more share a grid of four columns and two rows, top row first.
    /// </summary>
    private static Rect GetSplitScreenRect(int index, int count)
    {
        if (count <= 1 || index < 0)
        {
            return new Rect(0f, 0f, 1f, 1f);
        }
        int columns = count == 2 ? 2 : (count <= 4 ? 2 : 4);
        int rows = count == 2 ? 1 : 2;
        float width = 1f / columns;
        float height = 1f / rows;
        int column = index % columns;
        int row = index / columns;
        return new Rect(column * width, 1f - (row + 1) * height, width, height);
    }

    public override void ResetPlayer()
    {
        base.ResetPlayer();
        velocity.Value = Vector3.zero;
        if (m_characterMover != null)
        {
            m_characterMover.ResetMover();
        }
    }
}
