/// <summary>
/// Effect kinds: None (0), Bullet (1) or Trail (2).
/// </summary>
public enum WeaponEffectType{
None, Bullet, Trail}
