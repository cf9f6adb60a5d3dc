/*
 * Gives mods a movement component. Network initialization, movement and animation updates run the
 * base logic first and then call empty mod hooks. The ModAPI members forward controller setup and
 * update, and expose ownership, player identity, AI status, the dead flag and the third-person
 * camera.
 */
using UnityEngine;

[ModAPI]
public class MOD_MovingPlayer : Movement 
{
    public override void OnNetInitialize()
    {
        base.OnNetInitialize();
        MOD_OnNetInitialize();
    }

    #region Hooks
    protected override void DoMovement()
    {
        base.DoMovement();
        MOD_OnDoMovement();
    }

    protected override void UpdateAnimationState(PlayerAnimation playerAnim)
    {
        base.UpdateAnimationState(playerAnim);
        // The PlayerAnimation argument is not passed on, so the hook receives no parameters.
        MOD_OnUpdateAnimationState();
    }
    #endregion

    #region API
    [ModAPI]
    public void MOD_InitializeController()
    {
        base.InitializeController();
    }

    [ModAPI]
    public void MOD_UpdateController()
    {
        base.UpdateController();
    }

    [ModAPI]
    public bool MOD_IsOwner => base.IsOwner;

    [ModAPI]
    public GamePlayer MOD_Player => base.player;

    /// <summary>
    /// Reads through base.player, so it needs the player to be assigned.
    /// </summary>
    [ModAPI]
    public bool MOD_IsAI => base.player.IsAI;

    [ModAPI]
    public short MOD_LocalIDNoAI => base.player.LocalIDNoAI;

    [ModAPI]
    public bool MOD_IsDead
    {
        // The setter writes the base dead flag directly, with no other side effects here.
        get { return base.isDead; }
        set { base.isDead = value; }
    }

    [ModAPI]
    public ThirdPersonCamera MOD_ThirdPersonCamera => m_thirdPersonCam;


    [ModAPI]
    public virtual void MOD_OnNetInitialize()
    {
        // The base body only logs an error, so a subclass that calls base gets this error logged.
        Debug.LogError("This shouldn't be called");
    }

    [ModAPI]
    public virtual void MOD_OnUpdateAnimationState()
    {

    }

    [ModAPI]
    public virtual void MOD_OnDoMovement()
    {

    }


    #endregion
}
