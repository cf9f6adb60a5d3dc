/// <summary>
/// Hit kinds, numbered from Anything (0) to OutOfHealth (4).
/// </summary>
public enum SimpleModHitType{
Anything, Punch, Bullet, Collide, OutOfHealth}
