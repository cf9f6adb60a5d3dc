/// <summary>
/// The kinds of action the board controller queues and runs, as written to the board state log.
/// </summary>
public enum BoardActionType
{
    None = 0,
    StartTurn = 1,
    RollDice = 2,
    Move = 3,
    LandOnSpace = 4,
    Interaction = 5,
    UseItem = 6,
    EndTurn = 7,
    SpawnGoal = 8,
    Minigame = 9,
}
