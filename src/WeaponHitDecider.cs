/// <summary>
/// Hit deciders, with SourceClient as 0 and Owner as 1.
/// </summary>
public enum WeaponHitDecider{
SourceClient, Owner}
