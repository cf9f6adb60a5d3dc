/// <summary>
/// What a button of the minigame loading screen asks for.
/// </summary>
public enum MinigameLoadingScreenButtonEvent
{
    /// <summary>The local players are ready to play.</summary>
    Ready,
    /// <summary>Skip this minigame.</summary>
    Skip
}
