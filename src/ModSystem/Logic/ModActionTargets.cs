namespace ModSystem.Logic{
/// <summary>
/// Flags combine, e.g. Source|Receiver = 3; 0 names no member.
/// </summary>
[System.FlagsAttribute]
public enum ModActionTargets{
Source = 1, Receiver = 2, Advanced = 4}}
