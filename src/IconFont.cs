/// <summary>
/// Glyphs of the editor's icon font (Font Awesome code points), for text drawn through ImGui.
/// </summary>
public static class IconFont
{
    public const string ChevronRight = "\uf054";
    public const string MagnifyingGlass = "\uf002";
}
