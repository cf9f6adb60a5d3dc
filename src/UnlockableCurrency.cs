/// <summary>
/// Currencies, numbered from None (0) to WorkshopPlays (5).
/// </summary>
public enum UnlockableCurrency{
None, Trophy, MinigameWins, Achievement, WorkshopLikes, 
						WorkshopPlays}
