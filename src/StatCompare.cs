/// <summary>
/// Comparison direction, with Lesser as 0 and Greater as 1.
/// </summary>
public enum StatCompare{
Lesser, Greater}
