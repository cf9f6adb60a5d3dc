/// <summary>
/// Style color slots; Count equals 18, the number of colors declared before it, as long as it stays
/// last.
/// </summary>
public enum neStyleColor{
Bg, Grid, NodeBg, NodeBorder, HovNodeBorder, 
						SelNodeBorder, NodeSelRect, NodeSelRectBorder, HovLinkBorder, SelLinkBorder, 
						LinkSelRect, LinkSelRectBorder, PinRect, PinRectBorder, Flow, 
						FlowMarker, GroupBg, GroupBorder, Count}
