namespace I2.Loc{
/// <summary>
/// Language data markers with the power-of-two values 1, 2 and 4.
/// </summary>
public enum eLanguageDataFlags{
DISABLED = 1, KEEP_LOADED = 2, NOT_LOADED = 4}}
