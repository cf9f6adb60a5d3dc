/// <summary>
/// Shader quality levels, from Low (0) through Medium to High (2).
/// </summary>
public enum ShaderQuality{
Low, Medium, High}
