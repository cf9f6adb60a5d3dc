/// <summary>
/// Target kinds: Good (0), Bomb (1) or None (2).
/// </summary>
public enum TargetType{
Good, Bomb, None}
