/// <summary>
/// Glyph kinds: Joystick (0), Keyboard (1) or Both (2).
/// </summary>
public enum UIGlyphType{
Joystick, Keyboard, Both}
