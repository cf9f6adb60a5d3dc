/// <summary>
/// Challenge extents: Most (0), Least (1) or Random (2).
/// </summary>
public enum StatChallengeExtentType{
Most, Least, Random}
