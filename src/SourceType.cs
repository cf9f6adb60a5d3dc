/// <summary>
/// Source kinds, with NonPositional as 0 and Positional as 1.
/// </summary>
public enum SourceType{
NonPositional, Positional}
