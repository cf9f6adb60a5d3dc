/// <summary>
/// The style of a large on-screen message shown by UIController.ShowLargeText.
/// </summary>
public enum LargeTextType
{
	Neutral,
	PlayerStart
}
