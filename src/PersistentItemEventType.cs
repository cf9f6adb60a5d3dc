/// <summary>
/// The moments of the board game at which persistent items run.
/// </summary>
public enum PersistentItemEventType
{
    OnTurnEnded = 0,
}
