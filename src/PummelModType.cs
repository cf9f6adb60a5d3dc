/// <summary>
/// The kind of a mod; its value is the ModType stored in a mod's Meta.json and indexes
/// PummelMod.ModTypes (Item, Board, BoardSpace, Minigame), so the values follow that order.
/// </summary>
public enum PummelModType
{
    Item = 0,
    Board = 1,
    BoardSpace = 2,
    Minigame = 3,
}
