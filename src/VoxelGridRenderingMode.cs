/// <summary>
/// Render modes, numbered from Normal (0) to Colors (3).
/// </summary>
public enum VoxelGridRenderingMode{
Normal, Wireframe, WireframeShaded, Colors}
