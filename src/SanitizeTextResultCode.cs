/// <summary>
/// Sanitize outcomes, with Success as 0 and UnknownError as 3.
/// </summary>
public enum SanitizeTextResultCode{
Success, Offensive, TooLong, UnknownError}
