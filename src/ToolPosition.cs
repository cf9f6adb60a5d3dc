/// <summary>
/// Tool position modes: PIVOT (0), CENTER (1) or LAST_SELECTED (2).
/// </summary>
public enum ToolPosition{
PIVOT, CENTER, LAST_SELECTED}
