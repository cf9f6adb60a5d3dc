/// <summary>
/// Result code a platform's network call reports beside its result type.
/// </summary>
public enum NetworkResultCode
{
    Success = 0,
    Failure = 1,
}
