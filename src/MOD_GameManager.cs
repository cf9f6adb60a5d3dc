/// <summary>
/// Exposes the game manager's current minigame controller to mods as a read-only property.
/// </summary>
[ModAPI]
public static class MOD_GameManager
{
    [ModAPI]
    public static MinigameController CurrentMinigame => GameManager.Minigame;
}
