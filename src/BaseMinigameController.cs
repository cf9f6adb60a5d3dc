/*
 * Minimal minigame controller. When initializing, the server spawns players from the
 * "BaseMinigamePlayer" name. Starting the minigame adds score and timer UI. While playing, the
 * server ends the round once TimeRemaining reaches zero. The remaining overrides only forward to
 * MinigameController.
 */
using UnityEngine;
using WELLAVIO.Net;

public class BaseMinigameController : MinigameController
{
    public override void InitializeMinigame()
    {
        // Only the server spawns players; on other peers the player objects add themselves to the
        // controller in their own OnNetInitialize.
        if (NetSystem.IsServer)
        {
            SpawnPlayers("BaseMinigamePlayer");
        }

        base.InitializeMinigame();
    }

    public override void StartMinigame()
    {
        CreateScoreUI(UIAnchorType.TopLeft, new Vector2(145.0f, 45.0f), 68.0f);
        // The timer gets RoundLength, the same value ResetRound restores before each round.
        CreateTimer(UIAnchorType.TopRight, new Vector2(75.0f, 75.0f), RoundLength);

        base.StartMinigame();
    }

    public void Start()
    {
    }

    public void Update()
    {
        if (State == MinigameControllerState.Playing)
        {
            // Only the server ends the round, so that decision is made in one place.
            if(NetSystem.IsServer)
            {
                if(TimeRemaining <= 0)
                {
                    EndRound();
                }
            }
        }
    }

    public override void ResetRound()
    {
        // Restored before the base reset so the Update check does not see a spent timer left over
        // from the previous round.
        TimeRemaining = RoundLength;
        base.ResetRound();
    }

    public override void OnPlayersReady()
    {
        base.OnPlayersReady();
    }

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
}
