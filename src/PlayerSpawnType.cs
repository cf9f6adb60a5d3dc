/// <summary>
/// How a minigame's players appear at their spawn points.
/// </summary>
public enum PlayerSpawnType
{
    /// <summary>Players are placed at their spawn points.</summary>
    Instant,
    /// <summary>Players drop out of a portal above their spawn points.</summary>
    PortalAbove
}
