namespace I2.Loc{
/// <summary>
/// Translation markers stored as a byte, with Normal as 1 and AutoTranslated as 2.
/// </summary>
public enum TranslationFlag : byte{
Normal = 1, AutoTranslated = 2}}
