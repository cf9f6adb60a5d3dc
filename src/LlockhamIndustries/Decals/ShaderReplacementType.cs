namespace LlockhamIndustries.Decals{
/// <summary>
/// Shader replacement types: Standard (0), VR (1) and Mobile (2).
/// </summary>
public enum ShaderReplacementType{
Standard, VR, Mobile}}
