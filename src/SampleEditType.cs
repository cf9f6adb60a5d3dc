/// <summary>
/// Sample edit kinds, numbered from Color (0) to UseUV2 (4).
/// </summary>
public enum SampleEditType{
Color, SmoothnessAndMetallic, Emissive, Tint, UseUV2}
