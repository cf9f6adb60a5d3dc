/// <summary>
/// Pin kinds, with Input as 0 and Output as 1.
/// </summary>
public enum nePinKind{
Input, Output}
