/// <summary>
/// The fonts a mod's text can use, in the order of ModText's font files.
/// </summary>
public enum ModTextFont
{
    NotoSans = 0,
    Creepster = 1,
    PressStart2P = 2,
    Bangers = 3,
    Merriweather = 4,
}
