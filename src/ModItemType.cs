/// <summary>
/// How a mod item is held: carried in a hand, a weapon, worn on the body, or a pickup used on touch.
/// </summary>
public enum ModItemType
{
    Carried = 0,
    Weapon = 1,
    Worn = 2,
    Pickup = 3,
}
