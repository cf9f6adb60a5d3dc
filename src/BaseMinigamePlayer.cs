/*
 * Bare player character that adds itself to the active minigame controller once it is networked;
 * every other override defers to CharacterBase.
 */
using UnityEngine;
using WELLAVIO.Net;
using WELLAVIO.Utility;

public class BaseMinigamePlayer : CharacterBase
{

    MinigameController minigameController;

    public override void OnNetInitialize()
    {
        base.OnNetInitialize();

        // Runs after base.OnNetInitialize, so the character is initialized before the controller
        // receives it through AddPlayer.
        minigameController = GameManager.Minigame;
        minigameController.AddPlayer(this);
    }

    void Update()
    {
        
    }

    protected override void Start()
    {
        base.Start();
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
}
