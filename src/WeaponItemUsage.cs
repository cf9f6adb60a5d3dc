/// <summary>
/// Item usages, with Melee as 0 and Gun as 1.
/// </summary>
public enum WeaponItemUsage{
Melee, Gun}
