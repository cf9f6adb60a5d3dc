/// <summary>
/// Board actions numbered in declaration order, from RollDiceTurnOrder (0) to LoadBoard (17).
/// </summary>
public enum SimpleBoardAction{
RollDiceTurnOrder, RollDiceMovement, StartMinigame, LoadGameBoard, StartViewMap, 
						EndViewMap, Other, ChooseMinigame, FinishUsingItem, OpenInventory, 
						CloseInventory, EndTurn, SetupItem, CancelItem, LoadMinigameOnlyScene, 
						ShowKiller, RespawnKiller, LoadBoard}
