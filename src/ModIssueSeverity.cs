/// <summary>
/// How serious an issue found by mod validation is; only errors make a mod invalid.
/// </summary>
public enum ModIssueSeverity
{
    Error = 0,
    Warning = 1,
    Information = 2,
}
