/// <summary>
/// Effect themes: None (0), Default (1) or Blood (2).
/// </summary>
public enum WeaponEffectTheme{
None, Default, Blood}
