/// <summary>
/// Anchor positions: the four corners, followed by Top (4) and Bottom (5).
/// </summary>
public enum UIAnchorType{
TopLeft, TopRight, BottomLeft, BottomRight, Top, Bottom}
