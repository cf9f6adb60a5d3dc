/// <summary>
/// The colour of a mod item's pickup beacon: the one for its item type, or the item's own colour.
/// </summary>
public enum ItemBeaconColorMode
{
    Default = 0,
    Custom = 1,
}
