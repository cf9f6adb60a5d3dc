/// <summary>
/// Font Awesome glyphs under their CSS class names, for text drawn through ImGui with the editor's
/// icon font.
/// </summary>
public static class FontAwesome
{
    public const string fa_check = "\uf00c";
    public const string fa_times = "\uf00d";
}
