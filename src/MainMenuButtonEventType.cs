/// <summary>
/// What a main menu or pause menu button asks its UIController to do.
/// </summary>
public enum MainMenuButtonEventType
{
	None,
	GoUnlockWindow,
	LeaveUnlockWindow,
	GoLoadoutWindow,
	LeaveLoadoutWindow,
	GoUnlockWindowFromLoadoutWindow,
	GoLoadoutWindowFromUnlockWindow,
	GoWorkshopWindow,
	LeaveWorkshopWindow,
	GoModEditorScene,
	VoteUpWorkshopPopup,
	VoteDownWorkshopPopup,
	ExitWorkshopPopup
}
