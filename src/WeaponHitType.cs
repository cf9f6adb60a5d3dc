/// <summary>
/// Hit types: HitScan (0), Beam (1) or Projectile (2).
/// </summary>
public enum WeaponHitType{
HitScan, Beam, Projectile}
