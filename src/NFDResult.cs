/// <summary>
/// Result of a native file dialog, in the native library's order.
/// </summary>
public enum NFDResult
{
    Error,
    Okay,
    Cancel,
}
