/// <summary>
/// Melee animations: Punch (0), Swing (1) or Stab (2).
/// </summary>
public enum WeaponMeleeAnimation{
Punch, Swing, Stab}
