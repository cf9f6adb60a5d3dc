/// <summary>
/// The stage of the round life cycle a MinigameController is in.
/// </summary>
public enum MinigameControllerState
{
    /// <summary>Loaded; waiting for every player to register and load.</summary>
    WaitingForPlayers,
    /// <summary>Players are being switched on for the coming round.</summary>
    EnablePlayers,
    /// <summary>Waiting out the delay before the next round starts.</summary>
    RoundStartWait,
    /// <summary>The round runs.</summary>
    Playing,
    /// <summary>The round has ended; waiting out the delay before it is reset.</summary>
    RoundResetWait,
    /// <summary>Every round is over and the result screen is shown.</summary>
    ShowScoreScreen
}
