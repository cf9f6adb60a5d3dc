/// <summary>
/// Fire sounds, numbered from None (0) to Custom (4).
/// </summary>
public enum WeaponFireSound{
None, Rifle, Shotgun, Sniper, Custom}
