/// <summary>
/// The mod editor's share of the game-wide state: how the last play session ended.
/// </summary>
public static partial class GameManager
{
    /// <summary>
    /// True once the play session has been disconnected; the editor clears it when it is back in
    /// editing.
    /// </summary>
    public static bool disconnected;

    /// <summary>
    /// Why the user ended the session (the toolbar's stop button leaves the game).
    /// </summary>
    public static DisconnectUserEventType disconnectUserEvent;
}
