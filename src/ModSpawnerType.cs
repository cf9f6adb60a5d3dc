/// <summary>
/// When a spawner spawns its prefab.
/// </summary>
public enum ModSpawnerType
{
    AlwaysSpawn = 0,
    Timer = 1,
    SpawnOnDestruction = 2,
}
