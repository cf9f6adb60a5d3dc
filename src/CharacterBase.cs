using UnityEngine;
using WELLAVIO.Net;

/// <summary>
/// Base of every minigame player: the GamePlayer it plays for, its score, whether it is dead
/// and active, its animation, and where its name tag sits.
/// </summary>
public class CharacterBase : NetBehaviour
{
    /// <summary>The player this character plays for.</summary>
    public GamePlayer player;
    public PlayerAnimation playerAnim;
    /// <summary>The player's score, written by the server.</summary>
    [NetSend(-1, NetSendOwner.SERVER, NetSendFlags.NONE)]
    public NetVar<short> score = new NetVar<short>(0);
    protected bool isDead;
    protected bool isActive;
    private CharacterController m_controller;

    public GamePlayer GamePlayer => player;

    /// <summary>The player's slot (its GamePlayer's GlobalID).</summary>
    public short OwnerSlot => player.GlobalID;

    public bool IsDead
    {
        get { return isDead; }
        set { isDead = value; }
    }

    public bool IsActive => isActive;

    /// <summary>
    /// The player's score in the current minigame; setting it shows it on the player's score card.
    /// </summary>
    public short Score
    {
        get { return score.Value; }
        set
        {
            score.Value = value;
            ShowScore();
        }
    }

    /// <summary>
    /// Called with the score received from the server: it is shown on the score card.
    /// </summary>
    protected void ScoreRecieve(object value)
    {
        ShowScore();
    }

    private void ShowScore()
    {
        if (GameManager.Minigame != null && player != null)
        {
            GameManager.Minigame.SetPlayerScoreUI(player.GlobalID, score.Value);
        }
    }

    public CharacterController Controller
    {
        get
        {
            if (m_controller == null)
            {
                m_controller = GetComponent<CharacterController>();
            }
            return m_controller;
        }
    }

    /// <summary>The middle of the character's body.</summary>
    public Vector3 MidPoint => Controller != null ? Controller.bounds.center : transform.position;

    /// <summary>
    /// Called by the minigame that made this character: it now plays for the player.
    /// </summary>
    public void Spawned(GamePlayer gamePlayer)
    {
        player = gamePlayer;
        Owner = gamePlayer.NetOwner;
        OnNetInitialize();
    }

    public override void OnNetInitialize()
    {
        base.OnNetInitialize();
        if (!NetSystem.IsServer)
        {
            score.Recieve = ScoreRecieve;
        }
        if (playerAnim == null)
        {
            playerAnim = GetComponentInChildren<PlayerAnimation>();
        }
    }

    protected virtual void Start()
    {
        FinishedSpawning();
    }

    /// <summary>Called once the character stands in the world.</summary>
    public virtual void FinishedSpawning()
    {
        if (playerAnim != null && player != null)
        {
            playerAnim.SetPlayerColor(player.Color);
        }
    }

    /// <summary>The character may act.</summary>
    public virtual void Activate()
    {
        isActive = true;
    }

    /// <summary>The character stops acting.</summary>
    public virtual void Deactivate()
    {
        isActive = false;
    }

    /// <summary>Brings the character back for a new round: alive again.</summary>
    public virtual void ResetPlayer()
    {
        isDead = false;
    }

    public virtual Vector3 GetPlayerPosition()
    {
        return transform.position;
    }

    public virtual bool ShouldShowPlayerNameTag()
    {
        return !isDead;
    }

    public virtual UIPlayerNameTagType GetPlayerNameTagType()
    {
        return UIPlayerNameTagType.WorldSpaceScreenSize;
    }

    /// <summary>Where the name tag sits, in the world, from GetPlayerPosition.</summary>
    public virtual Vector3 GetPlayerNameTagWorldOffset()
    {
        return new Vector3(0f, 2f, 0f);
    }

    /// <summary>Where the name tag sits on screen, from the world position.</summary>
    public virtual Vector3 GetPlayerNameTagUIOffset()
    {
        return Vector3.zero;
    }
}
