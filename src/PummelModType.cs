/// <summary>
/// The kind of a mod; its value is the ModType stored in a mod's Meta.json.
/// </summary>
public enum PummelModType
{
    Minigame = 0,
    Board = 1,
    Item = 2,
    BoardSpace = 3,
}
