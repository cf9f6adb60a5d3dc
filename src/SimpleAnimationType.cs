/// <summary>
/// Animation kinds, with Position as 0 and Rotation as 1.
/// </summary>
public enum SimpleAnimationType{
Position, Rotation}
