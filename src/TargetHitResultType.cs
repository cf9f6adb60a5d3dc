/// <summary>
/// Hit results, numbered from Excellent (0) to Bomb (4).
/// </summary>
public enum TargetHitResultType{
Excellent, Good, Bad, Miss, Bomb}
