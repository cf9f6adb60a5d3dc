using System;

/// <summary>
/// The mod types a component or action may be used in, one bit per PummelModType.
/// </summary>
[Flags]
public enum PummelModTypeFlags
{
    None = 0,
    Minigame = 1 << (int)PummelModType.Minigame,
    Map = 1 << (int)PummelModType.Board,
    Item = 1 << (int)PummelModType.Item,
    BoardSpace = 1 << (int)PummelModType.BoardSpace,
    All = Minigame | Map | Item | BoardSpace,
}
