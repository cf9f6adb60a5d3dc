/// <summary>
/// Name tag modes, numbered from ScreenSpace (0) to Disabled (4).
/// </summary>
public enum UIPlayerNameTagType{
ScreenSpace, WorldSpaceScreenSize, WorldSpaceWorldSize, WorldSpaceWorldSizeOccluded, Disabled}
