/// <summary>
/// What a board space does to the player who lands on it.
/// </summary>
public enum NodeEventAction
{
    None = 0,
    GiveHealth = 1,
    Damage = 2,
    GiveGold = 3,
    GiveItem = 4,
    Reaper = 5,
}
