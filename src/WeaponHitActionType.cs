/// <summary>
/// Hit actions, numbered from ApplyDamage (0) to PlaySound (4).
/// </summary>
public enum WeaponHitActionType{
ApplyDamage, FindTargets, Reflect, SpawnEffect, PlaySound}
