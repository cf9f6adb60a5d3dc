/// <summary>
/// The pose a player holds a mod item in. DefaultForItemType picks one from the item's type.
/// </summary>
public enum ItemHoldAnimation
{
    DefaultForItemType = 0,
    OneHandedCarry = 1,
    TwoHandedCarry = 2,
    TwoHandedWeapon = 3,
}
