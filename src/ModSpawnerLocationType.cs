using System;

/// <summary>
/// Where a spawner spawns: at itself, at its targets, or both.
/// </summary>
[Flags]
public enum ModSpawnerLocationType
{
    OnSpawner = 1,
    OnTargets = 2,
}
