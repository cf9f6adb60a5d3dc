/// <summary>
/// Placement rules, numbered from MostPoints (0) to LastManStanding (3).
/// </summary>
public enum SimpleMinigamePlacementCondition{
MostPoints, LeastPoints, FinishOrder, LastManStanding}
