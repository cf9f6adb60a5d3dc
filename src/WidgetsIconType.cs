/// <summary>
/// Icon types, with Flow set explicitly to 0 and the rest following at 1 through 5.
/// </summary>
public enum WidgetsIconType{
Flow = 0, 
					Circle, 
					Square, 
					Grid, 
					RoundSquare, 
					Diamond}
