/// <summary>
/// What a script reference points at: a static C# script or a visual script.
/// </summary>
public enum ModScriptReferenceType
{
    Static = 0,
    Visual = 1,
}
