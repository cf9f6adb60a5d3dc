/// <summary>
/// Where a minigame player holds or wears an item. Default takes the slot of the item's type.
/// </summary>
public enum ModItemSlot
{
    Default,
    None,
    RightHand,
    LeftHand,
    Head,
    Body,
    Back
}
