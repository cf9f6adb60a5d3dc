namespace LlockhamIndustries.Decals{
/// <summary>
/// Transparency kinds, with Cutout as 0 and Blend as 1.
/// </summary>
public enum TransparencyType{
Cutout, Blend}}
