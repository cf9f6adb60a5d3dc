namespace ModSystem.Logic{
/// <summary>
/// Flags combine, e.g. Source|Receiver = 3; None (0) is no target.
/// </summary>
[System.FlagsAttribute]
public enum ModActionTargets{
None = 0, Source = 1, Receiver = 2, Advanced = 4}}
