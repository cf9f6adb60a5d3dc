/// <summary>
/// Serialization checks: None (0), Size (1) or SizeAndName (2).
/// </summary>
public enum SafeSerialization{
None, Size, SizeAndName}
