/// <summary>
/// How the players of one spawn are placed around it.
/// </summary>
public enum ModPlayerSpawnShape
{
    Point = 0,
    Line = 1,
    Circle = 2,
    Individual = 3,
}
