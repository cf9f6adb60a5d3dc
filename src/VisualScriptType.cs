/// <summary>
/// Script kinds; COUNT equals 5, the number of kinds declared before it.
/// </summary>
public enum VisualScriptType{
Basic, MinigameController, MinigamePlayer, Item, MovingMinigamePlayer, 
						COUNT}
