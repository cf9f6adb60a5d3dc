/// <summary>
/// Respawn animations, with Instant as 0 and Portal as 1.
/// </summary>
public enum SimpleModPlayerRespawnAnimationType{
Instant, Portal}
