using System;

/// <summary>
/// Whether a player spawn is used for the first spawn of a round, for respawns, or both.
/// </summary>
[Flags]
public enum ModSpawnUsageType
{
    InitialSpawn = 1,
    Respawn = 2,
}
