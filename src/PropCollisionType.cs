/// <summary>
/// The collider a prop gets.
/// </summary>
public enum PropCollisionType
{
    None = 0,
    Box = 1,
    Sphere = 2,
    Mesh = 3,
}
