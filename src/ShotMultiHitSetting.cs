/// <summary>
/// Multi-hit settings, numbered from HitAll (0) to HitClosestPerBullet (2).
/// </summary>
public enum ShotMultiHitSetting{
HitAll, HitClosest, HitClosestPerBullet}
