/// <summary>
/// Ambient occlusion levels, numbered from Disabled (0) to Ultra (3).
/// </summary>
public enum SettingsAmbientOcclusionQuality{
Disabled, Lowest, Medium, Ultra}
