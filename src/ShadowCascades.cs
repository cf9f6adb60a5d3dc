/// <summary>
/// Cascade choices whose explicit values match their names: 0, 2 and 4.
/// </summary>
public enum ShadowCascades{
Zero = 0, Two = 2, Four = 4}
