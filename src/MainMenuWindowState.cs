/// <summary>
/// The states of a MainMenuWindow: shown and taking input, shown without input, or hidden.
/// </summary>
public enum MainMenuWindowState
{
	NotInitialized,
	Visible,
	Disabled,
	Hidden
}
