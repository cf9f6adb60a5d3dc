/// <summary>
/// How players are spread over the positions of a spawn shape.
/// </summary>
public enum ModSpawnDistribution
{
    Step = 0,
    Random = 1,
}
