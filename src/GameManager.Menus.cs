using UnityEngine.Events;

/// <summary>
/// The menus' share of the game-wide state: the scene's UI controllers and the modal dialog.
/// </summary>
public static partial class GameManager
{
	/// <summary>
	/// The UIController of the loaded scene; it registers itself when it wakes.
	/// </summary>
	public static UIController UIController { get; set; }

	/// <summary>
	/// The main menu's controller while the main menu is loaded, else null.
	/// </summary>
	public static MainMenuUIController MainMenuUIController { get; set; }

	/// <summary>
	/// True while a modal dialog is shown; only buttons that override the dialog take input then.
	/// </summary>
	public static bool IsShowingModalDialog { get; set; }

	/// <summary>
	/// Raised with the players' glow strength (0 off, 1 full) when it changes; effects that glow
	/// with the players follow it.
	/// </summary>
	public static readonly UnityEvent<float> OnGlobalPlayerEmissionChanged = new UnityEvent<float>();

	/// <summary>
	/// Where the game is: the main menu, a board game or a minigames-only party.
	/// </summary>
	public static GameState CurState { get; set; } = GameState.MainMenu;
}
