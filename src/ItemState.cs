/// <summary>
/// The network state of an item being used on the board.
/// </summary>
public enum ItemState
{
    None = 0,
    Setup = 1,
    Equipped = 2,
    Using = 3,
    Finished = 4,
}
