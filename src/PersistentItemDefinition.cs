/// <summary>
/// The IDs of the persistent item kinds, which a saved game stores to rebuild them.
/// </summary>
public enum PersistentItemDefinition
{
    WeaponsCacheSpawnPersistent = 0,
}
