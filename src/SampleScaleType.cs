/// <summary>
/// Scale choices, with Min as 0 and Max as 1.
/// </summary>
public enum SampleScaleType{
Min, Max}
