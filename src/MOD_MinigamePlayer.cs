/*
 * Gives mods a minigame character. On network initialization it caches the game's current minigame
 * controller, registers itself with that controller and then calls the mod hook. It exposes
 * ownership, the owning player and the cached controller, and its other overrides only forward to
 * the base.
 */
using UnityEngine;

[ModAPI]
public class MOD_MinigamePlayer : CharacterBase
{
    private MinigameController m_minigameController;

    #region API
    public override void OnNetInitialize()
    {
        base.OnNetInitialize();

        // Cached before the hook runs, so MOD_MinigameController is already set inside
        // MOD_OnNetInitialize. Before network initialization it is null.
        m_minigameController = GameManager.Minigame;

        m_minigameController.AddPlayer(this);

        MOD_OnNetInitialize();
    }

    public override void FinishedSpawning()
    {
        base.FinishedSpawning();
        MOD_OnFinishedSpawning();
    }

    #region Hooks
    protected override void Start()
    {
        base.Start();
    }
    #endregion

    #region Overrides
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
    #endregion

    [ModAPI]
    public bool MOD_IsOwner => base.IsOwner;

    [ModAPI]
    public GamePlayer MOD_Player => base.player;

    [ModAPI]
    public MinigameController MOD_MinigameController => m_minigameController;
    #endregion

    [ModAPI]
    public virtual void MOD_OnNetInitialize()
    {
        // The base body only logs an error, so a subclass that calls base from its override gets
        // this error logged.
        Debug.LogError("This shouldn't be called");
    }

    [ModAPI]
    public virtual void MOD_OnFinishedSpawning()
    {

    }

}
