namespace I2.Loc{
/// <summary>
/// Looks up a parameter by name and returns its value as a string.
/// </summary>
public interface ILocalizationParamsManager{
string GetParameterValue(string Param);}}
