/// <summary>
/// Font Awesome 5 glyphs by name, for text drawn through ImGui with the editor's icon font.
/// </summary>
public static class FontAwesome5
{
    public static class Icons
    {
        public const string Clone = "\uf24d";
        public const string Cog = "\uf013";
        public const string Copy = "\uf0c5";
        public const string Cube = "\uf1b2";
        public const string Paste = "\uf0ea";
        public const string Sitemap = "\uf0e8";
    }
}
