/// <summary>
/// The kind of party being played: the board game, or minigames only.
/// </summary>
public enum PartyGameMode
{
    BoardGame = 0,
    MinigamesOnly = 1,
}
