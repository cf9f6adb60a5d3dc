/// <summary>
/// How far one player has got loading the current minigame.
/// </summary>
public enum MinigameLoadStatus
{
    WaitingForLocalLoadComplete,
    Loaded
}
