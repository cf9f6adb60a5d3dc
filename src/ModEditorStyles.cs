/// <summary>
/// Colour styles that the native editor plugin can apply.
/// </summary>
public enum ModEditorStyles
{
    Dark,
}
