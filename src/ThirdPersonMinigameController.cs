/*
 * Third-person minigame controller. The server spawns "ThirdPersonMinigamePlayer" characters, and
 * starting the minigame adds score and timer UI. While playing, the server ends the round when
 * time runs out. GameManager.CaptureInput is switched on once all players are ready, and off again
 * on release or destruction.
 */
using UnityEngine;
using WELLAVIO.Net;

public class ThirdPersonMinigameController : MinigameController
{
    public override void InitializeMinigame()
    {
        if(NetSystem.IsServer)
        {
            SpawnPlayers("ThirdPersonMinigamePlayer");
        }

        base.InitializeMinigame();
    }

    public override void StartMinigame()
    {
        CreateScoreUI(UIAnchorType.TopLeft, new Vector2(145.0f, 45.0f), 68.0f);
        CreateTimer(UIAnchorType.TopRight, new Vector2(75.0f, 75.0f), RoundLength);

        base.StartMinigame();
    }

    public void Start()
    {
        
    }

    public void Update()
    {
        // Combines both conditions: only the server, and only while the round is playing, can end
        // the round.
        if (State == MinigameControllerState.Playing && NetSystem.IsServer)
        {
            if (TimeRemaining <= 0)
            {
                EndRound();
            }
        }

    }

    public override void ResetRound()
    {
        // Reset before the base call so a timer left at zero or below from the previous round
        // cannot trigger EndRound straight away.
        TimeRemaining = RoundLength;
        base.ResetRound();
    }


    public override void OnPlayersReady()
    {
        base.OnPlayersReady();
        // Capture begins only after the base ready handling has run.
        GameManager.CaptureInput = true;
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

    public void OnDestroy()
    {

        // Cleared here as well as in ReleaseMinigame, so capture ends even if the object is
        // destroyed without being released.
        GameManager.CaptureInput = false;
    }

    public override void ReleaseMinigame()
    {
        base.ReleaseMinigame();

        GameManager.CaptureInput = false;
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
