/// <summary>
/// Callback that receives a sanitize result code together with text.
/// </summary>
public delegate void SanitizeTextResult(SanitizeTextResultCode result, string text);
