/// <summary>
/// Beam sounds: None (0), Laser (1) or Custom (2).
/// </summary>
public enum WeaponBeamSound{
None, Laser, Custom}
