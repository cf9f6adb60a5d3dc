/*
 * Adapts the game's minigame controller for mods. Lifecycle overrides call empty virtual hooks
 * before or after the base logic. The ModAPI members expose state, round timing, round ending,
 * player registration and timer and score UI. On initialization only the server spawns player
 * prefabs from the current minigame definition, and after that the mod hook runs on every peer.
 */
using UnityEngine;

//really a minigame manager!
[ModAPI]
public class MOD_MinigameController : MinigameController
{
    protected virtual ulong PublishedFileID => 0;


    public override void InitializeMinigame()
    {
        base.InitializeMinigame();

        // Player spawning happens only on the server. MOD_OnInitializeMinigame still runs on every
        // peer, after the spawn request.
        if (WELLAVIO.Net.NetSystem.IsServer)
        {
            SpawnPlayers(GameManager.CurrentMinigameDef.minigamePlayerPfbPath, null);
        }

        MOD_OnInitializeMinigame();
    }

    public override void StartMinigame()
    {
        // The mod start hook runs before the base starts the minigame.
        MOD_OnStartMinigame();

        base.StartMinigame();
    }

    #region Overrides
    public override void ResetRound()
    {
        // The mod reset hook runs before the base round reset.
        MOD_OnResetRound();

        base.ResetRound();
    }

    public override void OnPlayersReady()
    {
        base.OnPlayersReady();
    }

    #region Unused MinigameController Protocols
    public override void RoundEnded()
    {
        base.RoundEnded();
    }

    public override void RoundStarting()
    {
        base.RoundStarting();
    }

    public override void StartNewRound()
    {
        base.StartNewRound();
    }

    public override void BuildResults()
    {
        base.BuildResults();
    }

    public override void ReleaseMinigame()
    {
        base.ReleaseMinigame();
    }

    public override bool HasLoadedLocally()
    {
        return base.HasLoadedLocally();
    }

    public override void UpdateBase()
    {
        base.UpdateBase();
    }

    public override void OnSpawnPlayers()
    {
        base.OnSpawnPlayers();
    }

    #endregion
    #endregion

    #region API
    [ModAPI]
    public MinigameControllerState MOD_MinigameState => this.State;

    [ModAPI]
    public float MOD_TimeRemaining
    {
        get { return this.TimeRemaining; }
        set { this.TimeRemaining = value; }
    }

    [ModAPI]
    public float MOD_RoundLength
    {
        get { return this.RoundLength; }
        set { this.RoundLength = value; }
    }

    /// <summary>
    /// Cause the current round to end after the specified time
    /// </summary>
    [ModAPI]
    public void MOD_EndRound( float secondsBetweenRounds )
    {
        // The gap is split evenly: 6 seconds gives 3 seconds for the results timing and 3 for the
        // release timing. The third argument is always false.
        float buildResultsTime = secondsBetweenRounds * 0.5f;
        float releaseMinigameTime = buildResultsTime;
        base.EndRound(buildResultsTime, releaseMinigameTime, false);
    }

    [ModAPI]
    public void MOD_AddPlayer(CharacterBase player)
    {
        base.AddPlayer(player);
    }

    [ModAPI]
    public void MOD_CreateTimer( float seconds )
    {
        // The timer is created at the top right with a fixed (75, 75) offset and hidden at once.
        // MOD_ShowTimerUI re-anchors it and shows it.
        base.CreateTimer(UIAnchorType.TopRight, new Vector2(75, 75), seconds);
        ui_timer.Hide();
    }

    [ModAPI]
    public void MOD_ShowTimerUI(UIAnchorType anchor, Vector2 offset)
    {
        // If ui_timer is null nothing is shown, so the timer has to exist before this is called.
        if (ui_timer != null)
        {
            ui_timer.SetAnchor(anchor, offset);
            ui_timer.Show();
        }
    }

    [ModAPI]
    public void MOD_CreateScoreUI(Vector2 offset, float spacing)
    {
        // The anchor is fixed to the top left, and both boolean options are passed as false.
        base.CreateScoreUI(UIAnchorType.TopLeft, offset, spacing, false, false);
    }

    #region Overrides
    [ModAPI]
    public virtual void MOD_OnStartMinigame()
    {
    }

    [ModAPI]
    public virtual void MOD_OnInitializeMinigame()
    {
    }

    [ModAPI]
    public virtual void MOD_OnResetRound()
    {
    }

    #endregion
    #endregion
}
