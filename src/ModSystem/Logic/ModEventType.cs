/*
 * Event kinds with explicit values that are multiples of 16, running from Hit (32) to RoundEnd
 * (224).
 */
namespace ModSystem.Logic{
public enum ModEventType{
None = 0, Hit = 32, WeaponHit = 48, SpawnerSpawnPrefab = 64, WeaponFire = 96, 
						WeaponStop = 112, ConfirmWeaponHit = 128, PlayerDeath = 144, PlayerRespawn = 160, PlayerFirstSpawn = 176, 
						SpawnPrefabAction = 192, BoardPopupChoice = 208, RoundEnd = 224}}
