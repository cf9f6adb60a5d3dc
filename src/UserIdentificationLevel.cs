/// <summary>
/// Identification levels, numbered from Normal (0) to Strict (2).
/// </summary>
public enum UserIdentificationLevel{
Normal, Moderate, Strict}
