/// <summary>
/// The sound played when a mod item is picked up. DefaultForItemType picks one from the item's type.
/// </summary>
public enum PickupSFX
{
    DefaultForItemType = 0,
    Generic = 1,
    EquipArmor = 2,
    GunEquip = 3,
    ShotgunReload = 4,
    SwordUnsheathe = 5,
}
