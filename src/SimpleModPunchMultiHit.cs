/// <summary>
/// Punch multi-hit settings, with HitAll as 0 and HitClosest as 1.
/// </summary>
public enum SimpleModPunchMultiHit{
HitAll, HitClosest}
